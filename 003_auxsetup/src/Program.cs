/*
 * Dispatches on the first command-line switch. -quiet fills in a text file with no window shown.
 * -webconfig, -dh, -snapin and -unsnapin each run a WebCfgForm that does its work and closes. With
 * no arguments, or with an unrecognized switch, it exits without doing anything.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace auxsetup
{
    static class Program
    {
        /// <summary>
        /// Main entry point of the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // no arg
            if (args.Length == 0)
                return;

            // Enable the newest visual styles (e.g. XP)
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Only args[0] is read here to choose the action; the form-based cases read their
            // remaining arguments later from Environment.GetCommandLineArgs.
            switch (args[0])
            {
                case "-webconfig":
                    Application.Run(new WebCfgForm("webcfg", "MailCarrier 7", "Editing Web.config."));
                    break;
                case "-quiet":
                    try
                    {
                        // Expects -quiet filePath installDir; a missing argument or any I/O
                        // failure is swallowed by the empty catch and leaves the file unchanged.
                        string fpath = args[1];
                        string instdir = args[2];
                        // Text is read and written back as ASCII, and every %INSTDIR% occurrence
                        // is replaced with the given directory.
                        string ftext = System.IO.File.ReadAllText(fpath, Encoding.ASCII);
                        ftext = ftext.Replace("%INSTDIR%", instdir);
                        System.IO.File.WriteAllText(fpath, ftext, Encoding.ASCII);
                    }
                    catch { }
                    break;
                case "-dh":
                    Application.Run(new WebCfgForm("dh", "MailCarrier 7", "Generating a DH key."));
                    break;
                case "-snapin":
                    Application.Run(new WebCfgForm("snapin", "MailCarrier 7", "Registering MC7 snap-in."));
                    break;
                case "-unsnapin":
                    Application.Run(new WebCfgForm("unsnapin", "MailCarrier 7", "Unregistering MC7 snap-in."));
                    break;
            }
        }

        
    }
}
