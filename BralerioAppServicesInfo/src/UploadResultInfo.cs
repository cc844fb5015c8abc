/*
 * Carries the fields of one upload as a flat set of get/set properties. Each property reads and
 * writes its own private field, with no checks, conversion or logic between them. Almost every
 * value is a string, so times, counts, amounts and dates travel as text, and any parsing is left
 * to callers. Most strings start empty, otptrigcount starts at "0", four strings start null and
 * videoMillisec starts at zero. Images come in groups, each image string alongside its own time
 * and location strings, and nothing ties a group's members together.
 */
namespace Bralerio.AppServices.Info
{
    /// <summary>
    /// Instances are plain mutable holders. Setting one property never changes another, so every
    /// related value, such as an image and its times, must be assigned separately.
    /// </summary>
    public class UploadResultInfo
    {
        /// <summary>
        /// The empty-string initializer makes a new instance return empty text here instead of
        /// null. A setter can still store null, so this is only a starting value, not a guarantee.
        /// </summary>
        private string _applnumb = "";
        public string applnumb { get { return this._applnumb; } set { this._applnumb = value; } }

        private string _agencode = "";
        public string agencode { get { return this._agencode; } set { this._agencode = value; } }

        /// <summary>
        /// The agen image group pairs these two time strings with agenimge, agenimggeocord and
        /// agenimggeotagaddr. propimge1 and propimge2 each get the same quartet of companion
        /// fields, under the propimg1 and propimg2 prefixes.
        /// </summary>
        private string _agenimgdttmdev = "";
        public string agenimgdttmdev { get { return this._agenimgdttmdev; } set { this._agenimgdttmdev = value; } }

        private string _agenimgdttmser = "";
        public string agenimgdttmser { get { return this._agenimgdttmser; } set { this._agenimgdttmser = value; } }

        private string _agenimge = "";
        public string agenimge { get { return this._agenimge; } set { this._agenimge = value; } }

        private string _agenimggeocord = "";
        public string agenimggeocord { get { return this._agenimggeocord; } set { this._agenimggeocord = value; } }

        private string _agenimggeotagaddr = "";
        public string agenimggeotagaddr { get { return this._agenimggeotagaddr; } set { this._agenimggeotagaddr = value; } }

        private string _agenname = "";
        public string agenname { get { return this._agenname; } set { this._agenname = value; } }

        private string _chanlid = "";
        public string chanlid { get { return this._chanlid; } set { this._chanlid = value; } }

        private string _cmnt = "";
        public string cmnt { get { return this._cmnt; } set { this._cmnt = value; } }

        private string _disposition = "";
        public string disposition { get { return this._disposition; } set { this._disposition = value; } }

        private string _emailid = "";
        public string emailid { get { return this._emailid; } set { this._emailid = value; } }

        /// <summary>
        /// End and start times use the suffixes dev and sev, while the image times use dev and ser.
        /// Code that maps fields by name pattern has to allow for both spellings.
        /// </summary>
        private string _endtimedev = "";
        public string endtimedev { get { return this._endtimedev; } set { this._endtimedev = value; } }

        private string _endtimesev = "";
        public string endtimesev { get { return this._endtimesev; } set { this._endtimesev = value; } }

        private string _geotagdist = "";
        public string geotagdist { get { return this._geotagdist; } set { this._geotagdist = value; } }

        private string _lang = "";
        public string lang { get { return this._lang; } set { this._lang = value; } }

        private string _milestone = "";
        public string milestone { get { return this._milestone; } set { this._milestone = value; } }

        /// <summary>
        /// Held as text, so a leading zero or plus sign is kept exactly as given, which a numeric
        /// type would drop. alternatenumber and pincode behave the same way.
        /// </summary>
        private string _mobino = "";
        public string mobino { get { return this._mobino; } set { this._mobino = value; } }

        private string _mobiotp = "";
        public string mobiotp { get { return this._mobiotp; } set { this._mobiotp = value; } }

