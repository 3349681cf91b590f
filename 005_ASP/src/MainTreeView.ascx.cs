/*
 * Builds and maintains the navigation tree for the mail campaign screens and keeps it in step with
 * the campaign tree stored in the database. On first load it reads the login user's account type,
 * builds either the admin tree or the user tree and removes the secure-mail menu entries when that
 * feature is off. Client menu clicks arrive as AJAX requests carrying a command name.
 * ClientItemClickHandler sends each one to a create, copy, refresh or delete routine, which
 * changes the database first and then updates the tree node that is currently selected. Node
 * Category strings are shared state: the loaders write them, and later commands test them for the
 * substring "Send" to pick send or relay behaviour.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class Navigator_MainTreeView : System.Web.UI.UserControl
{
    /// <summary>
    /// Per-user storage key name built from the login name, for example "tm4_alice_expanded" for
    /// user alice. It is assigned only on the first, non-postback load.
    /// </summary>
    protected string _localStgName = "";

    /// <summary>
    /// Builds the tree only when the request is not a postback. On postbacks the tree is left as it
    /// is and the command handlers add to or remove from it.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string userName = System.Web.HttpContext.Current.User.Identity.Name;
            _localStgName = string.Format("tm4_{0}_expanded", userName);

            // GetAccountType also stores the user's id and login name in Session, so it must run
            // before any later code reads those values.
            int accountType = GetAccountType(userName);
            // Builds no tree and sets no "userType" when the returned type matches neither branch.
            // This includes the 0 returned for an unknown login.
            if (accountType == (int)User.AccountType.Adminstrator)
            {
                LoadAdminMainTree();
                Session["userType"] = "Admin";
            }
            else if (accountType == (int)User.AccountType.User)
            {
                LoadUserMailTree();
                Session["userType"] = "User";
            }
            
            // 보안메일 허용 체크 후 메뉴 삭제
            if (GlobalConfig.EnableSecureMailCampaign == false)
            {
                // Removes entries by index, so the position of each item in these menus decides
                // which entry is removed.
                Campaign2RootMenu.Items.RemoveAt(2);
                SecureContextMenu.Items.RemoveAt(5);
                Folder2ContextMenu.Items.RemoveAt(2);
            }
        }
    }

    /// <summary>
    /// Returns the lu_type of the first matching login row. For a login name with no row it returns
    /// 0 and leaves Session unchanged.
    /// </summary>
    private int GetAccountType(string loginId)
    {
        int type = 0;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.LoginUserSelectByName(conn, loginId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            type = (int)dr["lu_type"];
            Session["userId"] = dr["lu_id"];
            Session["loginId"] = loginId;
        }
        return type;
    }

    #region RadAjax Event

    /// <summary>
    /// The AJAX argument is the bare command name that ClientItemClickHandler switches on.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        ClientItemClickHandler(e.Argument);
    }

    #endregion

    #region CampaignTreeView Event

    /// <summary>
    /// Handles an in-place rename. The new text is trimmed and cut to 50 characters, so a
    /// 60-character entry keeps only its first 50.
    /// </summary>
    protected void MainTreeView_NodeEdit(object sender, RadTreeNodeEditEventArgs e)
    {
        string category = e.Node.Category;
        string newVal = e.Text.Trim();
        if (newVal.Length > 50)
            newVal = newVal.Substring(0, 50);

        // Throws here when the node value is not a Guid. The database then stays unchanged and the
        // node keeps its old text.
        Guid id = new Guid(e.Node.Value);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // Only campaign and folder categories are written to the database. Root and other
            // categories still get the new text in the tree, but only for this response.
            if (category == "Send" || category == "Relay" || category == "SendFolder" || category == "RelayFolder" || category == "Secure")
                Tmsp.CampaignTreeNameUpdate(conn, null, id, newVal);

            e.Node.Text = newVal;

            // Runs the client-side ScrollTo function after the AJAX response.
            this.RadAjaxManager1.ResponseScripts.Add("ScrollTo()");
        }
        finally
        {
            conn.Close();
        }
    }

    #endregion

    /// <summary>
    /// Rebuilds the admin tree from scratch. The campaign root is filled from the database, the
    /// other sections are fixed nodes, and each optional section is shown only when its
    /// GlobalConfig flag is set.
    /// </summary>
    private void LoadAdminMainTree()
    {
        MainTreeView.Nodes.Clear();
        RadTreeNode campaignRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","CampaignRoot").ToString());
        campaignRoot.Category = "Campaign";
        campaignRoot.ImageUrl = "~/Images/campaign_16.gif";
        campaignRoot.Expanded = true;
        MainTreeView.Nodes.Add(campaignRoot);
        LoadCampaignRoot(campaignRoot);

        if (GlobalConfig.EnableAddrBook)
        {
            RadTreeNode addrBookRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","AddrBook").ToString());
            addrBookRoot.Category = "AddrBookList";
            addrBookRoot.ImageUrl = "~/Images/addrbook_16.gif";
            addrBookRoot.Expanded = true;
            MainTreeView.Nodes.Add(addrBookRoot);
        }

        RadTreeNode templeteRoot = new RadTreeNode("템플릿 관리");
        templeteRoot.Category = "TemplateList";
        templeteRoot.ImageUrl = "~/Images/template_16.gif";
        templeteRoot.Expanded = true;
        MainTreeView.Nodes.Add(templeteRoot);

        if (GlobalConfig.EnableMedia)
        {
            RadTreeNode siteManage = new RadTreeNode(this.GetGlobalResourceObject("Common","Media").ToString());
            siteManage.Category = "Media";
            siteManage.ImageUrl = "~/Images/media_16.gif";
            siteManage.Expanded = true;
            MainTreeView.Nodes.Add(siteManage);

            RadTreeNode imageNode = new RadTreeNode(this.GetGlobalResourceObject("Common","Image").ToString());
            imageNode.Category = "Image";
            imageNode.ImageUrl = "~/Images/image_16.gif";
            siteManage.Nodes.Add(imageNode);

            RadTreeNode imageNode4User = new RadTreeNode(this.GetGlobalResourceObject("Common","Image4User").ToString());
            imageNode4User.Category = "Image4User";
            imageNode4User.ImageUrl = "~/Images/image_16.gif";
            siteManage.Nodes.Add(imageNode4User);
        }

        if (GlobalConfig.EnableLoginUser)
        {
            RadTreeNode loginUserRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","LoginUser").ToString());
            loginUserRoot.Category = "LoginUser";
            loginUserRoot.ImageUrl = "~/Images/loginuser_16.gif";
            loginUserRoot.Expanded = true;
            MainTreeView.Nodes.Add(loginUserRoot);
            LoadLoginUser(loginUserRoot);
        }

        if (GlobalConfig.EnableSystem)
        {
            RadTreeNode systemRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","System").ToString());
            systemRoot.Category = "System";
            systemRoot.ImageUrl = "~/Images/system_16.gif";
            systemRoot.Expanded = true;
            MainTreeView.Nodes.Add(systemRoot);

            RadTreeNode systemReceiveRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","Smtpr").ToString());
            systemReceiveRoot.Category = "Receive_Config";
            systemReceiveRoot.ImageUrl = "~/Images/smtpr_16.gif";
            systemReceiveRoot.Expanded = true;
            systemRoot.Nodes.Add(systemReceiveRoot);
            
            RadTreeNode systemSendRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","Smtps").ToString());
            systemSendRoot.Category = "Send_Config";
            systemSendRoot.ImageUrl = "~/Images/smtpr_16.gif";
            systemSendRoot.Expanded = true;
            systemRoot.Nodes.Add(systemSendRoot);

            RadTreeNode systemDomainRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","Domain").ToString());
            systemDomainRoot.Category = "Domain_Config";
            systemDomainRoot.ImageUrl = "~/Images/domain_16.gif";
            systemDomainRoot.Expanded = true;
            systemRoot.Nodes.Add(systemDomainRoot);

            RadTreeNode systemMultiSendRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","MultiSend").ToString());
            systemMultiSendRoot.Category = "MultiSend_Config";
            systemMultiSendRoot.ImageUrl = "~/Images/multisend_16.gif";
            systemMultiSendRoot.Expanded = true;
            systemRoot.Nodes.Add(systemMultiSendRoot);

            RadTreeNode systemDkimRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","Dkim").ToString());
            systemDkimRoot.Category = "Dkim_Config";
            systemDkimRoot.ImageUrl = "~/Images/dkim_16.gif";
            systemMultiSendRoot.Expanded = true;
            systemRoot.Nodes.Add(systemDkimRoot);
        }
    }

    /// <summary>
    /// User variant of the tree. Its campaign section shows only the current user's own folder, and
    /// its media section has only the "Image4User" node, labelled with the "Image" resource.
    /// </summary>
    private void LoadUserMailTree() {
        MainTreeView.Nodes.Clear();
        RadTreeNode campaignRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","CampaignRoot").ToString());
        campaignRoot.Category = "Campaign";
        campaignRoot.ImageUrl = "~/Images/campaign_16.gif";
        campaignRoot.Expanded = true;
        MainTreeView.Nodes.Add(campaignRoot);
        LoadCampaignUserRoot(campaignRoot);

        if (GlobalConfig.EnableAddrBook)
        {
            RadTreeNode addrBookRoot = new RadTreeNode(this.GetGlobalResourceObject("Common","AddrBook").ToString());
            addrBookRoot.Category = "AddrBookList";
            addrBookRoot.ImageUrl = "~/Images/addrbook_16.gif";
            addrBookRoot.Expanded = true;
            MainTreeView.Nodes.Add(addrBookRoot);
        }

        RadTreeNode templeteRoot = new RadTreeNode("템플릿 관리");
        templeteRoot.Category = "TemplateList";
        templeteRoot.ImageUrl = "~/Images/template_16.gif";
        templeteRoot.Expanded = true;
        MainTreeView.Nodes.Add(templeteRoot);

        if (GlobalConfig.EnableMedia)
        {
            RadTreeNode siteManage = new RadTreeNode(this.GetGlobalResourceObject("Common","Media").ToString());
            siteManage.Category = "Media";
            siteManage.ImageUrl = "~/Images/media_16.gif";
            siteManage.Expanded = true;
            MainTreeView.Nodes.Add(siteManage);

            RadTreeNode imageNode4User = new RadTreeNode(this.GetGlobalResourceObject("Common","Image").ToString());
            imageNode4User.Category = "Image4User";
            imageNode4User.ImageUrl = "~/Images/image_16.gif";
            siteManage.Nodes.Add(imageNode4User);
        }
    }

    /// <summary>
    /// Values compared against the ct_type column of campaign tree rows.
    /// </summary>
    protected enum CampaignTreeType
    {
        Folder = 1,
        Campaign = 2
    }

    /// <summary>
    /// Values cast from the c_type column. The names of these values are used as node Category
    /// strings through ToString.
    /// </summary>
    protected enum CampaignType
    {
        Send = 1, // 1차 캠페인
        Relay = 2, // 2차 캠페인
        Secure = 3, // 보안메일
        BasicRelay = 4
    }

    /// <summary>
    /// Reads the campaign row by id and casts its c_type to CampaignType. It returns Send when no
    /// row exists.
    /// </summary>
    private CampaignType GetCampaignType(Guid cid)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            DataSet ds = Tmsp.CampaignSelectById(conn, cid);
            if (ds.Tables[0].Rows.Count > 0)
                return (CampaignType)ds.Tables[0].Rows[0]["c_type"];
        }
        return CampaignType.Send;
    }

    /// <summary>
    /// Adds the two fixed top-level branches. Each is taken only from a row whose ct_parent is
    /// Guid.Empty and whose c_id equals one hard-coded id, and only when the matching config flag
    /// is on. Every other top-level row is skipped.
    /// </summary>
    private void LoadCampaignRoot(RadTreeNode campaignRoot)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignTreeSelectAll(conn);

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            Guid parentId = (Guid)dr["ct_parent"];

            if (parentId == Guid.Empty)
            {
                Guid campaignId = (Guid)dr["c_id"];
                // The branch with this id gets the "SendRoot" category, and its whole subtree is
                // loaded as send type.
                if (campaignId == new Guid("9AA77C74-AC8B-4028-9D7E-54AF0E5D8D13") && GlobalConfig.EnableSend)
                {
                    RadTreeNode sendCampaignNode = new RadTreeNode(dr["ct_name"] as string, campaignId.ToString());
                    sendCampaignNode.Category = "SendRoot";
                    sendCampaignNode.ImageUrl = "~/Images/send_16.gif";
                    campaignRoot.Nodes.Add(sendCampaignNode);
                    LoadCampaignSub(sendCampaignNode, campaignId, CampaignType.Send);
                }
                else if (campaignId == new Guid("860D135E-4BB9-4FCB-97A4-53FDC420ED47") && GlobalConfig.EnableRelay)
                {
                    RadTreeNode sendCampaignNode = new RadTreeNode(dr["ct_name"] as string, campaignId.ToString());
                    sendCampaignNode.Category = "RelayRoot";
                    sendCampaignNode.ImageUrl = "~/Images/relay_16.gif";
                    campaignRoot.Nodes.Add(sendCampaignNode);
                    LoadCampaignSub(sendCampaignNode, campaignId, CampaignType.Relay);
                }
            }
        }
    }

    /// <summary>
    /// Looks for exactly one row that sits under the send-root id and carries the user-folder id.
    /// When it is found, only the current user's folder below it is added.
    /// </summary>
    private void LoadCampaignUserRoot(RadTreeNode campaignRoot)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignTreeSelectAll(conn);

        DataTable tb = ds.Tables[0];

        // DataTable.Select filters the in-memory rows. The Guid columns are compared with the
        // quoted literals, so this query does not touch the database.
        DataRow[] drs = tb.Select("ct_parent='9AA77C74-AC8B-4028-9D7E-54AF0E5D8D13' AND c_id='421C2F8E-8B77-402E-9063-9906A190FEF9'");
        if (drs.Length == 1)
        {
            DataRow dr = drs[0];
            Guid campaignId = (Guid)dr["c_id"];
            LoadCampaignSubEx(campaignRoot, campaignId, dr["ct_name"] as string, CampaignType.Send);
        }
    }

    /// <summary>
    /// Recursively adds every child of parentId below campaignNode. The first pass adds folders and
    /// recurses into each one; the second pass adds campaigns. Within a parent, folders therefore
    /// always come before campaigns, and each group keeps the order given by
    /// GlobalConfig.CampaignOrderBy. Each call reloads the whole tree table.
    /// </summary>
    private void LoadCampaignSub(RadTreeNode campaignNode, Guid parentId, CampaignType type)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignTreeSelectAll(conn);
        DataTable tb = ds.Tables[0];
        DataRow[] childrens = tb.Select(string.Format("ct_parent='{0}'", parentId.ToString()), GlobalConfig.CampaignOrderBy);

        // order folder
        foreach (DataRow childRow in childrens)
        {
            bool isFolder = ((int)childRow["ct_type"] == (int)CampaignTreeType.Folder);
            Guid cid = (Guid)childRow["c_id"];
            if (isFolder)
            {
                RadTreeNode folderNode = new RadTreeNode();
                folderNode.Value = cid.ToString();
                // The user-folder id always gets a fixed label and the "UserSendRoot" category,
                // whatever its stored ct_name is.
                if (cid == new Guid("421C2F8E-8B77-402E-9063-9906A190FEF9"))
                {
                    folderNode.Text = "사용자 폴더";
                    folderNode.Category = "UserSendRoot";
                }
                else
                {
                    folderNode.Text = (string)childRow["ct_name"];
                    // Type Send gives "SendFolder" and Relay gives "RelayFolder". This tests the
                    // enum name, not the parent's category.
                    folderNode.Category = (type.ToString().IndexOf("Send") != -1) ? "SendFolder" : "RelayFolder";
                }
                folderNode.ImageUrl = "~/Images/Campaign/folder_16.gif";
                campaignNode.Nodes.Add(folderNode);
                LoadCampaignSub(folderNode, cid, type);
            }
        }

        foreach (DataRow childRow in childrens)
        {
            bool isFolder = ((int)childRow["ct_type"] == (int)CampaignTreeType.Folder);
            Guid cid = (Guid)childRow["c_id"];
            if (!isFolder) // 폴더가 아닐 경우
            {
                RadTreeNode cnode = new RadTreeNode((string)childRow["ct_name"], cid.ToString());
                CampaignType campaignType = GetCampaignType(cid);
                
                // BasicRelay takes precedence over the stored c_type whenever the campaign's c_no
                // is 0. Each campaign costs two lookups by id.
                cnode.Category = IsBasicRealyCampaign(cid) ? CampaignType.BasicRelay.ToString() : campaignType.ToString();
                
                // The image follows the category by substring. "Send" gives the send icon,
                // "Secure" gives the secure icon, and everything else, including "Relay" and
                // "BasicRelay", gives the relay icon.
                cnode.ImageUrl = (cnode.Category.IndexOf("Send") != -1) ? "~/Images/Campaign/send_16.gif" : 
                    (cnode.Category.IndexOf("Secure") != -1) ? "~/Images/Campaign/secure_16.gif" : "~/Images/Campaign/relay_16.gif";
                campaignNode.Nodes.Add(cnode);
            }
        }
    }

    /// <summary>
    /// Finds the single child of parentId whose ct_name equals the login name, adds it, and then
    /// loads its whole subtree as send type. Nothing is added when there is no match or more than
    /// one.
    /// </summary>
    private void LoadCampaignSubEx(RadTreeNode campaignNode, Guid parentId, string campaignName, CampaignType type)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignTreeSelectAll(conn);
        DataTable tb = ds.Tables[0];
        // Doubling single quotes keeps a login name such as O'Neil inside the quoted filter
        // literal, so the filter reads ct_name='O''Neil'.
        DataRow[] childrens = tb.Select(string.Format("ct_parent='{0}' AND ct_name='{1}'", parentId.ToString(), System.Web.HttpContext.Current.User.Identity.Name.Replace("'", "''")));

        if (childrens.Length == 1)
        {
            DataRow childRow = childrens[0];
            Guid cid = (Guid)childRow["c_id"];
            
            RadTreeNode cnode = new RadTreeNode(childRow["ct_name"].ToString(), cid.ToString());
            if ((int)childRow["ct_type"] == (int)CampaignTreeType.Folder)
            {
                // isFolder
                cnode.Category = "SendFolder";
                cnode.ImageUrl = "~/Images/Campaign/folder_16.gif";
            }
            else
            {
                // isSend
                CampaignType campaignType = GetCampaignType(cid);
                cnode.Category = campaignType.ToString();
                // Only the exact category "Send" gets the send icon. Any other campaign type here
                // gets the secure icon.
                cnode.ImageUrl = (cnode.Category == "Send") ? "~/Images/Campaign/send_16.gif" : "~/Images/Campaign/secure_16.gif";
            }
            campaignNode.Nodes.Add(cnode);
            LoadCampaignSub(cnode, cid, type);
        }
    }

    private void LoadAddrBookRoot(RadTreeNode addrBookNode)
    {
        // empty now..
    }

    private void LoadLoginUser(RadTreeNode loginUserNode)
    {
        // empty now..
    }

    #region RightClick Command

    /// <summary>
    /// Inserts the folder row first and adds the node only after the insert succeeds. The new
    /// folder inherits send or relay from the parent category by substring: parents "SendRoot",
    /// "SendFolder" or "UserSendRoot" give "SendFolder", and all others give "RelayFolder".
    /// </summary>
    protected void CreateNewFolder(RadTreeNode parentNode)
    {
        Guid newCampaignForlderId = Guid.NewGuid();
        Guid parentCampaignId = new Guid(parentNode.Value);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Tmsp.CampaignTreeInsert(conn, null, newCampaignForlderId, "새 폴더", parentCampaignId,  (int)CampaignTreeType.Folder);

            RadTreeNode folderNode = new RadTreeNode("새 폴더", newCampaignForlderId.ToString());
            folderNode.Category = (parentNode.Category.IndexOf("Send") != -1) ? "SendFolder" : "RelayFolder";
            folderNode.ImageUrl = "~/Images/Campaign/folder_16.gif";
            parentNode.Nodes.Add(folderNode);
            // Moves the selection to the new node and expands the parent, so the next menu command
            // acts on the new node.
            folderNode.Selected = true;
            parentNode.Selected = false;
            parentNode.Expanded = true;
        }
        catch (Exception e)
        {
            // Any failure is written into the response text and not rethrown. When the insert
            // throws, the tree stays unchanged.
            Response.Write(e.Message);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Creates an empty secure campaign under the selected node. CreateSecureCampaign returns the
    /// new campaign number, and that number names the send-log table created next. A null source id
    /// means nothing is copied.
    /// </summary>
    protected void CreateSecureMail(RadTreeNode parentNode)
    {
        Guid newCampaignForlderId = Guid.NewGuid();
        Guid parentCampaignId = new Guid(parentNode.Value);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            SqlGuid parentId = SqlGuid.Null;
            SqlInt32 campaignNo;
            Tmsp.CreateSecureCampaign(conn, null, newCampaignForlderId, parentCampaignId, "새 보안메일", "새 보안메일에 대한 설명입니다.", parentId, out campaignNo);
            Tmsp.CreateSendLogTable(conn, null, campaignNo.Value);

            RadTreeNode cNode = new RadTreeNode("새 보안메일", newCampaignForlderId.ToString());
            cNode.Category = CampaignType.Secure.ToString();
            cNode.ImageUrl = "~/Images/Campaign/secure_16.gif";
            parentNode.Nodes.Add(cNode);
            cNode.Selected = true;
            parentNode.Selected = false;
            parentNode.Expanded = true;
        }
        catch (Exception e)
        {
            Response.Write(e.Message);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// The parent's category decides both the stored campaign kind and the node category. A
    /// category containing "Send" gives a send campaign, and any other category gives relay.
    /// </summary>
    protected void CreateNewCampaign(RadTreeNode parentNode)
    {

        Guid newCampaignForlderId = Guid.NewGuid();
        Guid parentCampaignId = new Guid(parentNode.Value);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            SqlGuid parentId = SqlGuid.Null;
            SqlInt32 campaignNo;
            if (IsSendCampaign(parentNode.Category))
                Tmsp.CreateSendCampaign(conn, null, newCampaignForlderId, parentCampaignId, "새 캠페인", "새 캠페인에 대한 설명입니다.", parentId, out campaignNo);
            else
                Tmsp.CreateRelayCampaign(conn, null, newCampaignForlderId, parentCampaignId, "새 캠페인", "새 캠페인에 대한 설명입니다.", parentId, out campaignNo);
            // campaignNo comes from whichever create call ran. Its Value is read, so a null
            // campaign number throws here and ends up in the catch block.
            Tmsp.CreateSendLogTable(conn, null, campaignNo.Value);

            RadTreeNode cNode = new RadTreeNode("새 캠페인", newCampaignForlderId.ToString());
            if (parentNode.Category.IndexOf("Send") != -1)
            {
                cNode.Category = CampaignType.Send.ToString();
                cNode.ImageUrl = "~/Images/Campaign/send_16.gif";
            }
            else
            {
                cNode.Category = CampaignType.Relay.ToString();
                cNode.ImageUrl = "~/Images/Campaign/relay_16.gif";
            }
            parentNode.Nodes.Add(cNode);
            cNode.Selected = true;
            parentNode.Selected = false;
            parentNode.Expanded = true;
        }
        catch (Exception e)
        {
            Response.Write(e.Message);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Copies a secure campaign as a sibling of the selected node. The name and description come
    /// from SetCampaign, and the source id is passed so that the stored procedure can copy its
    /// contents.
    /// </summary>
    private void CopySecureMail(RadTreeNode selectedNode)
    {
        RadTreeNode parentNode = (RadTreeNode)selectedNode.Parent;
        Guid campaignId = new Guid(selectedNode.Value);
        Guid parentCampaignId = new Guid(parentNode.Value);

        Guid newCampaignForlderId = Guid.NewGuid();
        string campaignName = "";
        string campaignDesc = "";
        SetCampaign(campaignId, ref campaignName, ref campaignDesc);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            SqlGuid sourceCampaignId = new SqlGuid(campaignId);
            SqlInt32 campaignNo;
            Tmsp.CreateSecureCampaign(conn, null, newCampaignForlderId, parentCampaignId, campaignName, campaignDesc, sourceCampaignId, out campaignNo);
            Tmsp.CreateSendLogTable(conn, null, campaignNo.Value);

            RadTreeNode newCNode = new RadTreeNode(campaignName, newCampaignForlderId.ToString());
            newCNode.Category = selectedNode.Category;
            newCNode.ImageUrl = selectedNode.ImageUrl;
            parentNode.Nodes.Add(newCNode);
            newCNode.Selected = true;
            selectedNode.Selected = false;
            parentNode.Expanded = true;
        }
        catch (Exception e)
        {
            Response.Write(e.Message);
        }
        finally
        {
            conn.Close();
        }
    }


    /// <summary>
    /// Copies the selected campaign into the same parent. For send parents it also rewrites the
    /// copied message so that its receive-denied block is removed. The new node reuses the source
    /// node's category and image.
    /// </summary>
    private void CopyCampaign(RadTreeNode selectedNode)
    {
        RadTreeNode parentNode = (RadTreeNode)selectedNode.Parent;

        Guid campaignId = new Guid(selectedNode.Value);
        Guid parentCampaignId = new Guid(parentNode.Value);

        Guid newCampaignForlderId = Guid.NewGuid();
        string campaignName = "";
        string campaignDesc = "";
        SetCampaign(campaignId, ref campaignName, ref campaignDesc);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            SqlGuid sourceCampaignId = new SqlGuid(campaignId);
            SqlInt32 campaignNo;
            if (IsSendCampaign(parentNode.Category))
            {
                Tmsp.CreateSendCampaign(conn, null, newCampaignForlderId, parentCampaignId, campaignName, campaignDesc, sourceCampaignId, out campaignNo);

                //1차 캠페인 이면서 setting 복사인 경우 대상자 정보도 복사
                DataSet ds = Tmsp.CampaignTargetSelectById(conn, newCampaignForlderId);
                // Reads the target row of the new copy, which the create call is expected to have
                // produced. The fields are written back unchanged except for the HTML body.
                DataRow dr = ds.Tables[0].Rows[0];
                string ct_from_addr = dr["ct_from_addr"] as string;
                string ct_from_name = dr["ct_from_name"] as string;
                string ct_toaddr_field = dr["ct_toaddr_field"] as string;
                string ct_toname_field = dr["ct_toname_field"] as string;
                string ct_subject = dr["ct_subject"] as string;
                string ct_htmlbody = dr["ct_htmlbody"] as string;
                string ct_charset = dr["ct_charset"] as string;
                int denyStart = ct_htmlbody.IndexOf("<!--RecvDenied Begin-->");
                int denyEnd = ct_htmlbody.IndexOf("<!--RecvDenied End-->");
                // Removes the block only when the begin marker is found after position 0 and
                // before the end marker. With begin at 100 and end at 180, Remove(100, 180-100+21)
                // deletes 101 characters, through the end of the 21-character end marker.
                if (denyStart > 0 && denyStart < denyEnd)
                {
                    ct_htmlbody = ct_htmlbody.Remove(denyStart, denyEnd - denyStart + ("<!--RecvDenied End-->").Length);
                }
                Tmsp.CampaignTargetMessageUpdate(conn, null, newCampaignForlderId, ct_from_addr, ct_from_name, ct_toaddr_field, ct_toname_field, ct_subject, ct_htmlbody, ct_charset);
            }
            else
                Tmsp.CreateRelayCampaign(conn, null, newCampaignForlderId, parentCampaignId, campaignName, campaignDesc, sourceCampaignId, out campaignNo);
            Tmsp.CreateSendLogTable(conn, null, campaignNo.Value);

            RadTreeNode newCNode = new RadTreeNode(campaignName, newCampaignForlderId.ToString());
            newCNode.Category = selectedNode.Category;
            newCNode.ImageUrl = selectedNode.ImageUrl;
            parentNode.Nodes.Add(newCNode);
            newCNode.Selected = true;
            selectedNode.Selected = false;
            parentNode.Expanded = true;

            // Scrolls the client tree after adding the copy.
            this.RadAjaxManager1.ResponseScripts.Add("ScrollTo()");
        }
        catch (Exception e)
        {
            Response.Write(e.Message);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Fills the name and description from the source campaign and adds the copy prefix to the
    /// name. A 48-character name plus the 3-character prefix gives 51 characters, which is cut to
    /// 50. Both values stay empty when no row is found.
    /// </summary>
    private void SetCampaign(Guid campaignId, ref string campaignName, ref string campaignDesc)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignSelectById(conn, campaignId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            campaignName = string.Format("사본-{0}", dr["c_name"] as string);
            if (campaignName.Length > 50)
                campaignName = campaignName.Substring(0, 50);

            campaignDesc = dr["c_name_desc"] as string;
        }
    }

    /// <summary>
    /// Replaces the node's children with a fresh load from the database and then re-reads its own
    /// name. The user folder keeps its fixed label.
    /// </summary>
    private void RefreshCampaign(RadTreeNode selectedNode)
    {
        selectedNode.Nodes.Clear();
        Guid campaignId = new Guid(selectedNode.Value);
        // A category containing "Send" reloads as send type, and any other category reloads as
        // relay type.
        CampaignType type = (selectedNode.Category.IndexOf("Send") != -1) ? CampaignType.Send : CampaignType.Relay;
        LoadCampaignSub(selectedNode, campaignId, type);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignTreeSelectById(conn, campaignId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            string name = (campaignId == new Guid("421C2F8E-8B77-402E-9063-9906A190FEF9")) ? "사용자 폴더" : dr["ct_name"] as string;
            selectedNode.Text = name;
            
        }
    }

    /// <summary>
    /// Deletes the selected node and its entire subtree in one transaction. The user-folder and
    /// send-root ids are never deleted.
    /// </summary>
    private void RemoveCampaign(RadTreeNode selectedNode)
    {
        Guid campaignId = new Guid(selectedNode.Value);

        if (campaignId != new Guid("421C2F8E-8B77-402E-9063-9906A190FEF9") &&
            campaignId != new Guid("9AA77C74-AC8B-4028-9D7E-54AF0E5D8D13"))
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            SqlTransaction tran = null;

            // all tree
            DataSet ds = Tmsp.CampaignTreeSelectAll(conn);
            DataTable tb = ds.Tables[0];

            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // delete child
                RemoveSubNode(conn, tran, tb, campaignId);

                // delete me
                RemoveNode(conn, tran, campaignId);

                // The tree node is removed only after the commit. A rolled-back delete therefore
                // leaves the tree unchanged.
                tran.Commit();
                ((RadTreeNode)selectedNode.Parent).Selected = true;
                selectedNode.Remove();

                ServiceCommand sc = new ServiceCommand();
                sc.DeleteCampaign();
            }
            catch (SqlException)
            {
                // Only SqlException is rolled back and swallowed. Other exceptions propagate after
                // the finally block closes the connection.
                if (tran != null)
                    tran.Rollback();
            }
            finally
            {
                conn.Close();
            }

            
        }
    }

    /// <summary>
    /// Deletes descendants depth-first, each node's children before the node itself. Every row is
    /// therefore removed before its parent.
    /// </summary>
    private void RemoveSubNode(SqlConnection conn, SqlTransaction tran, DataTable dt, Guid parentId)
    {
        DataRow[] childDrs = dt.Select(string.Format("ct_parent='{0}'", parentId.ToString()));
        foreach (DataRow dr in childDrs)
        {
            RemoveSubNode(conn, tran, dt, (Guid)dr["c_id"]);
            RemoveNode(conn, tran, (Guid)dr["c_id"]);
        }
    }

    /// <summary>
    /// Deletes one tree row inside the caller's transaction and asks the service to stop sending
    /// that campaign.
    /// </summary>
    private void RemoveNode(SqlConnection conn, SqlTransaction tran, Guid campaignId)
    {
        Tmsp.CampaignTreeDelete(conn, tran, campaignId);

        ServiceCommand sc = new ServiceCommand();
        sc.StopCampaignSending(campaignId);
    }

    #region  basicrelay

    /// <summary>
    /// Returns true exactly when the campaign's c_no is 0.
    /// </summary>
    private bool IsBasicRealyCampaign(Guid campaignId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignSelectById(conn, campaignId);
        DataRow dr = ds.Tables[0].Rows[0];
        if ((int)dr["c_no"] != 0) return false;
        return true;
    }


    #endregion


    #region Utilities

    /// <summary>
    /// A substring test. "Send", "SendRoot", "SendFolder" and "UserSendRoot" all return true, while
    /// "Relay", "RelayFolder" and "Secure" return false.
    /// </summary>
    private bool IsSendCampaign(string category)
    {
        if (category.IndexOf("Send") == -1)
            return false;
        return true;
    }

    #endregion

    #endregion

    #region ClientMenu Server Command

    /// <summary>
    /// Every command acts on the currently selected node. Unknown command names are ignored.
    /// </summary>
    private void ClientItemClickHandler(string cmd) 
    {
        switch (cmd)
        {
            case "NewCampaign":
                CreateNewCampaign(MainTreeView.SelectedNode);
                break;
            case "NewSecureMail":
                CreateSecureMail(MainTreeView.SelectedNode);
                break;
            case "NewFolder":
                CreateNewFolder(MainTreeView.SelectedNode);
                break;
            case "CopyCampaign":
                CopyCampaign(MainTreeView.SelectedNode);
                break;
            case "CopySecureMail":
                CopySecureMail(MainTreeView.SelectedNode);
                break;
            case "DeleteCampaign":
                RemoveCampaign(MainTreeView.SelectedNode);
                break;
            case "RefreshCampaign":
                RefreshCampaign(MainTreeView.SelectedNode);
                break;
            default:
                break;
        }
    }

    #endregion

}
