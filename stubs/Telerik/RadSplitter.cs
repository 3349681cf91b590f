// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadSplitter and
// RadPane. The splitter lays its panes out side by side (or one above the other with
// Orientation="Horizontal"); a pane shows its child controls, or else a frame named after the
// pane's ID that loads ContentUrl (links and $find(id).set_contentUrl(url) can load it later).
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	[ParseChildren(false)]
	[PersistChildren(true)]
	public class RadSplitter : WebControl
	{
		public Orientation Orientation { get; set; } = Orientation.Vertical;

		internal bool Horizontal => Orientation == Orientation.Horizontal;

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div id=\"" + ClientID + "\" style=\"display:flex;flex-direction:" + (Horizontal ? "column" : "row")
				+ ";width:" + (Width.IsEmpty ? "100%" : Width.ToString()) + ";height:" + (Height.IsEmpty ? "100%" : Height.ToString()) + "\">");
			RenderChildren(writer);
			writer.Write("</div>");
		}
	}

	[ParseChildren(false)]
	[PersistChildren(true)]
	public class RadPane : WebControl
	{
		public string ContentUrl
		{
			get { return (string)ViewState["ContentUrl"] ?? ""; }
			set { ViewState["ContentUrl"] = value; }
		}

		bool HasContent
		{
			get
			{
				foreach (Control control in Controls)
					if (!(control is LiteralControl literal) || literal.Text.Trim().Length > 0)
						return true;
				return false;
			}
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			bool horizontal = Parent is RadSplitter splitter && splitter.Horizontal;
			Unit size = horizontal ? Height : Width;
			string style = "flex:" + (size.IsEmpty ? "1 1 0" : "0 0 " + size) + ";min-width:0;min-height:0;border:1px solid #ccc;";
			if (ContentUrl.Length == 0 && HasContent)
			{
				writer.Write("<div id=\"" + ClientID + "\" style=\"" + style + "overflow:auto\">");
				RenderChildren(writer);
				writer.Write("</div>");
				return;
			}
			writer.Write("<iframe id=\"" + ClientID + "\" name=\"" + ID + "\" frameborder=\"0\" style=\"" + style + "\""
				+ (ContentUrl.Length > 0 ? " src=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(ContentUrl)) + "\"" : "") + "></iframe>");
			writer.Write(ClientScript.Object(ClientID,
				"set_contentUrl: function (url) { document.getElementById('" + ClientID + "').src = url; }"));
		}
	}
}
