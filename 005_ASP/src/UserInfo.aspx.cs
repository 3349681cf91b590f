/*
 * Shows and edits one domain user's profile, and enforces a domain check before the form is filled
 * or saved. Page_Load reads the domain and list-page parameters, builds a license key and, on
 * first load only, fills the form through LoadUserInfo. ApplyButton_Click repeats the domain
 * check, then UpdateUserInfo writes the text fields and, if a picture file was staged, streams it
 * in chunks through StoreBinaryData. GotoListPage ends both the save path and the list button,
 * either by running a client script or by redirecting to the user list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Threading;
using System.Globalization;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.Crypt;


public partial class Domain_User_UserInfo : System.Web.UI.Page
{
    private Guid _userId;
    private Guid _domainId;
    private string _page;
    protected int _noImage = 0;
    protected string _psxLicenseKey;

    public Guid UserID
    {
        get
        {
            // Reads the "user" parameter again on every access and overwrites _userId, so the
            // field only holds the most recently read value.
            _userId = WebParam.GetGuidParamValue("user");

            return _userId;
        }
    }

    protected override void InitializeCulture()
    {
        // This runs before controls are created, so the current user's UI language sets number and
        // date formats and resource lookup for the whole request.
        string sLangCode = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture gives a specific culture for formatting even when the code is
        // neutral, while the UI culture takes the code as given.
        System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(sLangCode);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(sLangCode);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Page_Load runs before click events on postbacks as well, so _domainId and _page are set
        // when ApplyButton_Click and GotoListPage read them.
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");

        // The end time is three hours after the current UTC time; both times go to Encrypt4PSX,
        // and the key is rebuilt on every request, postbacks included.
        DateTime dt1970 = DateTime.UtcNow;
        DateTime dtEnd = dt1970.AddHours(3);
        _psxLicenseKey = CryptData.Encrypt4PSX(dtEnd.AddSeconds(-746354), dtEnd);

        if (!IsPostBack)
        {
            var acInfo = WebUser.CurrentUser;
            // A domain admin passes only when both the requested domain and the user's own domain
            // equal the admin's domain; any other group type skips the check.
            if (acInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && (acInfo.DmId != _domainId || acInfo.DmId != UserDomainId()))
            {
		        // The form is left empty and cannot be saved, because the return skips
		        // LoadUserInfo.
		        ApplyButton.Enabled = false;
                return;
            }

            LoadUserInfo();

			// The same "list=false" test in GotoListPage picks the script path over the redirect.
			if (WebParam.GetStrParamValue("list") == "false")
                GoListButton.Visible = false;
        }
        
    }

    /// <summary>The domain of the user the query names.</summary>
    private Guid UserDomainId()
    {
        // Looks up the user's row by UserID and takes its "dm_id" owner value.
        return WebUtil.GetOwnerId(Mcsp.McDomainUserSelectById(new SqlConnection(GlobalConfig.ConnString), UserID), "dm_id");
    }

    private void LoadUserInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
 
		// Profile fields come from the user info set; the display name comes from a second query
		// below.
		DataSet dsData = Mcsp.McDomainUserInfoSelectById(conn, UserID);
		if (dsData.Tables[0].Rows.Count > 0)
		{
			// If more than one row comes back, each row overwrites the controls, so the last one
			// wins.
			foreach (DataRow row in dsData.Tables[0].Rows)
			{
                // A null picture length counts as 1, so the image URL is set only when the stored
                // length is above 1: null or 0 gives no image, 5000 gives the handler URL.
                _noImage = McspUtil.IsNull(row["picturelen"], 1);
				if (_noImage > 1)
				    IDPhotoImage.ImageUrl = "UserIDPhotoHandler.ashx?IDPhoto=" + UserID;
				FNameTextBox.Text = McspUtil.IsNull(row["du_firstname"], string.Empty);
				LNameTextBox.Text = McspUtil.IsNull(row["du_lastname"], string.Empty);
				MemoTextBox.Text = McspUtil.IsNull(row["du_memo"], string.Empty);

				HomeZipCodeTextBox.Text = McspUtil.IsNull(row["du_home_zipcode"], string.Empty);
				HomeCountryTextBox.Text = McspUtil.IsNull(row["du_home_country"], string.Empty);
				HomeStateTextBox.Text = McspUtil.IsNull(row["du_home_state"], string.Empty);
				HomeCityTextBox.Text = McspUtil.IsNull(row["du_home_city"], string.Empty);
				HomeStreetTextBox.Text = McspUtil.IsNull(row["du_home_street"], string.Empty);
				HomePhoneTextBox.Text = McspUtil.IsNull(row["du_home_phone"], string.Empty);
				HomeMobileTextBox.Text = McspUtil.IsNull(row["du_home_mobile"], string.Empty);

				JobCompanyTextBox.Text = McspUtil.IsNull(row["du_job_company"], string.Empty);
				JobZipCodeTextBox.Text = McspUtil.IsNull(row["du_job_zipcode"], string.Empty);
				JobCountryTextBox.Text = McspUtil.IsNull(row["du_job_country"], string.Empty);
				JobStateTextBox.Text = McspUtil.IsNull(row["du_job_state"], string.Empty);
				JobCityTextBox.Text = McspUtil.IsNull(row["du_job_city"], string.Empty);
				JobStreetTextBox.Text = McspUtil.IsNull(row["du_job_street"], string.Empty);

				JobDepartmentTextBox.Text = McspUtil.IsNull(row["du_job_department"], string.Empty);
				JobTitleTextBox.Text = McspUtil.IsNull(row["du_job_title"], string.Empty);
				JobPhoneTextBox.Text = McspUtil.IsNull(row["du_job_phone"], string.Empty);
				JobFaxTextBox.Text = McspUtil.IsNull(row["du_job_fax"], string.Empty);
				JobWebPageTextBox.Text = McspUtil.IsNull(row["du_job_webpage"], string.Empty);
			}
		}

		DataSet dsData2 = Mcsp.McDomainUserSelectById(conn, UserID);
		if (dsData2.Tables[0].Rows.Count > 0)
		{
			foreach (DataRow row in dsData2.Tables[0].Rows)
                DispNameTextBox.Text = McspUtil.IsNull(row["du_name"], string.Empty);
		}
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        var acInfo = WebUser.CurrentUser;
        if (acInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && (acInfo.DmId != _domainId || acInfo.DmId != UserDomainId()))
            return;

        UpdateUserInfo();
    }
        
    private void UpdateUserInfo()
    {
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		FileStream fileStream = null;

        // GetFileName keeps only the last part of the hidden field's value, so the file is looked
        // up by bare name directly under WebTemp.
        string filename = Path.GetFileName(ImageIDHiddenField.Value);
        if (!string.IsNullOrEmpty(filename))
        {
            string path = Request.PhysicalApplicationPath + @"WebTemp\";
		    path += filename;
		    if (System.IO.File.Exists(path))
			    fileStream = new FileStream(path, FileMode.Open);
        }

		string firstName = FNameTextBox.Text;
		string lastName = LNameTextBox.Text;
		string displayName = DispNameTextBox.Text;
		string memo = MemoTextBox.Text;

		string homeZipcode = HomeZipCodeTextBox.Text;
		string homeCountry = HomeCountryTextBox.Text;
		string homeState = HomeStateTextBox.Text;
		string homeCity = HomeCityTextBox.Text;
		string homeStreet = HomeStreetTextBox.Text;
		string homeTel = HomePhoneTextBox.Text;
		string homeMobile = HomeMobileTextBox.Text;

		string job_company = JobCompanyTextBox.Text;
		string job_zipcode = JobZipCodeTextBox.Text;
		string job_country = JobCountryTextBox.Text;
		string job_state = JobStateTextBox.Text;
		string job_city = JobCityTextBox.Text;
		string job_street = JobStreetTextBox.Text;
		string job_department = JobDepartmentTextBox.Text;
		string job_title = JobTitleTextBox.Text;
		string job_tel = JobPhoneTextBox.Text;
		string job_fax = JobFaxTextBox.Text;
		string job_webpage = JobWebPageTextBox.Text;

		try
		{
			conn.Open();

            SqlBinary pointer = SqlBinary.Null;
            // The update fills the ref pointer, which StoreBinaryData later uses as the target for
            // the picture bytes.
            Mcsp.McDomainUserInfoUpdate(conn, null, UserID,
                                        firstName, lastName, string.Empty, displayName, string.Empty, string.Empty,
                                        homeStreet, homeCity, homeZipcode, homeState, homeCountry, homeTel, string.Empty, homeMobile, string.Empty,
                                        job_street, job_city, job_zipcode, job_state, job_country,
                                        job_webpage, job_tel, job_fax, string.Empty,
                                        job_company, job_title, job_department, string.Empty, memo, ref pointer);

			Mcsp.McDomainUserDisplayNameUpdate(conn, null, UserID, displayName);

            // The picture is written only when a staged file was found and opened.
            if (!string.IsNullOrEmpty(filename) && fileStream != null)
			    StoreBinaryData(conn, (byte[])pointer, fileStream);
		}
		catch (SqlException ex)
		{
			// On a SQL error the message is written into the response and the return skips
			// GotoListPage, so the page stays put.
			Response.Write(string.Format("UserInfo.aspx Error: {0}", ex.Message));
			return;
		}
		finally
		{
			conn.Close();
		}

        GotoListPage();
    }

    protected void StoreBinaryData(SqlConnection conn, byte[] pointer, Stream stream)
    {
        int BufferSize = 16384;

        // UPDATETEXT with a delete length of 0 inserts each chunk at @Offset without removing
        // existing bytes.
        SqlCommand update = new SqlCommand("UPDATETEXT McDomainUserInfo.du_picture @Pointer @Offset 0 @Bytes", conn);

        // The pointer is sent as 16-byte binary, the size this parameter is declared with.
        SqlParameter pNew = update.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
        pNew.Value = pointer;

        SqlParameter pBytes = update.Parameters.Add("@Bytes", SqlDbType.Image, BufferSize);
        SqlParameter pOffset = update.Parameters.Add("@Offset", SqlDbType.Int);
        pOffset.Value = 0;

        BinaryReader reader = new BinaryReader(stream);
        byte[] buffer = reader.ReadBytes(BufferSize);
        int offset = 0;
        // ReadBytes returns an empty array at end of stream, which ends the loop. A 40000-byte
        // file goes in as 16384, 16384 and 7232 bytes at offsets 0, 16384 and 32768.
        while (buffer.Length > 0)
        {
            pBytes.Value = buffer;
            update.ExecuteNonQuery();
            offset += BufferSize;
            pOffset.Value = offset;
            buffer = reader.ReadBytes(BufferSize);
        }
        reader.Close();
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    void GotoListPage()
    {
        if (WebParam.GetStrParamValue("list") == "false")
        {
            // The registration check stops a second copy of the UserInfoUpdated() call from being
            // added in the same request.
            if (ClientScript.IsClientScriptBlockRegistered(GetType(), "clientScript"))
            {
                return;
            }
            ClientScript.RegisterClientScriptBlock(GetType(), "clientScript", "UserInfoUpdated();", true); 
            return;
        }

	    // Returns to the list for the same domain and the page number the page was opened with,
	    // which defaults to "0".
	    Response.Redirect(string.Format("UserList.aspx?value={0}&page={1}", _domainId.ToString(), _page));
    }
}
