/*
 * Builds the list of appointments a calendar shows in a time window by combining stored single
 * instances with instances expanded from recurrence rules, both read through Mcsp over a
 * SqlConnection. McCalendar.GetAppointments queries its own calendar and then each merged calendar
 * id, sorts the combined list, and keeps only items that overlap the window. For each calendar,
 * stored rows with an exception time register a RecurrenceID+time key. RecurrentAppointment then
 * expands every recurrence row by its type, and any generated instance whose key was registered is
 * dropped, so the stored exception row replaces or cancels it. RecurrentFinish and Recurrence hold
 * the end condition and pattern fields that Load reads and the expanders use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using evleria.StgBase;

namespace evleria.Calendar
{
    /// <summary>
    /// One calendar identified by id, plus the ids of other calendars merged into it, whose
    /// appointments are fetched together with its own.
    /// </summary>
    class McCalendar
    {
        public McCalendar(Guid id, string name, Guid ownerId, int accessFlag)
        {
            this._id = id;
            this._name = name;
            this._ownerId = ownerId;
            // The integer is cast to the flags enum as is, so any bit combination is kept,
            // including ones with no named member.
            this._accessFlag = (RsAccessFlag)accessFlag;
        }
        #region private member
        Guid _id = Guid.Empty;
        string _name = "";
        Guid _ownerId = Guid.Empty;
        #endregion
        public Guid ID
        {
            get { return _id; }
        }
        public String Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Only ids are kept, so a merged calendar's own merges are not followed. Adding the same
        /// id twice fetches that calendar twice.
        /// </summary>
        List<Guid> _mergeCalendars = new List<Guid>();
        public void Merge(McCalendar calendar)
        {
            _mergeCalendars.Add(calendar.ID);
        }

        /// <summary>
        /// Queries this calendar and then each merged id in insertion order, each with its own
        /// database connection, before sorting and trimming.
        /// </summary>
        public Appointment[] GetAppointments(DateTime begin, DateTime end)
        {
            List<Appointment> appList = GetAppointments(this._id, begin, end);

            foreach (Guid id in this._mergeCalendars)
                appList.AddRange(GetAppointments(id, begin, end));
            // Uses the default comparer of Appointment, so ordering is whatever Appointment
            // defines.
            appList.Sort();
            // This final filter is needed because the expanders can emit instances that start
            // before begin, for example the daily expander steps back to the last aligned
            // occurrence.
            return Select(appList, begin, end);
        }

        /// <summary>
        /// Bit values that can be combined with |. All sets every bit below the top four.
        /// </summary>
        [FlagsAttribute]
        public enum RsAccessFlag
        {
            None = 0x00000000,
            Read = 0x00000001,
            Write = 0x00000008,
            Admin = 0x00000010,   // readwrite+admin
            All = 0x0fffffff
        }
        private RsAccessFlag _accessFlag;

        /// <summary>
        /// Per-calendar fetch: stored instances first, then recurrence expansions minus the ones an
        /// exception row overrides. The connection is disposed when the method returns.
        /// </summary>
        private List<Appointment> GetAppointments(Guid calendarId, DateTime begin, DateTime end)
        {
            using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
            {
                Mcsp mcsp = new Mcsp();
                DataSet dsAppListByDate = mcsp.McCalendarSelectByDate(conn, calendarId, begin, end);
                // Only the keys matter; the stored value 1 is never read.
                Dictionary<string, int> exceptInstanceMap = new Dictionary<string, int>(); // 반복률 일정중 예외인스턴스의 RecurrenceID+ExceptionTime

                // The initial capacity is twice the stored row count; the list grows past it if
                // more recurrence instances are added.
                List<Appointment> resultList = new List<Appointment>(dsAppListByDate.Tables[0].Rows.Count * 2);
                foreach (DataRow row in dsAppListByDate.Tables[0].Rows)
                {
                    // Direct casts, so a DBNull in any of these columns throws
                    // InvalidCastException; cr_id must be non-null even for rows that do not
                    // belong to a recurrence.
                    Appointment app = new Appointment((Guid)row["ci_id"]);
                    app.CalendarID = (Guid)row["c_id"];
                    app.RecurrenceID = (Guid)row["cr_id"];
                    app.BeginTime = (DateTime)row["ci_begin"];
                    app.EndTime = (DateTime)row["ci_end"];
                    app.Subject = (string)row["ci_subject"];
                    app.Place = (string)row["ci_place"];
                    app.Type = (Appointment.AppointmentType)row["ci_flag"];
                    app.AlertMinute = (int)row["ci_alertminute"];

                    // A row with an exception time is an instance of a recurring series that was
                    // moved, edited or removed at that original start time.
                    if (!mcsp.IsNull(row["ci_excepttime"]))
                    {
                        app.ExceptionStartTime = (DateTime)row["ci_excepttime"];
                        try
                        {
                            // Key format is the series id, an underscore, and the original start
                            // in "s" format (yyyy-MM-ddTHH:mm:ss), so matching is exact to the
                            // second. Add throws on a duplicate key, and the empty catch ignores
                            // it.
                            exceptInstanceMap.Add(app.RecurrenceID.ToString() + "_" + app.ExceptionStartTime.Value.ToString("s"), 1);
                        }
                        catch
                        {
                        }
                        // An Excepted row only marks a deleted occurrence: its key is registered,
                        // but the row itself is not returned. Other exception rows are returned as
                        // ordinary appointments.
                        if ((app.Type & Appointment.AppointmentType.Excepted) > 0)
                        {
                            continue;
                        }
                    }

                    resultList.Add(app);
                }

                // All recurrence rows of the calendar are read with no date filter; each expander
                // decides which instances fall in the window.
                DataSet dsRecur = mcsp.McCalendarRecur2SelectByCalendarId(conn, calendarId);
                List<Appointment> exceptRecurList = new List<Appointment>();

                foreach(DataRow row in dsRecur.Tables[0].Rows)
                {
                    RecurrentAppointment app = new RecurrentAppointment();
                    app.Load(row);
                    // Each series appends its instances to the shared list; nothing is cleared
                    // between series.
                    app.GetAppointmentList(exceptRecurList, begin, end);
                }

                foreach (Appointment app in exceptRecurList)
                {
                    // Built the same way as the exception key, from the generated start time. A
                    // generated instance is suppressed only when its start equals the stored
                    // exception time to the second.
                    string mapKey = app.RecurrenceID.ToString() + "_" + app.BeginTime.ToString("s");
                    if (!exceptInstanceMap.ContainsKey(mapKey))
                    {
                        resultList.Add(app);
                    }
                }
                return resultList;
            }
        }
        /// <summary>
        /// Keeps items that overlap [beginDate, endDate) with strict comparisons. For example, an
        /// item ending exactly at beginDate, or starting exactly at endDate, is excluded.
        /// </summary>
        private static Appointment[] Select(List<Appointment> applist, DateTime beginDate, DateTime endDate)
        {
            Appointment[] arr = new Appointment[applist.Count];
            int sel = 0;
            foreach (Appointment app in applist)
            {
                if (app.BeginTime < endDate && app.EndTime > beginDate) arr[sel++] = app;
            }

            // Trims the array to the number of items kept; the source order is preserved.
            Array.Resize<Appointment>(ref arr, sel);
            return arr;
        }       
    }

    /// <summary>
    /// One stored recurring series. Load fills it from a data row, and GetAppointmentList expands
    /// it into Appointment instances for a window.
    /// </summary>
    class RecurrentAppointment
    {
        /// <summary>
        /// The numeric values match the stored cr_type column. Value 4 has no member and, like
        /// None, produces no instances.
        /// </summary>
        public enum RecurrentType
        {
            None = -1,
            EveryDay = 0,
            EveryWeek = 1,
            EveryMonth = 2,
            EveryMonthDay = 3,
            EveryYear = 5,
            EveryYearDay = 6
        };

        Guid _id = Guid.Empty;
        Guid _calendarId = Guid.Empty;
        RecurrentType _recurType = RecurrentType.None;
        
        DateTime _begin = DateTime.MinValue;
        DateTime _end = DateTime.MinValue;

        string _subject = "";
        string _memo;
        string _place = "";
        Appointment.AppointmentType _appType;

        RecurrentFinish _recurFinish = new RecurrentFinish();
        Recurrence _recurrence = new Recurrence();
        int _alertMinute;

        public Guid ID { get { return _id; } set { _id = value; } }
        public Guid CalendarID { get { return _calendarId; } }
        public DateTime BeginTime { get { return _begin; } set { _begin = value; } }
        public DateTime EndTime { get { return _end; } set { _end = value; } }
        public string Subject { get { return _subject; } set { _subject = value; } }
        public string Memo { get { return _memo; } set { _memo = value; } }
        public string Place { get { return _place; } set { _place = value; } }
        public Appointment.AppointmentType Type { get { return _appType; } set { _appType = value; } }
        /// <summary>
        /// For example, with an AlertMinute of 10, the alert is 10 minutes before the series start.
        /// </summary>
        public DateTime AlertTime { get { return _begin.AddMinutes(-_alertMinute); } }
        public int AlertMinute { get { return _alertMinute; } set { _alertMinute = value; } }
        public RecurrentType RecurType { get { return _recurType; } set { _recurType = value; } }
        public RecurrentFinish RecurrentFinish { get { return _recurFinish; } set { _recurFinish = value; } }
        public Recurrence Recurrence { get { return _recurrence; } set { _recurrence = value; } }

        public RecurrentAppointment()
        {
        }

        public RecurrentAppointment(Guid appId)
        {
            this._id = appId;
        }

        /// <summary>
        /// Maps cr_* columns onto the fields with direct casts, so every column here, including
        /// cr_until when the finish type is not Until, must be non-null.
        /// </summary>
        public void Load(DataRow row)
        {
            this._calendarId = (Guid)row["c_id"];
            this._id = (Guid)row["cr_id"];
            this._recurType = (RecurrentType)row["cr_type"];
            this._begin = (DateTime)row["cr_begin"];
            this._end = (DateTime)row["cr_end"];
            this._subject = (string)row["cr_subject"];
            this._memo = (string)row["cr_memo"];
            this._place = (string)row["cr_place"];
            this._appType = (Appointment.AppointmentType)row["cr_flag"];
            this._alertMinute = (int)row["cr_alertminute"];

            this._recurFinish.Type = (RecurrentFinish.FinishType)row["cr_endtype"];
            this._recurFinish.Occurrence = (int)row["cr_occurrence"];
            this._recurFinish.Until = (DateTime)row["cr_until"];

            this._recurrence.Interval = (int)row["cr_interval"];
            this._recurrence.WeekOfMonth = (int)row["cr_weekofmonth"];
            this._recurrence.DayOfWeek = (int)row["cr_dayofweek"];
            this._recurrence.MonthOfYear = (int)row["cr_monthofyear"];
            this._recurrence.DayOfMonth = (int)row["cr_dayofmonth"];
       }

        /// <summary>
        /// Appends to applist without clearing it. A type with no case here adds nothing.
        /// </summary>
        internal void GetAppointmentList(List<Appointment> applist, DateTime begin, DateTime end)
        {
            switch (this.RecurType)
            {
                case RecurrentType.EveryDay:
                    this.GetDailyAppointmentList(applist, begin, end);
                    break;

                case RecurrentType.EveryWeek:
                    this.GetWeeklyAppointmentList(applist, begin, end);
                    break;

                case RecurrentType.EveryMonth:
                    this.GetMonthlyAppointmentList(applist, begin, end);
                    break;

                case RecurrentType.EveryMonthDay:
                    this.GetMonthlyDayAppointmentList(applist, begin, end);
                    break;

                case RecurrentType.EveryYear:
                    this.GetYearlyAppointmentList(applist, begin, end);
                    break;

                case RecurrentType.EveryYearDay:
                    this.GetYearlyDayAppointmentList(applist, begin, end);
                    break;
            }
        }

        #region private method

        void GetDailyAppointmentList(List<Appointment> applist, DateTime begin, DateTime end)
        {
            // With no end condition, the series runs to a fixed far-future cutoff.
            DateTime finish = new DateTime(2100, 12, 31);
            switch (this._recurFinish.Type)
            {
                case RecurrentFinish.FinishType.Occurrence:
                    // The finish is one minute before Occurrence*Interval days after the start.
                    // For example, with Occurrence 3 and Interval 2, the finish is 6 days minus 1
                    // minute, so instances at +0, +2 and +4 days fit and +6 does not.
                    finish = this.BeginTime.AddMinutes(_recurFinish.Occurrence * this._recurrence.Interval * 24 * 60 - 1);
                    break;
                case RecurrentFinish.FinishType.Until:
                    finish = this._recurFinish.Until;
                    break;
            }

            // No instance can fall in the window if the series ends before it starts or starts
            // after it ends.
            if (finish < begin)
            {
                return;
            }
            if (this.BeginTime > end)
            {
                return;
            }

            // Clamping finish to end stops the loop from generating instances past the window.
            if (end < finish)
            {
                finish = end;
            }

            DateTime bdt;
            DateTime edt;

            // begin이전에 시작된 경우 조건: this.Recurrence.Interval
            if (this.BeginTime <= begin)
            {
                TimeSpan span = begin - this.BeginTime;
                // Whole days since the start are divided by Interval, which must be positive. For
                // example, a start at day 0 09:00 with Interval 3 and begin at day 10 00:00 gives
                // 9 whole days and a count of 3, so the first instance is day 9 09:00. Select
                // keeps it only if it ends after begin.
                int count = (int)span.TotalDays / this._recurrence.Interval;

                bdt = this.BeginTime.AddDays(count * this._recurrence.Interval);
                edt = this.EndTime.AddDays(count * this._recurrence.Interval);
            }
            else
            {
                bdt = this.BeginTime;
                edt = this.EndTime;
            }

            // The condition is inclusive, so an instance starting exactly at finish is emitted.
            while (bdt <= finish)
            {
                Appointment app = this.CreateAppointmentFromRecur(bdt, edt);
                applist.Add(app);

                bdt = bdt.AddDays(this._recurrence.Interval);
                edt = edt.AddDays(this._recurrence.Interval);
            }
        }
        void GetWeeklyAppointmentList(List<Appointment> applist, DateTime begin, DateTime end)
        {
            int recurCount = this._recurrence.Interval;

             // 주(week)일경우 interval은 주단위
            int count = recurCount * 7;

            DateTime finish = new DateTime(2100, 12, 31);
            switch (this._recurFinish.Type)
            {
                case RecurrentFinish.FinishType.Occurrence:
                    // Counts cycles, not individual instances. For example, Occurrence 2 with
                    // Interval 1 ends 14 days after the start, and every marked weekday in those
                    // days is emitted.
                    finish = this.BeginTime.AddDays(_recurFinish.Occurrence * count);
                    break;
                case RecurrentFinish.FinishType.Until:
                    finish = this._recurFinish.Until;
                    break;
            }

            if (finish < begin)
            {
                return;
            }
            if (this.BeginTime > end)
            {
                return;
            }

            if (end < finish)
            {
                finish = end;
            }

            // DayOfWeek is a bit mask with bit 0 for Sunday through bit 6 for Saturday, matching
            // System.DayOfWeek numbering. For example, 2+8+32 selects Monday, Wednesday and
            // Friday.
            bool[] isRecurDate = new bool[7];
            isRecurDate[0] = (this._recurrence.DayOfWeek & 1) > 0;
            isRecurDate[1] = (this._recurrence.DayOfWeek & 2) > 0;
            isRecurDate[2] = (this._recurrence.DayOfWeek & 4) > 0;
            isRecurDate[3] = (this._recurrence.DayOfWeek & 8) > 0;
            isRecurDate[4] = (this._recurrence.DayOfWeek & 16) > 0;
            isRecurDate[5] = (this._recurrence.DayOfWeek & 32) > 0;
            isRecurDate[6] = (this._recurrence.DayOfWeek & 64) > 0;

            DateTime bdt;
            DateTime edt;

            if (this.BeginTime <= begin)
            {
                TimeSpan span = begin - this.BeginTime;
                // Whole cycles since the start, so bdt lands on a cycle boundary at or before
                // begin.
                int pitch = (int)span.TotalDays / count;

                bdt = this.BeginTime.AddDays(pitch * count);
                edt = this.EndTime.AddDays(pitch * count);
            }
            else
            {
                bdt = this.BeginTime;
                edt = this.EndTime;
            }

            while (bdt <= finish)
            {
                // Walks seven consecutive days from bdt, not a Sunday-to-Saturday week, so each
                // weekday is seen once per cycle.
                for (int i = 0; i < 7; i++)
                {
                    if (isRecurDate[(int)bdt.DayOfWeek])
                    {
                        // This check is strict, unlike the loop condition, so a day starting
                        // exactly at finish is not emitted.
                        if (bdt < finish)
                        {
                            Appointment app = this.CreateAppointmentFromRecur(bdt, edt);
                            applist.Add(app);
                        }
                    }
                    bdt = bdt.AddDays(1);
                    edt = edt.AddDays(1);
                }

                // After the seven days are walked, the remaining Interval-1 weeks of the cycle are
                // skipped. Interval 1 skips nothing.
                bdt = bdt.AddDays((recurCount - 1) * 7);
                edt = edt.AddDays((recurCount - 1) * 7);
            }
        }
        void GetMonthlyAppointmentList(List<Appointment> applist, DateTime begin, DateTime end)
        {
            DateTime finish;

            // The candidate is DayOfMonth in the start's month. The DateTime constructor throws
            // ArgumentOutOfRangeException if that day does not exist in that month, for example 31
            // in a 30-day month.
            DateTime bdt = new DateTime(this.BeginTime.Year, this.BeginTime.Month, this._recurrence.DayOfMonth,
                                        this.BeginTime.Hour, this.BeginTime.Minute, this.BeginTime.Second);
            TimeSpan span = bdt - this.BeginTime;
            // The end is shifted by the same offset, so the duration of the first instance is
            // preserved.
            DateTime edt = this.EndTime.AddMinutes(span.TotalMinutes);
            // If the chosen day falls before the series start, it moves forward by whole intervals
            // until it does not.
            while (bdt < this.BeginTime)
            {
                bdt = bdt.AddMonths(this._recurrence.Interval);
                edt = edt.AddMonths(this._recurrence.Interval);
            }

            int interval = this._recurrence.Interval;

            switch (this._recurFinish.Type)
            {
                case RecurrentFinish.FinishType.Occurrence:
                    // Counted from the first real instance. For example, Occurrence 3 with
                    // Interval 2 gives +5 months, so instances at +0, +2 and +4 months fit and +6
                    // does not.
                    finish = bdt.AddMonths(this._recurFinish.Occurrence * interval - 1);
                    break;
                case RecurrentFinish.FinishType.Until:
                    finish = _recurFinish.Until;
                    break;
                default:
                    finish = new DateTime(2100, 12, 31);
                    break;
            }
          
            if (finish < begin)
            {
                return;
            }
            if (this.BeginTime > end)
            {
                return;
            }

            if (end < finish)
            {
                finish = end;
            }

            // Month indexes from GetMonths let the loop step by Interval without day-of-month
            // clamping piling up.
            int finishMonths = GetMonths(finish);
            int months;
            int monthe;

            if (bdt <= begin)
            {
                // The month gap is rounded down to a multiple of Interval. For example, a gap of 7
                // months with Interval 3 starts at +6.
                int diffmonths = ((GetMonths(begin) - GetMonths(bdt)) / interval) * interval;
                months = GetMonths(bdt) + diffmonths;
                monthe = GetMonths(edt) + diffmonths;
            }
            else
            {
                months = GetMonths(bdt);
                monthe = GetMonths(edt);
            }

            // Duration of the series, applied to every generated start.
            span = this.EndTime - this.BeginTime;

            // Compares month numbers only; an instance in finish's month that starts after finish
            // is dropped below.
            while (months <= finishMonths)
            {
                try
                {
                    // Inverse of GetMonths: the index divided by 12 gives the year, and the
                    // remainder plus one gives the month.
                    int targetYear = months / 12;
                    int targetMonth = (months % 12) + 1;
                    DateTime date = new DateTime(targetYear, targetMonth, 1);
                    // The first of the next month minus one day is this month's last day.
                    date = date.AddMonths(1).AddDays(-1);
                    int lastday = date.Day;

                    // Clamps the day to the month's length, e.g. day 31 becomes 30 in a 30-day
                    // month. Seconds are set to 0.
                    DateTime sdt = new DateTime(targetYear, targetMonth, Math.Min(lastday, bdt.Day), bdt.Hour, bdt.Minute, 0);
                    DateTime fdt = sdt.Add(span);
                    if (sdt <= finish)
                    {
                        Appointment appt = this.CreateAppointmentFromRecur(sdt, fdt);
                        applist.Add(appt);
                    }
                }
                catch
                {
                }

                months += interval;
                monthe += interval;
            }
        }

        void GetMonthlyDayAppointmentList(List<Appointment> applist, DateTime begin, DateTime end)
        {
            DayOfWeek dateFlag = DayOfWeek.Sunday;
            // Only single-bit values select a weekday. Zero or combined bits leave Sunday.
            switch (this._recurrence.DayOfWeek)
            {
                case 1:
                    dateFlag = DayOfWeek.Sunday;
                    break;
                case 2:
                    dateFlag = DayOfWeek.Monday;
                    break;
                case 4:
                    dateFlag = DayOfWeek.Tuesday;
                    break;
                case 8:
                    dateFlag = DayOfWeek.Wednesday;
                    break;
                case 16:
                    dateFlag = DayOfWeek.Thursday;
                    break;
                case 32:
                    dateFlag = DayOfWeek.Friday;
                    break;
                case 64:
                    dateFlag = DayOfWeek.Saturday;
                    break;
            }

            // 월 1일로부터 DayOfWeek 구하기 
            DateTime bdt = new DateTime(this.BeginTime.Year, this.BeginTime.Month, 1,
                                        this.BeginTime.Hour, this.BeginTime.Minute, this.BeginTime.Second);

            // For WeekOfMonth 1 to 4, the offset to the first matching weekday is found and whole
            // weeks are added. For example, if the 1st is a Thursday and Monday is wanted, -3
            // becomes 4, so the first Monday is the 5th.
            if (this._recurrence.WeekOfMonth != 5)
            {
                int interval = (int)dateFlag - (int)bdt.DayOfWeek;
                if (interval < 0)
                {
                    interval = 7 + interval;
                }
                bdt = bdt.AddDays(interval).AddDays((this._recurrence.WeekOfMonth-1) * 7);
            }
            else
            {
                // For the last-week case, the search starts from the month's last day and steps
                // back. For example, if the last day is a Wednesday and Friday is wanted, 2
                // becomes -5.
                bdt = bdt.AddMonths(1).AddDays(-1);
                int interval = (int)dateFlag - (int)bdt.DayOfWeek;
                if (interval > 0)
                {
                    interval = interval - 7;
                }
                bdt = bdt.AddDays(interval);
            }

            TimeSpan span = bdt - this.BeginTime;
            DateTime edt = this.EndTime.AddMinutes(span.TotalMinutes);
            // Adding months does not keep the weekday, so bdt is then used only for its month
            // index and time of day; the loop recomputes the actual date each month.
            while (bdt < this.BeginTime)
            {
                bdt = bdt.AddMonths(this._recurrence.Interval);
                edt = edt.AddMonths(this._recurrence.Interval);
            }

            int interval1 = this._recurrence.Interval;
            DateTime finish;
            switch (this._recurFinish.Type)
            {
                case RecurrentFinish.FinishType.Occurrence:
                    // Counted in months from the first aligned instance, the same way as in the
                    // monthly expander.
                    finish = bdt.AddMonths(this._recurFinish.Occurrence * interval1 - 1);
                    break;
                case RecurrentFinish.FinishType.Until:
                    finish = this._recurFinish.Until;
                    break;
                default:
                    finish = new DateTime(2100, 12, 31);
                    break;
            }

            if (finish < begin)
            {
                return;
            }
            if (this.BeginTime > end)
            {
                return;
            }

            if (end < finish)
            {
                finish = end;
            }

            int finishMonths = GetMonths(finish);
            int months;
            int monthe;

            if (bdt <= begin)
            {
                int diffmonths = ((GetMonths(begin) - GetMonths(bdt)) / interval1) * interval1;
                months = GetMonths(bdt) + diffmonths;
                monthe = GetMonths(edt) + diffmonths;
            }
            else
            {
                months = GetMonths(bdt);
                monthe = GetMonths(edt);
            }

            
            int weekOfMonth = this._recurrence.WeekOfMonth;
            while (months <= finishMonths)
            {
                DateTime monthBegin = new DateTime(months / 12, (months % 12) + 1, 1);
                DateTime lastDay = monthBegin.AddMonths(1).AddDays(-1);

                DateTime specialting; // 특정 주 특정 요일 중 약속일

                if (weekOfMonth != 5) // 5번 째 week은 마지막 week 의미
                {
                    specialting = monthBegin;
                    // The forward search stops at the first matching weekday. If none is found
                    // before the last day, it stops on the last day, which is then the match.
                    for (; specialting < lastDay; specialting = specialting.AddDays(1))
                    {
                        if (specialting.DayOfWeek == dateFlag)
                        {
                            break;
                        }
                    }
                    // A week number too large can move the date past the month end; the range
                    // check below drops such months.
                    specialting = specialting.AddDays((weekOfMonth - 1) * 7);
                }
                else
                {
                    specialting = lastDay;
                    // The backward search finds the last matching weekday of the month.
                    for (; monthBegin < specialting; specialting = specialting.AddDays(-1))
                    {
                        if (specialting.DayOfWeek == dateFlag)
                        {
                            break;
                        }
                    }
                }

                // Months where the computed date falls outside the month produce no instance.
                if (specialting >= monthBegin && specialting <= lastDay)
                {
                    DateTime sdt = new DateTime(specialting.Year, specialting.Month, specialting.Day, bdt.Hour, bdt.Minute, 0);
                    // The end is placed on the same calendar day as the start, using only the hour
                    // and minute of edt.
                    DateTime fdt = new DateTime(specialting.Year, specialting.Month, specialting.Day, edt.Hour, edt.Minute, 0);
                    // Only an Until finish is a date to compare with; an Occurrence finish is
                    // month-granular here (its last instance may fall after that day).
                    if (this._recurFinish.Type != RecurrentFinish.FinishType.Until || sdt <= finish)
                    {
                        Appointment app = this.CreateAppointmentFromRecur(sdt, fdt);
                        applist.Add(app);
                    }
                }

                months += interval1;
                monthe += interval1;
            }
        }
        /// <summary>
        /// Zero-based month count since year 0, e.g. March of year Y is Y*12+2.
        /// </summary>
        int GetMonths(DateTime date)
        {
            return date.Year * 12 + (date.Month - 1);
        }
        
        void GetYearlyAppointmentList(List<Appointment> applist, DateTime begin, DateTime end)
        {
            // Throws ArgumentOutOfRangeException for a month/day pair that does not exist in the
            // start's year. When stepping by AddYears from 29 February, a non-leap year gives the
            // 28th.
            DateTime specialtime = new DateTime(this.BeginTime.Year, this._recurrence.MonthOfYear, this._recurrence.DayOfMonth,
                                    this.BeginTime.Hour, this.BeginTime.Minute, this.BeginTime.Second);
            TimeSpan span = specialtime - this.BeginTime;
            DateTime specialtimefin = this.EndTime.AddMinutes(span.TotalMinutes);

            // Moves forward whole intervals until the anniversary is not before the series start.
            while (specialtime < this.BeginTime)
            {
                specialtime = specialtime.AddYears(this._recurrence.Interval);
                specialtimefin = specialtimefin.AddYears(this._recurrence.Interval);
            }

            DateTime finish = new DateTime(2100, 12, 31);

            switch (this._recurFinish.Type)
            {
                case RecurrentFinish.FinishType.Occurrence:
                    // Occurrence*Interval-1 years after the first anniversary, so the last counted
                    // instance is exactly on finish.
                    finish = specialtime.AddYears(this._recurFinish.Occurrence * this._recurrence.Interval - 1);
                    break;
                case RecurrentFinish.FinishType.Until:
                    finish = this._recurFinish.Until;
                    break;
            }

            if (finish < begin)
            {
                return;
            }
            if (this.BeginTime > end)
            {
                return;
            }

            if (end < finish)
            {
                finish = end;
            }

            DateTime bdt;
            DateTime edt;

            if (specialtime <= begin)
            {
                bdt = specialtime;
                edt = specialtimefin;
                // Compares years only, so the first emitted year is begin's year or the first
                // aligned year after it.
                while (bdt.Year < begin.Year)
                {
                    bdt = bdt.AddYears(this._recurrence.Interval);
                    edt = edt.AddYears(this._recurrence.Interval);
                }
            }
            else
            {
                bdt = specialtime;
                edt = specialtimefin;
            }

            // Every anniversary up to finish is emitted; Select drops ones outside the window.
            while (bdt <= finish)
            {
                Appointment app = this.CreateAppointmentFromRecur(bdt, edt);
                applist.Add(app);

                bdt = bdt.AddYears(this._recurrence.Interval);
                edt = edt.AddYears(this._recurrence.Interval);
            }
        }
        
        void GetYearlyDayAppointmentList(List<Appointment> applist, DateTime begin, DateTime end)
        {
            int recurCount = this._recurrence.Interval;

            DateTime finish = new DateTime(2100, 12, 31);
            switch (this._recurFinish.Type)
            {
                case RecurrentFinish.FinishType.Occurrence:
                    // Counted from the series start, not from the first computed instance.
                    finish = this.BeginTime.AddYears(this._recurFinish.Occurrence * recurCount - 1);
                    break;
                case RecurrentFinish.FinishType.Until:
                    finish = this._recurFinish.Until;
                    break;
            }

            if (finish < begin)
            {
                return;
            }
            if (this.BeginTime > end)
            {
                return;
            }

            if (end < finish)
            {
                finish = end;
            }
            
            DayOfWeek dateFlag = DayOfWeek.Sunday;
            switch (this._recurrence.DayOfWeek)
            {
                case 1:
                    dateFlag = DayOfWeek.Sunday;
                    break;
                case 2:
                    dateFlag = DayOfWeek.Monday;
                    break;
                case 4:
                    dateFlag = DayOfWeek.Tuesday;
                    break;
                case 8:
                    dateFlag = DayOfWeek.Wednesday;
                    break;
                case 16:
                    dateFlag = DayOfWeek.Thursday;
                    break;
                case 32:
                    dateFlag = DayOfWeek.Friday;
                    break;
                case 64:
                    dateFlag = DayOfWeek.Saturday;
                    break;
            }

            DateTime bdt;

            // minyear부터 maxyear까지 루프
            int targetYear = this.BeginTime.Year;

            // Computes the nth or last weekday of MonthOfYear for every interval year from the
            // start's year. Years before the window are computed but filtered out.
            while (true) 
            {
                bdt = new DateTime(targetYear, this._recurrence.MonthOfYear, 1,
                                     this.BeginTime.Hour, this.BeginTime.Minute, this.BeginTime.Second);

                if (this._recurrence.WeekOfMonth != 5)
                {
                    int interval = (int)dateFlag - (int)bdt.DayOfWeek;
                    if (interval < 0)
                    {
                        interval = 7 + interval;
                    }
                    bdt = bdt.AddDays(interval).AddDays((this._recurrence.WeekOfMonth-1) * 7);
                }
                else
                {
                    bdt = bdt.AddMonths(1).AddDays(-1);
                    int interval = (int)dateFlag - (int)bdt.DayOfWeek;
                    if (interval > 0)
                    {
                        interval = interval - 7;
                    }
                    bdt = bdt.AddDays(interval);
                }

                // Keeps the start-to-end duration by shifting the end by the same offset as the
                // start.
                TimeSpan span = bdt - this.BeginTime;
                DateTime edt = this.EndTime.AddMinutes(span.TotalMinutes);
                // A candidate before the series start is skipped, but the loop still advances.
                if (bdt >= this.BeginTime)
                {
                    if (bdt <= finish && edt >= begin)
                    {
                        Appointment app = this.CreateAppointmentFromRecur(bdt, edt);
                        applist.Add(app);
                    }
                }
                
                // The year advances before the break check, so the loop ends right after the first
                // candidate that starts past finish.
                targetYear += recurCount;
                if (bdt > finish)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Generated instances get Guid.Empty as their id and carry the series id as RecurrenceID,
        /// which the exception keys match against. Memo is not copied.
        /// </summary>
        Appointment CreateAppointmentFromRecur(DateTime beginTime, DateTime endTime)
        {
            Appointment app = new Appointment(Guid.Empty)
            {
                CalendarID = this.CalendarID,
                RecurrenceID = this.ID,
                BeginTime = beginTime,
                EndTime = endTime,
                Subject = this.Subject,
                Place = this.Place,
                Type = this.Type,
                AlertMinute = this.AlertMinute
            };
            return app;
        }

        #endregion
    }

    /// <summary>
    /// End condition of a series: None runs to a fixed far-future cutoff, Occurrence counts
    /// repetitions, and Until gives a last date.
    /// </summary>
    public class RecurrentFinish
    {
        public enum FinishType { None, Occurrence, Until }

        FinishType _finishType;
        int _occurrence;
        DateTime _until = DateTime.MinValue;

        public RecurrentFinish() { }

        public FinishType Type { get { return _finishType; } set { _finishType = value; } }
        public int Occurrence { get { return _occurrence; } set { _occurrence = value; } }
        public DateTime Until { get { return _until; } set { _until = value; } }

        /// <summary>
        /// An overload, so object.Equals and GetHashCode are not changed. It compares only the
        /// field that matters for the type, and two None finishes return false.
        /// </summary>
        public bool Equals(RecurrentFinish other)
        {
            bool ret = false;
            if (this.Type == other.Type)
            {
                switch (this.Type)
                {
                    case FinishType.Occurrence:
                        ret = (this.Occurrence == other.Occurrence);
                        break;
                    case FinishType.Until:
                        ret = (this.Until == other.Until);
                        break;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Pattern fields. Interval must be positive because the daily and weekly expanders divide by
    /// it. DayOfWeek is a weekday bit mask, and WeekOfMonth is 1 to 4, or 5 for the last week.
    /// </summary>
    public class Recurrence
    {
        int _dayofweek;
        int _monthofyear;
        int _dayofmonth;
        int _interval = 1;
        int _weekofmonth = 1;

        public Recurrence() { }

        public int Interval { get { return _interval; } set { _interval = value; } }
        public int WeekOfMonth { get { return _weekofmonth; } set { _weekofmonth = value; } }
        public int DayOfWeek { get { return _dayofweek; } set { _dayofweek = value; } }
        public int MonthOfYear { get { return _monthofyear; } set { _monthofyear = value; } }
        public int DayOfMonth { get { return _dayofmonth; } set { _dayofmonth = value; } }
    }
}
