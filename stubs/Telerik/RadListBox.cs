// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadListBox and
// its items. It renders as a plain list (<select size=..>, several choices with
// SelectionMode="Multiple") whose choices post back into the items' Selected; the items are kept
// in view state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>
	/// Unlike Telerik's RadListBoxItem, this item has no Checked state, so the list has no check
	/// boxes and only Selected posts back.
	/// </summary>
	public class RadListBoxItem
	{
		public RadListBoxItem()
		{
		}

		public RadListBoxItem(string text) : this(text, text)
		{
		}

		public RadListBoxItem(string text, string value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; set; } = "";
		public string Value { get; set; } = "";
		public bool Selected { get; set; }
		public bool Enabled { get; set; } = true;
	}

	public class RadListBoxItemCollection : Collection<RadListBoxItem>
	{
		public RadListBoxItem FindItemByValue(string value)
		{
			foreach (RadListBoxItem item in this)
				if (item.Value == value)
					return item;
			return null;
		}
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class RadListBox : WebControl, IPostBackDataHandler
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadListBoxItemCollection Items { get; } = new RadListBoxItemCollection();

		public ListSelectionMode SelectionMode { get; set; } = ListSelectionMode.Single;

		public int Rows { get; set; } = 8;

		public bool AutoPostBack { get; set; }

		public event EventHandler SelectedIndexChanged;

		/// <summary>The selected items, as a list of their own (items can be removed while it is walked).</summary>
		public IList<RadListBoxItem> SelectedItems
		{
			get
			{
				var items = new List<RadListBoxItem>();
				foreach (RadListBoxItem item in Items)
					if (item.Selected)
						items.Add(item);
				return items;
			}
		}

		public int SelectedIndex
		{
			get
			{
				for (int i = 0; i < Items.Count; i++)
					if (Items[i].Selected)
						return i;
				return -1;
			}
			set
			{
				for (int i = 0; i < Items.Count; i++)
					Items[i].Selected = i == value;
			}
		}

		public RadListBoxItem SelectedItem => SelectedIndex < 0 ? null : Items[SelectedIndex];

		public string SelectedValue => SelectedItem?.Value ?? "";

		public RadListBoxItem FindItemByValue(string value) => Items.FindItemByValue(value);

		public void ClearSelection()
		{
			foreach (RadListBoxItem item in Items)
				item.Selected = false;
		}

		protected override object SaveViewState()
		{
			var items = new object[Items.Count];
			for (int i = 0; i < Items.Count; i++)
				items[i] = new object[] { Items[i].Text, Items[i].Value, Items[i].Selected, Items[i].Enabled };
			return new Pair(base.SaveViewState(), items);
		}

		protected override void LoadViewState(object savedState)
		{
			var pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			Items.Clear();
			foreach (object[] s in (object[])pair.Second)
				Items.Add(new RadListBoxItem((string)s[0], (string)s[1]) { Selected = (bool)s[2], Enabled = (bool)s[3] });
		}

		/// <summary>The posted choices (the hidden marker field makes "none chosen" post too).</summary>
		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			if (!IsEnabled)
				return false;
			var posted = new HashSet<string>(postCollection.GetValues(postDataKey + "$items") ?? new string[0]);
			bool changed = false;
			foreach (RadListBoxItem item in Items)
			{
				bool selected = posted.Contains(item.Value);
				if (item.Selected != selected)
					changed = true;
				item.Selected = selected;
			}
			return changed;
		}

		public void RaisePostDataChangedEvent()
		{
			SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (AutoPostBack)
				Page.ClientScript.GetPostBackEventReference(this, "");
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" value=\"\" />");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$items");
			writer.AddAttribute(HtmlTextWriterAttribute.Size, Rows.ToString());
			if (SelectionMode == ListSelectionMode.Multiple)
				writer.AddAttribute(HtmlTextWriterAttribute.Multiple, "multiple");
			if (AutoPostBack)
				writer.AddAttribute(HtmlTextWriterAttribute.Onchange, "setTimeout(function () { __doPostBack('" + UniqueID + "', ''); }, 0)");
			AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Select);
			foreach (RadListBoxItem item in Items)
				writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(item.Value) + "\""
					+ (item.Selected ? " selected=\"selected\"" : "") + (item.Enabled ? "" : " disabled=\"disabled\"")
					+ ">" + HttpUtility.HtmlEncode(item.Text) + "</option>");
			writer.RenderEndTag();
		}
	}
}
