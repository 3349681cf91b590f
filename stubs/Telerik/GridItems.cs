// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadGrid's rows.
// Each row is a TableRow and a naming container (FindControl finds the controls of its templates);
// a data row's cells are reached by column UniqueName (item["name"]). Commands of the buttons in a
// row reach the grid with that row as GridCommandEventArgs.Item. RadGrid.cs describes the whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public enum GridItemType
	{
		Header,
		Item,
		AlternatingItem,
		EditFormItem,
		Pager,
		CommandItem,
		NoRecordsItem,
		NestedView,
		FilteringItem,
		Footer,
	}

	public abstract class GridItem : TableRow, INamingContainer, IDataItemContainer
	{
		internal GridItem(GridTableView owner, GridItemType itemType, int itemIndex)
		{
			OwnerTableView = owner;
			ItemType = itemType;
			ItemIndex = itemIndex;
		}

		public GridTableView OwnerTableView { get; }
		public GridItemType ItemType { get; }
		public virtual int ItemIndex { get; }
		public int DataSetIndex { get; internal set; } = -1;
		public object DataItem { get; set; }

		/// <summary>
		/// This is only ItemIndex as text. Telerik's value also carries the parent rows' indexes
		/// for items in detail tables, so it differs there.
		/// </summary>
		public string ItemIndexHierarchical => ItemIndex.ToString();

		/// <summary>The cell of the column with this UniqueName (data and header rows).</summary>
		public TableCell this[string columnUniqueName]
		{
			get
			{
				int i = OwnerTableView.ColumnIndex(columnUniqueName);
				if (i < 0 || i >= Cells.Count)
					throw new GridException("Cannot find a cell bound to column name '" + columnUniqueName + "'");
				return Cells[i];
			}
		}

		public TableCell this[GridColumn column] => this[column.UniqueName];

		public virtual bool Selected
		{
			get { return (bool?)ViewState["Selected"] ?? false; }
			set { ViewState["Selected"] = value; }
		}

		public virtual bool Edit
		{
			get { return false; }
			set { }
		}

		public bool IsInEditMode => Edit;

		public bool Expanded
		{
			get { return OwnerTableView.ExpandedIndexes.Contains(ItemIndex); }
			// Setting either value clears every row in the view's expanded list, so at most one
			// row is expanded at a time. Telerik keeps each row's expanded state separately and
			// lets several rows be expanded together.
			set
			{
				OwnerTableView.ExpandedIndexes.Clear();
				if (value)
					OwnerTableView.ExpandedIndexes.Add(ItemIndex);
			}
		}

		public void FireCommandEvent(string commandName, object commandArgument)
		{
			OwnerTableView.OwnerGrid.OnCommand(new GridCommandEventArgs(this, this, new CommandEventArgs(commandName, commandArgument)));
		}

		int IDataItemContainer.DataItemIndex => DataSetIndex;
		int IDataItemContainer.DisplayIndex => ItemIndex;

		protected override bool OnBubbleEvent(object source, EventArgs args)
		{
			if (args is CommandEventArgs command && !(args is GridCommandEventArgs))
			{
				OwnerTableView.OwnerGrid.OnCommand(new GridCommandEventArgs(this, source, command));
				return true;
			}
			return false;
		}

		/// <summary>Makes the row's cells: one per column, or one across them all.</summary>
		internal virtual void Initialize(IList<GridColumn> columns)
		{
		}

		internal virtual void Bind()
		{
		}

		internal TableCell SpanningCell()
		{
			var cell = new TableCell();
			Cells.Add(cell);
			return cell;
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			IList<GridColumn> columns = OwnerTableView.AllColumns;
			bool perColumn = this is GridDataItem || this is GridHeaderItem || this is GridFooterItem || this is GridFilteringItem;
			for (int i = 0; i < Cells.Count; i++)
			{
				TableCell cell = Cells[i];
				if (!perColumn)
				{
					cell.ColumnSpan = Math.Max(1, OwnerTableView.ShownColumnCount);
					cell.RenderControl(writer);
				}
				else if (i >= columns.Count || columns[i].Shown)
				{
					if (i < columns.Count)
						cell.MergeStyle(this is GridHeaderItem ? columns[i].HeaderStyle : this is GridFooterItem ? columns[i].FooterStyle : columns[i].ItemStyle);
					cell.RenderControl(writer);
				}
			}
		}
	}

	public class GridEditableItem : GridItem
	{
		internal GridEditableItem(GridTableView owner, GridItemType itemType, int itemIndex) : base(owner, itemType, itemIndex)
		{
		}

		/// <summary>Puts into the dictionary the edit form's Bind("field") values, or the values of its text boxes named after the bound columns, or a row's bound cells.</summary>
		public void ExtractValues(IDictionary values)
		{
			if (this is GridEditFormItem && OwnerTableView.EditFormSettings.FormTemplate is IBindableTemplate form)
			{
				foreach (DictionaryEntry entry in form.ExtractValues(Cells[0]))
					values[entry.Key] = entry.Value;
				return;
			}
			foreach (GridColumn column in OwnerTableView.AllColumns)
			{
				if (string.IsNullOrEmpty(column.DataField) || column.ReadOnly)
					continue;
				if (this is GridEditFormItem && FindControl(column.UniqueName) is ITextControl box)
					values[column.DataField] = box.Text;
				else if (!(this is GridEditFormItem) && column is GridBoundColumn)
					values[column.DataField] = this[column.UniqueName].Text;
			}
		}
	}

	public class GridDataItem : GridEditableItem
	{
		internal GridDataItem(GridTableView owner, int itemIndex)
			: base(owner, itemIndex % 2 == 0 ? GridItemType.Item : GridItemType.AlternatingItem, itemIndex)
		{
		}

		public override bool Edit
		{
			get { return OwnerTableView.EditIndexes.Contains(ItemIndex); }
			set
			{
				OwnerTableView.EditIndexes.Remove(ItemIndex);
				if (value)
				{
					if (!OwnerTableView.OwnerGrid.AllowMultiRowEdit)
						OwnerTableView.EditIndexes.Clear();
					OwnerTableView.EditIndexes.Add(ItemIndex);
				}
			}
		}

		CheckBox SelectBox
		{
			get
			{
				IList<GridColumn> columns = OwnerTableView.AllColumns;
				for (int i = 0; i < columns.Count && i < Cells.Count; i++)
					if (columns[i] is GridClientSelectColumn && Cells[i].Controls.Count > 0)
						return Cells[i].Controls[0] as CheckBox;
				return null;
			}
		}

		/// <summary>Read from the row's select box (GridClientSelectColumn) where there is one.</summary>
		public override bool Selected
		{
			get { return SelectBox?.Checked ?? base.Selected; }
			set
			{
				base.Selected = value;
				if (SelectBox != null)
					SelectBox.Checked = value;
			}
		}

		public GridEditFormItem EditFormItem { get; internal set; }

		public object GetDataKeyValue(string keyName) => OwnerTableView.DataKeyValues[ItemIndex][keyName];

		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = ItemType == GridItemType.Item ? "rgRow" : "rgAltRow";
			for (int i = 0; i < columns.Count; i++)
				columns[i].InitializeCell(SpanningCell(), i, this);
		}

		internal override void Bind()
		{
			IList<GridColumn> columns = OwnerTableView.AllColumns;
			for (int i = 0; i < columns.Count; i++)
				columns[i].BindCell(Cells[i], i, this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (Selected)
				CssClass += " rgSelectedRow";
			base.Render(writer);
		}
	}

	public class GridHeaderItem : GridItem
	{
		internal GridHeaderItem(GridTableView owner) : base(owner, GridItemType.Header, -1)
		{
		}

		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = "rgHeader";
			for (int i = 0; i < columns.Count; i++)
			{
				var cell = new TableHeaderCell();
				Cells.Add(cell);
				columns[i].InitializeCell(cell, i, this);
			}
		}
	}

	public class GridFilteringItem : GridItem
	{
		internal GridFilteringItem(GridTableView owner) : base(owner, GridItemType.FilteringItem, -1)
		{
		}

		/// <summary>
		/// This stub's filter row has a drop-down of the filter menu's texts and a Filter button
		/// whose command argument is the column's position. Telerik shows a filter-menu button
		/// instead, and its Filter command carries a Pair of the function and the column's
		/// UniqueName.
		/// </summary>
		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = "rgFilterRow";
			for (int i = 0; i < columns.Count; i++)
			{
				TableCell cell = SpanningCell();
				GridColumn column = columns[i];
				if (!column.Filterable)
					continue;
				var box = new TextBox { ID = "v" + i, Text = column.CurrentFilterValue, Width = column.FilterControlWidth };
				var menu = new DropDownList { ID = "f" + i };
				foreach (RadMenuItem function in OwnerTableView.OwnerGrid.FilterMenu.Items)
					menu.Items.Add(function.Text);
				menu.SelectedValue = menu.Items.FindByText(column.CurrentFilterFunction.ToString()) != null ? column.CurrentFilterFunction.ToString() : menu.Items.Count > 0 ? menu.Items[0].Text : "";
				cell.Controls.Add(box);
				cell.Controls.Add(menu);
				cell.Controls.Add(new Button { ID = "b" + i, Text = "Filter", CommandName = RadGrid.FilterCommandName, CommandArgument = i.ToString(), CausesValidation = false });
			}
		}

		/// <summary>Takes the column's posted value and function into its CurrentFilterValue/Function.</summary>
		internal void Apply(int columnIndex)
		{
			GridColumn column = OwnerTableView.AllColumns[columnIndex];
			column.CurrentFilterValue = ((TextBox)FindControl("v" + columnIndex)).Text.Trim();
			column.CurrentFilterFunction = Enum.TryParse(((DropDownList)FindControl("f" + columnIndex)).SelectedValue, out GridKnownFunction function) ? function : GridKnownFunction.NoFilter;
			if (column.CurrentFilterValue.Length == 0 && function != GridKnownFunction.IsEmpty && function != GridKnownFunction.NotIsEmpty
				&& function != GridKnownFunction.IsNull && function != GridKnownFunction.NotIsNull)
				column.CurrentFilterFunction = GridKnownFunction.NoFilter;
		}
	}

	public class GridFooterItem : GridItem
	{
		internal GridFooterItem(GridTableView owner) : base(owner, GridItemType.Footer, -1)
		{
		}

		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = "rgFooter";
			for (int i = 0; i < columns.Count; i++)
			{
				TableCell cell = SpanningCell();
				if (columns[i] is GridTemplateColumn template && template.FooterTemplate != null)
					template.FooterTemplate.InstantiateIn(cell);
				else
					cell.Text = columns[i].FooterText.Length > 0 ? columns[i].FooterText : "&nbsp;";
			}
		}
	}

	/// <summary>The edit form of a data row (ItemIndex is that row's), made from EditFormSettings.FormTemplate.</summary>
	public class GridEditFormItem : GridEditableItem
	{
		internal GridEditFormItem(GridTableView owner, int itemIndex) : base(owner, GridItemType.EditFormItem, itemIndex)
		{
		}

		public GridDataItem ParentItem { get; internal set; }

		public override bool Edit
		{
			get { return true; }
			set { }
		}

		public TableCell FormColumns => Cells[0];

		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = "rgEditForm";
			TableCell cell = SpanningCell();
			GridEditFormSettings settings = OwnerTableView.EditFormSettings;
			if (settings.EditFormType == GridEditFormType.Template && settings.FormTemplate != null)
				settings.FormTemplate.InstantiateIn(cell);
			else if (settings.EditFormType == GridEditFormType.WebUserControl && settings.UserControlName.Length > 0)
			{
				Control control = OwnerTableView.Page.LoadControl(settings.UserControlName);
				control.ID = "EditFormControl";
				cell.Controls.Add(control);
			}
			else
				AutoForm(cell, columns);
		}

		/// <summary>The AutoGenerated form: a text box per editable bound column (ID its UniqueName) and the two buttons.</summary>
		void AutoForm(TableCell cell, IList<GridColumn> columns)
		{
			var table = new Table();
			cell.Controls.Add(table);
			foreach (GridColumn column in columns)
			{
				if (!(column is GridBoundColumn) || column.ReadOnly)
					continue;
				var row = new TableRow();
				table.Rows.Add(row);
				row.Cells.Add(new TableCell { Text = column.HeaderText });
				var value = new TableCell();
				row.Cells.Add(value);
				value.Controls.Add(new TextBox { ID = column.UniqueName });
			}
			GridEditCommandColumn edit = OwnerTableView.EditFormSettings.EditColumn;
			bool insert = this is GridEditFormInsertItem;
			cell.Controls.Add((Control)GridButtonColumn.Button(edit.ButtonType, "UpdateButton", insert ? edit.InsertText : edit.UpdateText, "",
				insert ? RadGrid.PerformInsertCommandName : RadGrid.UpdateCommandName, ""));
			cell.Controls.Add(new LiteralControl(" "));
			cell.Controls.Add((Control)GridButtonColumn.Button(edit.ButtonType, "CancelButton", edit.CancelText, "", RadGrid.CancelCommandName, ""));
		}

		internal override void Bind()
		{
			if (OwnerTableView.EditFormSettings.EditFormType != GridEditFormType.AutoGenerated || DataItem == null)
				return;
			foreach (GridColumn column in OwnerTableView.AllColumns)
				if (column is GridBoundColumn && !column.ReadOnly && FindControl(column.UniqueName) is TextBox box)
					box.Text = GridColumn.Format(GridColumn.Value(DataItem, column.DataField), "");
		}
	}

	/// <summary>The insert form (InitInsert, InsertItem); its ItemIndex is -1.</summary>
	public class GridEditFormInsertItem : GridEditFormItem
	{
		internal GridEditFormInsertItem(GridTableView owner) : base(owner, -1)
		{
		}
	}

	public class GridCommandItem : GridItem
	{
		internal GridCommandItem(GridTableView owner) : base(owner, GridItemType.CommandItem, -1)
		{
		}

		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = "rgCommandRow";
			TableCell cell = SpanningCell();
			if (OwnerTableView.CommandItemTemplate != null)
			{
				OwnerTableView.CommandItemTemplate.InstantiateIn(cell);
				return;
			}
			GridCommandItemSettings settings = OwnerTableView.CommandItemSettings;
			if (settings.ShowAddNewRecordButton)
				cell.Controls.Add(new LinkButton { ID = "InitInsertButton", Text = settings.AddNewRecordText, CommandName = RadGrid.InitInsertCommandName, CausesValidation = false });
			if (settings.ShowRefreshButton)
			{
				cell.Controls.Add(new LiteralControl(" "));
				cell.Controls.Add(new LinkButton { ID = "RebindGridButton", Text = settings.RefreshText, CommandName = RadGrid.RebindGridCommandName, CausesValidation = false });
			}
		}
	}

	public class GridNoRecordsItem : GridItem
	{
		internal GridNoRecordsItem(GridTableView owner) : base(owner, GridItemType.NoRecordsItem, -1)
		{
		}

		/// <summary>
		/// This always shows NoMasterRecordsText, even in a detail table. Telerik uses
		/// NoDetailRecordsText for detail tables.
		/// </summary>
		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = "rgNoRecords";
			TableCell cell = SpanningCell();
			if (OwnerTableView.NoRecordsTemplate != null)
				OwnerTableView.NoRecordsTemplate.InstantiateIn(cell);
			else
				cell.Text = OwnerTableView.NoMasterRecordsText;
		}
	}

	/// <summary>The pager: first, previous, page numbers, next, last as postback links, the page and item counts.</summary>
	public class GridPagerItem : GridItem
	{
		internal GridPagerItem(GridTableView owner) : base(owner, GridItemType.Pager, -1)
		{
		}

		public int PageCount => OwnerTableView.PageCount;

		void Link(TableCell cell, string id, string text, string argument, bool enabled)
		{
			cell.Controls.Add(new LinkButton { ID = id, Text = text, CommandName = RadGrid.PageCommandName, CommandArgument = argument, Enabled = enabled, CausesValidation = false });
			cell.Controls.Add(new LiteralControl(" "));
		}

		internal override void Initialize(IList<GridColumn> columns)
		{
			CssClass = "rgPager";
			TableCell cell = SpanningCell();
			GridTableView view = OwnerTableView;
			int current = view.CurrentPageIndex, count = view.PageCount;
			int buttons = Math.Max(1, view.OwnerGrid.PagerStyle.PageButtonCount);
			int first = current / buttons * buttons, last = Math.Min(count, first + buttons);
			Link(cell, "First", "&laquo;", "First", current > 0);
			Link(cell, "Prev", "&lsaquo;", "Prev", current > 0);
			if (first > 0)
				Link(cell, "Before", "...", first.ToString(), true);
			for (int i = first; i < last; i++)
			{
				if (i == current)
					cell.Controls.Add(new LiteralControl("<span class=\"rgCurrentPage\">" + (i + 1) + "</span> "));
				else
					Link(cell, "p" + i, (i + 1).ToString(), (i + 1).ToString(), true);
			}
			if (last < count)
				Link(cell, "After", "...", (last + 1).ToString(), true);
			Link(cell, "Next", "&rsaquo;", "Next", current < count - 1);
			Link(cell, "Last", "&raquo;", "Last", current < count - 1);
			// The page size is shown only as label text, so it cannot be changed here. Telerik's
			// pager offers a chooser for the page size.
			cell.Controls.Add(new Label { ID = "ChangePageSizeLabel", Text = " Page size: " + view.PageSize + " " });
			int total = view.TotalItemCount, from = Math.Min(total, current * view.PageSize + 1), to = Math.Min(total, (current + 1) * view.PageSize);
			cell.Controls.Add(new LiteralControl("<span class=\"rgInfoPart\">Page " + (current + 1) + " of " + count
				+ ", items " + from + " to " + to + " of " + total + "</span>"));
		}
	}

	/// <summary>The row under an expanded data row that holds its detail tables.</summary>
	public class GridNestedViewItem : GridItem
	{
		internal GridNestedViewItem(GridTableView owner, int itemIndex) : base(owner, GridItemType.NestedView, itemIndex)
		{
		}

		public GridTableView[] NestedTableViews { get; internal set; } = new GridTableView[0];

		internal override void Initialize(IList<GridColumn> columns)
		{
			SpanningCell();
		}
	}

	public class GridItemCollection : IEnumerable
	{
		readonly List<GridItem> items = new List<GridItem>();

		internal GridItemCollection()
		{
		}

		internal GridItemCollection(IEnumerable<GridItem> items)
		{
			this.items.AddRange(items);
		}

		internal void Add(GridItem item) => items.Add(item);

		public GridItem this[int index] => items[index];

		public int Count => items.Count;

		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}

	public class GridDataItemCollection : IEnumerable
	{
		readonly List<GridDataItem> items = new List<GridDataItem>();

		internal void Add(GridDataItem item) => items.Add(item);

		internal void Clear() => items.Clear();

		public GridDataItem this[int index] => items[index];

		public int Count => items.Count;

		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
