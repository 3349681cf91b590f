// Stand-in for the commercial Telerik UI for ASP.NET AJAX library: RadChart's data in the
// Telerik.Charting namespace: the series with their items (values, pie labels), the X axis with
// its labels, the plot area. RadChart (Telerik.Web.UI) draws them as a plain table.
using System.Collections.Generic;
using Telerik.Charting.Styles;

namespace Telerik.Charting
{
	public enum ChartSeriesLegendDisplayMode
	{
		Nothing,
		SeriesName,
		ItemLabels,
		Value,
	}

	public class ChartSeriesItem
	{
		public ChartSeriesItem()
		{
		}

		public ChartSeriesItem(double value, string label)
		{
			YValue = value;
			LabelText = label;
		}

		public double YValue { get; set; }
		public string Name { get; set; } = "";
		public StyleSeriesItem Appearance { get; } = new StyleSeriesItem();
		internal string LabelText { get; set; } = "";
	}

	public class ChartSeries
	{
		public string Name { get; set; } = "";
		public ChartSeriesType Type { get; set; }
		public List<ChartSeriesItem> Items { get; } = new List<ChartSeriesItem>();
		public StyleSeries Appearance { get; } = new StyleSeries();

		public void AddItem(double value)
		{
			Items.Add(new ChartSeriesItem { YValue = value });
		}
	}

	public class ChartAxisItem
	{
		public ChartAxisItem(string text)
		{
			Text = text;
		}

		public bool Visible { get; set; } = true;
		internal string Text { get; }
	}

	public class ChartXAxis
	{
		public bool AutoScale { get; set; } = true;
		public List<ChartAxisItem> Items { get; } = new List<ChartAxisItem>();

		public void AddItem(string text)
		{
			Items.Add(new ChartAxisItem(text));
		}
	}

	public class ChartPlotArea
	{
		public ChartXAxis XAxis { get; } = new ChartXAxis();
	}
}
