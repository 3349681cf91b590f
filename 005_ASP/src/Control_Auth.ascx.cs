/*
 * Lets a parent set authentication flags and credentials before the control first loads, then
 * reports the user's current choices back. The setters only store values, which Page_Load copies
 * into the checkboxes and textboxes on the first request. The getters always read the controls
 * instead.
 */
using System;
using Telerik.Web.UI;

public partial class System_Control_Auth : System.Web.UI.UserControl
{
    //AuthType = 1; Anonymous
    //AuthType = 2; PlaintText
    //AuthType = (2^28); SSL
    enum EnumAuthType
    {
        Anonymous = 1,
        PlainText = 2,
        SSL = 1 << 28
    }

    int _authType = 0;
    public int AuthType
    {
        get
        {
            // Sums the bit values of the checked boxes, e.g. both checked gives 1 + 2 = 3; the SSL
            // bit is never produced here, and any stored value is replaced.
            _authType = (AnonyCheckBox.Checked ? (int)EnumAuthType.Anonymous : 0) + (BasicCheckBox.Checked ? (int)EnumAuthType.PlainText : 0);
            return _authType;
        }

        set
        {
            _authType = value;
        }
    }

    string _authLoginId = null;
    public string AuthId
    {
        get
        {
            return AuthIdTextBox.Text;
        }

        set
        {
            _authLoginId = value;
        }
    }

    string _authLoginPwd = null;
    public string AuthPwd
    {
        get
        {
            return AuthPwdTextBox.Text;
        }

        set
        {
            _authLoginPwd = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Decodes the stored flags with bitwise tests, so 3 checks both boxes and 0 checks
            // neither.
            AnonyCheckBox.Checked = (_authType & (int)EnumAuthType.Anonymous) > 0;
            BasicCheckBox.Checked = (_authType & (int)EnumAuthType.PlainText) > 0;

            AuthIdTextBox.Text = _authLoginId;
            AuthPwdTextBox.Text = _authLoginPwd;
        }
    }
}
