// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadToolBar and
// its buttons. Buttons (and a drop-down's buttons after it) render as a row of links; a click posts
// back and raises ButtonClick with the button (its Value, CommandName), or opens NavigateUrl. The
// items are kept in view state.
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

		internal virtual object Save() => new object[] { GetType().Name, Text, Value, ToolTip, ImageUrl, Enabled, Visible };

		internal virtual void Load(object[] s)
		{
			Text = (string)s[1];
			Value = (string)s[2];
			ToolTip = (string)s[3];
			ImageUrl = (string)s[4];
			Enabled = (bool)s[5];
			Visible = (bool)s[6];
		}

		internal static RadToolBarItem Create(object state)
		{
			var s = (object[])state;
			RadToolBarItem item = (string)s[0] == nameof(RadToolBarButton) ? new RadToolBarButton()
				: (string)s[0] == nameof(RadToolBarDropDown) ? new RadToolBarDropDown()
				: (string)s[0] == nameof(RadToolBarSplitButton) ? new RadToolBarSplitButton() : new RadToolBarItem();
			item.Load(s);
			return item;
		}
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

		internal override object Save() => new object[] { GetType().Name, Text, Value, ToolTip, ImageUrl, Enabled, Visible,
			CommandName, CommandArgument, NavigateUrl, Target, IsSeparator, PostBack, CausesValidation, ValidationGroup };

		internal override void Load(object[] s)
		{
			base.Load(s);
			CommandName = (string)s[7];
			CommandArgument = (string)s[8];
			NavigateUrl = (string)s[9];
			Target = (string)s[10];
			IsSeparator = (bool)s[11];
			PostBack = (bool)s[12];
			CausesValidation = (bool)s[13];
			ValidationGroup = (string)s[14];
		}
	}

	public class RadToolBarButtonCollection : Collection<RadToolBarButton>
	{
	}

	/// <summary>A button that opens a list of buttons.</summary>
	[ParseChildren(true)]
	public class RadToolBarDropDown : RadToolBarItem
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadToolBarButtonCollection Buttons { get; } = new RadToolBarButtonCollection();

		internal override object Save()
		{
			var buttons = new object[Buttons.Count];
			for (int i = 0; i < Buttons.Count; i++)
				buttons[i] = Buttons[i].Save();
			return new object[] { GetType().Name, base.Save(), buttons };
		}

		internal override void Load(object[] s)
		{
			base.Load((object[])s[1]);
			foreach (object button in (object[])s[2])
				Buttons.Add((RadToolBarButton)Create(button));
		}
	}

	public class RadToolBarSplitButton : RadToolBarDropDown
	{
	}

	public class RadToolBarItemCollection : Collection<RadToolBarItem>
	{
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
				Items.Add(RadToolBarItem.Create(item));
		}

		/// <summary>The argument is the item's index, or "index:button" for a button of a drop-down.</summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			string[] path = eventArgument.Split(':');
			RadToolBarItem item = null;
			if (int.TryParse(path[0], out int index) && index >= 0 && index < Items.Count)
				item = Items[index];
			if (item is RadToolBarDropDown dropDown && path.Length == 2)
				item = int.TryParse(path[1], out index) && index >= 0 && index < dropDown.Buttons.Count ? dropDown.Buttons[index] : null;
			if (item == null || !item.Enabled || !item.Visible)
				return;
			if (item is RadToolBarButton button && button.CausesValidation)
				Page.Validate(button.ValidationGroup);
			ButtonClick?.Invoke(this, new RadToolBarEventArgs(item));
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
				RenderItem(writer, Items[i], i.ToString());
				if (Items[i] is RadToolBarDropDown dropDown && dropDown.Visible)
				{
					writer.Write("<span class=\"rtbDropDown\">");
					for (int j = 0; j < dropDown.Buttons.Count; j++)
						RenderItem(writer, dropDown.Buttons[j], i + ":" + j);
					writer.Write("</span>");
				}
			}
			writer.RenderEndTag();
		}

		void RenderItem(HtmlTextWriter writer, RadToolBarItem item, string argument)
		{
			var button = item as RadToolBarButton;
			// A separator button renders nothing in this stub, whereas Telerik draws a separator
			// between the neighbouring items.
			if (!item.Visible || button != null && button.IsSeparator)
				return;
			string content = (item.ImageUrl.Length > 0 ? "<img src=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(item.ImageUrl)) + "\" alt=\"\" />" : "")
				+ HttpUtility.HtmlEncode(item.Text);
			string title = item.ToolTip.Length > 0 ? " title=\"" + HttpUtility.HtmlAttributeEncode(item.ToolTip) + "\"" : "";
			if (!item.Enabled || !IsEnabled || item is RadToolBarDropDown && !(item is RadToolBarSplitButton) || button != null && !button.PostBack && button.NavigateUrl.Length == 0)
				writer.Write("<span class=\"rtbItem" + (item.Enabled && IsEnabled ? "" : " rtbDisabled") + "\"" + title + ">" + content + "</span>");
			else if (button != null && button.NavigateUrl.Length > 0)
				writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(button.NavigateUrl)) + "\""
					+ (button.Target.Length > 0 ? " target=\"" + HttpUtility.HtmlAttributeEncode(button.Target) + "\"" : "") + title + ">" + content + "</a>");
			else
				writer.Write("<a href=\"#\"" + title + " onclick=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(
					new PostBackOptions(this, argument) { PerformValidation = button == null || button.CausesValidation,
						ValidationGroup = button?.ValidationGroup ?? "" })) + ";return false\">" + content + "</a>");
		}
	}
}
