// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadMultiPage and
// RadPageView. Every view is rendered (so all their fields post back) and only the selected one is
// shown; a RadTabStrip's tab switches it in the browser, and the shown view's index posts back in
// a hidden field.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	[ParseChildren(false)]
	[PersistChildren(true)]
	public class RadPageView : WebControl
	{
		public RadPageView() : base(HtmlTextWriterTag.Div)
		{
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute("data-pageview", "");
			base.AddAttributesToRender(writer);
		}
	}

	[ParseChildren(false)]
	[PersistChildren(true)]
	public class RadMultiPage : WebControl, IPostBackDataHandler
	{
		public int SelectedIndex
		{
			get { return (int?)ViewState["SelectedIndex"] ?? -1; }
			set { ViewState["SelectedIndex"] = value; }
		}

		public List<RadPageView> PageViews
		{
			get
			{
				var views = new List<RadPageView>();
				foreach (Control control in Controls)
					if (control is RadPageView view)
						views.Add(view);
				return views;
			}
		}

		public RadPageView SelectedPageView
		{
			get
			{
				List<RadPageView> views = PageViews;
				return SelectedIndex >= 0 && SelectedIndex < views.Count ? views[SelectedIndex] : null;
			}
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			if (int.TryParse(postCollection[postDataKey], out int index))
				SelectedIndex = index;
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div id=\"" + ClientID + "\" class=\"RadMultiPage\">");
			RadPageView selected = SelectedPageView;
			foreach (Control control in Controls)
			{
				if (control is RadPageView view)
				{
					if (view == selected)
						view.Style.Remove("display");
					else
						view.Style["display"] = "none";
				}
				control.RenderControl(writer);
			}
			writer.Write("<input type=\"hidden\" id=\"" + ClientID + "_selected\" name=\"" + UniqueID + "\" value=\"" + SelectedIndex + "\" />");
			writer.Write("</div>");
		}
	}
}
