namespace Initializer
{
	/// <summary>
	/// Kind of a storage file group; the value is McFileGroup.fg_type.
	/// </summary>
	public enum FileGroupType
	{
		Mailbox = 1,
		Filebox = 2
	}

	/// <summary>
	/// What FileGroupInputForm does with its input.
	/// </summary>
	public enum ActionType
	{
		Add,
		Edit
	}
}
