// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadTabStrip and
// RadTab. Tabs render as a row of links: a tab with NavigateUrl opens that page; the others select
// the tab in the browser and show the matching view of the RadMultiPage named by MultiPageID. The
// selected index posts back in a hidden field (with AutoPostBack a click posts back at once and
// raises TabClick); the tabs are kept in view state.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>
	/// Unlike Telerik's RadTab, which can hold child tabs in a Tabs collection of its own, this tab
	/// has none, so the strip has a single level of tabs.
	/// </summary>
	public class RadTab
	{
		public RadTab()
		{
		}

		public RadTab(string text) : this(text, "")
		{
		}

		public RadTab(string text, string value)
		{
			Text = text;
			Value = value;
		}

		public string ID { get; set; }
		public string Text { get; set; } = "";
		public string Value { get; set; } = "";
		public string NavigateUrl { get; set; } = "";
		public string Target { get; set; } = "";
		public string PageViewID { get; set; } = "";
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public bool Selected { get; set; }

		internal object Save() => new object[] { ID, Text, Value, NavigateUrl, Target, PageViewID, Enabled, Visible, Selected };

		internal static RadTab Load(object state)
		{
			var s = (object[])state;
			return new RadTab((string)s[1], (string)s[2])
			{
				ID = (string)s[0], NavigateUrl = (string)s[3], Target = (string)s[4], PageViewID = (string)s[5],
				Enabled = (bool)s[6], Visible = (bool)s[7], Selected = (bool)s[8],
			};
		}
	}

	public class RadTabCollection : Collection<RadTab>
	{
		internal RadTabStrip Owner;

		protected override void InsertItem(int index, RadTab item)
		{
			base.InsertItem(index, item);
			Owner?.Added(item);
		}
	}

	public class RadTabStripEventArgs : EventArgs
	{
		public RadTabStripEventArgs(RadTab tab)
		{
			Tab = tab;
		}

		public RadTab Tab { get; }
	}

	public delegate void RadTabStripEventHandler(object sender, RadTabStripEventArgs e);

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class RadTabStrip : WebControl, IPostBackDataHandler, IPostBackEventHandler
	{
		int pendingIndex = -1;

		public RadTabStrip()
		{
			Tabs = new RadTabCollection { Owner = this };
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadTabCollection Tabs { get; }

		public string MultiPageID { get; set; } = "";

		public bool AutoPostBack { get; set; }

		public event RadTabStripEventHandler TabClick;

		/// <summary>Index of the selected tab; -1 when none is.</summary>
		public int SelectedIndex
		{
			get
			{
				for (int i = 0; i < Tabs.Count; i++)
					if (Tabs[i].Selected)
						return i;
				return -1;
			}
			set
			{
				pendingIndex = value >= Tabs.Count ? value : -1;
				for (int i = 0; i < Tabs.Count; i++)
					Tabs[i].Selected = i == value;
			}
		}

		/// <summary>A selection given before its tab was there (as in markup) takes effect when it comes.</summary>
		internal void Added(RadTab tab)
		{
			if (pendingIndex == Tabs.Count - 1)
			{
				SelectedIndex = pendingIndex;
				pendingIndex = -1;
			}
		}

		RadMultiPage MultiPage => string.IsNullOrEmpty(MultiPageID) ? null
			: (NamingContainer.FindControl(MultiPageID) ?? Page.FindControl(MultiPageID)) as RadMultiPage;

		/// <summary>The view a tab shows: its PageViewID's, else the one at the tab's own index.</summary>
		int ViewIndex(RadMultiPage multiPage, int tab)
		{
			if (multiPage != null && Tabs[tab].PageViewID.Length > 0)
				for (int i = 0; i < multiPage.PageViews.Count; i++)
					if (multiPage.PageViews[i].ID == Tabs[tab].PageViewID)
						return i;
			return tab;
		}

		protected override object SaveViewState()
		{
			var tabs = new object[Tabs.Count];
			for (int i = 0; i < Tabs.Count; i++)
				tabs[i] = Tabs[i].Save();
			return new Pair(base.SaveViewState(), tabs);
		}

		protected override void LoadViewState(object savedState)
		{
			var pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			pendingIndex = -1;
			Tabs.Clear();
			foreach (object tab in (object[])pair.Second)
				Tabs.Add(RadTab.Load(tab));
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			if (int.TryParse(postCollection[postDataKey], out int index) && index >= -1 && index < Tabs.Count)
				SelectedIndex = index;
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if (int.TryParse(eventArgument, out int index) && index >= 0 && index < Tabs.Count)
			{
				SelectedIndex = index;
				RadMultiPage multiPage = MultiPage;
				if (multiPage != null)
					multiPage.SelectedIndex = ViewIndex(multiPage, index);
				TabClick?.Invoke(this, new RadTabStripEventArgs(Tabs[index]));
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			RadMultiPage multiPage = MultiPage;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "RadTabStrip");
			writer.AddAttribute("data-multipage", multiPage?.ClientID ?? "");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			for (int i = 0; i < Tabs.Count; i++)
			{
				RadTab tab = Tabs[i];
				if (!tab.Visible)
					continue;
				string css = (tab.Selected ? "rtsSelected" : "") + (tab.Enabled && IsEnabled ? "" : " rtsDisabled");
				string text = HttpUtility.HtmlEncode(tab.Text);
				if (!tab.Enabled || !IsEnabled)
					writer.Write("<span class=\"" + css + "\">" + text + "</span>");
				else if (tab.NavigateUrl.Length > 0)
					writer.Write("<a class=\"" + css + "\" href=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(tab.NavigateUrl)) + "\""
						+ (tab.Target.Length > 0 ? " target=\"" + HttpUtility.HtmlAttributeEncode(tab.Target) + "\"" : "") + ">" + text + "</a>");
				else
					writer.Write("<a class=\"" + css + "\" href=\"#\" onclick=\""
						+ (AutoPostBack ? Page.ClientScript.GetPostBackEventReference(this, i.ToString()) + ";return false" : "return Telerik_TabClick(this, " + i + ", " + ViewIndex(multiPage, i) + ")")
						+ "\">" + text + "</a>");
			}
			writer.Write("<input type=\"hidden\" id=\"" + ClientID + "_selected\" name=\"" + UniqueID + "\" value=\"" + SelectedIndex + "\" />");
			writer.RenderEndTag();
		}
	}
}
