/*
 * Caches mail notification rows in memory, keyed by du_id. Each MailNotifyItem holds the row's
 * ids, received time, sender and subject. Load runs a cheap identity query first and reloads the
 * full list only when that identity has risen above the last loaded value or NeedRefresh has set
 * the flag. Select then answers lookups per du_id from the map without touching the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using evleria.StgBase;

namespace evleria.Notify
{
    internal class MailNotifyItem
    {
        public int      ID { get; set; }
        public Guid     MmID { get; set; }
        public DateTime RsTime { get; set; }
        public string   From { get; set; }
        public string   Subject { get; set; }
    }

    internal class MailNotifyList
    {
        /// <summary>
        /// The initial value is 0, so a reported identity must be at least 1 to trigger the first
        /// load without a refresh request.
        /// </summary>
        private int _prevMailIdentity = 0;
        private bool _needRefresh = false;
        private Dictionary<Guid, List<MailNotifyItem>> _map = new Dictionary<Guid, List<MailNotifyItem>>();

        public MailNotifyList() { }
        
        public void Load(SqlConnection conn, Mcsp mcsp)
        {
            int mailIdentity = mcsp.WpuMailNotifyListGetIdentity(conn);

            if (mailIdentity > _prevMailIdentity || _needRefresh)
            {
                // The old map is dropped before reading. A failing cast, for example on a DBNull
                // mn_from, leaves the map partly filled, but the identity and the flag stay
                // unchanged, so the next Load retries.
                _map.Clear();
                
                foreach (DataRow row in mcsp.WpuMailNotifyListSelect(conn).Tables[0].Rows)
                {
                    Guid duId = (Guid)row["du_id"];
                    MailNotifyItem mailNotifyItem = new MailNotifyItem()
                    {
                        ID      = (int)row["mn_id"],
                        MmID    = (Guid)row["mm_id"],
                        RsTime  = (DateTime)row["mn_rstime"],
                        From    = (string)row["mn_from"],
                        Subject = (string)row["mn_subject"],
                    };

                    List<MailNotifyItem> items;
                    // Items for one du_id are appended in the order the query returned them.
                    if (_map.TryGetValue(duId, out items))
                    {
                        items.Add(mailNotifyItem);
                    }
                    else
                    {
                        items = new List<MailNotifyItem>();
                        items.Add(mailNotifyItem);
                        _map.Add(duId, items);
                    }
                }

                _prevMailIdentity = mailIdentity;
                _needRefresh      = false;
            }
        }

        public void NeedRefresh() => _needRefresh = true;

        /// <summary>
        /// This is the count of du_id keys in the map, not of mail items.
        /// </summary>
        public int Count => _map.Count;
        public MailNotifyItem[] Select(Guid duId)
        {
            List<MailNotifyItem> items;
            // The caller gets a fresh array copy, or an empty array when the du_id has no mail
            // rows.
            if (_map.TryGetValue(duId, out items)) return items.ToArray();

            return (new MailNotifyItem[] { });
        }
    }
}
