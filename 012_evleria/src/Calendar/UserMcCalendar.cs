/*
 * Finds the calendars a domain user can see and splits them into those the user owns and those
 * shared by others. Both properties call LoadCalendars, which queries once through Mcsp, filters
 * the same table twice by c_owner_id, and caches both arrays. Later reads return the cache and
 * never refresh it.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using log4net;

using evleria.StgBase;

namespace evleria.Calendar
{
    class UserMcCalendar
    {
        Guid _domainUserId;
        McCalendar[] _myCalendarArray;
        McCalendar[] _shareCalendarArray;
        bool _loaded;

        public UserMcCalendar(Guid domainUserId)
        {
            _domainUserId = domainUserId;
        }

        public McCalendar[] MyCalendars
        {
            get 
            {
                LoadCalendars();
                return _myCalendarArray; 
            }
        }

        public McCalendar[] ShareCalendars
        {
            get 
            {
                LoadCalendars();
                return _shareCalendarArray; 
            }
        }

        /// <summary>
        /// Fills both arrays on the first call and does nothing afterwards.
        /// </summary>
        void LoadCalendars() 
        {
            if (!this._loaded)
            {
                using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
                {
                    Mcsp mcsp = new Mcsp();
                    DataSet ds = mcsp.McRsCalendarSelectByUser(conn, this._domainUserId);
                    // DataTable.Select compares the owner column with the user id string; the
                    // second filter uses <> to take all other rows.
                    DataRow[] rows = ds.Tables[0].Select("c_owner_id='" + _domainUserId.ToString() + "'");
                    this._myCalendarArray = new McCalendar[rows.Length];
                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow row = rows[i];
                        // Owner is the user, since only rows owned by the user pass the filter.
                        McCalendar cal = new McCalendar((Guid)row["resourceId"], (string)row["c_name"], this._domainUserId,
                                                            (int)row["accessFlag"]);
                        this._myCalendarArray[i] = cal;
                    }

                    rows = ds.Tables[0].Select("c_owner_id<>'" + _domainUserId.ToString() + "'");
                    this._shareCalendarArray = new McCalendar[rows.Length];
                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow row = rows[i];
                        Guid resourceId = (Guid)row["resourceId"];
                        Guid ownerId = (Guid)row["c_owner_id"];

                        McCalendar cal = new McCalendar(resourceId, (string)row["c_name"], ownerId, (int)row["accessFlag"]);
                        this._shareCalendarArray[i] = cal;
                    }

                    // Set only after both arrays are built, so an exception leaves it false and
                    // the next access queries again.
                    this._loaded = true;
                }
            }
        }
    }
}
