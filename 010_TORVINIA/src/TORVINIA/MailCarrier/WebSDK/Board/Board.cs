using System;

namespace TORVINIA.MailCarrier.WebSDK.Board
{
	/// <summary>A board's kind (McRsBoard.b_boardType) and the access bits it grants.</summary>
	public class Board
	{
		/// <summary>GENERAL: everyone permitted reads the posts; ONE2ONE: questions that only the board's managers read.</summary>
		public enum BoardType
		{
			GENERAL = 0,
			ONE2ONE = 1,
		}

		/// <summary>Access to a board (McRes.BoardAccessFlag bits).</summary>
		[Flags]
		public enum RsAccessFlag
		{
			NONE = 0,
			VIEW = 1,
			WRITE = 2,
			READ_N_WRITE = 4,
		}
	}
}
