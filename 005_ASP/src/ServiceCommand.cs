/*
 * Sends commands to a background mail service by inserting a row into a command queue and then
 * signalling a machine-wide named event so the service wakes. The event is opened first, so when
 * it does not exist nothing is queued, and every failure is swallowed without notice. IsRunService
 * reads the ServiceStarted setting and is true only for the exact text true.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using TORVINIA.Mailer;
using TORVINIA.Mailer.StgBase;

public class ServiceCommand
{
    public ServiceCommand()
    {
    }

    public void SetConfig()
    {
        SetCommand("SMTP_SET_CONFIG", "", "");
    }

    public void StopCampaignSending(Guid campaignId)
    {
        // Campaign ids are passed in the braced GUID form, such as {xxxxxxxx-...}.
        SetCommand("SMTP_STOP_SENDER", campaignId.ToString("B"), "");
    }

    public void SetLicense()
    {
        SetCommand("SET_LICENSE", "", "");
    }

    public void TestSending(Guid campaignId)
    {
        SetCommand("SMTP_TEST_SENDING", campaignId.ToString("B"), "");
    }

    public void DeleteCampaign()
    {
        SetCommand("DELETE_CAMPAIGN", "", "");
    }

    public bool IsRunService
    {
        get
        {
            bool result = false;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                string value;
                Tmsp.GlobalConfigGetValue(conn, "ServiceStarted", out value);

                result = value == "true" ? true : false;
            }
            finally
            {
                conn.Close();
            }

            return result;
        }
    }

    private void SetCommand(string command, string param1, string param2)
    {
        EventWaitHandle wh = null;
        try
        {
            wh = EventWaitHandle.OpenExisting(@"Global\TM4_COMMAND_EVENT");

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                Tmsp.CommandQueueInsert(conn, null, command, param1, param2);
            }
            finally
            {
                conn.Close();
            }

            // The event is signalled only after the insert returns, so the woken service can find
            // the new row.
            wh.Set();
        }
        catch
        {
        }
    }
}
