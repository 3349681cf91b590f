using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Routing;
using TORVINIA.MailCarrier.Crypt;

using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.StgBase;

namespace ASP
{
    /// <summary>
    /// Application-wide event handlers; only start-up and per-request work do anything.
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            // application 시작 시 실행되는 코드
            GlobalConfig.InitConfig();
            // Local settings load before the SDK is initialised below, in this order on every
            // application start.
            AppSetting.Load();

            // The MC7DB connection string must be configured; if it is absent the indexer returns
            // null and start-up fails on this line.
            string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["MC7DB"].ConnectionString;
            // The temp folder is resolved to a physical path once and passed to the SDK along with
            // the connection string.
            string tempDirectory = System.Web.HttpContext.Current.Server.MapPath("~/WebTemp");
            TORVINIA.MailCarrier.WebSDK.GlobalConfig.Initialize(connectionString, tempDirectory, true);
        }

        /// <summary>
        /// Runs for every request, so ThumbnailModule sees each URL before the page handles it.
        /// </summary>
        void Application_BeginRequest(object sender, EventArgs e)
        {
            // The Mailer's image lists ask for "<image>.aspx?thumb&<ext>": the thumbnail, made when missing.
            ThumbnailModule.Start(Context);
        }

        void Application_End(object sender, EventArgs e)
        {
            //  application가 끝날 때 실행되는 코드
        }

        void Application_Error(object sender, EventArgs e)
        {
            // 처리되지 않은 오류가 발생했을 때 실행되는 코드 
        }

        void Session_Start(object sender, EventArgs e)
        {
            // 세션이 시작될 때 실행되는 코드
        }

        void Session_End(object sender, EventArgs e)
        {
            // Session_End 이벤트는 InProc SessionState 모드로 설정된 경우에만 발생합니다. 
        }
    }
}
