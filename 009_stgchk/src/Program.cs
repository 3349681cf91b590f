/*
 * Parses command-line switches and drives one consistency check. Switches match
 * case-insensitively, unknown ones are ignored, and -log takes the next argument as the log path.
 * Ctrl+C sets the shared forceExit flag instead of ending the process, so the checker stops
 * between items. Once configuration, impersonation and the database test succeed, it waits up to
 * ten seconds for a machine-wide named mutex held by another process during deletions. It then
 * runs the selected checks and releases the mutex.
 */
namespace stgchk {
    using System;
    using System.Data.SqlClient;
    using TORVINIA.MailCarrier.StgBase;
    using TORVINIA.MailCarrier.AuxLib;

    class Program {
        /// <summary>
        /// Set by the Ctrl+C handler and polled by every loop in the checker.
        /// </summary>
        public static bool forceExit = false;

        static void Main(string[] args) {
            if (args.Length < 1) {
                PrintUsage();

                return;
            }

            string logFile = "";

            bool applyMailbox = false;
            bool applyFilebox = false;
            bool applyApv = false;
            bool applyRemove = false;

            for (int i = 0; i < args.Length; i++) {

                switch (args[i].ToLower()) {

                    case "-mailbox":
                        applyMailbox = true;

                        break;

                    case "-filebox":
                        applyFilebox = true;

                        break;

                    case "-apv":
                        applyApv = true;

                        break;

                    case "-remove":
                        applyRemove = true;

                        break;

                    case "-log":
                        if (i + 1 < args.Length) {
                            // The ++i consumes the file name so it is not read again as a switch;
                            // a trailing -log with no name is ignored and logging stays off.
                            logFile = args[++i];
                        }

                        break;
                }
            }

            Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e) {
                // Cancelling the event keeps the process alive, so the current step finishes and
                // the loops exit at their next flag check.
                e.Cancel = true;
                forceExit = true;
            };


            // At least one check switch is required; -remove or -log on their own only print
            // usage.
            if (applyMailbox || applyFilebox || applyApv) {
                AppConfig appConfig = new AppConfig();

                // A false Initialize ends the run with no console message, since Initialize only
                // writes to the log.
                if (appConfig.Initialize(logFile)) {

                    if (appConfig.Impersonate()) {

                        // A failed test has already printed its error, so the run simply ends
                        // here.
                        if (     appConfig.TestDatabase()) {

                            System.Threading.Mutex mtx = null;
                            try {
                                // Get named mutex object from the manager process of the commander.
                                mtx = System.Threading.Mutex.OpenExisting(@"Global\mc7_del_filegroup_file", System.Security.AccessControl.MutexRights.FullControl);

                                // Waits at most 10000 ms; a timeout means the other process still
                                // holds the mutex, so the run stops, as the printed message says,
                                // while data is being deleted.
                                if (mtx.WaitOne(10000)) {
                                    Console.WriteLine("Syncing to the manager process for checking.");
                                }
                                else {
                                    Console.WriteLine("Error: cannot process because of deleting data. Try later.");
                                    return;
                                }
                            }
                            catch (System.Threading.WaitHandleCannotBeOpenedException) {
                                // There is no manager process
                            }
                            catch (Exception e) {
                                // Any other failure, such as lacking the rights to open the mutex
                                // with full control, ends the run before any check.
                                Console.WriteLine("Cannot sync to the manager process for checking: " + e.Message);
                                return;
                            }

                            CheckConsistency checker = new CheckConsistency(appConfig);
                            checker.Do(applyMailbox, applyFilebox, applyApv, applyRemove);

                            // Released only when it was opened, since the case with no manager
                            // process leaves mtx null.
                            if (mtx != null)
                                mtx.ReleaseMutex();
                        }
                    }
                    else {
                        Console.WriteLine("Error: cannot impersonate to {0}.", appConfig.ImpersonateAccount);
                        return;
                    }
                }
            }
            else {
                PrintUsage();
            }
        }

        /// <summary>
        /// Shown when there are no arguments or when none of the check switches is given.
        /// </summary>
        static void PrintUsage() {
            Console.WriteLine("Stgchk Usage:\n  stgchk [-mailbox] [-filebox] [-apv] [-remove] [-log log_file_name]");
            Console.WriteLine("\t-mailbox: check mailboxes");
            Console.WriteLine("\t-filebox: check fileboxes");
            Console.WriteLine("\t-apv: check files for approval");
            Console.WriteLine("\t-remove: remove inconsistent record from database");
            Console.WriteLine("\t-log log_file: log file");

            Console.WriteLine("Example: stgchk -mailbox");
            Console.WriteLine("Example: stgchk -mailbox -filebox -remove");

            Console.WriteLine();
        }
    }

}
