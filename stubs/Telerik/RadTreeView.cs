// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadTreeView and
// its nodes. The tree renders as nested lists; a click selects the node (posted back in a hidden
// field) and calls the OnClientNodeClicked function with Telerik's (sender, args) shape. The
// nodes are kept in view state unless EnableViewState is off; with CheckBoxes each node's check box
// posts back into its Checked.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadTreeNode
	{
		public RadTreeNode()
		{
			Nodes = new RadTreeNodeCollection(this);
		}

		public RadTreeNode(string text) : this()
		{
			Text = text;
		}

		public RadTreeNode(string text, string value) : this(text)
		{
			Value = value;
		}

		public string Text { get; set; } = "";
		public string Value { get; set; } = "";
		public string Category { get; set; } = "";
		public string ImageUrl { get; set; } = "";
		public bool Expanded { get; set; }
		public bool Selected { get; set; }
		/// <summary>The node's check box, shown when the tree's CheckBoxes is on.</summary>
		public bool Checked { get; set; }
		public RadTreeNodeCollection Nodes { get; }
		/// <summary>The context menu of the node; kept for the page's client code.</summary>
		public string ContextMenuID { get; set; } = "";

		/// <summary>The next node on the same level, or null.</summary>
		public RadTreeNode Next
		{
			get
			{
				var siblings = Parent is RadTreeNode node ? node.Nodes : (Parent as RadTreeView)?.Nodes;
				int i = siblings == null ? -1 : siblings.IndexOf(this);
				return i >= 0 && i + 1 < siblings.Count ? siblings[i + 1] : null;
			}
		}

		/// <summary>The parent node, or the tree for a root node.</summary>
		public object Parent { get; internal set; }

		public RadTreeNode ParentNode => Parent as RadTreeNode;

		public RadTreeView TreeView => Parent is RadTreeNode node ? node.TreeView : Parent as RadTreeView;

		public void Remove()
		{
			if (Parent is RadTreeNode node)
				node.Nodes.Remove(this);
			else if (Parent is RadTreeView tree)
				tree.Nodes.Remove(this);
		}

		internal object Save()
		{
			var children = new object[Nodes.Count];
			for (int i = 0; i < Nodes.Count; i++)
				children[i] = Nodes[i].Save();
			return new object[] { Text, Value, Category, ImageUrl, Expanded, Selected, children, Checked };
		}

		internal static RadTreeNode Load(object state)
		{
			var s = (object[])state;
			var node = new RadTreeNode((string)s[0], (string)s[1])
			{
				Category = (string)s[2], ImageUrl = (string)s[3], Expanded = (bool)s[4], Selected = (bool)s[5], Checked = (bool)s[7]
			};
			foreach (object child in (object[])s[6])
				node.Nodes.Add(Load(child));
			return node;
		}
	}

	public class RadTreeNodeCollection : Collection<RadTreeNode>
	{
		readonly object owner;

		internal RadTreeNodeCollection(object owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, RadTreeNode item)
		{
			item.Parent = owner;
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			this[index].Parent = null;
			base.RemoveItem(index);
		}
	}

	public class RadTreeNodeEditEventArgs : EventArgs
	{
		public RadTreeNodeEditEventArgs(RadTreeNode node, string text)
		{
			Node = node;
			Text = text;
		}

		public RadTreeNode Node { get; }
		public string Text { get; }
	}

	public delegate void RadTreeViewEditEventHandler(object sender, RadTreeNodeEditEventArgs e);

	/// <summary>
	/// These arguments carry only the dragged node and the node it was dropped on. Telerik's
	/// drag-and-drop arguments also give the drop position (above, below or over) and the list of
	/// dragged nodes.
	/// </summary>
	public class RadTreeNodeDragDropEventArgs : EventArgs
	{
		public RadTreeNodeDragDropEventArgs(RadTreeNode source, RadTreeNode dest)
		{
			SourceDragNode = source;
			DestDragNode = dest;
		}

		public RadTreeNode SourceDragNode { get; }
		public RadTreeNode DestDragNode { get; }
	}

	public delegate void RadTreeViewDragDropEventHandler(object sender, RadTreeNodeDragDropEventArgs e);

	public class RadTreeView : WebControl, IPostBackDataHandler, IPostBackEventHandler
	{
		string postedPath;

		public RadTreeView()
		{
			Nodes = new RadTreeNodeCollection(this);
		}

		public RadTreeNodeCollection Nodes { get; }

		/// <summary>Name of the client function called as handler(sender, args) on a node click.</summary>
		public string OnClientNodeClicked { get; set; } = "";

		/// <summary>Name of the client function called as handler(sender, args) on a node's right click, the node selected first; args.get_domEvent() is the click.</summary>
		public string OnClientContextMenu { get; set; } = "";

		public bool AllowNodeEditing { get; set; }

		/// <summary>Each node gets a check box, posted back into its Checked; the client's get_checkedNodes() gives the checked ones.</summary>
		public bool CheckBoxes { get; set; }

		public event RadTreeViewEditEventHandler NodeEdit;

		/// <summary>Nodes may be dragged onto others; a drop posts back and raises NodeDrop.</summary>
		public bool EnableDragAndDrop { get; set; }

		public event RadTreeViewDragDropEventHandler NodeDrop;

		public RadTreeNode SelectedNode
		{
			get
			{
				if (postedPath != null)
				{
					RadTreeNode posted = FindByPath(postedPath);
					if (posted != null)
					{
						postedPath = null;
						foreach (RadTreeNode node in AllNodes(Nodes))
							node.Selected = node == posted;
					}
				}
				foreach (RadTreeNode node in AllNodes(Nodes))
					if (node.Selected)
						return node;
				return null;
			}
		}

		public RadTreeNode FindNodeByValue(string value)
		{
			foreach (RadTreeNode node in AllNodes(Nodes))
				if (node.Value == value)
					return node;
			return null;
		}

		static IEnumerable<RadTreeNode> AllNodes(RadTreeNodeCollection nodes)
		{
			foreach (RadTreeNode node in nodes)
			{
				yield return node;
				foreach (RadTreeNode child in AllNodes(node.Nodes))
					yield return child;
			}
		}

		RadTreeNode FindByPath(string path)
		{
			RadTreeNode node = null;
			RadTreeNodeCollection nodes = Nodes;
			foreach (string part in path.Split('_'))
			{
				if (!int.TryParse(part, out int i) || i < 0 || i >= nodes.Count)
					return null;
				node = nodes[i];
				nodes = node.Nodes;
			}
			return node;
		}

		protected override object SaveViewState()
		{
			var nodes = new object[Nodes.Count];
			for (int i = 0; i < Nodes.Count; i++)
				nodes[i] = Nodes[i].Save();
			return new Pair(base.SaveViewState(), nodes);
		}

		protected override void LoadViewState(object savedState)
		{
			var pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			Nodes.Clear();
			foreach (object node in (object[])pair.Second)
				Nodes.Add(RadTreeNode.Load(node));
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string path = postCollection[postDataKey];
			if (!string.IsNullOrEmpty(path))
				postedPath = path;
			if (CheckBoxes)
				CheckPosted(Nodes, "", postCollection);
			return false;
		}

		void CheckPosted(RadTreeNodeCollection nodes, string path, NameValueCollection postCollection)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				string nodePath = path.Length == 0 ? i.ToString() : path + "_" + i;
				nodes[i].Checked = postCollection[UniqueID + "$c" + nodePath] != null;
				CheckPosted(nodes[i].Nodes, nodePath, postCollection);
			}
		}

		public void RaisePostDataChangedEvent()
		{
		}

		/// <summary>"Edit|path|text" comes from the client's node editing, "Drop|path|path" from a drop.</summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			string[] parts = eventArgument.Split(new[] { '|' }, 3);
			if (parts.Length == 3 && parts[0] == "Drop")
			{
				RadTreeNode source = FindByPath(parts[1]), dest = FindByPath(parts[2]);
				if (source != null && dest != null)
					NodeDrop?.Invoke(this, new RadTreeNodeDragDropEventArgs(source, dest));
				return;
			}
			RadTreeNode node = parts.Length == 3 && parts[0] == "Edit" ? FindByPath(parts[1]) : null;
			if (node != null)
				NodeEdit?.Invoke(this, new RadTreeNodeEditEventArgs(node, parts[2]));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
			if (EnableDragAndDrop)
				Page.ClientScript.RegisterClientScriptBlock(typeof(RadTreeView), "Drag", DragScript, true);
		}

		const string DragScript = @"
