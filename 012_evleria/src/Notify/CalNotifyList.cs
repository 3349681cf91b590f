/*
 * Holds calendar notification rows in memory, grouped by du_id. AppNotifyItem carries the calendar
 * name and subject of each row. As with the other notify lists, Load queries the full list only
 * when the identity read first is higher than the last one loaded or a refresh is pending, and
 * otherwise keeps the current map.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using evleria.StgBase;

namespace evleria.Notify
{
    internal class AppNotifyItem
    {
        public int ID { get; set; }
        public string CalName { get; set; }
        public string Subject { get; set; }
    }

    internal class CalNotifyList
    {
        /// <summary>
        /// Because this starts at 0, a database that reports an identity of 0 or less never fills
        /// the map unless NeedRefresh is called first.
        /// </summary>
        private int                   _prevCalIdentity = 0;
        private bool                  _needRefresh     = false;
        private Dictionary<Guid, List<AppNotifyItem>> _map = new Dictionary<Guid, List<AppNotifyItem>>();

        public CalNotifyList() { }

        public void Load(SqlConnection conn, Mcsp mcsp)
        {
            int calIdentity = mcsp.WpuCalendarNotifyListGetIdentity(conn);

            if (calIdentity > _prevCalIdentity || _needRefresh)
            {
                // If a row cast throws partway through, the map stays partly filled, but the
                // identity and the flag are not updated, so the next Load rebuilds again.
                _map.Clear();

                List<AppNotifyItem> items;
                foreach (System.Data.DataRow row in mcsp.WpuCalendarNotifyListSelect(conn).Tables[0].Rows)
                {
                    Guid duId = (Guid)row["du_id"];
                    AppNotifyItem calNotifyItem = new AppNotifyItem()
                    {
                        ID      = (int)row["cn_id"],
                        CalName = (string)row["cn_calname"],
                        Subject = (string)row["cn_subject"],
                    };
                    if (_map.TryGetValue(duId, out items))
                    {
                        items.Add(calNotifyItem);
                    }
                    else
                    {
                        items = new List<AppNotifyItem>();
                        items.Add(calNotifyItem);
                        _map.Add(duId, items);
                    }
                }

                // The identity and the flag are saved only after every row has loaded.
                _prevCalIdentity = calIdentity;
                _needRefresh     = false;
            }
        }

        public void NeedRefresh() => _needRefresh = true;

        /// <summary>
        /// This counts users that have notifications, not the notifications themselves.
        /// </summary>
        public int Count => _map.Count;
        public AppNotifyItem[] Select(Guid duId)
        {
            List<AppNotifyItem> items; 
            // An unknown du_id returns an empty array rather than null. A found one returns a copy
            // of the cached list.
            if (_map.TryGetValue(duId, out items)) return items.ToArray();

            return (new AppNotifyItem[] { });
        }
    }
}
