/*
 * Folds grouped delivery-log records from a SQL reader into one numbered report row per recipient
 * domain. Each row keeps success and failure counts, with failures split into DNS, TCP and SMTP
 * errors, plus sent bytes and read count, and derives the total. The reader must return each
 * domain's records together, because a new row starts whenever the domain differs from the
 * previous record. A domain that reappears later gets a second row.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.Mailer.Report
{
    /// <summary>
    /// DomainReport adds each record's count to these counters, which start at zero. No is the
    /// row's 1-based position in the list.
    /// </summary>
    public class DomainReportRow
    {
        private string _domain;
        private int _no;

        private int _successCount;
        private int _failCount;
        private int _dnsErrorCount;
        private int _tcpErrorCount;
        private int _smtpErrorCount;

        private long _sendBytes;
        private int _readCount;

        public DomainReportRow(string domain, int no)
        {
            _domain = domain;
            _no = no;

            _successCount = 0;
            _failCount = 0;
            _dnsErrorCount = 0;
            _tcpErrorCount = 0;
            _smtpErrorCount = 0;

            _sendBytes = 0L;
        }

        public string Domain
        {
            get => _domain;
            set => _domain = value;
        }

        public int No
        {
            get => _no;
            set => _no = value;
        }

        /// <summary>
        /// Derived rather than stored, so it always equals success plus failure. The per-type error
        /// counts are already included in FailCount.
        /// </summary>
        public int TotalCount
        {
            get => _successCount + _failCount;
        }

        public int SuccessCount
        {
            get => _successCount;
            set => _successCount = value;
        }

        public int FailCount
        {
            get => _failCount;
            set => _failCount = value;
        }

        public int DnsErrorCount
        {
            get => _dnsErrorCount;
            set => _dnsErrorCount = value;
        }

        public int TcpErrorCount
        {
            get => _tcpErrorCount;
            set => _tcpErrorCount = value;
        }

        public int SmtpErrorCount
        {
            get => _smtpErrorCount;
            set => _smtpErrorCount = value;
        }

        public long SendBytes
        {
            get => _sendBytes;
            set => _sendBytes = value;
        }

        public int ReadCount
        {
            get => _readCount;
            set => _readCount = value;
        }
    }

    public class DomainReport
    {
        public DomainReport()
        {
        }

        public void GetDomainReportRowList(SqlDataReader reader, List<DomainReportRow> list)
        {
            // No is incremented before each new row, so numbering starts at 1.
            int no = 0;
            string oldDomain = null;
            DomainReportRow row = null;

            while (reader.Read())
            {
                // Direct casts need non-null values of matching types; a DBNull in a column raises
                // InvalidCastException.
                string domain = (string)reader["sl_to_domain"];
                Tmsp.SmtpsErrType errtype = (Tmsp.SmtpsErrType)reader["sl_errtype"];
                int count = (int)reader["sl_count"];
                long bytes = (long)reader["sl_bytes"];

                if (domain != oldDomain)
                {
                    row = new DomainReportRow(domain, ++no);
                    list.Add(row);

                    oldDomain = domain;
                }

                // Example: records (a.com, DNS, 3) and (a.com, another type, 5, 1000 bytes) give
                // one row with FailCount 3, DnsErrorCount 3, SuccessCount 5, SendBytes 1000 and
                // TotalCount 8.
                switch (errtype)
                {
                    case Tmsp.SmtpsErrType.Dns:
                        row.FailCount += count;
                        row.DnsErrorCount += count;
                        break;
                    case Tmsp.SmtpsErrType.Tcp:
                        row.FailCount += count;
                        row.TcpErrorCount += count;
                        break;
                    case Tmsp.SmtpsErrType.Smtp:
                        row.FailCount += count;
                        row.SmtpErrorCount += count;
                        break;
                    // Any type other than the three error kinds counts as delivered, and only
                    // these records add bytes.
                    default:
                        row.SuccessCount += count;
                        row.SendBytes += bytes;
                        break;
                }

                // The read flag adds the record's count whatever its error type.
                if ((bool)reader["sl_read"])
                    row.ReadCount += count;
            }
        }

        /// <summary>
        /// Uses the same grouping as GetDomainReportRowList but tracks only failures. Records of
        /// other types still open a domain row, which keeps zero counts unless an error record
        /// follows.
        /// </summary>
        public void GetErrDomainReportRowList(SqlDataReader reader, List<DomainReportRow> list)
        {
            int no = 0;
            string oldDomain = null;
            DomainReportRow row = null;

            while (reader.Read())
            {
                string domain = (string)reader["sl_to_domain"];
                Tmsp.SmtpsErrType errtype = (Tmsp.SmtpsErrType)reader["sl_errtype"];
                int count = (int)reader["sl_count"];

                if (domain != oldDomain)
                {
                    row = new DomainReportRow(domain, ++no);
                    list.Add(row);

                    oldDomain = domain;
                }

                switch (errtype)
                {
                    case Tmsp.SmtpsErrType.Dns:
                        row.FailCount += count;
                        row.DnsErrorCount += count;
                        break;
                    case Tmsp.SmtpsErrType.Tcp:
                        row.FailCount += count;
                        row.TcpErrorCount += count;
                        break;
                    case Tmsp.SmtpsErrType.Smtp:
                        row.FailCount += count;
                        row.SmtpErrorCount += count;
                        break;
                }
            }
        }
    }
}
