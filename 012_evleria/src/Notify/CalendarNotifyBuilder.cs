/*
 * Creates calendar notification rows for every subscribed user whose service flags include
 * PrivateCalendar. Each such user's own calendar, merged with their shared calendars when that
 * flag is set, is scanned over a window around today. Each due, not yet alerted personal
 * appointment becomes one inserted row. Recurring occurrences of the same series are collapsed
 * first, so only the latest due occurrence per series is inserted. A single open connection and
 * Mcsp instance are reused for every query and insert.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using evleria.StgBase;
using evleria.Calendar;

namespace evleria.Notify
{
    internal class CalendarNotifyBuilder
    {
        public CalendarNotifyBuilder() { }

        public void Build()
        {
            using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
            {
                conn.Open();

                Mcsp mcsp = new Mcsp();
                foreach (System.Data.DataRow row in mcsp.WpuUserSubscriptionSelect2(conn).Tables[0].Rows)
                {
                    Guid duId = (Guid)row["du_id"];
                    Mcsp.WpuServiceType serviceType = (Mcsp.WpuServiceType)row["ud_service"];

                    if ((serviceType & Mcsp.WpuServiceType.PrivateCalendar) != 0)
                    {
                        UserMcCalendar ucal = new UserMcCalendar(duId);
                        McCalendar mcal = ucal.MyCalendars[0];     // 0번째 calendar가 내 사용자에 해당하는 개인일정임

                        if ((serviceType & Mcsp.WpuServiceType.ShareCalendar) > 0)
                        {
                            foreach (McCalendar mc in ucal.ShareCalendars)
                            {
                                // Merging into mcal means the shared appointments are returned by
                                // the single GetAppointments call below.
                                mcal.Merge(mc);
                            }
                        }

                        // For example, if today is the 10th, the window runs from the 3rd at
                        // 00:00:00 to the 11th at 00:00:01, so all of today is covered.
                        DateTime beginTime = DateTime.Today.AddDays(-7);
                        DateTime endTime   = DateTime.Today.AddDays(1) + new TimeSpan(0, 0, 1);

                        // A new dictionary is made for each user, so series are never collapsed
                        // across users.
                        Dictionary<string, RecurItem> dict = new Dictionary<string, RecurItem>();

                        foreach (Appointment apmt in mcal.GetAppointments(beginTime, endTime))
                        {
                            // An appointment qualifies only if it has the personal schedule flag,
                            // does not have the Alerted flag, and its alert time is now or
                            // earlier.
                            if ((apmt.Type & Appointment.AppointmentType.AppointmentTypePerosonalSchedule) > 0 &&
                                (apmt.Type & Appointment.AppointmentType.Alerted) == 0 &&
                                apmt.AlertTime <= DateTime.Now)
                            {
                                string key = null;
                                if (apmt.RecurrenceID == Guid.Empty)
                                {
                                    // 환경 설정 > 알림 메시지 설정 > 캘린더 설정 > 일정 시작 알림
                                    key = apmt.ID.ToString() + ":" + apmt.RecurrenceID.ToString() + ":" + apmt.BeginTime.ToString("s");

                                    string calName = GetCalendarName(conn, mcsp, apmt.CalendarID);
                                    mcsp.WpuCalendarNotifyListInsert(conn, duId, key, calName, apmt.Subject);
                                }
                                else
                                {
                                    // 같은 시리즈의 반복일정인 경우는 개별 처리하지 않고 갈무리해서 한번에 처리
                                    key = apmt.ID.ToString() + ":" + apmt.RecurrenceID.ToString();

                                    // The key here leaves out the begin time, so every occurrence
                                    // of one series maps to the same dictionary entry.
                                    string beginTimeString = apmt.BeginTime.ToString("s");
                                    if (dict.ContainsKey(key))
                                    {
                                        // The "s" format is fixed width and ordered from year down
                                        // to second, so an ordinal string comparison matches time
                                        // order. For example, "2024-05-03T09:00:00" sorts after
                                        // "2024-05-02T09:00:00", so the later occurrence and its
                                        // subject replace the stored ones. CalendarID stays as it
                                        // was first stored.
                                        if (String.Compare(dict[key].BeginTime, beginTimeString) < 0)
                                        {
                                            dict[key].BeginTime = beginTimeString;
                                            dict[key].Subject   = apmt.Subject;
                                        }
                                    }
                                    else
                                    {
                                        RecurItem item = new RecurItem(beginTimeString, apmt.CalendarID, apmt.Subject);
                                        dict.Add(key, item);
                                    }
                                }
                            }
                        }

                        foreach (KeyValuePair<string, RecurItem> kv in dict)
                        {
                            // The begin time is appended after grouping, so the inserted key has
                            // the same three-part form as a non-recurring one.
                            string key = kv.Key + ":" + kv.Value.BeginTime;
                            string calName = GetCalendarName(conn, mcsp, kv.Value.CalendarID);
                            mcsp.WpuCalendarNotifyListInsert(conn, duId, key, calName, kv.Value.Subject);
                        }
                    }
                }
            }
        }

        private string GetCalendarName(SqlConnection conn, Mcsp mcsp, Guid calendarId)
        {
            string name = "";

            System.Data.DataSet ds = mcsp.McRsCalendarSelectById(conn, calendarId);
            // An empty name is returned when the lookup finds zero rows or more than one.
            if (ds.Tables[0].Rows.Count == 1)
            {
                name = (string)ds.Tables[0].Rows[0]["c_name"];
            }

            return name;
        }

        /// <summary>
        /// The fields are mutable so the dictionary entry can be updated in place when a later
        /// occurrence is found.
        /// </summary>
        private class RecurItem
        {
            public RecurItem(string beginTime, Guid calendarId, string subject)
            {
                BeginTime  = beginTime;
                CalendarID = calendarId;
                Subject    = subject;
            }  
            
            public string BeginTime { get; set; }
            public Guid CalendarID { get; set; }
            public string Subject { get; set; }
        }
    }
}
