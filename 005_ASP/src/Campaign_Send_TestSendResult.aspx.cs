/*
 * Sends a test mail for one campaign and then waits for its result log. The AJAX argument
 * "RequestTestSend|email" calls RequestTestSend. That method first validates the address. In one
 * transaction it then stores the final body, clears the old test log and sets the test recipient,
 * asks the send service to start, and commits. The handler then polls the test log. When rows
 * appear they are bound to CampaignTestResultGrid with a success message, and otherwise a timeout
 * message is shown. Page_Load sets _campaign on every request, and all the methods share it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using Telerik.Web.UI;

public partial class Campaign_Send_TestSendResult : System.Web.UI.Page
{
    private Guid _campaign;

    protected void Page_Load(object sender, EventArgs e)
    {
        _campaign = WebParam.GetGuidParamValue("campaign");
    }

    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] args = e.Argument.Split('|');

        if (args[0] == "RequestTestSend")
        {
            Boolean isSucc = false;
            // If RequestTestSend fails, it has already written the error to AlertMsgLabel, so no
            // polling happens.
            if (RequestTestSend(args[1]) == true)
            {
                //5초 간격으로 12번(1분간)을 반복해서 리포트를 가져옴.
                for (int i = 0; i < 12; ++i)
                {
                    // Polling blocks the request thread: 12 rounds of 5 seconds wait up to 60
                    // seconds, plus the extra 10 seconds below.
                    System.Threading.Thread.Sleep(5000);

                    int resultCnt = GetResultLogCount();
                    // The first round with any log rows ends the loop. For example, if 2 rows are
                    // found after 15 seconds, the code waits 10 more seconds, because 2 is less
                    // than 3, and then binds whatever the log holds.
                    if (resultCnt > 0)
                    {
                        //결과가 3건 미만이면 10초 더 기다린 후 리포팅을 확인함.
                        if (resultCnt < 3)
                            System.Threading.Thread.Sleep(10000);

                        LoadCampaignTestLog(_campaign);
                        AlertMsgLabel.ForeColor = Color.Blue;
                        AlertMsgLabel.Text = "메일 발송 테스트를 성공적으로 마쳤습니다.";

                        isSucc = true;
                        break;
                    }
                }

                //테스트가 제대로 이루어지지 않았을 때에 대한 처리.
                if (isSucc == false)
                {
                    AlertMsgLabel.ForeColor = Color.Red;
                    AlertMsgLabel.Text = "대기 시간 내에 메일 발송 테스트가 완료되지 않았습니다. 탭스 메일러 서비스가 실행 중인지 확인 바랍니다.";
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the address fails WebUtils.ValidationEmail or a step throws before isSucc
    /// is set; the exception message is then shown in red in AlertMsgLabel.
    /// </summary>
    private Boolean RequestTestSend(String email)
    {
        /*
         * 처리순서
         * 1. DB에 대상자 정보 저장
         * 2. 메일발송 요청
        */

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;

        //메일발송 서비스 제어
        ServiceCommand sc = new ServiceCommand();
        Boolean isSucc = false;

        try
        {
            //DB에서 캠페인 대상 정보를 원본 포맷으로 읽어들임.
            DataSet dsCampaignTarget = TORVINIA.Mailer.StgBase.Tmsp.CampaignTargetSelectById(conn, _campaign);
            DataRow dr = dsCampaignTarget.Tables[0].Rows[0];

            // The stored ct_htmlbody is passed unchanged to CampaignTargetFinalHtmlBodyUpdate as
            // the final body.
            String htmlBody = dr["ct_htmlbody"] as String;
            conn.Open();
            tran = conn.BeginTransaction();

            // An invalid address throws inside the try block, so the transaction that was already
            // started is rolled back in the catch.
            if(WebUtils.ValidationEmail(email))
            {
                //치환변수 포함된 최종본문 Update
                TORVINIA.Mailer.StgBase.Tmsp.CampaignTargetFinalHtmlBodyUpdate(conn, tran, _campaign, htmlBody);

                //테스트 발송 결과 Log 리셋.
                TORVINIA.Mailer.StgBase.Tmsp.CampaignTestLogDelete(conn, tran, _campaign);

                //대상자 파일에 테스트 메일을 삽입
                TORVINIA.Mailer.StgBase.Tmsp.CampaignTargetUpdateTestToAddr(conn, tran, _campaign, email);

                //SendService 호출
                sc.TestSending(_campaign);

                
                isSucc = true;
                   
                tran.Commit();

            }
            else
            {
                throw new Exception("유효한 이메일 주소를 입력해주십시오.");
            }
        }
        catch (Exception ex)
        {
            AlertMsgLabel.ForeColor = Color.Red;
            AlertMsgLabel.Text = ex.Message;
            // tran is still null when the failure happens before BeginTransaction, for example
            // while reading the target or opening the connection.
            if (tran != null)
                tran.Rollback();
            

        }
        finally
        {
            conn.Close();
        }
        return isSucc;    
    }

    private void LoadCampaignTestLog(Guid campaign)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {

            // Reads the test log for _campaign and binds the whole DataSet to the grid.
            DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.CampaignTestLogSelectById(conn, _campaign);
            CampaignTestResultGrid.DataSource = ds;
            CampaignTestResultGrid.DataBind();
        }
    }

    private int GetResultLogCount()
    {
        int returnCnt = 0;
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {

            DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.CampaignTestLogSelectById(conn, _campaign);
            // Counts the rows returned by the same log query that LoadCampaignTestLog binds.
            returnCnt = ds.Tables[0].Rows.Count;
        }

        return returnCnt;
    }

    /// <summary>
    /// Maps an integer error type to a short label through SmtpsErrType. Values outside the five
    /// cases return an empty string.
    /// </summary>
    protected String GetErrorTypeLog(int type)
    {
        TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType errType = (TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType)type;
        String result = "";
        switch(errType)
        {
            case TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType.None:
                result = "없음";
                break;
            case TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType.Dns:
                result = "DNS";
                break;
            case TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType.Tcp:
                result = "TCP";
                break;
            case TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType.Smtp:
                result = "SMTP";
                break;
            case TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType.System:
                result = "SYSTEM";
                break;
        }

        return result;
    }
}
