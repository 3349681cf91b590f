// Stand-in for the commercial Telerik UI for ASP.NET AJAX library: the Telerik.Charting.Styles
// namespace, the look of RadChart's series and items (fill, point marks, shadow). The stand-in's
// chart is a plain table; it shows a series' or item's MainColor, and keeps the rest as set.
using System.Drawing;

namespace Telerik.Charting.Styles
{
	public enum FillType
	{
		Solid,
		Gradient,
		ComplexGradient,
		Hatch,
		Image,
	}

	public enum GradientFillStyle
	{
		Linear,
		Horizontal,
		Vertical,
		Bar,
		Emboss,
	}

	public class FillSettings
	{
		public GradientFillStyle GradientMode { get; set; }
	}

	public class FillStyle
	{
		public FillType FillType { get; set; } = FillType.Gradient;
		public Color MainColor { get; set; } = Color.Empty;
		public Color SecondColor { get; set; } = Color.Empty;
		public FillSettings FillSettings { get; } = new FillSettings();
	}

	public class StyleBorder
	{
		public Color Color { get; set; }
	}

	public class StyleDimensions
	{
		public float Height { get; set; }
		public float Width { get; set; }
	}

	public class StylePointMark
	{
		public StyleBorder Border { get; } = new StyleBorder();
		public StyleDimensions Dimensions { get; } = new StyleDimensions();
	}

	public class ShadowStyle
	{
		public float Blur { get; set; }
		public float Distance { get; set; }
	}

	public class StyleSeriesItem
	{
		public FillStyle FillStyle { get; } = new FillStyle();
	}

	public class StyleSeries : StyleSeriesItem
	{
		public StylePointMark PointMark { get; } = new StylePointMark();
		public ShadowStyle Shadow { get; } = new ShadowStyle();
		public ChartSeriesLegendDisplayMode LegendDisplayMode { get; set; } = ChartSeriesLegendDisplayMode.SeriesName;
	}
}
