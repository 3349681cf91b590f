/*
 * Holds one calendar appointment: identifiers that link it to a calendar and to a recurrence
 * series, begin and end times, subject, place, type flags and an alert offset. It also defines a
 * sort order by start time. The alert time is derived from the begin time, so changing BeginTime
 * moves AlertTime with it.
 */
using System;


using evleria.StgBase;

namespace evleria.Calendar
{
    class Appointment : IComparable<Appointment>
    {
        /// <summary>
        /// Values are bit flags and may be combined, e.g. AllDay | Alert = 0x3; Excepted is a
        /// second name for RecurExceptionRemove, not a separate bit.
        /// </summary>
        [Flags]
        public enum AppointmentType
        {
            None = 0,
            AllDay = 0x1,
            Alert = 0x2,
            Alerted = 0x4,
            AppointmentTypePerosonalSchedule = 0x8,
            MeetingRequest = 0x10,
            RecurExceptionRemove = 0x20,
            Excepted = RecurExceptionRemove
        }

        private Guid _id = Guid.Empty;
        private Guid _calendarId = Guid.Empty;
        private Guid _recurId = Guid.Empty;
        private DateTime _begin = DateTime.MinValue;
        private DateTime _end = DateTime.MinValue;
        private string _subject = "";
        private string _place = "";
        private DateTime? _exceptTime;
        private AppointmentType _type;
        private int _alertMinute;

        public Appointment(Guid appId)
        { 
            _id = appId;
        }

        public Guid ID { get { return _id; } set { _id = value; } }
        public Guid CalendarID { get { return _calendarId; } set { _calendarId = value; } }


        public Guid RecurrenceID { get { return _recurId; } set { _recurId = value; } }
        /// <summary>
        /// An appointment counts as recurrent exactly when RecurrenceID is not Guid.Empty.
        /// </summary>
        public bool IsRecurrent { get { return _recurId!=Guid.Empty; } }
        public bool IsRecurrentException { get { return (IsRecurrent && _id!=Guid.Empty); } }
        
        public DateTime BeginTime { get { return _begin; } set { _begin = value; } }
        public DateTime EndTime { get { return _end; } set { _end = value; } }
        public string Subject { get { return _subject; } set { _subject = value; } }
        public string Place { get { return _place; } set { _place = value; } }
        public AppointmentType Type { get { return _type; } set { _type = value; } }
        /// <summary>
        /// Subtracts the lead minutes from the start: begin 10:00 with AlertMinute 15 gives 09:45;
        /// a negative value places the alert after the start.
        /// </summary>
        public DateTime AlertTime { get { return BeginTime.AddMinutes(-_alertMinute); } }
        public int AlertMinute { get { return _alertMinute; } set { _alertMinute = value; } }
        public DateTime? ExceptionStartTime{ get { return _exceptTime; } set { _exceptTime = value; } }

        /// <summary>
        /// Sorts by BeginTime and only falls back to a culture-sensitive Subject comparison when
        /// two starts are equal, so same-time appointments come out alphabetically.
        /// </summary>
        public int CompareTo(Appointment other)
		{
			int retVal = BeginTime.CompareTo(other.BeginTime);
			if (retVal == 0)
				return Subject.CompareTo(other.Subject);
			return retVal;
        }
    }
}
