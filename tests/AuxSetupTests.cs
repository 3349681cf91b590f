/*
 * Runs auxsetup.exe through Tool.Run with each install switch and checks the exit code and the
 * files it leaves. -webconfig fills a web.config from a stored OLE DB connection string and an
 * install folder. -quiet fills only the folder. -dh has the folder's openssl write DH parameters.
 * -snapin and -unsnapin exit with zero and leave an empty folder empty.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Backend.Tests
{
    /// <summary>auxsetup's switches, each run from Program.Main as the installer runs it.</summary>
    public class AuxSetupTests
    {
        [Fact]
        public void WebConfigFillsInstallFolderAndSqlClientConnectionString()
        {
            using (var key = Tool.SystemKey())
                key.SetValue("Conn String", "Provider=SQLOLEDB;Data Source=127.0.0.1,1433;Initial Catalog=MC7;User ID=sa;Password=pw1");
            string dir = Tool.NewFolder("webcfg");
            string file = Path.Combine(dir, "web.config");
            File.WriteAllText(file, "<add name=\"MC7DB\" connectionString=\"%CONNSTR%\" /><add key=\"Root\" value=\"%INSTDIR%\" />");

            var run = Tool.Run("auxsetup.exe", $"-webconfig \"{file}\" /opt/mc7");

            Assert.Equal(0, run.Exit);
            Assert.Equal("<add name=\"MC7DB\" connectionString=\"Server=127.0.0.1,1433;Database=MC7;Uid=sa;Pwd=pw1\" /><add key=\"Root\" value=\"/opt/mc7\" />",
                File.ReadAllText(file, Encoding.UTF8));
        }

        [Fact]
        public void QuietFillsInstallFolderOnly()
        {
            string dir = Tool.NewFolder("quiet");
            string file = Path.Combine(dir, "setup.ini");
            File.WriteAllText(file, "path=%INSTDIR%\\bin\nconn=%CONNSTR%\n", Encoding.ASCII);

            var run = Tool.Run("auxsetup.exe", $"-quiet \"{file}\" /opt/mc7");

            Assert.Equal(0, run.Exit);
            // Only %INSTDIR% is replaced. The backslash after it stays as written, and %CONNSTR%
            // is left as a literal even though a connection string was stored by the earlier test.
            Assert.Equal("path=/opt/mc7\\bin\nconn=%CONNSTR%\n", File.ReadAllText(file, Encoding.ASCII));
        }

        [Fact]
        public void DhRunsTheInstallFoldersOpenssl()
        {
            string inst = Tool.NewFolder("dh");
            Directory.CreateDirectory(Path.Combine(inst, "cert"));
            // The system openssl is copied under the name openssl.exe inside the install folder,
            // so -dh finds an executable there.
            File.Copy("/usr/bin/openssl", Path.Combine(inst, "openssl.exe"));

            var run = Tool.Run("auxsetup.exe", $"-dh \"{inst}\"");

            Assert.Equal(0, run.Exit);
            // Mono passes the arguments through its shell-style parser, which drops the backslash of
            // cert\dh1024.pem: openssl writes certdh1024.pem in the install folder.
            string pem = File.ReadAllText(Path.Combine(inst, "certdh1024.pem"));
            Assert.Contains("-----BEGIN DH PARAMETERS-----", pem);
        }

        [Fact]
        public void SnapinWithoutInstallUtilEndsQuietly()
        {
            string inst = Tool.NewFolder("snapin");

            var reg = Tool.Run("auxsetup.exe", $"-snapin \"{inst}\"");
            var unreg = Tool.Run("auxsetup.exe", $"-unsnapin \"{inst}\"");

            Assert.Equal(0, reg.Exit);
            Assert.Equal(0, unreg.Exit);
            // Neither switch may create anything in the install folder when it has no installer
            // tool to call.
            Assert.Empty(Directory.GetFileSystemEntries(inst));
        }
    }
}
