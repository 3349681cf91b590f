/// <summary>
/// Contract for deleting a resource, or moving or copying it to a destination name.
/// </summary>
public interface IResourceManager
{
	void Delete();
	void Move(string destName);
	void Copy(string destName);
}