        /// <summary>
        /// The OTP values and their sent and entered times are separate strings. Nothing here
        /// relates an entered time to a sent one.
        /// </summary>
        private string _otpentdttm = "";
        public string otpentdttm { get { return this._otpentdttm; } set { this._otpentdttm = value; } }

        private string _otpnumb = "";
        public string otpnumb { get { return this._otpnumb; } set { this._otpnumb = value; } }

        private string _otpsentdttm = "";
        public string otpsentdttm { get { return this._otpsentdttm; } set { this._otpsentdttm = value; } }

        /// <summary>
        /// This is the only string field that starts with non-empty text. Because it starts at "0",
        /// a caller can parse it as a count straight away: int.Parse("0") + 1 gives 1, stored back
        /// as "1". Starting from "" instead, int.Parse would throw.
        /// </summary>
        private string _otptrigcount = "0";
        public string otptrigcount { get { return this._otptrigcount; } set { this._otptrigcount = value; } }

        /// <summary>
        /// The property is exposed as pcvcfcfls while its field is _pivcfcfls. Reflection-based
        /// serializers and binders see only the property name.
        /// </summary>
        private string _pivcfcfls = "";
        public string pcvcfcfls { get { return this._pivcfcfls; } set { this._pivcfcfls = value; } }

        private string _prespersname = "";
        public string prespersname { get { return this._prespersname; } set { this._prespersname = value; } }

        private string _propimg1dttmdev = "";
        public string propimg1dttmdev { get { return this._propimg1dttmdev; } set { this._propimg1dttmdev = value; } }

        private string _propimg1dttmser = "";
        public string propimg1dttmser { get { return this._propimg1dttmser; } set { this._propimg1dttmser = value; } }

        private string _propimg1geocord = "";
        public string propimg1geocord { get { return this._propimg1geocord; } set { this._propimg1geocord = value; } }

        private string _propimg1geotagaddr = "";
        public string propimg1geotagaddr { get { return this._propimg1geotagaddr; } set { this._propimg1geotagaddr = value; } }

        private string _propimg2dttmdev = "";
        public string propimg2dttmdev { get { return this._propimg2dttmdev; } set { this._propimg2dttmdev = value; } }

        private string _propimg2dttmser = "";
        public string propimg2dttmser { get { return this._propimg2dttmser; } set { this._propimg2dttmser = value; } }

        private string _propimg2geocord = "";
        public string propimg2geocord { get { return this._propimg2geocord; } set { this._propimg2geocord = value; } }

        private string _propimg2geotagaddr = "";
        public string propimg2geotagaddr { get { return this._propimg2geotagaddr; } set { this._propimg2geotagaddr = value; } }

        /// <summary>
        /// propimge1 and propimge2 each have time and location companions above. propimge3 has none
        /// in this class, so only its own string is carried.
        /// </summary>
        private string _propimge1 = "";
        public string propimge1 { get { return this._propimge1; } set { this._propimge1 = value; } }

        private string _propimge2 = "";
        public string propimge2 { get { return this._propimge2; } set { this._propimge2 = value; } }

        /// <summary>
        /// This is the only non-string member. With no initializer it starts at 0, and as a long it
        /// holds millisecond counts well beyond an int's range. For example, 3,000,000,000 ms
        /// (about 34.7 days) fits here but not in an int.
        /// </summary>
        private long _videoMillisec;
        public long videoMillisec
        {
            get { return _videoMillisec; }
            set { _videoMillisec = value; }
        }

        private string _propimge3 = "";
        public string propimge3 { get { return this._propimge3; } set { this._propimge3 = value; } }

        private string _propname = "";
        public string propname { get { return this._propname; } set { this._propname = value; } }

        private string _query = "";
        public string query { get { return this._query; } set { this._query = value; } }

        private string _repodttm = "";
        public string repodttm { get { return this._repodttm; } set { this._repodttm = value; } }

        private string _starttimedev = "";
        public string starttimedev { get { return this._starttimedev; } set { this._starttimedev = value; } }

        private string _starttimesev = "";
        public string starttimesev { get { return this._starttimesev; } set { this._starttimesev = value; } }

