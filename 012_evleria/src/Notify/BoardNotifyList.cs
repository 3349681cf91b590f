/*
 * Caches board notification rows from the database in memory, grouped by their du_id value, so
 * each lookup does not need a query. Load compares the identity value it reads with the last one
 * used and rebuilds only when that value has grown or NeedRefresh was called. Select and Count
 * return empty results until a Load has rebuilt the map.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using evleria.StgBase;

namespace evleria.Notify
{
    internal class BoardNotifyList
    {
        /// <summary>
        /// This starts at 0, so the first Load rebuilds only when the reported identity is above 0
        /// or a refresh was requested.
        /// </summary>
        private int                    _prevBoardIdentity = 0;
        private bool                   _needRefresh       = false;
        private Dictionary<Guid, List<BoardNotifyItem>> _map = new Dictionary<Guid, List<BoardNotifyItem>>();

        public BoardNotifyList() { }

        public void Load(SqlConnection conn, Mcsp mcsp)
        {
            int boardIdentity = mcsp.WpuBoardNotifyListGetIdentity(conn);

            if (boardIdentity > _prevBoardIdentity || _needRefresh)
            {
                // The map is cleared before the rows are read. If a cast below throws on a DBNull
                // or missing column, the identity and the flag are left unchanged, so the next
                // Load tries the rebuild again.
                _map.Clear();

                List<BoardNotifyItem> items;
                foreach (System.Data.DataRow row in mcsp.WpuBoardNotifyListSelect(conn).Tables[0].Rows)
                {
                    Guid duId = (Guid)row["du_id"];
                    BoardNotifyItem boardNotifyItem = new BoardNotifyItem()
                    {
                        ID        = (int)row["bn_id"],
                        BtID      = (int)row["bt_id"],
                        BoardName = (string)row["bn_bname"],
                        Writer    = (string)row["bn_writer"],
                        Subject   = (string)row["bn_subject"],
                        NotifyType = (int)row["bn_type"],
                    };

                    // Within each du_id list, items stay in the order the result set returned
                    // them.
                    if (_map.TryGetValue(duId, out items))
                    {
                        items.Add(boardNotifyItem);
                    }
                    else
                    {
                        items = new List<BoardNotifyItem>();
                        items.Add(boardNotifyItem);
                        _map.Add(duId, items);
                    }
                }

                _prevBoardIdentity = boardIdentity;
                _needRefresh       = false;
            }
        }

        public void NeedRefresh() => _needRefresh = true;

        /// <summary>
        /// This is the number of distinct du_id keys, not the number of items.
        /// </summary>
        public int Count => _map.Count;

        public BoardNotifyItem[] Select(Guid duId)
        {
            List<BoardNotifyItem> items;
            // ToArray returns a new array, so callers cannot change the cached list. An unknown
            // du_id gets an empty array, never null.
            if (_map.TryGetValue(duId, out items)) return items.ToArray();

            return (new BoardNotifyItem[]{ });
        }
    }
}
