// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadChart.
// Instead of a picture it draws its series as a plain table (class RadChart): a header row of the
// X axis labels (a label set not Visible stays blank) and a row of values for each series, its
// name after a swatch of its MainColor; a pie series gets a row per item (its label and value).
// The series and labels are kept in view state, so the chart stays as drawn on a later postback.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Charting;

namespace Telerik.Web.UI
{
	// Series may be declared in the markup: <Series><telerik:ChartSeries Name="..." /></Series>.
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class RadChart : WebControl
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public List<ChartSeries> Series { get; } = new List<ChartSeries>();
		public ChartPlotArea PlotArea { get; } = new ChartPlotArea();
		public bool IntelligentLabelsEnabled { get; set; }

		/// <summary>Removes the series and the X axis labels.</summary>
		public void Clear()
		{
			Series.Clear();
			PlotArea.XAxis.Items.Clear();
		}

		public ChartSeries CreateSeries(string name, Color mainColor, Color secondColor, ChartSeriesType type)
		{
			var series = new ChartSeries { Name = name, Type = type };
			series.Appearance.FillStyle.MainColor = mainColor;
			series.Appearance.FillStyle.SecondColor = secondColor;
			Series.Add(series);
			return series;
		}

		protected override object SaveViewState()
		{
			var axis = new List<object>();
			foreach (ChartAxisItem item in PlotArea.XAxis.Items)
				axis.Add(new object[] { item.Text, item.Visible });
			var series = new List<object>();
			foreach (ChartSeries s in Series)
			{
				var items = new List<object>();
				foreach (ChartSeriesItem item in s.Items)
					items.Add(new object[] { item.YValue, item.LabelText, item.Name, item.Appearance.FillStyle.MainColor.ToArgb() });
				series.Add(new object[] { s.Name, (int)s.Type, s.Appearance.FillStyle.MainColor.ToArgb(), items.ToArray() });
			}
			return new Triplet(base.SaveViewState(), axis.ToArray(), series.ToArray());
		}

		protected override void LoadViewState(object savedState)
		{
			var state = (Triplet)savedState;
			base.LoadViewState(state.First);
			Clear();
			foreach (object[] a in (object[])state.Second)
				PlotArea.XAxis.Items.Add(new ChartAxisItem((string)a[0]) { Visible = (bool)a[1] });
			foreach (object[] s in (object[])state.Third)
			{
				var series = new ChartSeries { Name = (string)s[0], Type = (ChartSeriesType)(int)s[1] };
				series.Appearance.FillStyle.MainColor = Color.FromArgb((int)s[2]);
				foreach (object[] i in (object[])s[3])
				{
					var item = new ChartSeriesItem((double)i[0], (string)i[1]) { Name = (string)i[2] };
					item.Appearance.FillStyle.MainColor = Color.FromArgb((int)i[3]);
					series.Items.Add(item);
				}
				Series.Add(series);
			}
		}

		static void Swatch(HtmlTextWriter writer, Color color)
		{
			writer.Write("<span style=\"display:inline-block;width:10px;height:10px;background:"
				+ ColorTranslator.ToHtml(Color.FromArgb(color.ToArgb())) + "\"></span> ");
		}

		static string Value(double value) => HttpUtility.HtmlEncode(value.ToString());

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "RadChart" + (CssClass.Length > 0 ? " " + CssClass : ""));
			writer.AddAttribute(HtmlTextWriterAttribute.Rules, "all");
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			List<ChartAxisItem> axis = PlotArea.XAxis.Items;
			if (axis.Count > 0)
			{
				writer.Write("<tr><th></th>");
				foreach (ChartAxisItem item in axis)
					writer.Write("<th>" + (item.Visible ? HttpUtility.HtmlEncode(item.Text) : "") + "</th>");
				writer.Write("</tr>");
			}
			foreach (ChartSeries series in Series)
			{
				if (series.Type == ChartSeriesType.Pie)
				{
					foreach (ChartSeriesItem item in series.Items)
					{
						writer.Write("<tr><th>");
						Swatch(writer, item.Appearance.FillStyle.MainColor);
						writer.Write(HttpUtility.HtmlEncode(item.LabelText.Length > 0 ? item.LabelText : item.Name) + "</th><td>" + Value(item.YValue) + "</td></tr>");
					}
					continue;
				}
				writer.Write("<tr><th>");
				Swatch(writer, series.Appearance.FillStyle.MainColor);
				writer.Write(HttpUtility.HtmlEncode(series.Name) + "</th>");
				foreach (ChartSeriesItem item in series.Items)
					writer.Write("<td>" + Value(item.YValue) + "</td>");
				writer.Write("</tr>");
			}
			writer.RenderEndTag();
		}
	}
}
