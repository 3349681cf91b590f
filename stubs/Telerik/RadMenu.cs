// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadMenu and
// RadContextMenu. Items come from the markup or from a content file in Telerik's XML form
// (<Menu><Group><Item Text= Value= NavigateUrl= Target=><Group>…</Group></Item></Group></Menu>),
// render as nested lists of links and are kept in view state.
using System;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Telerik.Web.UI
{
	public class RadMenuItem
	{
		public RadMenuItem()
		{
		}

		public RadMenuItem(string text)
		{
			Text = text;
		}

		public string Text { get; set; } = "";
		public string Value { get; set; } = "";
		public string NavigateUrl { get; set; } = "";
		public string Target { get; set; } = "";
		public bool Visible { get; set; } = true;

		public RadMenuItemCollection Items { get; } = new RadMenuItemCollection();

		internal object Save()
		{
			var items = new object[Items.Count];
			for (int i = 0; i < Items.Count; i++)
				items[i] = Items[i].Save();
			return new object[] { Text, Value, NavigateUrl, Target, Visible, items };
		}

		internal static RadMenuItem Load(object state)
		{
			var s = (object[])state;
			var item = new RadMenuItem((string)s[0]) { Value = (string)s[1], NavigateUrl = (string)s[2], Target = (string)s[3], Visible = (bool)s[4] };
			foreach (object child in (object[])s[5])
				item.Items.Add(Load(child));
			return item;
		}

		internal static RadMenuItem Load(XmlElement element)
		{
			var item = new RadMenuItem(element.GetAttribute("Text"))
			{
				Value = element.GetAttribute("Value"),
				NavigateUrl = element.GetAttribute("NavigateUrl"),
				Target = element.GetAttribute("Target"),
			};
			foreach (XmlElement child in element.SelectNodes("Group/Item"))
				item.Items.Add(Load(child));
			return item;
		}
	}

	public class RadMenuItemCollection : Collection<RadMenuItem>
	{
	}

	[ParseChildren(true)]
	public class RadMenu : WebControl
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadMenuItemCollection Items { get; } = new RadMenuItemCollection();

		/// <summary>Replaces the items with those of an XML content file (an app-relative path).</summary>
		public void LoadContentFile(string path)
		{
			var doc = new XmlDocument();
			doc.Load(HttpContext.Current.Server.MapPath(path));
			Items.Clear();
			foreach (XmlElement element in doc.SelectNodes("/Menu/Group/Item"))
				Items.Add(RadMenuItem.Load(element));
		}

		protected override object SaveViewState()
		{
			var items = new object[Items.Count];
			for (int i = 0; i < Items.Count; i++)
				items[i] = Items[i].Save();
			return new Pair(base.SaveViewState(), items);
		}

		protected override void LoadViewState(object savedState)
		{
			var pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			Items.Clear();
			foreach (object item in (object[])pair.Second)
				Items.Add(RadMenuItem.Load(item));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
		}

		/// <summary>Name of the client function called as handler(sender, args) on an item's click; args.get_item() is the item.</summary>
		public string OnClientItemClicked { get; set; } = "";

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div id=\"" + ClientID + "\" class=\"RadMenu\" data-onclicked=\"" + HttpUtility.HtmlAttributeEncode(OnClientItemClicked)
				+ "\" onclick=\"Telerik_MenuClick(this, event)\">");
			RenderItems(writer, Items);
			writer.Write("</div>");
		}

		void RenderItems(HtmlTextWriter writer, RadMenuItemCollection items)
		{
			writer.Write("<ul>");
			foreach (RadMenuItem item in items)
			{
				if (!item.Visible)
					continue;
				writer.Write("<li data-value=\"" + HttpUtility.HtmlAttributeEncode(item.Value) + "\">");
				string text = HttpUtility.HtmlEncode(item.Text);
				if (item.NavigateUrl.Length > 0)
					writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(item.NavigateUrl)) + "\""
						+ (item.Target.Length > 0 ? " target=\"" + HttpUtility.HtmlAttributeEncode(item.Target) + "\"" : "")
						+ ">" + text + "</a>");
				else
					writer.Write("<span>" + text + "</span>");
				if (item.Items.Count > 0)
					RenderItems(writer, item.Items);
				writer.Write("</li>");
			}
			writer.Write("</ul>");
		}
	}

	/// <summary>A menu that is not shown in place; the page's client code shows it with $find(id).show(domEvent).</summary>
	public class RadContextMenu : RadMenu
	{
		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"RadContextMenu\" style=\"display:none\">");
			base.Render(writer);
			writer.Write("</div>");
			writer.Write(ClientScript.Object(ClientID, "show: function (e) { Telerik_MenuShow('" + ClientID + "', e); }, "
				+ "hide: function () { document.getElementById('" + ClientID + "').parentNode.style.display = 'none'; }"));
		}
	}
}
