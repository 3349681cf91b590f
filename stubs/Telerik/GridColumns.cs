// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadGrid's
// columns and their collection. Each column fills its cell of a data row (text, a template, a
// command button, a link, a check box) and of the header row; RadGrid.cs describes the markup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public enum GridButtonColumnType
	{
		LinkButton,
		PushButton,
		ImageButton,
	}

	public enum GridKnownFunction
	{
		NoFilter,
		Contains,
		DoesNotContain,
		StartsWith,
		EndsWith,
		EqualTo,
		NotEqualTo,
		GreaterThan,
		LessThan,
		GreaterThanOrEqualTo,
		LessThanOrEqualTo,
		Between,
		NotBetween,
		IsEmpty,
		NotIsEmpty,
		IsNull,
		NotIsNull,
	}

	public abstract class GridColumn
	{
		string uniqueName;

		public string UniqueName
		{
			get { return string.IsNullOrEmpty(uniqueName) ? DefaultUniqueName : uniqueName; }
			set { uniqueName = value; }
		}

		internal virtual string DefaultUniqueName => DataField;

		public virtual string DataField { get; set; } = "";
		public string HeaderText { get; set; } = "";
		public string HeaderTooltip { get; set; } = "";
		public string FooterText { get; set; } = "";
		public virtual string SortExpression { get; set; } = "";
		public bool AllowSorting { get; set; } = true;
		public bool Visible { get; set; } = true;
		public bool Display { get; set; } = true;
		public bool ReadOnly { get; set; }
		public bool AllowFiltering { get; set; } = true;
		public GridKnownFunction CurrentFilterFunction { get; set; }
		public string CurrentFilterValue { get; set; } = "";
		public bool AutoPostBackOnFilter { get; set; }
		public bool ShowFilterIcon { get; set; } = true;
		public Unit FilterControlWidth { get; set; }

		internal bool Filterable => AllowFiltering && !string.IsNullOrEmpty(DataField);

		/// <summary>Whether the row passes this column's filter (values compared as numbers when both are, else as text).</summary>
		internal bool Passes(object row)
		{
			if (CurrentFilterFunction == GridKnownFunction.NoFilter)
				return true;
			object raw = Value(row, DataField);
			string text = Format(raw, "");
			string wanted = CurrentFilterValue;
			int Compare(string a, string b) => decimal.TryParse(a, out decimal x) && decimal.TryParse(b, out decimal y) ? x.CompareTo(y)
				: raw is DateTime date && DateTime.TryParse(b, out DateTime other) ? date.CompareTo(other) : string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
			string[] range = wanted.Split(new[] { ' ' }, 2);
			bool between = range.Length == 2 && Compare(text, range[0]) >= 0 && Compare(text, range[1]) <= 0;
			switch (CurrentFilterFunction)
			{
				case GridKnownFunction.Contains: return text.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) >= 0;
				case GridKnownFunction.DoesNotContain: return text.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) < 0;
				case GridKnownFunction.StartsWith: return text.StartsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
				case GridKnownFunction.EndsWith: return text.EndsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
				case GridKnownFunction.EqualTo: return Compare(text, wanted) == 0;
				case GridKnownFunction.NotEqualTo: return Compare(text, wanted) != 0;
				case GridKnownFunction.GreaterThan: return Compare(text, wanted) > 0;
				case GridKnownFunction.LessThan: return Compare(text, wanted) < 0;
				case GridKnownFunction.GreaterThanOrEqualTo: return Compare(text, wanted) >= 0;
				case GridKnownFunction.LessThanOrEqualTo: return Compare(text, wanted) <= 0;
				case GridKnownFunction.Between: return between;
				case GridKnownFunction.NotBetween: return !between;
				case GridKnownFunction.IsEmpty: return text.Length == 0;
				case GridKnownFunction.NotIsEmpty: return text.Length > 0;
				case GridKnownFunction.IsNull: return raw == null || raw is DBNull;
				case GridKnownFunction.NotIsNull: return raw != null && !(raw is DBNull);
			}
			return true;
		}
		public string ColumnGroupName { get; set; } = "";
		public string HeaderImageUrl { get; set; } = "";

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public TableItemStyle HeaderStyle { get; } = new TableItemStyle();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public TableItemStyle ItemStyle { get; } = new TableItemStyle();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public TableItemStyle FooterStyle { get; } = new TableItemStyle();

		public GridTableView Owner { get; internal set; }

		internal bool Shown => Visible && Display;

		internal string SortField => !string.IsNullOrEmpty(SortExpression) ? SortExpression : DataField;

		internal bool Sortable => AllowSorting && !string.IsNullOrEmpty(SortField);

		/// <summary>Adds the cell's controls; runs when the row is made, bound or rebuilt from view state.</summary>
		internal virtual void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			if (item is GridHeaderItem)
				InitializeHeader(cell, columnIndex, (GridHeaderItem)item);
		}

		internal virtual void InitializeHeader(TableCell cell, int columnIndex, GridHeaderItem item)
		{
			string text = HeaderText.Length > 0 ? HeaderText : "&nbsp;";
			if (Sortable && Owner != null && Owner.AllowSorting)
			{
				GridSortOrder order = Owner.SortExpressions.OrderOf(SortField);
				var link = new LinkButton
				{
					ID = "s" + columnIndex,
					Text = text + (order == GridSortOrder.Ascending ? " &#9650;" : order == GridSortOrder.Descending ? " &#9660;" : ""),
					CommandName = RadGrid.SortCommandName,
					CommandArgument = SortField,
					CausesValidation = false,
				};
				cell.Controls.Add(link);
			}
			else
				cell.Controls.Add(new LiteralControl(text));
			if (HeaderTooltip.Length > 0)
				cell.ToolTip = HeaderTooltip;
		}

		/// <summary>Shows the data item's values in the cell; runs when the row is bound.</summary>
		internal virtual void BindCell(TableCell cell, int columnIndex, GridItem item)
		{
		}

		internal static object Value(object dataItem, string field)
		{
			if (dataItem == null || string.IsNullOrEmpty(field))
				return null;
			return DataBinder.Eval(dataItem, field);
		}

		internal static string Format(object value, string format)
		{
			if (value == null || value is DBNull)
				return "";
			return string.IsNullOrEmpty(format) ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, format, value);
		}

		internal static string Script(string text) => text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("\n", "\\n");
	}

	public class GridBoundColumn : GridColumn
	{
		public string DataFormatString { get; set; } = "";
		public bool HtmlEncode { get; set; }
		public string EmptyDataText { get; set; } = "&nbsp;";
		public Type DataType { get; set; }

		internal override void BindCell(TableCell cell, int columnIndex, GridItem item)
		{
			string text = Format(Value(item.DataItem, DataField), DataFormatString);
			cell.Text = text.Length == 0 ? EmptyDataText : HtmlEncode ? HttpUtility.HtmlEncode(text) : text;
		}
	}

	/// <summary>
	/// Unlike Telerik's date column, which edits and filters through a RadDatePicker, this stub's
	/// column acts only as a plain GridBoundColumn. It adds nothing of its own.
	/// </summary>
	public class GridDateTimeColumn : GridBoundColumn
	{
	}

	/// <summary>
	/// Unlike Telerik's numeric column, which edits through a RadNumericTextBox, this stub's column
	/// acts only as a plain GridBoundColumn. It adds nothing of its own.
	/// </summary>
	public class GridNumericColumn : GridBoundColumn
	{
	}

	public class GridCheckBoxColumn : GridColumn
	{
		internal override void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			base.InitializeCell(cell, columnIndex, item);
			if (item is GridDataItem)
				cell.Controls.Add(new CheckBox { ID = "c" + columnIndex, Enabled = false });
		}

		internal override void BindCell(TableCell cell, int columnIndex, GridItem item)
		{
			object value = Value(item.DataItem, DataField);
			((CheckBox)cell.Controls[0]).Checked = value is bool b ? b : value != null && !(value is DBNull) && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}
	}

	public class GridTemplateColumn : GridColumn
	{
		internal override string DefaultUniqueName => DataField;

		[TemplateContainer(typeof(GridItem))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate ItemTemplate { get; set; }

		[TemplateContainer(typeof(GridItem))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate EditItemTemplate { get; set; }

		[TemplateContainer(typeof(GridItem))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate HeaderTemplate { get; set; }

		[TemplateContainer(typeof(GridItem))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate FooterTemplate { get; set; }

		/// <summary>
		/// In this stub, EditItemTemplate and FooterTemplate are never instantiated. In Telerik, an
		/// item in edit mode gets EditItemTemplate and the footer gets FooterTemplate. A header
		/// without a HeaderTemplate falls back to the plain header.
		/// </summary>
		internal override void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			if (item is GridHeaderItem && HeaderTemplate != null)
				HeaderTemplate.InstantiateIn(cell);
			else if (item is GridHeaderItem)
				base.InitializeCell(cell, columnIndex, item);
			else if (item is GridDataItem && ItemTemplate != null)
				ItemTemplate.InstantiateIn(cell);
		}
	}

	public class GridButtonColumn : GridColumn
	{
		internal override string DefaultUniqueName => CommandName;

		public GridButtonColumnType ButtonType { get; set; }
		public string CommandName { get; set; } = "";
		public string CommandArgument { get; set; } = "";
		public string Text { get; set; } = "";
		public string DataTextField { get; set; } = "";
		public string DataTextFormatString { get; set; } = "";
		public string ImageUrl { get; set; } = "";
		public string ConfirmText { get; set; } = "";
		public string ConfirmTitle { get; set; } = "";
		public string ConfirmDialogType { get; set; } = "";
		public string ButtonCssClass { get; set; } = "";

		/// <summary>
		/// The confirm text always goes to the browser's confirm dialog here, and ConfirmTitle and
		/// ConfirmDialogType are ignored. Telerik instead shows a RadWindow dialog titled
		/// ConfirmTitle when ConfirmDialogType asks for one.
		/// </summary>
		internal static IButtonControl Button(GridButtonColumnType type, string id, string text, string imageUrl, string commandName, string confirm)
		{
			IButtonControl button;
			string click = string.IsNullOrEmpty(confirm) ? "" : "if (!confirm('" + Script(confirm) + "')) return false;";
			switch (type)
			{
				case GridButtonColumnType.PushButton:
					button = new Button { ID = id, OnClientClick = click };
					break;
				case GridButtonColumnType.ImageButton:
					button = new ImageButton { ID = id, ImageUrl = imageUrl, AlternateText = text, OnClientClick = click };
					break;
				default:
					button = new LinkButton { ID = id, OnClientClick = click };
					break;
			}
			button.Text = text;
			button.CommandName = commandName;
			button.CausesValidation = false;
			return button;
		}

		internal override void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			base.InitializeCell(cell, columnIndex, item);
			if (item is GridDataItem)
			{
				var button = Button(ButtonType, "b" + columnIndex, Text, ImageUrl, CommandName, ConfirmText);
				button.CommandArgument = CommandArgument;
				if (ButtonCssClass.Length > 0)
					((WebControl)button).CssClass = ButtonCssClass;
				cell.Controls.Add((Control)button);
			}
		}

		internal override void BindCell(TableCell cell, int columnIndex, GridItem item)
		{
			if (DataTextField.Length > 0)
				((IButtonControl)cell.Controls[0]).Text = Format(Value(item.DataItem, DataTextField), DataTextFormatString);
		}
	}

	public class GridEditCommandColumn : GridColumn
	{
		internal override string DefaultUniqueName => "EditCommandColumn";

		public GridButtonColumnType ButtonType { get; set; }
		public string EditText { get; set; } = "Edit";
		public string UpdateText { get; set; } = "Update";
		public string InsertText { get; set; } = "Insert";
		public string CancelText { get; set; } = "Cancel";
		public string EditImageUrl { get; set; } = "";

		/// <summary>
		/// Each data row gets only the Edit button in this stub, so UpdateText, InsertText and
		/// CancelText are never shown. Telerik shows Update, or Insert, and Cancel buttons on an
		/// item in edit mode.
		/// </summary>
		internal override void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			base.InitializeCell(cell, columnIndex, item);
			if (item is GridDataItem)
				cell.Controls.Add((Control)GridButtonColumn.Button(ButtonType, "b" + columnIndex, EditText, EditImageUrl, RadGrid.EditCommandName, ""));
		}
	}

	public class GridHyperLinkColumn : GridColumn
	{
		internal override string DefaultUniqueName => DataTextField;

		[TypeConverter(typeof(StringArrayConverter))]
		public string[] DataNavigateUrlFields { get; set; } = new string[0];
		public string DataNavigateUrlFormatString { get; set; } = "";
		public string DataTextField { get; set; } = "";
		public string DataTextFormatString { get; set; } = "";
		public string NavigateUrl { get; set; } = "";
		public string Text { get; set; } = "";
		public string Target { get; set; } = "";
		public string ImageUrl { get; set; } = "";

		internal override void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			base.InitializeCell(cell, columnIndex, item);
			if (item is GridDataItem)
				cell.Controls.Add(new HyperLink { ID = "h" + columnIndex, Text = Text, NavigateUrl = NavigateUrl, Target = Target, ImageUrl = ImageUrl });
		}

		internal override void BindCell(TableCell cell, int columnIndex, GridItem item)
		{
			var link = (HyperLink)cell.Controls[0];
			if (DataTextField.Length > 0)
				link.Text = Format(Value(item.DataItem, DataTextField), DataTextFormatString);
			if (DataNavigateUrlFields.Length > 0)
			{
				var values = new object[DataNavigateUrlFields.Length];
				for (int i = 0; i < values.Length; i++)
					values[i] = Value(item.DataItem, DataNavigateUrlFields[i].Trim());
				link.NavigateUrl = string.Format(CultureInfo.CurrentCulture, DataNavigateUrlFormatString.Length > 0 ? DataNavigateUrlFormatString : "{0}", values);
			}
		}
	}

	/// <summary>A check box in each row that selects it (RadGrid.SelectedItems); the header's box selects all.</summary>
	public class GridClientSelectColumn : GridColumn
	{
		internal override string DefaultUniqueName => "ClientSelectColumn";

		internal override void InitializeHeader(TableCell cell, int columnIndex, GridHeaderItem item)
		{
			if (item.OwnerTableView.OwnerGrid.AllowMultiRowSelection)
				cell.Controls.Add(new CheckBox
				{
					ID = "c" + columnIndex,
					EnableViewState = false,
					InputAttributes = { ["onclick"] = "var t=this;while(t.tagName!='TABLE')t=t.parentNode;var b=t.querySelectorAll('input.rgSelect');for(var i=0;i<b.length;i++)b[i].checked=this.checked;" },
				});
			else
				base.InitializeHeader(cell, columnIndex, item);
		}

		internal override void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			base.InitializeCell(cell, columnIndex, item);
			if (item is GridDataItem)
			{
				var box = new CheckBox { ID = "c" + columnIndex };
				box.InputAttributes["class"] = "rgSelect";
				if (!item.OwnerTableView.OwnerGrid.AllowMultiRowSelection)
					box.InputAttributes["onclick"] = "if(this.checked){var t=this;while(t.tagName!='TABLE')t=t.parentNode;var b=t.querySelectorAll('input.rgSelect');for(var i=0;i<b.length;i++)if(b[i]!=this)b[i].checked=false;}";
				cell.Controls.Add(box);
			}
		}
	}

	/// <summary>Put first in each row of a table that has DetailTables: the link that shows or hides them.</summary>
	public class GridExpandColumn : GridColumn
	{
		internal override string DefaultUniqueName => "ExpandColumn";

		internal override void InitializeHeader(TableCell cell, int columnIndex, GridHeaderItem item)
		{
			cell.Text = "&nbsp;";
		}

		internal override void InitializeCell(TableCell cell, int columnIndex, GridItem item)
		{
			base.InitializeCell(cell, columnIndex, item);
			if (item is GridDataItem)
				cell.Controls.Add(new LinkButton { ID = "x" + columnIndex, Text = item.Expanded ? "-" : "+", CommandName = RadGrid.ExpandCollapseCommandName, CausesValidation = false });
		}
	}

	public class GridColumnCollection : IList
	{
		readonly List<GridColumn> columns = new List<GridColumn>();
		readonly GridTableView owner;

		internal GridColumnCollection(GridTableView owner)
		{
			this.owner = owner;
		}

		public GridColumn this[int index] => columns[index];

		public int Count => columns.Count;

		public void Add(GridColumn column) => AddAt(columns.Count, column);

		public void AddAt(int index, GridColumn column)
		{
			column.Owner = owner;
			columns.Insert(index, column);
		}

		public void Remove(GridColumn column) => columns.Remove(column);

		public void RemoveAt(int index) => columns.RemoveAt(index);

		public void Clear() => columns.Clear();

		public int IndexOf(GridColumn column) => columns.IndexOf(column);

		public bool Contains(GridColumn column) => columns.Contains(column);

		public GridColumn FindByUniqueNameSafe(string uniqueName)
		{
			foreach (GridColumn column in columns)
				if (column.UniqueName == uniqueName)
					return column;
			return null;
		}

		public GridColumn FindByUniqueName(string uniqueName)
		{
			GridColumn column = FindByUniqueNameSafe(uniqueName);
			if (column == null)
				throw new GridException("Cannot find a column with UniqueName '" + uniqueName + "'");
			return column;
		}

		public GridColumn FindByDataField(string dataField)
		{
			foreach (GridColumn column in columns)
				if (column.DataField == dataField)
					return column;
			throw new GridException("Cannot find a column with DataField '" + dataField + "'");
		}

		public IEnumerator GetEnumerator() => columns.GetEnumerator();

		object IList.this[int index]
		{
			get { return columns[index]; }
			set { columns[index] = (GridColumn)value; }
		}

		bool IList.IsReadOnly => false;
		bool IList.IsFixedSize => false;
		object ICollection.SyncRoot => this;
		bool ICollection.IsSynchronized => false;

		int IList.Add(object value)
		{
			Add((GridColumn)value);
			return columns.Count - 1;
		}

		bool IList.Contains(object value) => columns.Contains(value as GridColumn);
		int IList.IndexOf(object value) => columns.IndexOf(value as GridColumn);
		void IList.Insert(int index, object value) => AddAt(index, (GridColumn)value);
		void IList.Remove(object value) => columns.Remove(value as GridColumn);
		void ICollection.CopyTo(Array array, int index) => ((ICollection)columns).CopyTo(array, index);
	}

	public class GridException : Exception
	{
		public GridException(string message) : base(message)
		{
		}
	}
}
