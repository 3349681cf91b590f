/*
 * Appends timestamped lines to an optional log file; until Open succeeds every Write is dropped
 * without error, which is how the tool runs without -log.
 */
namespace stgchk {
    using System;
    using System.IO;

    class LogWriter {
        private StreamWriter _logw;

        public LogWriter() {
            _logw = null;
        }

        public bool Open(string logFile) {
            bool isSuccess = false;

            try {
                // Appends rather than overwrites, and AutoFlush writes each line out at once, so
                // lines written before the process ends stay in the file.
                _logw = new StreamWriter(logFile, true);

                _logw.AutoFlush = true;

                isSuccess = true;
            }
            catch (Exception ex) {
                Console.WriteLine("\nLogging Error: {0}", ex.Message);
            }

            return isSuccess;
        }

        public void Close() {
            if (_logw != null) {
                _logw.Close();
            }
        }

        public void Write(string logStr) {
            if (_logw != null) {
                DateTime now = DateTime.Now;

                // The "s" format is a sortable timestamp, yyyy-MM-ddTHH:mm:ss in local time,
                // followed by a space before the message.
                _logw.Write(String.Format("{0:s} ", now));
                _logw.WriteLine(logStr);
            }
        }

    }
}
