// Stands in for the insurer's back end that the app calls at CommonFunctions.GetBASEURL().
// Every path answers GET and POST; parameters are read from the query string, then a form or
// JSON body, with names matched case-insensitively. "E()" marks a value the app sends encrypted
// with Encry.Encrypt (AES-128-CBC, PKCS7, key = IV = first 16 UTF-8 bytes of SecretKey, Base64);
// replies marked "encrypted" carry Encry.Encrypt values. Replies are application/json.
//
//   /validateUser, /validateUserDesEncry  usercode=E password=E apptype=E build_version_code=E
//        userSessionId device_id version [accessToken userCodeDesEncry=Encrypt3DES(user, RENVIRELServiceKey)]
//        -> {status:"success"|"Invalid User"|"failure", message, userid, joincond, userCode, userName,
//            cchanneltype, sessionId, agentLists:[{advname}], version, availabledownload}
//   /getuserdetails        usercode sessionid appltype (plain)           -> as validateUser
//   /logout                sessionid | usercode                          -> {status:"true"}
//   /getserverdatetime                                                   -> {datetime:"yyyy-MM-dd HH:mm:ss"}
//   /sendotp               appnum=E mobno=E mailid=E userid=E            -> {status:"true", message}
//                          (the SMS with the OTP is printed to stdout)
//   /regenerateotp         userid=E mobno=E otp=E mailid=E               -> {refno:E("success"|"failure"), message}
//   /getApplDetailsD2C     appnum=E mobile=E birthdate=E agentcode=E LoginID=E   -> encrypted proposal
//   /getApplDetailsD2COffline  appnum=E agentcode=E LoginID=E            -> encrypted proposal, generalInfo.refno=E(OTP)
//   /getcombodetails       comboid=E mobile=E birthdate=E agentcode=E LoginID=E isoffline=E("0"|"1")
//                          -> {status, message, comboDetails:{..., generalInfo:{refno}, appldetails:[...]}} encrypted
//   /getproposallist       agentcode=E appnum usercode channeltype LoginID -> {status, proposalDetailsList:[{appnum}]}
//   /getheirarchy          usercode=E                                    -> {status:E, message:E, generalInfo:{refno}}
//   /isupdateavilable      langid date(dd-MMM-yyyy HH:mm:ss), plain      -> "false" | "true" (a JSON string)
//   /downloadlang /downloadfield /downloadcaptionmast /downloadscreens /downloadproductgroups
//   /downloadproducts /downloadprodgrpscrnmapmast   lastdate=E(MM/dd/yyyy HH:mm:ss)
//   /downloadcaptionlangmast /downloadaudiolist /downloadscriptmast     langid=E lastdate=E
//                          -> {languages|fields|captions|captLangMapInfoList|audios|screenMastList|
//                              productGroupMastList|productMastList|prodGrpScrnMapMastList|
//                              scriptMastInfoList+scriptDetaInfoList+scriptMapInfoList: [rows newer than lastdate]}
//   /downloadaudio         audioid=E                                     -> {audiofile: base64 or null}
//   /uploaddocument        ImageObject or body = UploadResultInfo JSON   -> {status:"success"|"failure", message}
//   /uploaddocumentcombo   ImageObjectCombo or body = ComboUploadResultInfo JSON -> same
//   /reSync                usercode=E                                    -> {status:E, message:E, applNo:[E(appnum)]}
//   /uploaderrorlog        ErrorLogObj or body = ErrorLogListInfo JSON   -> {status:"success"}
//   /sendLink              key={"REQ":{appnum:E,type:E,fromapp:E,agentcode:E}} -> {status:E, message:E}
//   /agentChatbotlist      key={"REQ":{appnum}} (plain)                  -> {webinstalink, webinstalinkro, errorMessage}
//
// Start: dotnet run --project stubs/Server [-- --urls http://127.0.0.1:5080 --data DIR]
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace PCVCServer
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string url = ServerHost.Settings.Url, data = null;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i], v = a.Contains('=') ? a.Substring(a.IndexOf('=') + 1) : (i + 1 < args.Length ? args[i + 1] : null);
                if (a.StartsWith("--urls")) url = v;
                else if (a.StartsWith("--data")) data = v;
                else continue;
                if (!a.Contains('=')) i++;
            }
            var app = await ServerHost.StartAsync(url, data ?? ServerHost.DefaultDataDir);
            Console.WriteLine("PCVC server listening on " + url);
            await app.WaitForShutdownAsync();
        }
    }
}
