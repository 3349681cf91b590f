/*
 * Keeps one contact card as string fields plus a birthday, with no parsing or output of its own.
 * The strings start empty rather than null, and the birthday is stored as an OLE Automation date
 * number that is converted on every get and set.
 */
using System;

namespace TORVINIA.MailCarrier.AuxNet
{
    public class AuxVCardNet
    {
        #region [ Public Methods ]

        public AuxVCardNet()
        {
            // Every string starts empty, so readers get "" rather than null until a caller stores
            // null.
            _name = "";
            _formattedName = "";
            _nickName = "";
            // Work and home versions of address, phone, fax, label and URL are kept as separate
            // single strings, each set on its own.
            _addressWork = "";
            _addressHome = "";
            _organization = "";
            _title = "";
            _note = "";
            _telWork = "";
            _telHome = "";
            _telCell = "";
            _faxWork = "";
            _faxHome = "";
            _labelWork = "";
            _labelHome = "";
            _urlWork = "";
            _urlHome = "";
            // Three independent email slots; nothing fills Email2 or Email3 from Email.
            _email = "";
            _email2 = "";
            _email3 = "";
            // A stored 0 reads back as 30 December 1899 at midnight, the zero of OLE Automation
            // dates, not as DateTime.MinValue.
            _birthDay = 0;
        }
        #endregion


        #region [ Public Properties ]

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string FormattedName
        {
            get
            {
                return this._formattedName;
            }
            set
            {
                _formattedName = value;
            }
        }
        public string NickName
        {
            get
            {
                return this._nickName;
            }
            set
            {
                _nickName = value;
            }
        }
        public string AddressWork
        {
            get
            {
                return this._addressWork;
            }
            set
            {
                _addressWork = value;
            }
        }
        public string AddressHome
        {
            get
            {
                return this._addressHome;
            }
            set
            {
                _addressHome = value;
            }
        }
        public string Organization
        {
            get
            {
                return this._organization;
            }
            set
            {
                _organization = value;
            }
        }
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                _title = value;
            }
        }
        public string Note
        {
            get
            {
                return this._note;
            }
            set
            {
                _note = value;
            }
        }
        public string TelWork
        {
            get
            {
                return this._telWork;
            }
            set
            {
                _telWork = value;
            }
        }
        public string TelHome
        {
            get
            {
                return this._telHome;
            }
            set
            {
                _telHome = value;
            }
        }
        public string TelCell
        {
            get
            {
                return this._telCell;
            }
            set
            {
                _telCell = value;
            }
        }
        public string FaxWork
        {
            get
            {
                return this._faxWork;
            }
            set
            {
                _faxWork = value;
            }
        }
        public string FaxHome
        {
            get
            {
                return this._faxHome;
            }
            set
            {
                _faxHome = value;
            }
        }
        public string LabelWork
        {
            get
            {
                return this._labelWork;
            }
            set
            {
                _labelWork = value;
            }
        }
        public string LabelHome
        {
            get
            {
                return this._labelHome;
            }
            set
            {
                _labelHome = value;
            }
        }
        public string UrlWork
        {
            get
            {
                return this._urlWork;
            }
            set
            {
                _urlWork = value;
            }
        }
        public string UrlHome
        {
            get
            {
                return this._urlHome;
            }
            set
            {
                _urlHome = value;
            }
        }
        public string Email
        {
            get
            {
                return this._email;
            }
            set
            {
                _email = value;
            }
        }
        public string Email2
        {
            get
            {
                return this._email2;
            }
            set
            {
                _email2 = value;
            }
        }
        public string Email3
        {
            get
            {
                return this._email3;
            }
            set
            {
                _email3 = value;
            }
        }

        /// <summary>
        /// Each access converts: 1 January 2000 is stored as 36526, and noon adds 0.5. Setting
        /// DateTime.MinValue stores 0, which reads back as 30 December 1899. A value less than one
        /// day past MinValue is taken as a time on that date, and any other date before year 100
        /// throws OverflowException.
        /// </summary>
        public DateTime BirthDay
        {
            get
            {
                return DateTime.FromOADate(_birthDay);
            }
            set
            {
                _birthDay = value.ToOADate();
            }
        }

        #endregion


        #region [ Private Fields ]

        /// <summary>
        /// These fields are reached only through the properties above; nothing checks or trims
        /// them, so a setter may store null or any text.
        /// </summary>
        private string _name;
        private string _formattedName;
        private string _nickName;
        private string _addressWork;
        private string _addressHome;
        private string _organization;
        private string _title;
        private string _note;
        private string _telWork;
        private string _telHome;
        private string _telCell;
        private string _faxWork;
        private string _faxHome;
        private string _labelWork;
        private string _labelHome;
        private string _urlWork;
        private string _urlHome;
        private string _email;
        private string _email2;
        private string _email3;
        /// <summary>
        /// Because a double is kept instead of a DateTime, FromOADate rounds reads to whole
        /// milliseconds.
        /// </summary>
        private double _birthDay;
        #endregion
    }
}
