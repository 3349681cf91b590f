/*
 * Console entry point: takes a command name from the first argument, loads database settings
 * through Mcsp, then runs either key creation or the web push job. Ctrl+C is turned into a flag
 * instead of ending the process.
 */
using evleria.StgBase;
using System;
using evleria.Calendar;
using System.Net.Http;

namespace evleria
{
    class Program
    {
        /// <summary>
        /// Static so that the Ctrl+C handler and the running command share one value.
        /// </summary>
        public static bool forceExit = false;

        static void Main(string[] args)
        {
            string command = "";

            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];

                    // Only the first argument picks the command; later ones are read, but none of
                    // them changes behaviour, "-s" included.
                    if (i == 0)
                    {
                        command = arg;
                    }
                    else
                    {
                        switch (arg.ToLower())
                        {
                            case "-s": // service
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (System.Exception error)
            {
                Console.WriteLine(error.Message);
                return;
            }

            Console.CancelKeyPress += (object sender, ConsoleCancelEventArgs e) => 
            { 
                // Cancelling keeps the process alive; stopping is left to whatever code reads
                // forceExit.
                e.Cancel = true; 
                forceExit = true; 
            };

            Mcsp mcsp = new Mcsp();
            // Runs before the command switch because it fills the static connection string; an
            // unknown or missing command still does this and then exits.
            mcsp.Initialize();
            switch (command)
            {
                case "createkey":
                    {
                        CmdCreateKey createKey = new CmdCreateKey();
                        createKey.CreateKey();
                    }
                    break;
                case "webpush":
                    {
                        CmdWebPush cmdWebpush = new CmdWebPush();
                        cmdWebpush.Run();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
