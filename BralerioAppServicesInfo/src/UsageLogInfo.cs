/*
 * Defines numbered usage-log actions and a record that holds one log entry as eight string
 * properties, each wrapping a private field that starts empty. The record stores its action as a
 * string and never refers to the enum, so callers decide how an enum member becomes text.
 */
namespace Bralerio.AppServices.Info
{
    /// <summary>
    /// Values run from 1 to 61 in declaration order with no gaps or repeats, so adding a member as
    /// 62 keeps every stored number stable. An explicit value given to a new member could reuse an
    /// existing number, which C# accepts as an alias.
    /// </summary>
    public enum PCVCLogEnum
    {
        Login = 1,
        PolicySearch = 2,
        StartPCVC = 3,
        OTPTriggerRequest = 4,
        ContactAgree = 5,
        ContactDisagree = 6,
        PhotoCapture1 = 7,
        PolicyAgree = 8,
        PolicyDisagree = 9,
        OTPSubmitted = 10,
        OTPCancel = 11,
        OTPRenegerateTrigger = 12,
        PhotoCapture2 = 13,
        ThankyouPage = 14,
        EmployeePageCapture = 15,
        IConfirmbySalesRepresentative = 16,
        PhotoCapture3 = 17,
        Exit = 18,
        DisagreeFeedback = 19,
        PDFuploadedRequest = 20,
        DispositionSuccessRequest = 21,
        LogoutRequest = 22,
        Download = 23,
        UploadRequest = 24,
        DisclaimerAgree = 25,
        DisclaimerDisagree = 26,
        AgentImageCaptureScreen = 27,
        Agree = 28,
        AgreePlayEnd = 29,
        AgreeSummaryAssuredPageVisited = 30,
        Applicationrejected = 31,
        CLICK_AGREE_BUTTON = 32,
        CLICK_DISAGRREE_BUTTON = 33,
        Cameraopened = 34,
        CaptureImageScreen = 35,
        Changetodisagreescreen = 36,
        Changetopolicyscreen = 37,
        ClientOneAgreeClick = 38,
        ClientOneDisagreeClick = 39,
        ConfirmPersonalDetail = 40,
        CustomerAccept = 41,
        D2CIAA_UploadInsta_Started = 42,
        Disagree = 43,
        DisagreeSummaryAssuredPageVisited = 44,
        ErrorLog = 45,
        LastLogHereFinish = 46,
        M_ImmidiateAnnuityScreenAgreeButtonclick = 47,
        M_ImmidiateAnnuityScreenDisagreeButtonclick = 48,
        OCR = 49,
        OTPValidate = 50,
        POST_LOGIN = 51,
        PRE_LOGIN = 52,
        Prop2CaptureImage = 53,
        Screen14 = 54,
        Screen_AgentCapture_ClickOn = 55,
        SubmitSHORTFALLScreen = 56,
        TimeShared = 57,
        UserAgreedDisclaimerAndContinue = 58,
        UserDisagreeDisclaimerForCancel = 59,
        /// <summary>
        /// The leading underscore is part of these names, so ToString gives "_UserAgreeScreen", not
        /// "UserAgreeScreen", and Enum.Parse needs the underscore too.
        /// </summary>
        _UserAgreeScreen = 60,
        _UserDisagreeScreen = 61,
    }


    public class UsageLogInfo
    {
        private string _usercode = "";
        public string usercode { get { return this._usercode; } set { this._usercode = value; } }

        private string _applnumb = "";
        public string applnumb { get { return this._applnumb; } set { this._applnumb = value; } }

        private string _action = "";
        /// <summary>
        /// This is a plain string. PCVCLogEnum.OTPSubmitted.ToString() gives "OTPSubmitted", while
        /// ((int)PCVCLogEnum.OTPSubmitted).ToString() gives "10", and the two never compare equal,
        /// so writers and readers must agree on one form.
        /// </summary>
        public string action { get { return this._action; } set { this._action = value; } }

        private string _lang = "";
        public string lang { get { return this._lang; } set { this._lang = value; } }

        private string _remarks = "";
        public string remarks { get { return this._remarks; } set { this._remarks = value; } }

        private string _divicemodel = "";
        public string divicemodel { get { return this._divicemodel; } set { this._divicemodel = value; } }

        private string _osversion = "";
        public string osversion { get { return this._osversion; } set { this._osversion = value; } }

        private string _appversion = "";
        public string appversion { get { return this._appversion; } set { this._appversion = value; } }
    }
}
