using System;

public static partial class WebUtils
{
	// A part of a whole and its share of it, e.g. 25 of 200 gives "25(12.50 %)"; a zero whole gives no share.
	public static string GetPercentString(int total, int count)
	{
		if (total == 0) return string.Format("{0:N0} (0.00%)", count);
		return string.Format("{0:N0}({1:p})", count, (double)count / (double)total);
	}
}
