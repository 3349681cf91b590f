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

		public void AddItem(ChartSeriesItem item)
		{
			Items.Add(item);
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
		// The label's text block: hiding it hides the label.
		public ChartTextBlock TextBlock => new ChartTextBlock(this);
	}

	public class ChartTextBlock
	{
		readonly ChartAxisItem item;

		internal ChartTextBlock(ChartAxisItem item)
		{
			this.item = item;
		}

		public bool Visible
		{
			get => item.Visible;
			set => item.Visible = value;
		}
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

	// The value axis' scale, kept only: the table shows the values themselves.
	public class ChartYAxis
	{
		public bool AutoScale { get; set; } = true;
		public double MinValue { get; set; }
		public double MaxValue { get; set; }
		public double Step { get; set; }
	}

	public class ChartPlotArea
	{
		public ChartXAxis XAxis { get; } = new ChartXAxis();
		public ChartYAxis YAxis { get; } = new ChartYAxis();
	}
}
