using System;

namespace etctools
{
	/// <summary>
	/// The time since the object was made, for progress lines.
	/// </summary>
	class ElapedTime
	{
		private DateTime _start = DateTime.Now;

		/// <summary>The total time elapsed as hours:minutes:seconds, e.g. "01:02:03".</summary>
		public string GetFormmatedTotalElapsed()
		{
			TimeSpan elapsed = DateTime.Now - _start;
			return string.Format("{0:00}:{1:00}:{2:00}", (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds);
		}
	}
}
