using System.Collections;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.Widget;
using Bralerio.AppServices.Info;

namespace PCVCClientApp
{
    /// <summary>
    /// State shared by every screen of the app for the login session and the verification in
    /// progress. The keys and names of the parent apps are read from the settings resources.
    /// </summary>
    public static class CommonVariables
    {
        // session / login
        public static UserManagementResultInfo userManagementResultInfo;
        public static string LoginID;
        public static string OTPUserCode;
        public static int ChannelID;
        public static string status;
        public static bool isDownload;
        /// <summary>"&amp;lastdate=MM/dd/yyyy HH:mm:ss" for the next download, or null.</summary>
        public static string downloadDate;
        /// <summary>"MM/dd/yyyy HH:mm:ss" of the language's last download, or "" when it is not downloaded.</summary>
        public static string downloadlangdate;
        public static string DBVersion;
        public static string LoginScreenVersion { get { return Application.Context.GetString(Resource.String.LoginScreenVersion); } }
        public static string AppType { get { return Application.Context.GetString(Resource.String.AppType); } }
        public static string RENVIRELKey { get { return Application.Context.GetString(Resource.String.RENVIRELKey); } }
        public static string RENVIRELServiceKey { get { return Application.Context.GetString(Resource.String.RENVIRELServiceKey); } }
        /// <summary>Overrides the BaseUrl setting when not empty (CommonFunctions.GetBASEURL).</summary>
        public static string BASEURL;

        // SSO / OIB / iAgent entry
        public static string SSO_STR;
        public static bool CallFromOIBApp;
        public static OIBInfo oIBInfo = new OIBInfo();
        public static string ParentAppPackageName { get { return Application.Context.GetString(Resource.String.ParentAppPackageName); } }
        public static string ParentActivityName { get { return Application.Context.GetString(Resource.String.ParentActivityName); } }
        public static bool isCallFromiAgent;
        public static string iAUserID;
        public static string iAPassword;
        public static string iAChannel;
        public static string iAApplicationNo;
        public static string iASessionID = "";

        // current proposal and verification flow
        public static PraposalDetailResultInfo praposalDetailResultInfo = new PraposalDetailResultInfo();
        public static PraposalDetailResultInfoComboPlan PraposalDetailResultInfoComboPlan;
        public static bool ISCombo;
        public static bool IsOffline;
        public static string ApplictionNo;
        public static string comboappno;
        public static string IncompleteAppno;
        public static string IncompleteAgentDetail;
        public static string IncompletePolicyHolder;
        public static List<IncompletePSCAdapterList> incompleteList;
        public static ScreenSequencResultInfo screenSequencResultInfo;
        public static List<ScreenMasterEnum> screensDisagreeList = new List<ScreenMasterEnum>();
        /// <summary>1-based position in the screen sequence of the next screen ScreenSequence shows.</summary>
        public static int seqID;
        /// <summary>Screen id of the audio script of the screen shown.</summary>
        public static int ScreenID;
        public static int LangID;
        /// <summary>Name of the narration language ("English", "Hindi").</summary>
        public static string Langhead;
        /// <summary>The language TextView in the header of the main activity.</summary>
        public static TextView langhead;
        public static bool IsAudioDownloaded;
        /// <summary>Shows the language toggle on the narrated screens.</summary>
        public static bool IslangChangeVisible = true;
        public static CaptionMasterResultInfo CaptionMasterResultInfo;
        public static UploadResultInfo UploadResult;
        /// <summary>The proposal's reference number, compared with the OTP typed offline.</summary>
        public static string OTP;
        public static string Pcvcstat;
        public static string starttimeserver;
        public static string starttimedevice;
        /// <summary>"lat,long" of the last location fix.</summary>
        public static string Geocordinate;
        public static string address;
        public static string writscriptotp;
        public static string writscriptvid;

        // photo / video
        /// <summary>"Agent", "ClientOne", "ClientTwo" or null.</summary>
        public static string photo;
        public static Bitmap bitmapPicture;
        public static Bitmap ProfilePic;
        /// <summary>URL-encoded Base64 of the last picture taken.</summary>
        public static string bytearray;
        public static string clientPhotoOne;
        public static string clientPhotoTwo;

        // narration and header shared by the screens
        public static MediaPlayer _player;
        /// <summary>Full paths of the narration files of the screen shown.</summary>
        public static ArrayList tracks = new ArrayList();
        /// <summary>1 while playing, 0 while paused.</summary>
        public static int flagPlayPause;
        public static bool appVolumeStatus;
        public static bool headphones;
        public static string audiopause;
        public static LinearLayout llactionbar;
        public static TextView txt_header_title;
        public static ImageView showmenu;

        // network quality
        public static string connectionQuality;
        public static double internetSpeed;
    }
}
