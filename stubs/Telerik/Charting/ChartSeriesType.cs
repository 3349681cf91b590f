// Stand-in for the commercial Telerik UI for ASP.NET AJAX library: the Telerik.Charting namespace
// (RadChart's series types), which pages import.
namespace Telerik.Charting
{
	public enum ChartSeriesType
	{
		Bar,
		Line,
		Area,
		Pie,
		StackedBar100,
		StackedSplineArea,
	}
}
