/*
 * User control that edits a resource's access list. Each UserListBox item value is "G<id>;<flag>"
 * for an access group or "U<id>;<flag>" for a domain user. The host sets DomainId, ResourceId,
 * DefaultAccessFlag, AccessFlagXml and DisableAddOrgzButton before the first load. That load lists
 * the existing access entries and binds AuthorityList from the XML, and the state is kept in
 * ViewState for postbacks. AJAX requests add owners with the default flag. Selecting an item shows
 * its flags, and toggling flags rewrites the item's value. The host reads the results through
 * ResourceAccessList and DeletedResourceAccessList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.IO;

using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;
using Mc = TORVINIA.MailCarrier.StgBase.Mcsp;


public partial class Domain_Access_ResourceAccess : System.Web.UI.UserControl 
{
    Guid _domainId;
    Guid _resId;
    int _defAccessFlag;
    bool _disableAddOrgzButton;

    /// <summary>
    /// Holds the full item values removed by DelButton, flag included. The same list object is
    /// placed in ViewState, so entries added later in the request are saved with it.
    /// </summary>
    ArrayList _delResList = new ArrayList();
    string _accessFlagXml = "";

    public Guid DomainId
    {
        get { return _domainId; }
        set { _domainId = value; }
    }

    public Guid ResourceId
    {
        get { return _resId; }
        set { _resId = value; }
    }

    public int DefaultAccessFlag
    {
        get { return _defAccessFlag; }
        set { _defAccessFlag = value; }
    }

    public string AccessFlagXml
    {
        get { return _accessFlagXml; }
        set { _accessFlagXml = value; }
    }

    public bool DisableAddOrgzButton
    {
        get { return _disableAddOrgzButton; }
        set { _disableAddOrgzButton = value; }
    }

    /// <summary>
    /// Parses each removed value. A leading 'G' gives a user-group owner and anything else a domain
    /// user. For example, "G&lt;id&gt;;3" gives EOT_USERGROUP with flag 3.
    /// </summary>
    public List<ResourceAccess> DeletedResourceAccessList
    {
        get
        {
            List<ResourceAccess> ret = new List<ResourceAccess>();

            for (int i = 0; i < _delResList.Count; ++i)
            {
                string[] ids = ((String)_delResList[i]).Split(';');
                
                string sid = ids[0];

                ResourceAccess access = new ResourceAccess();
                access.OwnerType = (sid[0] == 'G') ? ResourceAccess.EnumOwnerType.EOT_USERGROUP : ResourceAccess.EnumOwnerType.EOT_DOMAINUSER;
                access.OwnerId = new Guid(sid.Substring(1));
                access.AccessFlag = Int32.Parse(ids[1]);

                ret.Add(access);
            }

            return ret;
        }
    }

    /// <summary>
    /// Built from the list box as it stands now, with the same parsing as the deleted list.
    /// </summary>
    public List<ResourceAccess> ResourceAccessList
    {
        get
        {
            List<ResourceAccess> ret = new List<ResourceAccess>();

            foreach (ListItem item in UserListBox.Items)
            {
                string[] ids = item.Value.Split(';');
                string sid = ids[0];

                ResourceAccess access = new ResourceAccess();
                access.OwnerType = (sid[0] == 'G') ? ResourceAccess.EnumOwnerType.EOT_USERGROUP : ResourceAccess.EnumOwnerType.EOT_DOMAINUSER;
                access.OwnerId = new Guid(sid.Substring(1));
                access.AccessFlag = Int32.Parse(ids[1]);

                ret.Add(access);
            }

            return ret;
        }
    }

    /// <summary>
    /// Adds every group of this domain whose ag_type equals groupType, giving each the given
    /// accessFlag.
    /// </summary>
    public void AddAccessGroup(Mc.AccessGroupType groupType, int accessFlag)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mc.McAccessGroupSelectByDomain(conn, _domainId);
        // The filter compares ag_type against the enum's integer value.
        DataRow[] rows = ds.Tables[0].Select(String.Format("ag_type={0}", (int)groupType));
        foreach (DataRow dr in rows)
        {
            string name = (string)dr["ag_name"];
            string value = String.Format("G{0};{1}",
                        dr["ag_id"].ToString(),
                        accessFlag);

            UserListBox.Items.Add(new ListItem(name, value));
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (_disableAddOrgzButton)
                AddOrgzButton.Enabled = false;

            SetAccessInfo();

            // These values are restored from ViewState in the else branch on postbacks.
            ViewState["DomainId"] = _domainId;
            ViewState["ResourceId"] = _resId;
            ViewState["DefaultAccessFlag"] = _defAccessFlag;
            ViewState["DelResList"] = _delResList;
            

            // Access Flag
            try
            {
                // The flag choices come from the XML as a DataSet. AuthorityList stays disabled
                // until an owner is selected. Malformed XML leaves the list unbound.
                StringReader sr = new StringReader(_accessFlagXml);
                DataSet ds = new DataSet();
                ds.ReadXml(sr);

                AuthorityList.DataSource = ds;
                AuthorityList.DataBind();
                AuthorityList.Enabled = false;
            }
            catch (XmlException)
            {
            }
        }
        else
        {
            // These casts expect the first request to have stored all four keys.
            _domainId = (Guid)ViewState["DomainId"];
            _resId = (Guid)ViewState["ResourceId"];
            _defAccessFlag = (int)ViewState["DefaultAccessFlag"];
            _delResList = (ArrayList)ViewState["DelResList"];
        }
    }


    /// <summary>
    /// Lists groups first and then users, each with the flag stored for this resource.
    /// </summary>
    protected void SetAccessInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        ///////////////////// AccessGroup

        DataSet ds = Mc.McResourceAccessGroupSelectByResource(conn, _resId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["ag_name"];
            string value = String.Format("G{0};{1}", dr["ag_id"].ToString(), (int)dr["accessFlag"]);

            UserListBox.Items.Add(new ListItem(name, value));
        }


        ///////////////////// User

        ds = Mc.McResourceDomainUserSelectByResource(conn, _resId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = String.Format("{0} ({1})", (string)dr["du_userId"], (string)dr["du_name"]);
            string value = String.Format("U{0};{1}", dr["du_id"].ToString(), (int)dr["accessFlag"]);

            UserListBox.Items.Add(new ListItem(name, value));
        }
    }


    ////////////////////////////////////////////////////////////////////
    // RadAjaxManager

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // The argument is 'G' or 'U' followed by ids separated by ';'. Empty pieces are skipped,
        // so "G<id1>;<id2>;" adds two groups. Ids with no matching row are ignored.
        if (e.Argument[0] == 'G')
        {
            string[] ids = e.Argument.Substring(1).Split(';');

            foreach (string id in ids)
            {
                if (id == "") continue;

                DataSet ds = Mc.McAccessGroupSelectById(conn, new Guid(id));
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];

                    if (!IsExistItem(id))
                    {
                        string name = (string)dr["ag_name"];
                        string value = "G" + id + ";" + _defAccessFlag.ToString();

                        UserListBox.Items.Add(new ListItem(name, value));
                    }
                }
            }
        }
        else if (e.Argument[0] == 'U')
        {
            string[] ids = e.Argument.Substring(1).Split(';');

            foreach (string id in ids)
            {
                if (id == "") continue;

                DataSet ds = Mc.McDomainUserSelectById(conn, new Guid(id));
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];

                    if (!IsExistItem(id))
                    {
                        string name = String.Format("{0} ({1})", (string)dr["du_userId"], (string)dr["du_name"]);
                        string value = "U" + id + ";" + _defAccessFlag.ToString();

                        UserListBox.Items.Add(new ListItem(name, value));
                    }
                }
            }
        }
    }


    /// <summary>
    /// Looks for id as a substring of each full value, so an id already listed under either 'G' or
    /// 'U' counts as present.
    /// </summary>
    protected bool IsExistItem(string id)
    {
        foreach (ListItem item in UserListBox.Items)
        {
            if (item.Value.Contains(id))
                return true;
        }

        return false;
    }


    protected void UserListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Items built by this control split into exactly the owner part and the flag.
        string[] ids = UserListBox.SelectedValue.Split(';');

        if (ids.GetLength(0) == 2)
        {
            int accessFlag = int.Parse(ids[1]);

            // A flag choice is checked when its value shares a bit with the owner's flag. With
            // flag 5 and choices 1, 2 and 4, choices 1 and 4 are checked.
            foreach (ListItem item in AuthorityList.Items)
                item.Selected = ((accessFlag & int.Parse(item.Value)) > 0);

            AuthorityList.Enabled = true;
        }
    }
    

    protected void DelButton_Click(object sender, EventArgs e)
    {
        if (UserListBox.SelectedIndex != -1)
        {
            // The value is recorded before removal so DeletedResourceAccessList can still report
            // the owner and its flag.
            _delResList.Add(UserListBox.SelectedValue);
            UserListBox.Items.RemoveAt(UserListBox.SelectedIndex);
            AuthorityList.Enabled = false;
        }
    }


    protected void AuthorityList_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (UserListBox.SelectedIndex != -1)
        {
            // 권한 합계
            int accessFlag = 0;
            // The flag is the sum of the checked values. Checking 1 and 4 gives 5.
            foreach (ListItem item in AuthorityList.Items)
                accessFlag += (item.Selected) ? int.Parse(item.Value) : 0;

            // 선택 항목 변경
            string[] ids = UserListBox.SelectedValue.Split(';');
            // Only the flag part changes. The "G<id>" or "U<id>" prefix is kept.
            UserListBox.SelectedItem.Value = ids[0] + ";" + accessFlag.ToString();
        }
    }
}
