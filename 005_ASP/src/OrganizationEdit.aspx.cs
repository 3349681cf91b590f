/*
 * Renders an organization tree for one organization and a list of the domain's mail users, and
 * keeps both in sync with the database as the user edits them. Each tree node's Value holds a
 * "type|orzId|memberId" string built and parsed by NodeInfo, and every handler uses it to find the
 * database row behind a node. Client actions arrive as pipe-separated Ajax arguments, are
 * dispatched to handlers that write to the database, and then patch or rebuild the tree in place.
 * A member placed in a part is also added to the access group of every ancestor part, and deleting
 * it removes it from the groups that no longer contain it. Page_Load reads the "id" and "domain"
 * query values on every request, before any event handler runs, so the handlers can use _orId and
 * _domainId.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;
using OrgzNodeType = TORVINIA.MailCarrier.StgBase.Mcsp.OrgzNodeType;
using AccessGroupType = TORVINIA.MailCarrier.StgBase.Mcsp.AccessGroupType;


public class Domain_Organization_OrganizationEdit : System.Web.UI.Page
{
    /// <summary>
    /// Parses and builds the three-field node value. If the string does not split into exactly
    /// three fields, all fields keep their defaults (the enum's zero value and Guid.Empty). A
    /// malformed number or Guid throws.
    /// </summary>
    public class NodeInfo
    {
        public OrgzNodeType _orzType;
        public Guid         _orzId;
        public Guid         _memberId;

        public NodeInfo(string infoStr)
        {
            string[] info = infoStr.Split('|');
            if ( info.Length == 3 )
            {
                _orzType  = (OrgzNodeType)int.Parse(info[0]);
                _orzId    = new Guid(info[1]);
                _memberId = new Guid(info[2]);
            }
        }

        /// <summary>
        /// Produces "(int)type|orzId|memberId", with the Guids in their default hyphenated form.
        /// AddMemberToOrgz finds nodes by comparing against this exact text, so every node value
        /// must be built here.
        /// </summary>
        public static string CreateNodeInfo(OrgzNodeType orzType, Guid orzId, Guid memberId)
        {
            return string.Format("{0}|{1}|{2}", (int)orzType, orzId, memberId);
        }        
    }

    /// <summary>
    /// _orId is the organization id from the "id" query value, and _domainId is the domain id from
    /// the "domain" query value.
    /// </summary>
    protected Guid _orId;
    protected Guid _domainId;

    private string _page;

    protected RadScriptManager RadScriptManager1;
    protected RadCodeBlock cb0;
    protected Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected CheckBox ViewOrderCheckBox;
    protected RadTreeView OrgzTree;
    protected Localize Localize2;
    protected Localize Localize3;
    protected ListBox MemberList;
    protected RadButton MemberAddButton;
    protected RadButton MemberRefreshButton;
    protected RadButton CreateUserButton;
    protected RadButton EditUserButton;
    protected Localize Localize4;
    protected TextBox NameFilterTextBox;
    protected RadButton FilterButton;
    protected RadAjaxManager RadAjaxManager1;
    protected RadContextMenu RootMenu;
    protected RadContextMenu PartMenu;
    protected RadContextMenu MemberMenu;
    protected RadWindow OrgzItemWindow;
    protected RadWindow OrgzExtItemWindow;
    protected RadWindow OrgzPartSelectWindow;
    protected RadWindow SendMailRefererWindow;
    protected RadWindowManager RadWindowManager1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Runs before controls are created, so resource strings and formatting follow the signed-in
    /// user's UI language. CurrentCulture is given a specific culture because formatting cannot use
    /// a neutral culture.
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture   = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _orId     = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page     = WebParam.GetStrParamValue("page", "0");

        WebUser.AdminInfo user = WebUser.CurrentUser;
        // A domain admin passes only when both the domain parameter and the organization's owner
        // equal their own DmId. Otherwise a postback is ended before any handler runs. A first GET
        // still renders, but with no tree or list loaded and the add button disabled.
        if ( user.GroupType == AccessGroupType.DomainAdmin && ( user.DmId != _domainId || user.DmId != WebUtil.GetOrganizationOwnerId( _orId ) ) )
        {
            MemberAddButton.Enabled = false;
            if ( IsPostBack ) Response.End();
            return;
        }

        // The tree and the member list are built only on the first request. Postbacks rely on view
        // state to restore them.
        if ( !IsPostBack )
        {
            LoadOrganization();
            LoadMailAccounts();

            // Hides PartMenu entries by position (index 4 and 5), so this depends on the order of
            // the menu items in the markup.
            if ( GlobalConfig.SchemaVersion < 731 )
            {
                PartMenu.Items[4].Visible = false;
                PartMenu.Items[5].Visible = false;
            }

            // The extra item is appended after the index-based hiding, so it never shifts indexes
            // 4 and 5.
            if ( AppSetting.UseSendMailReferer )
            {
                RadMenuItem menuItem = new RadMenuItem("자동 참조 메일 주소 추가");
                menuItem.Value = "AddSendMailReferer";
                PartMenu.Items.Add(menuItem);
            }
        }
    }

    /// <summary>
    /// LoadMailAccounts only appends items, so the list must be cleared first to avoid duplicates.
    /// </summary>
    protected void MemberRefreshButton_Click(object sender, EventArgs e)
    {
        MemberList.Items.Clear();
        LoadMailAccounts();
    }

    /// <summary>
    /// Rebuilds the tree so that labels gain or lose their "[order]" prefix.
    /// </summary>
    protected void ViewOrderCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        LoadOrganization();
    }

    /// <summary>
    /// Moves a node by drag and drop in both the tree and the database, but only when CanBeDropped
    /// allows it and the target is a Part. Afterwards the access groups of the whole organization
    /// are rebuilt, because the ancestor membership has changed. The target is expanded even when
    /// the drop is refused.
    /// </summary>
    protected void OrgzTree_NodeDrop(object o, RadTreeNodeDragDropEventArgs e)
    {
        RadTreeNode sourceNode = e.SourceDragNode;
        RadTreeNode destNode   = e.DestDragNode;

        // 이동하는 node 정보..
        NodeInfo movNode    = new NodeInfo(sourceNode.Value);
        Guid     movOrzId   = movNode._orzId;

        // 목표 node 정보..
        NodeInfo destDstNode = new NodeInfo(destNode.Value);
        Guid     parentOrzId = destDstNode._orzId;
        OrgzNodeType parentorzType = destDstNode._orzType;

        // The synthetic root is typed Part with Guid.Empty, so dropping onto the root passes
        // Guid.Empty as the new parent.
        if ( CanBeDropped(sourceNode, destNode) && parentorzType == OrgzNodeType.Part )
        {               
            // The node must be detached from its current collection before it is added under the
            // target.
            RadTreeNodeCollection parent = (sourceNode.Parent != null) ? sourceNode.ParentNode.Nodes : sourceNode.TreeView.Nodes;
            parent.Remove(sourceNode);
            destNode.Nodes.Add(sourceNode);

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                // Passes a null name together with the new parent id. The database is written only
                // after the tree has changed, and a failure here leaves the tree already moved.
                Mcsp.McOrganizationUpdate(conn, null, movOrzId, SqlString.Null, parentOrzId);
            }
            finally
            {
                conn.Close();
            }

            TORVINIA.MailCarrier.WebSDK.Contact.Organization org = new TORVINIA.MailCarrier.WebSDK.Contact.Organization(this._orId);
            org.RebuildAccessGroup();
        }

        destNode.Expanded = true;
    }

    /// <summary>
    /// Refuses a drop onto the node's current parent, because that would not move anything. It also
    /// walks up from the target: if the source node is met on the way, the target is the source
    /// itself or one of its descendants, and the move would create a cycle.
    /// </summary>
    private bool CanBeDropped(RadTreeNode sourceNode, RadTreeNode destNode)
    {
        if ( sourceNode.Parent == destNode ) return false;

        while ( destNode != null )
        {
            if ( sourceNode == destNode ) return false;
            destNode = destNode.ParentNode;
        }

        return true;
    }

    /// <summary>
    /// Clears the list and reloads it, so the new name filter is applied from scratch.
    /// </summary>
    protected void FilterButton_Click(object sender, EventArgs e)
    {
        MemberList.Items.Clear();
        LoadMailAccounts();
    }

    //------------------------------------------------------------------
    // Private methods
    //------------------------------------------------------------------
    private void LoadOrganization()
    {
        // Builds the whole tree again under a synthetic root whose value is Part with Guid.Empty.
        // All organization rows are fetched once, and recursion starts from the parent id
        // Guid.Empty.
        OrgzTree.Nodes.Clear();

        RadTreeNode root = new RadTreeNode(Resources.McRes.OrgzRoot);
        root.Value    = NodeInfo.CreateNodeInfo(OrgzNodeType.Part, Guid.Empty, Guid.Empty);
        root.ImageUrl = "~/Images/Organization/Orgz.gif";
        root.ContextMenuID = "";
        OrgzTree.Nodes.Add(root);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McOrganizationSelectByOrId2(conn, _orId);

        DataTable dt = ds.Tables[0];
        // Sets a composite key of (orz_parent, orz_id). Setting the key throws if any pair appears
        // twice.
        dt.PrimaryKey = new DataColumn[]{dt.Columns["orz_parent"], dt.Columns["orz_id"]};

        LoadOrganization(dt, Guid.Empty, root);
        root.Expanded = true;
    }

    /// <summary>
    /// Builds the tree depth-first. It selects the rows whose parent is parentId, adds one node per
    /// row, and recurses only into Part rows. Members are always leaves.
    /// </summary>
    private void LoadOrganization(DataTable dt, Guid parentId, RadTreeNode parentNode)
    {
        bool isWithOrder = this.ViewOrderCheckBox.Checked;
        
        DataRow[] dataRows;
        // With schema version below 725, a single select sorts by type, then ort_vieworder
        // descending, then name. Otherwise parts are sorted by their own view order, and non-parts
        // follow.
        if ( GlobalConfig.SchemaVersion < 725 )
        {
            dataRows = dt.Select(string.Format("orz_parent='{0}'", parentId), "orz_type,ort_vieworder desc,orz_name");
        }
        else
        {
            // from ver 725, it supports arranging order of organization under the parent..
            DataRow[] dataPart   = dt.Select(string.Format("orz_parent='{0}' AND orz_type={1}", parentId, (int)OrgzNodeType.Part),   "orz_vieworder,orz_name");
            DataRow[] dataMember = dt.Select(string.Format("orz_parent='{0}' AND orz_type<>{1}", parentId, (int)OrgzNodeType.Part), "ort_vieworder desc,orz_vieworder,orz_name");
            // Concatenating the two arrays keeps parts ahead of members, whatever the numeric
            // values of the types.
            dataRows = dataPart.Concat(dataMember).ToArray();
        }

        for ( int i = 0; i < dataRows.Length; i++ )
        {
            Guid        orzId   = (Guid)dataRows[i]["orz_id"];
            OrgzNodeType orzType = (OrgzNodeType)dataRows[i]["orz_type"];
            Guid        memberId= (Guid)dataRows[i]["orz_member_id"];

            string label = "";

            if ( orzType == OrgzNodeType.Part )
            {
                if ( GlobalConfig.SchemaVersion < 725 )
                {
                    label = (string)dataRows[i]["orz_name"];
                }
                else
                {
                    // A part with a null order shows -1. For example, an order of 3 and a name of
                    // X give the label "[3] X".
                    int viewOrder = McspUtil.IsNull(dataRows[i]["orz_vieworder"], -1);
                    label = isWithOrder ? string.Format("[{0}] {1}", viewOrder, (string)dataRows[i]["orz_name"]) : (string)dataRows[i]["orz_name"];
                }
            }
            else
            {
                if ( isWithOrder )
                {
                    // A member with a null order shows 0 in the prefix.
                    int viewOrder = McspUtil.IsNull(dataRows[i]["orz_vieworder"], 0);
                    label = string.Format("[{0}] ", viewOrder);
                }

                // With ort_name present, the label becomes prefix + ort_name + " " + orz_name. For
                // example, order 2 gives "[2] T N". Without ort_name, only orz_name follows the
                // prefix.
                if ( McspUtil.IsNull(dataRows[i]["ort_name"]) ) 
                    label += (string)dataRows[i]["orz_name"];
                else
                    label = label + (string)dataRows[i]["ort_name"] + " " + (string)dataRows[i]["orz_name"];
            }
            
            // 계층 node 정보..
            RadTreeNode newNode = new RadTreeNode(Server.HtmlEncode(label));
            // The label was HTML-encoded, because node text is rendered as markup. The value
            // carries the identity that handlers later parse.
            newNode.Value = NodeInfo.CreateNodeInfo(orzType, orzId, memberId);
            newNode.ImageUrl = GetImage(orzType);
            // Clears the context menu id on every loaded node, the same as for the root.
            newNode.ContextMenuID = "";
            parentNode.Nodes.Add(newNode);

            if ( orzType == OrgzNodeType.Part )
                LoadOrganization(dt, orzId, newNode);
        }
    }

    /// <summary>
    /// Any type other than Part, including external members, gets the member icon.
    /// </summary>
    private string GetImage(OrgzNodeType orzType)
    {
        if ( orzType == OrgzNodeType.Part )
            return "~/Images/Organization/Part.gif";
        return "~/Images/Organization/Member.gif";
    }

    /// <summary>
    /// Appends one item per domain user, sorted by du_name, with "name (userId)" as the text and
    /// du_id as the value. When the filter box is not empty, only names containing its text are
    /// kept.
    /// </summary>
    private void LoadMailAccounts()
    {
        // Builds a DataView LIKE expression with '*' on both sides. For example, typing a*b gives
        // "du_name LIKE '*a[*]b*'".
        string filter = NameFilterTextBox.Text != "" ? string.Format("du_name LIKE '*{0}*'", EscapeFilterValue(NameFilterTextBox.Text)) : "";

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainUserSelectAll(conn, _domainId);

        if ( ds.Tables[0].Rows.Count > 0 )
        {
            DataView dv = new DataView(ds.Tables[0], filter, "du_name", DataViewRowState.CurrentRows);
            foreach ( DataRowView dataRow in dv )
            {
                string label  = string.Format("{0} ({1})", (string)dataRow["du_name"], (string)dataRow["du_userId"]);
                // The value is the du_id Guid as a string. AddMember and DeleteUser parse it back
                // with new Guid.
                string value  = dataRow["du_id"].ToString();				    

                MemberList.Items.Add(new ListItem(label, value));
            }
        }
    }

    /// <summary>
    /// Wraps each wildcard or bracket character in brackets so that DataView matches it literally,
    /// and doubles single quotes so the string literal stays closed. For example, O'x% becomes
    /// O''x[%].
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach ( char c in value )
        {
            if ( c == '*' || c == '%' || c == '[' || c == ']' )
                sb.Append('[').Append(c).Append(']');
            else if ( c == '\'' )
                sb.Append("''");
            else
                sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>
    /// The first token selects the command, and unknown commands are ignored. AddMemberToOrgz and
    /// MovePart need two more Guid tokens; with fewer tokens the indexing or Guid parsing throws.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] arg = e.Argument.Split('|');

        switch ( arg[0] )
        {
            case "Refresh":
                LoadOrganization();
                break;
            case "Delete":
                DeleteOrganization();
                break;
            case "AddMember":
                AddMember();
                break;
            case "NewPart":
                NewPart();
                break;
            case "NewExtMember":
                NewExtMember();
                break;
            case "DeleteUser":
                DeleteUser();
                break;
            case "AddMemberToOrgz":
                AddMemberToOrgz(new Guid(arg[1]), new Guid(arg[2]));
                break;
            case "RefreshNode":
                RefreshNode();
                break;
            case "MovePart":
                MovePart(new Guid(arg[1]), new Guid(arg[2]));
                break;
        }
    }

    /// <summary>
    /// Deletes the selected subtree in one transaction, then moves the selection to the next
    /// sibling or, failing that, to the parent. Only a SqlException is rolled back.
    /// </summary>
    private void DeleteOrganization()
    {
        if ( OrgzTree.SelectedNode == null ) return;

        SqlTransaction sqlTran = null;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            sqlTran = conn.BeginTransaction();
				
            // delete organization..
            DeleteOrganization(conn, sqlTran, OrgzTree.SelectedNode);

            // get next or parent node..
            RadTreeNode nextNode = OrgzTree.SelectedNode.Next;
            // The neighbour is captured before Remove, because a removed node no longer has
            // siblings or a parent.
            if ( nextNode == null ) nextNode = OrgzTree.SelectedNode.ParentNode;
            OrgzTree.SelectedNode.Remove();

            // select node..
            if ( nextNode != null ) nextNode.Selected = true;

            sqlTran.Commit();
        }
        catch ( SqlException )
        {
            if ( sqlTran != null ) sqlTran.Rollback();
        }
        finally    
        {
            conn.Close();
        }		
    }

    /// <summary>
    /// Deletes children first, then the node itself. For a Part, its access group is deleted. For a
    /// Member, the member is removed from ancestor groups only while this node is its sole
    /// occurrence in that ancestor's subtree.
    /// </summary>
    private void DeleteOrganization(SqlConnection conn, SqlTransaction tran, RadTreeNode delNode)
    {
        // child organization delete..
        foreach ( RadTreeNode childNode in delNode.Nodes ) 
            DeleteOrganization(conn, tran, childNode);

        NodeInfo delOrgz = new NodeInfo(delNode.Value);
        if ( delOrgz._orzType == OrgzNodeType.Part )
        {
            Mcsp.McAccessGroupDelete(conn, tran, delOrgz._orzId);
        }
        else if ( delOrgz._orzType == OrgzNodeType.Member )
        {
            // execution only when one member to delete..
            DataSet ds = Mcsp.McOrganizationSelectById(conn, tran, delOrgz._orzId);
            // Continues only when exactly one organization row exists for this id.
            if ( ds.Tables[0].Rows.Count == 1 )
            {
                DataRow dataRow = ds.Tables[0].Rows[0];
                Guid memberId  = (Guid)dataRow["orz_member_id"];

                // check the count of member for given orz node..
                for ( RadTreeNode parentNode = delNode.ParentNode; parentNode != null; parentNode = parentNode.ParentNode )
                {
                    int cnt = GetMemberCount(parentNode, memberId);
                    // Stops at the first ancestor where the count is not 1, because higher
                    // ancestors contain that subtree and so count at least as many. For example,
                    // if a user sits in part A and in A's child B, deleting the node in B removes
                    // the user from B's group, then finds 2 in A and stops, so A keeps the user.
                    if ( cnt != 1 ) break;

                    Guid parentOrzId = new NodeInfo(parentNode.Value)._orzId;
                    Mcsp.McAccessGroupUserDelete(conn, tran, parentOrzId, memberId);
                }
            }
        }

        // using sp for recursive deleting..
        Mcsp.McOrganizationDelete(conn, tran, delOrgz._orzId);
    }

    /// <summary>
    /// Counts the member nodes in the whole subtree whose memberId matches, recursing into every
    /// Part. External members carry Guid.Empty as their memberId.
    /// </summary>
    private int GetMemberCount(RadTreeNode parentNode, Guid memberId)
    {
        int cnt = 0;
        foreach ( RadTreeNode node in parentNode.Nodes ) 
        {
            NodeInfo childOrgz = new NodeInfo(node.Value);
            if ( childOrgz._orzType == OrgzNodeType.Part )
                cnt = cnt + GetMemberCount(node, memberId);
            else if ( childOrgz._memberId == memberId )
                cnt = cnt + 1;
        }

        return cnt;
    }

    /// <summary>
    /// Creates a part with a default label under the selected node, which it expects to exist. The
    /// new part is placed first among its siblings and becomes the selection.
    /// </summary>
    protected void NewPart()
    {
        string label = "새 부서";

        RadTreeNode parentNode = OrgzTree.SelectedNode;

        NodeInfo parentOrgz = new NodeInfo(parentNode.Value);
        Guid parentId = parentOrgz._orzId;

        // insert a new part in DB..
        Guid OrzId;
        if ( CreatePartNode(label, parentId, out OrzId) )
        {
            // insert a new part in tree..
            RadTreeNode newNode = new RadTreeNode(Server.HtmlEncode(label));
            // Parts carry Guid.Empty as their memberId, which is the form AddMemberToOrgz rebuilds
            // when it searches for a part.
            newNode.Value    = NodeInfo.CreateNodeInfo(OrgzNodeType.Part, OrzId, System.Guid.Empty);
            newNode.ImageUrl = GetImage(OrgzNodeType.Part);
            parentNode.Nodes.Insert(0, newNode);

            // expanded..
            if ( !parentNode.Expanded ) parentNode.Expanded = true;

            // init editing mode for new node..
            newNode.Selected = true;
            parentNode.Selected = false;
        }
    }

    /// <summary>
    /// Creates an external member with a default label and an empty address under the selected
    /// node. It is added last, uses the member icon and becomes the selection.
    /// </summary>
    protected void NewExtMember()
    {
        string label = "새 외부 메일";

        RadTreeNode parentNode = OrgzTree.SelectedNode;

        NodeInfo parentOrgz = new NodeInfo(parentNode.Value);
        Guid parentId = parentOrgz._orzId;

        // insert a new external member in DB..
        Guid OrzId;
        if ( CreateExternalMemberNode(label, "", parentId, out OrzId) )
        {
            // insert a new external member in tree..
            RadTreeNode newNode = new RadTreeNode(Server.HtmlEncode(label));
            newNode.Value    = NodeInfo.CreateNodeInfo(OrgzNodeType.ExternalMember, OrzId, System.Guid.Empty);
            newNode.ImageUrl = GetImage(OrgzNodeType.Member);
            OrgzTree.SelectedNode.Nodes.Add(newNode);

            // expanded..
            if ( !parentNode.Expanded ) parentNode.Expanded = true;

            // init editing mode for new node..
            newNode.Selected = true;
            parentNode.Selected = false;
        }
    }

    /// <summary>
    /// Acts only when the selected tree node is a Part. Each selected user is looked up, inserted
    /// into the database together with its ancestor groups in its own transaction, and added to the
    /// tree. A user whose lookup or insert fails is skipped without notice.
    /// </summary>
    protected void AddMember()
    {
        if ( MemberList.SelectedItem == null || OrgzTree.SelectedNode == null ) return;

        NodeInfo selOrgz = new NodeInfo(OrgzTree.SelectedNode.Value);
        OrgzNodeType orzType = selOrgz._orzType;
        Guid orzId = selOrgz._orzId;

        if ( orzType == OrgzNodeType.Part )
        {
            foreach ( ListItem item in MemberList.Items )
            {
                if ( item.Selected )
                {
                    Guid memberId = new Guid(item.Value);

                    // get the member name..
                    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                    DataSet ds = Mcsp.McDomainUserSelectById(conn, memberId);

                    if ( ds.Tables[0].Rows.Count == 1 )
                    {
                        // get a member name..
                        DataRow dataRow = ds.Tables[0].Rows[0];
                        string newName  = (string)dataRow["du_name"];

                        Guid orzMemberId;
                        // A true result with an empty id is also treated as a failure, so no tree
                        // node is added.
                        if ( CreateMemberNode(OrgzTree.SelectedNode, newName, memberId, orzId, out orzMemberId) &&
                             orzMemberId != Guid.Empty )
                        {
                            // insert a new user in Org tree..
                            RadTreeNode newNode = new RadTreeNode(Server.HtmlEncode(newName));
                            newNode.Value    = NodeInfo.CreateNodeInfo(OrgzNodeType.Member, orzMemberId, memberId);
                            newNode.ImageUrl = GetImage(OrgzNodeType.Member);
                            OrgzTree.SelectedNode.Nodes.Add(newNode);

                            // expanded..
                            if ( !OrgzTree.SelectedNode.Expanded ) OrgzTree.SelectedNode.Expanded = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the part node by rebuilding its exact value string. If the part is not in the tree,
    /// nothing is done. Otherwise it adds one user the same way AddMember does.
    /// </summary>
    protected void AddMemberToOrgz(Guid orgzPartId, Guid memberId)
    {
        RadTreeNode orzNode = OrgzTree.FindNodeByValue(NodeInfo.CreateNodeInfo(OrgzNodeType.Part, orgzPartId, System.Guid.Empty));
        if ( orzNode == null ) return;

        // get the member name..
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainUserSelectById(conn, memberId);

        if ( ds.Tables[0].Rows.Count == 1 )
        {
            // get a member name..
            DataRow dataRow = ds.Tables[0].Rows[0];
            string newName  = (string)dataRow["du_name"];

            Guid orzMemberId;
            if ( CreateMemberNode(orzNode, newName, memberId, orgzPartId, out orzMemberId) &&
                    orzMemberId != Guid.Empty )
            {
                // insert a new user in Org tree..
                RadTreeNode newNode = new RadTreeNode(Server.HtmlEncode(newName));
                newNode.Value    = NodeInfo.CreateNodeInfo(OrgzNodeType.Member, orzMemberId, memberId);
                newNode.ImageUrl = GetImage(OrgzNodeType.Member);
                orzNode.Nodes.Add(newNode);

                // expanded..
                if ( !orzNode.Expanded ) orzNode.Expanded = true;
            }
        }
    }

    /// <summary>
    /// Changes a part's parent on the server side, rebuilds the organization's access groups,
    /// reloads the whole tree and selects the moved part again.
    /// </summary>
    private void MovePart(Guid movOrzId, Guid parentOrzId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McOrganizationUpdate(conn, null, movOrzId, SqlString.Null, parentOrzId);
        }
        finally
        {
            conn.Close();
		}

		// 부서 이동시 acl/ navigation tree 리빌딩
		TORVINIA.MailCarrier.WebSDK.Contact.Organization org = new TORVINIA.MailCarrier.WebSDK.Contact.Organization(this._orId);
		org.RebuildAccessGroup();

		LoadOrganization();
        // The search runs after the reload, because LoadOrganization replaces every node.
        FindAndSelectNode(OrgzTree.Nodes, movOrzId);
    }

    /// <summary>
    /// Calls the delete procedure once for each selected user, opening and closing the same
    /// connection object each time. Neither the list nor the tree is refreshed here.
    /// </summary>
    protected void DeleteUser()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        foreach ( ListItem item in MemberList.Items )
        {
            if ( item.Selected )
            {
                Guid delMemberId = new Guid(item.Value);
                try
                {
                    conn.Open();

                    // CASCADE (directy delete MAIL and JUNKMAIL CONTACT, INTERNET OPTION..)
                    Mcsp.McDomainUserTobeDeleted(conn, delMemberId);
                }
                finally
                {
                    conn.Close();
                }
            }
        }
    }

    /// <summary>
    /// Inserts the organization row and its access group in one transaction. It returns true only
    /// when both succeed. After a rollback, orzId may still hold the inserted id, so callers must
    /// check the return value.
    /// </summary>
    private bool CreatePartNode(string name, Guid parentId, out Guid orzId)
    {
        bool retval = false;
        orzId = Guid.Empty;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction sqlTran = null;
        try
        {
            conn.Open();
            sqlTran = conn.BeginTransaction();

            orzId = Mcsp.McOrganizationInsert(conn, sqlTran, _orId, name, (int)OrgzNodeType.Part, Guid.Empty, parentId);
            Mcsp.McAccessGroupInsertByOrgz(conn, sqlTran, _domainId, orzId, name, Resources.McRes.OrgzAccGroupDesc);

            sqlTran.Commit();
            retval = true;
        }
        catch ( SqlException )
        {
            if ( sqlTran != null ) sqlTran.Rollback();
        }
        finally
        {
            conn.Close();
        }

        return retval;
    }

    /// <summary>
    /// Inserts the member row, then walks from parentNode up to the root and inserts the member
    /// into each ancestor's access group. The synthetic root, with id Guid.Empty, is skipped. For
    /// example, a part C under B under A gets three group inserts, for C, B and A, all committed
    /// together.
    /// </summary>
    private bool CreateMemberNode(RadTreeNode parentNode, string name, Guid memberId, Guid parentId, out Guid orzId)
    {
        bool retval = false;
        orzId = Guid.Empty;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction sqlTran = null;
        try
        {
            conn.Open();
            sqlTran = conn.BeginTransaction();

            orzId = Mcsp.McOrganizationInsert(conn, sqlTran, _orId, name, (int)OrgzNodeType.Member, memberId, parentId);

            // insert the member into each parent orgZ node..
            for ( ; parentNode != null; parentNode = parentNode.ParentNode ) 
            {
                NodeInfo parentOrgz = new NodeInfo(parentNode.Value);
                Guid parentOrzId = parentOrgz._orzId;

                if ( parentOrzId != Guid.Empty ) Mcsp.McAccessGroupUserInsert(conn, sqlTran, parentOrzId, memberId);
            }

            sqlTran.Commit();
            retval = true;
        }
        catch ( SqlException )
        {
            if ( sqlTran != null ) sqlTran.Rollback();
        }
        finally
        {
            conn.Close();
        }

        return retval;
    }

    /// <summary>
    /// No transaction is begun, so the insert runs with a null transaction. A SqlException is
    /// swallowed and reported as false.
    /// </summary>
    private bool CreateExternalMemberNode(string name, string extMailAddr, Guid parentId, out Guid orzId)
    {
        bool retval = false;
        orzId = Guid.Empty;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction sqlTran = null;
        try
        {
            conn.Open();

            orzId = Mcsp.McOrganizationInsert4External(conn, sqlTran, _orId, name, extMailAddr, parentId);
            retval = true;
        }
        catch ( SqlException )
        {
        }
        finally
        {
            conn.Close();
        }

        return retval;
    }
        
    /// <summary>
    /// Reloads the children of the selected node's parent from a fresh fetch, so the selected node
    /// itself is replaced. It expects the selection to sit below the root.
    /// </summary>
    private void RefreshNode()
    {
        if ( OrgzTree.SelectedNode == null ) return;

        RadTreeNode parentNode = OrgzTree.SelectedNode.ParentNode;

        // Cleared first because LoadOrganization only appends nodes.
        parentNode.Nodes.Clear();

        NodeInfo parentOrgz = new NodeInfo(parentNode.Value);

        // member
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McOrganizationSelectByOrId2(conn, _orId);

        DataTable dt = ds.Tables[0];
        dt.PrimaryKey = new DataColumn[]{dt.Columns["orz_parent"], dt.Columns["orz_id"]};

        Guid orzId = parentOrgz._orzId;
        LoadOrganization(dt, orzId, parentNode);
    }

    /// <summary>
    /// Searches depth-first, selects the matching node and expands all of its ancestors so that it
    /// is visible. The break ends only the current level; outer levels keep scanning after a
    /// recursive call returns.
    /// </summary>
    private void FindAndSelectNode(RadTreeNodeCollection nodes, Guid findOrzId)
    {
        foreach ( RadTreeNode node in nodes )
        {
            NodeInfo nodeOrgz = new NodeInfo(node.Value);

            Guid orzId = nodeOrgz._orzId;
            if ( orzId == findOrzId )
            {
                node.Selected = true;

                RadTreeNode parentNode = node.ParentNode;
                while ( parentNode != null ) 
                {
                    parentNode.Expanded = true;
                    parentNode = parentNode.ParentNode;
                }

                break;
            } 
            else 
            {
                FindAndSelectNode(node.Nodes, findOrzId);
            }
        }
    }

    private bool UseSendMailReferer()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        string configValue;
        try
        {
            conn.Open();
            Mcsp.McGlobalConfigGetValue(conn, "UseSendMailReferer", out configValue);
        }
        finally
        {
            conn.Close();
        }

        // Returns true only when the stored value is exactly "true", because the comparison is
        // ordinal and case-sensitive.
        return configValue == "true";
    }
}
