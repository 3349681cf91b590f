// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadComboBox and
// its items. It renders as a plain drop-down list (<select>) whose choice posts back; the items and
// the selection are kept in view state, and SelectedIndexChanged is raised when the posted choice
// differs (at once with AutoPostBack).
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>
	/// Items live in a collection that tells the owning combo box about each insert, so a
	/// SelectedValue or SelectedIndex set before its item exists takes effect when that item is
	/// added. Items and selection are kept in view state, and a posted value that picks a different
	/// item raises SelectedIndexChanged. Telerik's control renders a text input with a drop-down
	/// list and has Text and AllowCustomText. This one renders a plain select element and has
	/// neither.
	/// </summary>
	public class RadComboBoxItem
	{
		public RadComboBoxItem()
		{
		}

		public RadComboBoxItem(string text) : this(text, text)
		{
		}

		public RadComboBoxItem(string text, string value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; set; } = "";
		public string Value { get; set; } = "";
		public bool Selected { get; set; }
		public bool Enabled { get; set; } = true;
	}

	public class RadComboBoxItemCollection : Collection<RadComboBoxItem>
	{
		internal RadComboBox Owner;

		protected override void InsertItem(int index, RadComboBoxItem item)
		{
			base.InsertItem(index, item);
			Owner?.Added(item);
		}

		public RadComboBoxItem FindItemByValue(string value)
		{
			foreach (RadComboBoxItem item in this)
				if (item.Value == value)
					return item;
			return null;
		}
	}

	public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
	{
		public RadComboBoxSelectedIndexChangedEventArgs(string text, string oldText, string value, string oldValue)
		{
			Text = text;
			OldText = oldText;
			Value = value;
			OldValue = oldValue;
		}

		public string Text { get; }
		public string OldText { get; }
		public string Value { get; }
		public string OldValue { get; }
	}

	public delegate void RadComboBoxSelectedIndexChangedEventHandler(object sender, RadComboBoxSelectedIndexChangedEventArgs e);

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class RadComboBox : WebControl, IPostBackDataHandler
	{
		RadComboBoxItem oldItem;
		string pendingValue;
		int pendingIndex = -1;

		public RadComboBox()
		{
			Items = new RadComboBoxItemCollection { Owner = this };
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadComboBoxItemCollection Items { get; }

		public bool AutoPostBack { get; set; }

		public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

		/// <summary>The first selected item; with none marked, the first item (as the list shows it).</summary>
		public int SelectedIndex
		{
			get
			{
				for (int i = 0; i < Items.Count; i++)
					if (Items[i].Selected)
						return i;
				return Items.Count > 0 ? 0 : -1;
			}
			set
			{
				pendingIndex = value >= Items.Count ? value : -1;
				for (int i = 0; i < Items.Count; i++)
					Items[i].Selected = i == value;
			}
		}

		public RadComboBoxItem SelectedItem => SelectedIndex < 0 ? null : Items[SelectedIndex];

		public string SelectedValue
		{
			get { return SelectedItem?.Value ?? ""; }
			set
			{
				RadComboBoxItem item = Items.FindItemByValue(value);
				SelectedIndex = Items.IndexOf(item);
				pendingValue = item == null ? value : null;
			}
		}

		public void ClearSelection()
		{
			foreach (RadComboBoxItem item in Items)
				item.Selected = false;
		}

		/// <summary>A selection given before its item was there (as in markup) takes effect when it comes.</summary>
		internal void Added(RadComboBoxItem item)
		{
			if (pendingValue != null ? item.Value == pendingValue : pendingIndex == Items.Count - 1)
			{
				ClearSelection();
				item.Selected = true;
				pendingValue = null;
				pendingIndex = -1;
			}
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
			pendingValue = null;
			pendingIndex = -1;
			Items.Clear();
			foreach (object[] s in (object[])pair.Second)
				Items.Add(new RadComboBoxItem((string)s[0], (string)s[1]) { Selected = (bool)s[2], Enabled = (bool)s[3] });
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string[] posted = postCollection.GetValues(postDataKey);
			if (posted == null || !IsEnabled)
				return false;
			RadComboBoxItem old = SelectedItem, item = Items.FindItemByValue(posted[0]);
			if (item == null || item == old)
				return false;
			oldItem = old;
			ClearSelection();
			item.Selected = true;
			return true;
		}

		public void RaisePostDataChangedEvent()
		{
			RadComboBoxItem item = SelectedItem;
			SelectedIndexChanged?.Invoke(this, new RadComboBoxSelectedIndexChangedEventArgs(item.Text, oldItem?.Text ?? "", item.Value, oldItem?.Value ?? ""));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (AutoPostBack)
				Page.ClientScript.GetPostBackEventReference(this, "");
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			if (AutoPostBack)
				writer.AddAttribute(HtmlTextWriterAttribute.Onchange, "setTimeout(function () { __doPostBack('" + UniqueID + "', ''); }, 0)");
			AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Select);
			int selected = SelectedIndex;
			for (int i = 0; i < Items.Count; i++)
			{
				RadComboBoxItem item = Items[i];
				writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(item.Value) + "\""
					+ (i == selected ? " selected=\"selected\"" : "") + (item.Enabled ? "" : " disabled=\"disabled\"")
					+ ">" + HttpUtility.HtmlEncode(item.Text) + "</option>");
			}
			writer.RenderEndTag();
		}
	}
}
