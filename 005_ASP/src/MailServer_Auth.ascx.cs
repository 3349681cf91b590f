/*
 * A user control that edits a mail server's authentication settings as one integer bit mask. Four
 * bits map onto check boxes, and an SSL bit has no check box but is kept in view state. The host
 * sets AuthType before the first load, Page_Load copies the bits into the boxes on that request,
 * and the AuthType getter rebuilds the mask from the boxes plus the saved SSL bit.
 */
using System;
using System.Web.UI.WebControls;

public class MailServer_Auth : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected CheckBox AnonyCheckBox;
    protected Localize Localize3;
    protected CheckBox BasicCheckBox;
    protected Localize Localize4;
    protected CheckBox CramCheckBox;
    protected Localize Localize5;
    protected CheckBox SpaCheckBox;
    protected Localize Localize6;

    public bool DisableAnonymous
    {
        get { return _disableAnonymous; }
        set { _disableAnonymous = value; }
    }

    public int AuthType
    {
        get
        {
            // Each checked box adds its flag, and the SSL flag is copied from the value saved in
            // view state. For example, Anonymous and CramMd5 checked with SSL saved gives 1 + 4 +
            // 268435456.
            _authType = (AnonyCheckBox.Checked ? (int) EnumAuthType.Anonymous : 0) +
                        (BasicCheckBox.Checked ? (int) EnumAuthType.PlainText : 0) +
                        (CramCheckBox.Checked ? (int) EnumAuthType.CramMd5 : 0) +
                        (SpaCheckBox.Checked ? (int) EnumAuthType.NTLM : 0) +
                        (((int) this.ViewState["authType"] & (int) EnumAuthType.SSL) > 0
                             ? (int) EnumAuthType.SSL
                             : 0);

            return _authType;
        }
        set
        {
            _authType = value;
            this.ViewState["authType"] = _authType;
        }
    }

    private bool _disableAnonymous;

    private int _authType;

    /// <summary>
    /// The flags are distinct powers of two, so adding them gives the same result as OR-ing them.
    /// </summary>
    enum EnumAuthType
    {
        Anonymous = 1,
        PlainText = 2,
        CramMd5 = 4,
        NTLM = 8,
        SSL = 268435456
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (_disableAnonymous)
                AnonyCheckBox.Enabled = false;

            AnonyCheckBox.Checked = ((_authType & (int) EnumAuthType.Anonymous) > 0);
            BasicCheckBox.Checked = ((_authType & (int) EnumAuthType.PlainText) > 0);
            CramCheckBox.Checked = ((_authType & (int) EnumAuthType.CramMd5) > 0);
            SpaCheckBox.Checked = ((_authType & (int) EnumAuthType.NTLM) > 0);
        }
    }
}
