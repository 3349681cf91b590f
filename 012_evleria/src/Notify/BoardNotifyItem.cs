/*
 * Data holder for one board notification: ids, board name, writer, subject and notify type, with
 * no behavior.
 */
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;

using evleria.StgBase;

namespace evleria.Notify
{
    class BoardNotifyItem
    {
        public int ID { get; set; }
        public int BtID { get; set; }
        public string BoardName { get; set; }
        public string Writer { get; set; }
        public string Subject { get; set; }
        public int NotifyType { get; set; }
    }
}
