using System;
using Microsoft.Win32;
using TORVINIA.MailCarrier.StgBase;

namespace Backend.Tests
{
    /// <summary>Domains and their users for the tests, made the way the console and csvimport make them.</summary>
    public static class Domains
    {
        static readonly Database Db = Database.Shared;

        /// <summary>Registry as the installer leaves it, and a new domain made as the console makes it.</summary>
        public static Guid NewDomain(string name)
        {
            using (var key = Tool.SystemKey())
            {
                key.SetValue("Conn String", $"Provider=SQLOLEDB;Data Source=127.0.0.1,{Database.Port};Initial Catalog={Db.Name};User ID=sa;Password=sa");
                key.SetValue("UseEncryptPassword", 1, RegistryValueKind.DWord);
            }
            using (var conn = Db.Open())
                return Mcsp.McDomainInsert(conn, null, name, "");
        }

        /// <summary>An enabled user of the domain, made by csvimport's DomainUser.CreateUser.</summary>
        public static Guid NewUser(Guid dmId, string account, string name)
        {
            var user = new csvimport.DomainUser(Db.ConnString);
            return user.CreateUser(dmId, account, name, "pw", Mcsp.UserForwardFlag.Normal, "", Mcsp.UserSpamFlag.Mark,
                Mcsp.UserServiceFlag.UseAll, 1024 * 1024, 1024 * 1024, user.GetDomainUsersAccessGroup(dmId));
        }
    }
}
