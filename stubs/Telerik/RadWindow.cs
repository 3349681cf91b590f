// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadWindow and
// RadWindowManager. A window is a browser pop-up: the client calls radopen(url, name) and
// $find(id).show() open NavigateUrl (or the url) in a new window named after the RadWindow.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class RadWindow : WebControl
	{
		public string NavigateUrl { get; set; } = "";
		public string Title { get; set; } = "";
		public bool VisibleOnPageLoad { get; set; }

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
			if (VisibleOnPageLoad && NavigateUrl.Length > 0)
				Page.ClientScript.RegisterStartupScript(typeof(RadWindow), UniqueID,
					"radopen(" + HttpUtility.JavaScriptStringEncode(ResolveClientUrl(NavigateUrl), true) + ", '" + ID + "');", true);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write(ClientScript.Object(ClientID, "show: function () { return radopen("
				+ HttpUtility.JavaScriptStringEncode(NavigateUrl.Length > 0 ? ResolveClientUrl(NavigateUrl) : "", true) + ", '" + ID + "'); }, "
				+ "setUrl: function (url) { return radopen(url, '" + ID + "'); }"));
		}
	}

	public class RadWindowCollection : System.Collections.ObjectModel.Collection<RadWindow>
	{
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class RadWindowManager : WebControl
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadWindowCollection Windows { get; } = new RadWindowCollection();

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			foreach (RadWindow window in Windows)
				Controls.Add(window);
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			EnsureChildControls();
			base.OnPreRender(e);
			ClientScript.Register(this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			RenderChildren(writer);
		}
	}
}