function Telerik_TreeDrag(e, a) { e.dataTransfer.setData('text', a.parentNode.getAttribute('data-path')); }
function Telerik_TreeDrop(e, a) {
	e.preventDefault();
	__doPostBack(Telerik_Tree(a).getAttribute('data-uniqueid'), 'Drop|' + e.dataTransfer.getData('text') + '|' + a.parentNode.getAttribute('data-path'));
}
";

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div id=\"" + ClientID + "\" class=\"RadTreeView\" data-uniqueid=\"" + UniqueID
				+ "\" data-onclicked=\"" + HttpUtility.HtmlAttributeEncode(OnClientNodeClicked)
				+ "\" data-oncontextmenu=\"" + HttpUtility.HtmlAttributeEncode(OnClientContextMenu) + "\">");
			RenderNodes(writer, Nodes, "", true);
			writer.Write("<input type=\"hidden\" id=\"" + ClientID + "_selected\" name=\"" + UniqueID + "\" value=\"\" />");
			writer.Write("</div>");
			writer.Write(ClientScript.Object(ClientID, "get_id: function () { return '" + ClientID + "'; }, "
				+ "get_checkedNodes: function () { var r = [], c = document.querySelectorAll('#" + ClientID + " input.rtChk:checked'); "
				+ "for (var i = 0; i < c.length; i++) r.push(Telerik_Node(c[i].parentNode)); return r; }"));
		}

		void RenderNodes(HtmlTextWriter writer, RadTreeNodeCollection nodes, string path, bool visible)
		{
			if (nodes.Count == 0)
				return;
			writer.Write(visible ? "<ul>" : "<ul style=\"display:none\">");
			for (int i = 0; i < nodes.Count; i++)
			{
				RadTreeNode node = nodes[i];
				string nodePath = path.Length == 0 ? i.ToString() : path + "_" + i;
				writer.Write("<li data-path=\"" + nodePath + "\" data-value=\"" + HttpUtility.HtmlAttributeEncode(node.Value)
					+ "\" data-category=\"" + HttpUtility.HtmlAttributeEncode(node.Category) + "\">");
				writer.Write("<span class=\"rtToggle\" onclick=\"Telerik_TreeToggle(this)\">"
					+ (node.Nodes.Count == 0 ? "" : node.Expanded ? "-" : "+") + "</span>");
				if (CheckBoxes)
					writer.Write("<input type=\"checkbox\" class=\"rtChk\" name=\"" + UniqueID + "$c" + nodePath + "\"" + (node.Checked ? " checked=\"checked\"" : "") + " />");
				if (node.ImageUrl.Length > 0)
					writer.Write("<img src=\"" + HttpUtility.HtmlAttributeEncode(ResolveClientUrl(node.ImageUrl)) + "\" alt=\"\" />");
				writer.Write("<a href=\"#\"" + (node.Selected ? " class=\"rtSelected\"" : "")
					+ " onclick=\"return Telerik_TreeClick(this)\""
					+ (OnClientContextMenu.Length > 0 ? " oncontextmenu=\"return Telerik_TreeContext(this, event)\"" : "")
					+ (AllowNodeEditing ? " ondblclick=\"return Telerik_TreeEdit(this)\"" : "")
					+ (EnableDragAndDrop ? " draggable=\"true\" ondragstart=\"Telerik_TreeDrag(event, this)\""
						+ " ondragover=\"event.preventDefault()\" ondrop=\"Telerik_TreeDrop(event, this)\"" : "") + ">"
					+ HttpUtility.HtmlEncode(node.Text) + "</a>");
				RenderNodes(writer, node.Nodes, nodePath, node.Expanded);
				writer.Write("</li>");
			}
			writer.Write("</ul>");
		}
	}
}
