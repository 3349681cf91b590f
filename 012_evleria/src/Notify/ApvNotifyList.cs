/*
 * Keeps approval notifications grouped by du_id in memory and refreshes them from the database.
 * Load reloads the whole map only when the stored identity value has grown since the last load or
 * NeedRefresh was called. Select returns a copy of one user's items. RemoveNoSubscription deletes,
 * from both the database and the map, users missing from a subscription DataSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;

using evleria.StgBase;
using System.Data;

namespace evleria.Notify
{
    class ApvNotifyItem
    {
        public int ID { get; set; }
        public Guid ApdID { get; set; }
        public string Drafter { get; set; }
        public string Subject { get; set; }
        public string Comment { get; set; }
        public int ActType { get; set; }
        public string ActDate { get; set; }
        public string ApvType { get; set; }
    }

    class ApvNotifyList
    {
        public ApvNotifyList() { }

        /// <summary>
        /// Starts at 0, so the first Load reloads whenever the identity is positive.
        /// </summary>
        private int _prevIdentity;
        private bool _needRefresh;

        Dictionary<Guid, List<ApvNotifyItem>> _map = new Dictionary<Guid, List<ApvNotifyItem>>();

        public void Load(SqlConnection conn, Mcsp mcsp)
        {
            int curIdentity = mcsp.WpuApvNotifyListGetIdentity(conn);
            // An unchanged or smaller identity keeps the cached map unless a refresh was
            // requested.
            if (curIdentity > this._prevIdentity || this._needRefresh)
            {
                // Rebuilt from scratch on each reload, not merged.
                this._map.Clear();
                DataSet ds = mcsp.WpuApvNotifyListSelect(conn);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    Guid duId = (Guid)row["du_id"];
                    ApvNotifyItem item = new ApvNotifyItem();
                    item.ID = (int)row["an_id"];
                    item.ApdID = (Guid)row["apd_id"];
                    item.Drafter = (string)row["an_drafter"];
                    item.Subject = (string)row["an_subject"];
                    item.Comment = (string)row["an_comment"];
                    item.ActType = (int)row["an_acttype"];
                    // The "s" format gives second precision; the stored value is formatted as is,
                    // with no time-zone conversion.
                    item.ActDate = ((DateTime)row["an_actdate"]).ToString("s") + "Z";   // "Z" is zulu time
                    item.ApvType = (string)row["an_apvtype"];

                    List<ApvNotifyItem> list;
                    if (this._map.TryGetValue(duId, out list))
                    {
                        list.Add(item);
                    }
                    else
                    {
                        list = new List<ApvNotifyItem>();
                        list.Add(item);
                        this._map.Add(duId, list);
                    }
                }
                this._prevIdentity = curIdentity;
                this._needRefresh = false;
            }
        }

        public void NeedRefresh()
        {
            this._needRefresh = true;
        }

        public int Count
        {
            get { return this._map.Count; }
        }

        public ApvNotifyItem[] Select(Guid duId)
        {
            List<ApvNotifyItem> itemList;
            if (_map.TryGetValue(duId, out itemList))
            {
                // Returns a copy, so callers cannot change the cached list.
                return itemList.ToArray();
            }
            return new ApvNotifyItem[] { };
        }

        public void RemoveNoSubscription(SqlConnection conn, Mcsp mcsp, DataSet dsSub)
        {
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws.
            List<Guid> removeList = new List<Guid>();
            foreach (KeyValuePair<Guid, List<ApvNotifyItem>> pair in this._map)
            {
                Guid duId = pair.Key;
                if (dsSub.Tables[0].Select(string.Format("du_id='{0}'", duId)).Length == 0)
                {
                    // The database rows are deleted before the map entry is removed.
                    mcsp.WpuApvNotifyListDeleteByDuId(conn, duId);
                    removeList.Add(duId);
                }
            }

            foreach (Guid duId in removeList)
                this._map.Remove(duId);
        }
    }
}
