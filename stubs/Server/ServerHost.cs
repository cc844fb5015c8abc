// Stands in for the insurer's back end: the web host and the endpoints the app calls (listed at
// the top of Program.cs). Tests start it in-process with ServerHost.StartAsync(url, dataDir).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PCVCServer
{
    public sealed class ServerSettings
    {
        public string Url { get; set; }
        public string SecretKey { get; set; }
        public string RENVIRELKey { get; set; }
        public string RENVIRELServiceKey { get; set; }
        public string DataDir { get; set; }
    }

    public static class ServerHost
    {
        static readonly string ProjectDir = typeof(ServerHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectDir").Value;

        public static readonly ServerSettings Settings = JsonConvert.DeserializeObject<ServerSettings>(File.ReadAllText(
            new[] { Path.GetDirectoryName(typeof(ServerHost).Assembly.Location), ProjectDir }.Select(d => Path.Combine(d, "settings.json")).First(File.Exists)));

        public static string DefaultDataDir => Path.Combine(ProjectDir, Settings.DataDir);

        static readonly string[] ProposalKeys = { "ownername", "emailid", "mobileno", "custannuincome", "prop_occupation", "planname", "plantype", "premiumamt", "frequency", "policyterm", "premiumpayterm", "sumassured", "maturity4", "maturity8", "maturityulip", "deathbenifit", "insureddob", "ownerdob", "annuityopt", "annuityamt", "brokername", "bankname", "productid", "frequencymode", "singleFrequency", "allowusagelogs", "agentcode", "agentname", "chanelid", "address", "city", "alternatenumber", "pincode", "state", "nomineename", "purpsofinsure", "mode", "insuredname", "isjointli" };
        static readonly string[] ComboKeys = { "comboid", "comboname", "combotype", "comboprodid", "city", "state", "pincode", "address", "emailid", "mobileno", "custannuincome", "prop_occupation", "proposername", "allowusagelogs", "agentcode", "agentname", "chanelid", "alternatenumber", "mode", "commuaddr", "brokername", "bankname", "version", "apptype", "ridername", "isjointli" };
        static readonly string[] PlanKeys = { "planname", "plantype", "premiumamt", "frequency", "policyterm", "premiumpayterm", "sumassured", "maturity4", "maturity8", "maturityulip", "deathbenifit", "annuityopt", "annuityamt", "annuityfreq", "frequencymode", "singlefrequency", "appnum", "policyowner", "lifeinsured", "insureddob", "ownerdob", "nomineename", "nomineeowner", "purpsofinsure" };

        /// <summary>Starts the server on url (http://127.0.0.1:PORT) over the data folder dataDir; dispose it to stop.</summary>
        public static async Task<WebApplication> StartAsync(string url, string dataDir)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url).ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null);
            builder.Services.Configure<FormOptions>(f => { f.ValueLengthLimit = int.MaxValue; f.MultipartBodyLengthLimit = long.MaxValue; });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var store = new Store(Path.GetFullPath(dataDir));
            var handlers = new Dictionary<string, Func<Req, Store, JToken>>
            {
                ["validateUser"] = ValidateUser, ["validateUserDesEncry"] = ValidateUser, ["getuserdetails"] = ValidateUser,
                ["logout"] = Logout, ["getserverdatetime"] = (r, s) => new JObject { ["datetime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                ["sendotp"] = SendOtp, ["regenerateotp"] = CheckOtp,
                ["getApplDetailsD2C"] = (r, s) => Proposal(r, s, false), ["getApplDetailsD2COffline"] = (r, s) => Proposal(r, s, true),
                ["getcombodetails"] = Combo, ["getproposallist"] = ProposalList, ["getheirarchy"] = Hierarchy,
                ["isupdateavilable"] = IsUpdateAvailable,
                ["downloadlang"] = (r, s) => Master(r, s, "languages", "languages", null),
                ["downloadfield"] = (r, s) => Master(r, s, "fields", "fields", null),
                ["downloadcaptionmast"] = (r, s) => Master(r, s, "captions", "captions", "1"),
                ["downloadcaptionlangmast"] = (r, s) => Master(r, s, "captions", "captLangMapInfoList", r.Dec("langid")),
                ["downloadaudiolist"] = (r, s) => Master(r, s, "audios", "audios", r.Dec("langid")),
                ["downloadscreens"] = (r, s) => Master(r, s, "screens", "screenMastList", null),
                ["downloadproductgroups"] = (r, s) => Master(r, s, "productgroups", "productGroupMastList", null),
                ["downloadproducts"] = (r, s) => Master(r, s, "products", "productMastList", null),
                ["downloadprodgrpscrnmapmast"] = ScreenMaps,
                ["downloadscriptmast"] = Scripts, ["downloadaudio"] = Audio,
                ["uploaddocument"] = (r, s) => Upload(r, s, false), ["uploaddocumentcombo"] = (r, s) => Upload(r, s, true),
                ["reSync"] = ReSync, ["uploaderrorlog"] = ErrorLog, ["sendLink"] = SendLink, ["agentChatbotlist"] = LinkList,
            };
            foreach (var h in handlers)
                app.MapMethods("/" + h.Key, new[] { "GET", "POST" }, async ctx =>
                {
                    var req = await Req.Read(ctx);
                    var reply = h.Value(req, store);
                    ctx.Response.ContentType = "application/json";
                    await ctx.Response.WriteAsync(reply.ToString(Formatting.None));
                });
            await app.StartAsync();
            return app;
        }

        static string E(JToken v) => Cipher.Encrypt((string)v ?? "");

        static void Log(string text) => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + text);

        static JObject User(Store s, string code) => s.Find("users", "usercode", code);

        static JToken ValidateUser(Req r, Store s)
        {
            bool iAgent = r.Path == "getuserdetails";
            string code = iAgent ? r.Raw("usercode") : r.Dec("usercode");
            var user = User(s, code);
            string status = "success", message = "Login successful";
            if (user == null || (!iAgent && (string)user["password"] != r.Dec("password")))
                (status, message) = ("Invalid User", "Invalid username or password");
            else if (iAgent && string.IsNullOrEmpty(r.Raw("sessionid")))
                (status, message) = ("failure", "Session expired. Please login again from the agent app");
            else if (r.Path == "validateUserDesEncry" && !string.Equals(Cipher.Decrypt3DES(r.Raw("userCodeDesEncry") ?? "", Settings.RENVIRELServiceKey), code, StringComparison.OrdinalIgnoreCase))
                (status, message) = ("Invalid User", "Single sign-on details do not match");
            else if (!iAgent && Version.TryParse(r.Dec("build_version_code"), out var v) && v < Version.Parse((string)s.Rows("appconfig")[0]["minversion"]))
                (status, message) = ("failure", (string)s.Rows("appconfig")[0]["updatemessage"]);
            bool ok = status == "success";
            string session = ok ? Guid.NewGuid().ToString("N") : null;
            if (ok)
                lock (s.Gate) { s.State("sessions")[session] = (string)user["usercode"]; s.Save(); }
            return new JObject
            {
                ["status"] = status, ["message"] = message,
                ["userid"] = ok ? (int)user["userid"] : 0,
                ["joincond"] = ok ? user["usercode"] : null, ["userCode"] = ok ? user["code"] : null,
                ["userName"] = ok ? user["username"] : null, ["cchanneltype"] = ok ? user["channeltype"] : null,
                ["sessionId"] = session,
                ["agentLists"] = new JArray(ok ? user["agents"].Select(a => new JObject { ["advname"] = a }) : new JObject[0]),
                ["version"] = s.Rows("appconfig")[0]["version"],
                ["availabledownload"] = ok && (bool)user["availabledownload"],
            };
        }

        static JToken Logout(Req r, Store s)
        {
            lock (s.Gate)
            {
                var sessions = s.State("sessions");
                string code = r.Dec("usercode");
                foreach (var p in sessions.Properties().Where(p => p.Name == r.Raw("sessionid") || string.Equals((string)p.Value, code, StringComparison.OrdinalIgnoreCase)).ToList())
                    p.Remove();
                s.Save();
            }
            return new JObject { ["status"] = "true" };
        }

        // A new 6-digit OTP for the mobile number, printed as the SMS the customer would receive.
        static string NewOtp(Store s, string mobile, string appnum)
        {
            string otp = Random.Shared.Next(100000, 1000000).ToString();
            lock (s.Gate)
            {
                s.State("otps")[mobile] = new JObject { ["otp"] = otp, ["appnum"] = appnum, ["expires"] = DateTime.Now.AddMinutes(30).ToString("yyyy-MM-dd HH:mm:ss") };
                s.Save();
            }
            Log("SMS to " + mobile + ": " + otp + " is the OTP for the verification of application " + appnum);
            return otp;
        }

        static JToken SendOtp(Req r, Store s)
        {
            string appnum = r.Dec("appnum") ?? "", mobile = r.Dec("mobno");
            var row = s.Find("proposals", "appnum", appnum) ?? s.Find("combos", "comboid", appnum);
            if (string.IsNullOrWhiteSpace(mobile)) mobile = (string)row?["mobileno"];
            if (string.IsNullOrWhiteSpace(mobile))
                return new JObject { ["status"] = "false", ["message"] = "No mobile number to send the OTP to" };
            NewOtp(s, mobile.Trim(), appnum.ToUpperInvariant());
            string mail = r.Dec("mailid");
            if (!string.IsNullOrWhiteSpace(mail)) Log("E-mail to " + mail + ": the OTP was sent to your mobile number " + mobile);
            return new JObject { ["status"] = "true", ["message"] = "OTP has been sent to " + mobile.Trim() };
        }

        static JToken CheckOtp(Req r, Store s)
        {
            string mobile = r.Dec("mobno")?.Trim() ?? "", otp = r.Dec("otp")?.Trim();
            bool ok;
            lock (s.Gate)
            {
                var rec = s.State("otps")[mobile];
                ok = rec != null && (string)rec["otp"] == otp && DateTime.Parse((string)rec["expires"]) >= DateTime.Now;
            }
            return new JObject { ["refno"] = Cipher.Encrypt(ok ? "success" : "failure"), ["message"] = ok ? "OTP verified" : "Invalid OTP" };
        }

        static JObject Failure(string message) =>
            new JObject { ["status"] = Cipher.Encrypt("failure"), ["message"] = Cipher.Encrypt(message), ["generalInfo"] = new JObject { ["refno"] = null } };

        // Checks what the customer typed: mobile and date of birth (owner's for joint life, else insured's).
        static string CheckCustomer(Req r, string mobile, string insureddob, string ownerdob, string jointLife)
        {
            string dob = jointLife == "T" ? ownerdob : insureddob;
            if ((r.Dec("mobile") ?? "").Trim() != mobile || Store.Date(r.Dec("birthdate")) != Store.Date(dob))
                return "Mobile number or date of birth does not match our records";
            return null;
        }

        static string CheckStatus(Store s, string number, bool offline)
        {
            string status = s.Status(number);
            if (status == "completed" || status == "disputed") return "Verification has already been done for this application";
            if (offline && status == "downloaded") return "This application has already been downloaded";
            return null;
        }

        static void SetStatus(Store s, string number, string status)
        {
            lock (s.Gate) { s.State("status")[number.ToUpperInvariant()] = status; s.Save(); }
        }

        static JToken Proposal(Req r, Store s, bool offline)
        {
            var p = s.Find("proposals", "appnum", r.Dec("appnum"));
            if (p == null) return Failure("Invalid application number");
            string appnum = (string)p["appnum"];
            string error = CheckStatus(s, appnum, offline) ?? (offline ? null : CheckCustomer(r, (string)p["mobileno"], (string)p["insureddob"], (string)p["ownerdob"], (string)p["isjointli"]));
            if (error != null) return Failure(error);
            var reply = new JObject { ["status"] = Cipher.Encrypt("success"), ["message"] = Cipher.Encrypt("success") };
            foreach (var key in ProposalKeys) reply[key] = E(p[key]);
            reply["generalInfo"] = new JObject { ["refno"] = offline ? Cipher.Encrypt(NewOtp(s, (string)p["mobileno"], appnum)) : null };
            SetStatus(s, appnum, offline ? "downloaded" : "fetched");
            return reply;
        }

        static JToken Combo(Req r, Store s)
        {
            var c = s.Find("combos", "comboid", r.Dec("comboid"));
            if (c == null) return Failure("Invalid combo number");
            bool offline = r.Dec("isoffline") == "1";
            string comboid = (string)c["comboid"];
            var plans = (JArray)c["appldetails"];
            string error = CheckStatus(s, comboid, offline) ?? (offline ? null : CheckCustomer(r, (string)c["mobileno"], (string)plans[0]["insureddob"], (string)plans[0]["ownerdob"], (string)c["isjointli"]));
            if (error != null) return Failure(error);
            var details = new JObject();
            foreach (var key in ComboKeys) details[key] = E(c[key]);
            details["generalInfo"] = new JObject { ["refno"] = offline ? Cipher.Encrypt(NewOtp(s, (string)c["mobileno"], comboid)) : null };
            details["appldetails"] = new JArray(plans.Select(plan => { var o = new JObject(); foreach (var key in PlanKeys) o[key] = E(plan[key]); return o; }));
            SetStatus(s, comboid, offline ? "downloaded" : "fetched");
            return new JObject { ["status"] = Cipher.Encrypt("success"), ["message"] = Cipher.Encrypt("success"), ["comboDetails"] = details, ["generalInfo"] = new JObject { ["refno"] = null } };
        }

        static JToken ProposalList(Req r, Store s)
        {
            string agent = r.Dec("agentcode");
            var list = s.Rows("proposals").Where(p => string.Equals((string)p["agentcode"], agent, StringComparison.OrdinalIgnoreCase) && CheckStatus(s, (string)p["appnum"], false) == null);
            return new JObject { ["status"] = "success", ["proposalDetailsList"] = new JArray(list.Select(p => new JObject { ["appnum"] = p["appnum"] })) };
        }

        static JToken Hierarchy(Req r, Store s) =>
            User(s, r.Dec("usercode")) == null ? Failure("Invalid user")
            : new JObject { ["status"] = Cipher.Encrypt("success"), ["message"] = Cipher.Encrypt("success"), ["generalInfo"] = new JObject { ["refno"] = null } };

        // Rows of a language: captions and audio by languageid, scripts by langid; every other
        // table is shared by all languages.
        static IEnumerable<JObject> LanguageRows(Store s, string lang) =>
            s.Rows("captions").Concat(s.Rows("audios")).Where(x => (string)x["languageid"] == lang)
                .Concat(s.Rows("scripts").Where(x => (string)x["langid"] == lang))
                .Concat(new[] { "languages", "fields", "screens", "productgroups", "products" }.SelectMany(s.Rows));

        static JToken IsUpdateAvailable(Req r, Store s)
        {
            var since = Store.Date(WebUtility.UrlDecode(r.Raw("date") ?? ""));
            return new JValue(since > DateTime.MinValue && !LanguageRows(s, r.Raw("langid")).Any(x => Store.Newer(x, since)) ? "false" : "true");
        }

        static DateTime LastDate(Req r) => Store.Date(r.Dec("lastdate"));

        static JToken Master(Req r, Store s, string table, string key, string lang) =>
            new JObject { [key] = new JArray(s.Rows(table).Where(x => (lang == null || (string)x["languageid"] == lang) && Store.Newer(x, LastDate(r)))) };

        // A product group's row lists its mobile ("M") screens in walking order.
        static JToken ScreenMaps(Req r, Store s) =>
            new JObject
            {
                ["prodGrpScrnMapMastList"] = new JArray(s.Rows("productgroups").Where(g => Store.Newer(g, LastDate(r))).SelectMany(g => g["screens"].Select((screen, i) => new JObject
                {
                    ["prodgrpscrnmapid"] = (int)g["productgroupid"] * 100 + i + 1, ["productgroupmastid"] = g["productgroupid"],
                    ["screenmastid"] = screen, ["sequenceno"] = i + 1, ["tabmob"] = "M", ["modion"] = g["modion"],
                }))),
            };

        // A script row holds its audio steps in order and the product groups it is mapped to for
        // its channel and screen; the reply splits it into the app's three tables.
        static JToken Scripts(Req r, Store s)
        {
            string lang = r.Dec("langid");
            var scripts = s.Rows("scripts").Where(x => (string)x["langid"] == lang && Store.Newer(x, LastDate(r))).ToList();
            return new JObject
            {
                ["scriptMastInfoList"] = new JArray(scripts.Select(x => new JObject { ["scriptmastid"] = x["scriptmastid"], ["langid"] = x["langid"], ["title"] = x["title"], ["devicetype"] = x["devicetype"] })),
                ["scriptDetaInfoList"] = new JArray(scripts.SelectMany(x => x["steps"].Select((audio, i) => new JObject
                {
                    ["scriptmastdetaid"] = (int)x["scriptmastid"] * 10 + i + 1, ["scriptmastid"] = x["scriptmastid"], ["type"] = "A",
                    ["sequenceno"] = i + 1, ["fieldid"] = 0, ["audiopieceid"] = audio, ["dependancyid"] = 0,
                }))),
                ["scriptMapInfoList"] = new JArray(scripts.SelectMany(x => x["productgroups"].Select(g => new JObject
                {
                    ["scriptmapid"] = (int)x["scriptmastid"] * 10 + (int)g, ["scriptmastid"] = x["scriptmastid"], ["channelid"] = x["channelid"],
                    ["productgroupid"] = g, ["screenmastid"] = x["screenmastid"], ["modiby"] = 1, ["modion"] = x["modion"],
                }))),
            };
        }

        static JToken Audio(Req r, Store s)
        {
            var row = s.Find("audios", "audiopieceid", r.Dec("audioid"));
            string path = row == null ? null : Path.Combine(s.Dir, "audio", Path.GetFileName(((string)row["audiofilename"]).Replace('\\', '/')));
            return new JObject { ["audiofile"] = path != null && File.Exists(path) ? Convert.ToBase64String(File.ReadAllBytes(path)) : null };
        }

        // The JSON a POST carries: the named form/query field when filled, else the whole body.
        static JObject Payload(Req r, string field)
        {
            try
            {
                var token = JToken.Parse(string.IsNullOrWhiteSpace(r.Raw(field)) ? r.Body : r.Raw(field));
                return token.Type == JTokenType.String ? JObject.Parse((string)token) : token as JObject;
            }
            catch (JsonException) { return null; }
        }

        static JToken Upload(Req r, Store s, bool combo)
        {
            var data = Payload(r, combo ? "ImageObjectCombo" : "ImageObject");
            var result = (JObject)(combo ? data?["uploadResultInfo"] : data);
            string number = combo ? (string)data?["comboPlan"]?["comboid"] ?? (string)result?["applnumb"] : (string)result?["applnumb"];
            if (result == null || (combo ? s.Find("combos", "comboid", number) : s.Find("proposals", "appnum", number)) == null)
                return new JObject { ["status"] = "failure", ["message"] = "Unknown application number" };
            number = number.Trim().ToUpperInvariant();
            bool disputed = (string)result["dispstat"] == "0";
            // A completed verification without the customer's video is asked for again by reSync.
            bool resync = !disputed && string.IsNullOrEmpty((string)result["propimge2"]);
            lock (s.Gate)
            {
                var uploads = s.State("uploads");
                string id = (uploads.Count + 1).ToString("D4") + "_" + number;
                Directory.CreateDirectory(Path.Combine(s.Dir, "uploads"));
                File.WriteAllText(Path.Combine(s.Dir, "uploads", id + ".json"), data.ToString(Formatting.None));
                foreach (var old in uploads.Properties().Where(p => (string)p.Value["applnumb"] == number)) old.Value["resync"] = false;
                uploads[id] = new JObject
                {
                    ["applnumb"] = number, ["agencode"] = result["agencode"], ["combo"] = combo, ["dispstat"] = result["dispstat"],
                    ["received"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["file"] = "uploads/" + id + ".json", ["resync"] = resync,
                };
                s.State("status")[number] = disputed ? "disputed" : "completed";
                s.Save();
            }
            Log("Upload of " + number + " stored (" + (disputed ? "disputed" : "completed") + (resync ? ", re-sync requested: no video" : "") + ")");
            return new JObject { ["status"] = "success", ["message"] = "Data uploaded successfully" };
        }

        static JToken ReSync(Req r, Store s)
        {
            var user = User(s, r.Dec("usercode"));
            if (user == null) return new JObject { ["status"] = Cipher.Encrypt("failure"), ["message"] = Cipher.Encrypt("Invalid user"), ["applNo"] = new JArray() };
            var codes = new[] { (string)user["usercode"], (string)user["code"] };
            JArray list;
            lock (s.Gate)
                list = new JArray(s.State("uploads").Properties().Select(p => p.Value)
                    .Where(u => (bool)u["resync"] && codes.Contains((string)u["agencode"], StringComparer.OrdinalIgnoreCase))
                    .Select(u => Cipher.Encrypt((string)u["applnumb"])).Distinct());
            return new JObject { ["status"] = Cipher.Encrypt("success"), ["message"] = Cipher.Encrypt(list.Count + " application(s) to be uploaded again"), ["applNo"] = list };
        }

        static JToken ErrorLog(Req r, Store s)
        {
            var log = Payload(r, "ErrorLogObj");
            if (log == null) return new JObject { ["status"] = "failure" };
            log["received"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            lock (s.Gate)
            {
                var logs = s.State("errorlogs");
                logs[(logs.Count + 1).ToString()] = log;
                s.Save();
            }
            Log("Error log from " + log["userid"] + ": missing captions [" + string.Join(",", log["script"] ?? new JArray()) + "] audio [" + string.Join(",", log["audio"] ?? new JArray()) + "]");
            return new JObject { ["status"] = "success" };
        }

        static JObject KeyRequest(Req r)
        {
            try { return (JObject)JObject.Parse(r.Raw("key") ?? "")["REQ"]; }
            catch (JsonException) { return null; }
        }

        // Values inside key were URL-encoded by the app; decode once more if the transport left them encoded.
        static string KeyValue(JObject req, string name)
        {
            string v = (string)req?[name] ?? "";
            v = v.Contains('%') ? WebUtility.UrlDecode(v) : v;
            return Cipher.Decrypt(v) ?? v;
        }

        static JObject Link(Store s, string appnum)
        {
            lock (s.Gate)
                return (JObject)s.State("links")[appnum] ?? s.Find("links", "appnum", appnum);
        }

        static JToken SendLink(Req r, Store s)
        {
            var req = KeyRequest(r);
            string appnum = KeyValue(req, "appnum").Trim().ToUpperInvariant();
            var row = s.Find("proposals", "appnum", appnum) ?? s.Find("combos", "comboid", appnum);
            string error = row == null ? "Invalid application number" : CheckStatus(s, appnum, false);
            if (error != null) return new JObject { ["status"] = Cipher.Encrypt("failure"), ["message"] = Cipher.Encrypt(error) };
            var link = Link(s, appnum);
            if (link == null)
            {
                string token = Guid.NewGuid().ToString("N").Substring(0, 12);
                link = new JObject { ["appnum"] = appnum, ["webinstalink"] = Settings.Url + "/web/" + token, ["webinstalinkro"] = Settings.Url + "/web/ro/" + token };
            }
            link["agentcode"] = KeyValue(req, "agentcode");
            link["fromapp"] = KeyValue(req, "fromapp");
            link["sent"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            lock (s.Gate) { s.State("links")[appnum] = link; s.Save(); }
            Log("SMS to " + row["mobileno"] + ": complete the verification of application " + appnum + " at " + link["webinstalink"]);
            return new JObject { ["status"] = Cipher.Encrypt("success"), ["message"] = Cipher.Encrypt("Link has been sent to the customer's mobile number " + row["mobileno"]) };
        }

        static JToken LinkList(Req r, Store s)
        {
            string appnum = ((string)KeyRequest(r)?["appnum"] ?? "").Trim().ToUpperInvariant();
            var link = Link(s, appnum);
            return new JObject
            {
                ["webinstalink"] = link?["webinstalink"], ["webinstalinkro"] = link?["webinstalinkro"],
                ["errorMessage"] = link == null ? "No link has been sent for this application" : null,
            };
        }
    }

    /// <summary>One request's parameters: query string first, then a form or JSON body, names case-insensitive.</summary>
    sealed class Req
    {
        public string Path;
        public string Body = "";
        IQueryCollection query;
        IFormCollection form;
        JObject json;

        public static async Task<Req> Read(HttpContext ctx)
        {
            var r = new Req { Path = ctx.Request.Path.Value.Trim('/'), query = ctx.Request.Query };
            if (ctx.Request.HasFormContentType) r.form = await ctx.Request.ReadFormAsync();
            else
            {
                using var reader = new StreamReader(ctx.Request.Body);
                r.Body = await reader.ReadToEndAsync();
                try { r.json = JToken.Parse(r.Body) as JObject; } catch (JsonException) { }
            }
            return r;
        }

        public string Raw(string name)
        {
            if (query.TryGetValue(name, out var q) && q.Count > 0 && q[0] != "") return q[0];
            if (form != null && form.TryGetValue(name, out var f)) return f[0];
            return (string)json?.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
        }

        // A value the app encrypts; a value that is not a cipher text is taken as sent.
        public string Dec(string name)
        {
            string v = Raw(name);
            return v == null ? null : Cipher.Decrypt(v) ?? v;
        }
    }
}