        /// <summary>
        /// The five writscript strings are independent. Each is set on its own and none is derived
        /// from the others.
        /// </summary>
        private string _writscriptct = "";
        public string writscriptct { get { return this._writscriptct; } set { this._writscriptct = value; } }

        private string _writscriptotp = "";
        public string writscriptotp { get { return this._writscriptotp; } set { this._writscriptotp = value; } }

        private string _writscriptvid = "";
        public string writscriptvid { get { return this._writscriptvid; } set { this._writscriptvid = value; } }

        private string _writscriptpd = "";
        public string writscriptpd { get { return this._writscriptpd; } set { this._writscriptpd = value; } }

        private string _writscriptthank = "";
        public string writscriptthank { get { return this._writscriptthank; } set { this._writscriptthank = value; } }

        private string _sessionid = "";
        public string sessionid { get { return this._sessionid; } set { this._sessionid = value; } }

        private string _devicetype = "";
        public string devicetype { get { return this._devicetype; } set { this._devicetype = value; } }

        /// <summary>
        /// Dates of birth are plain strings with no format enforced, so values in different formats
        /// can sit side by side. The same holds for ownerdob and insureddob.
        /// </summary>
        private string _dob = "";
        public string dob { get { return this._dob; } set { this._dob = value; } }

        /// <summary>
        /// Amounts and terms are text, so "100000" and "1,00,000" are both stored as given. Sorting
        /// or summing them needs parsing first, since string order puts "9" after "10".
        /// </summary>
        private string _sumassured = "";
        public string sumassured { get { return this._sumassured; } set { this._sumassured = value; } }

        private string _policyterm = "";
        public string policyterm { get { return this._policyterm; } set { this._policyterm = value; } }

        private string _premiumfrequency = "";
        public string premiumfrequency { get { return this._premiumfrequency; } set { this._premiumfrequency = value; } }

        private string _premiumamount = "";
        public string premiumamount { get { return this._premiumamount; } set { this._premiumamount = value; } }

        private string _premiumpayterm = "";
        public string premiumpayterm { get { return this._premiumpayterm; } set { this._premiumpayterm = value; } }

        private string _planname = "";
        public string planname { get { return this._planname; } set { this._planname = value; } }

        private string _dispstat = "";
        public string dispstat { get { return this._dispstat; } set { this._dispstat = value; } }

        private string _commaddr = "";

        /// <summary>
        /// These four fields have no initializer, so discription, category, dispositionfailedresion
        /// and scale return null on a new instance, unlike the empty-string fields around them.
        /// Readers must handle null until these are set.
        /// </summary>
        private string _discription;
        public string discription { get { return this._discription; } set { this._discription = value; } }

        private string _category;
        public string category { get { return this._category; } set { this._category = value; } }

        private string _dispositionfailedresion;
        public string dispositionfailedresion { get { return this._dispositionfailedresion; } set { this._dispositionfailedresion = value; } }

        private string _scale;
        public string scale { get { return this._scale; } set { this._scale = value; } }

        private string _insuredname = "";
        public string insuredname { get { return this._insuredname; } set { this._insuredname = value; } }

        private string _nomineename = "";
        public string nomineename { get { return this._nomineename; } set { this._nomineename = value; } }

        private string _purpsofinsure = "";
        public string purpsofinsure { get { return this._purpsofinsure; } set { this._purpsofinsure = value; } }

        private string _ownerdob = "";
        public string ownerdob { get { return this._ownerdob; } set { this._ownerdob = value; } }

        private string _insureddob = "";
        public string insureddob { get { return this._insureddob; } set { this._insureddob = value; } }

        private string _alternatenumber = "";
        public string alternatenumber { get { return this._alternatenumber; } set { this._alternatenumber = value; } }

        private string _city = "";
        public string city { get { return this._city; } set { this._city = value; } }

        private string _state = "";
        public string state { get { return this._state; } set { this._state = value; } }

        private string _pincode = "";
        public string pincode { get { return this._pincode; } set { this._pincode = value; } }

        private string _address = "";
        public string address { get { return this._address; } set { this._address = value; } }
    }
}
