using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using TORVINIA.MailCarrier.StgBase;

/// <summary>
/// Who is logged on to the console. Forms authentication carries "sa|{id}" for a system
/// administrator and "du|{du_id}" for a domain administrator; the rest is looked up once per
/// session.
/// </summary>
public class WebUser
{
    public class AdminInfo
    {
        /// <summary>The forms authentication name it was made for.</summary>
        internal string Name;

        /// <summary>The system administrator's id, or user@domain of a domain administrator.</summary>
        public string UserId { get; internal set; } = "";
        public Guid DuId { get; internal set; }
        public Guid DmId { get; internal set; }
        public Mcsp.AccessGroupType GroupType { get; internal set; }

        /// <summary>"ko" or "en", chosen on the logon page.</summary>
        public string UiLanguage { get; internal set; }
    }

    const string SessionKey = "WebUser.AdminInfo";

    public static AdminInfo CurrentUser
    {
        get
        {
            HttpContext context = HttpContext.Current;
            string name = context.User.Identity.IsAuthenticated ? context.User.Identity.Name : "";
            AdminInfo info = context.Session == null ? null : context.Session[SessionKey] as AdminInfo;
            if (info == null || info.Name != name)
            {
                info = Load(name);
                HttpCookie language = context.Request.Cookies["DefaultLanguage"];
                info.UiLanguage = language != null && language.Value != "" ? language.Value : "en";
                if (context.Session != null)
                    context.Session[SessionKey] = info;
            }
            return info;
        }
    }

    /// <summary>Forgets the session's user, so the next request looks it up again.</summary>
    public static void ExpireSession()
    {
        HttpContext.Current.Session.Remove(SessionKey);
    }

    static AdminInfo Load(string name)
    {
        AdminInfo info = new AdminInfo { Name = name };
        if (name.StartsWith("sa|"))
        {
            info.UserId = name.Substring(3);
            info.GroupType = Mcsp.AccessGroupType.SystemAdmin;
        }
        else if (name.StartsWith("du|"))
        {
            // The user's first group (a domain administrator's DomainAdmin group comes first).
            info.DuId = new Guid(name.Substring(3));
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataRow user = Mcsp.McDomainUserSelectById(conn, info.DuId).Tables[0].Rows[0];
            DataRow domain = Mcsp.McDomainSelectByUser(conn, info.DuId).Tables[0].Rows[0];
            DataTable groups = Mcsp.McAccessGroupSelectByUser(conn, info.DuId).Tables[0];
            info.DmId = (Guid)domain["dm_id"];
            info.UserId = (string)user["du_userId"] + "@" + (string)domain["dm_name"];
            if (groups.Rows.Count > 0)
                info.GroupType = (Mcsp.AccessGroupType)groups.Rows[0]["ag_type"];
        }
        return info;
    }
}
