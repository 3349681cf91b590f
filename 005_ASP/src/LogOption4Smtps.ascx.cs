/*
 * Logging options for the mail service. Bit 1 of a flag value selects file logging and bit 2
 * selects database logging, and a separate check box turns on detailed logging. The host sets
 * EtcFlag before the first load so Page_Load can check the boxes. Reading EtcFlag rebuilds the
 * value from the boxes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_LogOption4Smtps : System.Web.UI.UserControl
{
    enum EnumEtcFlag : int
    {
        FileLogging = 1,
        DatabaseLogging = 2,
    };

    int _etcFlag;

    public int EtcFlag
    {
        get
        {
            // Rebuilt from the boxes on every read, so bits other than 1 and 2 given through the
            // setter are dropped. For example, with both boxes checked the result is 1 | 2 = 3.
            _etcFlag = 0;

            if (FileCheckBox.Checked)
                _etcFlag |= (int)EnumEtcFlag.FileLogging;

            if (DbCheckBox.Checked)
                _etcFlag |= (int)EnumEtcFlag.DatabaseLogging;

            return _etcFlag;
        }
        set { _etcFlag = value; }
    }
    public bool TransLogging
    {
        get { return DetailCheckBox.Checked; }
        set { DetailCheckBox.Checked = value; }
    }
    public string FileLoggingDesc
    {
        set { DescLabel1.Text = value; }
    }
    public string DbLoggingDesc
    {
        set { DescLabel2.Text = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            FileCheckBox.Checked = ((_etcFlag & (int)EnumEtcFlag.FileLogging) > 0);
            DbCheckBox.Checked = ((_etcFlag & (int)EnumEtcFlag.DatabaseLogging) > 0);
            // Checked only on the first request. The detailed-logging box keeps its value but
            // cannot be changed.
            if (GlobalConfig.SchemaVersion < 740)
                DetailCheckBox.Enabled = false;
        }
    }
}
