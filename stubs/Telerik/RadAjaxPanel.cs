// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadAjaxPanel,
// RadAjaxLoadingPanel, RadCodeBlock and RadScriptBlock. Every request reloads the whole page, so
// these are plain containers: the AJAX panel shows its children and takes $find(id).ajaxRequest
// (see RadAjaxControl), the loading panel shows nothing, and the code and script blocks render
// their content as it is.
using System.Web.UI;

namespace Telerik.Web.UI
{
	[ParseChildren(false)]
	[PersistChildren(true)]
	public class RadAjaxPanel : RadAjaxControl
	{
		protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Div;

		protected override void RenderContents(HtmlTextWriter writer)
		{
			base.RenderContents(writer);
			writer.Write(ClientObject);
		}
	}

	[ParseChildren(false)]
	[PersistChildren(true)]
	public class RadAjaxLoadingPanel : System.Web.UI.WebControls.WebControl
	{
		protected override void Render(HtmlTextWriter writer)
		{
		}
	}

	public class RadCodeBlock : Control
	{
	}

	public class RadScriptBlock : Control
	{
	}
}
