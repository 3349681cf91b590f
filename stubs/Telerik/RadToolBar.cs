// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadToolBar and
// its buttons. Buttons render as a row of links; a click posts back and raises ButtonClick with the
// button (its Value, CommandName), or opens NavigateUrl. The items are kept in view state.
using System;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadToolBarItem
	{
		public string Text { get; set; } = "";
		public string Value { get; set; } = "";
		public string ToolTip { get; set; } = "";
		public string ImageUrl { get; set; } = "";
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
	}

	public class RadToolBarButton : RadToolBarItem
	{
		public RadToolBarButton()
		{
		}

		public RadToolBarButton(string text)
		{
			Text = text;
		}

		public string CommandName { get; set; } = "";
		public string CommandArgument { get; set; } = "";
		public string NavigateUrl { get; set; } = "";
		public string Target { get; set; } = "";
		public bool IsSeparator { get; set; }
		public bool PostBack { get; set; } = true;
		public bool CausesValidation { get; set; } = true;
		public string ValidationGroup { get; set; } = "";
	}

	public class RadToolBarItemCollection : Collection<RadToolBarItem>
	{
		public RadToolBarItem FindItemByValue(string value)
		{
			foreach (RadToolBarItem item in this)
				if (item.Value == value)
					return item;
			return null;
		}

		public RadToolBarItem FindItemByText(string text)
		{
			foreach (RadToolBarItem item in this)
				if (item.Text == text)
					return item;
			return null;
		}
	}

	public class RadToolBarEventArgs : EventArgs
	{
		public RadToolBarEventArgs(RadToolBarItem item)
		{
			Item = item;
		}

		public RadToolBarItem Item { get; }
	}

	public delegate void RadToolBarEventHandler(object sender, RadToolBarEventArgs e);

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class RadToolBar : WebControl, IPostBackEventHandler
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadToolBarItemCollection Items { get; } = new RadToolBarItemCollection();

		public event RadToolBarEventHandler ButtonClick;

		public RadToolBarItem FindItemByValue(string value) => Items.FindItemByValue(value);

		public RadToolBarItem FindItemByText(string text) => Items.FindItemByText(text);

		protected override object SaveViewState()
		{
			var items = new object[Items.Count];
			for (int i = 0; i < Items.Count; i++)
			{
				RadToolBarItem item = Items[i];
				var button = item as RadToolBarButton ?? new RadToolBarButton();
				items[i] = new object[] { item is RadToolBarButton, item.Text, item.Value, item.ToolTip, item.ImageUrl, item.Enabled, item.Visible,
					button.CommandName, button.CommandArgument, button.NavigateUrl, button.Target, button.IsSeparator, button.PostBack,
					button.CausesValidation, button.ValidationGroup };
			}
			return new Pair(base.SaveViewState(), items);
		}

		protected override void LoadViewState(object savedState)
		{
			var pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			Items.Clear();
			foreach (object[] s in (object[])pair.Second)
			{
				RadToolBarItem item = (bool)s[0]
					? new RadToolBarButton
					{
						CommandName = (string)s[7], CommandArgument = (string)s[8], NavigateUrl = (string)s[9], Target = (string)s[10],
						IsSeparator = (bool)s[11], PostBack = (bool)s[12], CausesValidation = (bool)s[13], ValidationGroup = (string)s[14],
					}
					: new RadToolBarItem();
				item.Text = (string)s[1];
				item.Value = (string)s[2];
				item.ToolTip = (string)s[3];
				item.ImageUrl = (string)s[4];
				item.Enabled = (bool)s[5];
				item.Visible = (bool)s[6];
				Items.Add(item);
			}
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if (!int.TryParse(eventArgument, out int index) || index < 0 || index >= Items.Count || !Items[index].Enabled || !Items[index].Visible)
				return;
			if (Items[index] is RadToolBarButton button && button.CausesValidation)
				Page.Validate(button.ValidationGroup);
			ButtonClick?.Invoke(this, new RadToolBarEventArgs(Items[index]));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "RadToolBar");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			for (int i = 0; i < Items.Count; i++)
			{
				RadToolBarItem item = Items[i];
				var button = item as RadToolBarButton;
				if (!item.Visible || button != null && button.IsSeparator)
					continue;
				string content = (item.ImageUrl.Length > 0 ? "<img src=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(item.ImageUrl)) + "\" alt=\"\" />" : "")
					+ HttpUtility.HtmlEncode(item.Text);
				string title = item.ToolTip.Length > 0 ? " title=\"" + HttpUtility.HtmlAttributeEncode(item.ToolTip) + "\"" : "";
				if (!item.Enabled || !IsEnabled)
					writer.Write("<span" + title + ">" + content + "</span>");
				else if (button != null && button.NavigateUrl.Length > 0)
					writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(button.NavigateUrl)) + "\""
						+ (button.Target.Length > 0 ? " target=\"" + HttpUtility.HtmlAttributeEncode(button.Target) + "\"" : "") + title + ">" + content + "</a>");
				else
					writer.Write("<a href=\"#\"" + title + " onclick=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(
						new PostBackOptions(this, i.ToString()) { PerformValidation = button == null || button.CausesValidation,
							ValidationGroup = button?.ValidationGroup ?? "" })) + ";return false\">" + content + "</a>");
			}
			writer.RenderEndTag();
		}
	}
}
