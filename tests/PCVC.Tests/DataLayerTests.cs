/*
 * Calls the data layer through the bridge factory, each Svc call on a fresh SQLite database made
 * by TestDb.Create. Upgrade adds the columns the master tests need, and SaveMasters writes one
 * small set of linked master rows. Several tests save the same data twice and then expect single
 * results, so repeated saves must not add duplicate rows. Values with apostrophes are saved and
 * then found with doubled quotes, so the text must be stored intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralerio.AppServices.BridgeFactory;
using Bralerio.AppServices.DataAccess;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.UIService;
using Xunit;

namespace PCVC.Tests
{
    /// <summary>
    /// The data layers (002-005) through the bridge factory, each test on its own database built from PCVC.sql.
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// One modification-time string given to most master rows.
        /// </summary>
        const string Modion = "03/07/2024 14:05:09";

        static DBPlatformInfo Platform(string path) => new DBPlatformInfo { PlatformType = DBPlatformType.SQLite, SQLDBPath = path };

        /// <summary>
        /// Each call builds its own database, so the tests share no rows.
        /// </summary>
        static IPCVCUIService Svc() => PCVCCLientAppBridgeFactory.GetUserManagementUIService(Platform(TestDb.Create()));

        // The columns the app's first-install upgrade (AppVersionManagement.UpdateDBFromVER10To11) adds.
        static IPCVCUIService Upgrade(IPCVCUIService s)
        {
            // Tests that save masters run this first. Without it CleanTable("100") returns false,
            // as the version test shows.
            foreach (string q in new[] { "ALTER TABLE LangMast ADD COLUMN LastDownloadDate DATETIME", "ALTER TABLE LangMast ADD COLUMN IsDownloaded BOOL",
                "ALTER TABLE AudioPiceMast ADD COLUMN [IsDownloaded] BOOLEAN", "ALTER TABLE CaptLangMapp ADD COLUMN CaptLangID INT",
                "ALTER TABLE CaptLangMapp ADD COLUMN Modion DATETIME", "ALTER TABLE CaptLangMapp ADD COLUMN Modiby INT" })
                s.UpdateScriptToDB(q);
            // Returns the same service so it can wrap Svc() in one expression.
            return s;
        }

        /// <summary>
        /// Makes an offline row for user U1, not synced, language 1 and not a combo. The download
        /// time uses the "yyyy-MM-dd HH:mm:ss" form, and the completion flag defaults to "N".
        /// </summary>
        static OfflineDispositionListInfo Offline(string appno, string downloaded, DateTime on, string complete = "N") => new OfflineDispositionListInfo
        {
            ApplNumb = appno, UserCode = "U1", IsSync = "N", LANG = "1", Combo = "N", IsDownloaded = downloaded,
            Downloadedon = on.ToString("yyyy-MM-dd HH:mm:ss"), IsComplete = complete
        };

        static void SaveMasters(IPCVCUIService s)
        {
            // Hindi is saved with only a modion value, English with a live status and no modion.
            Assert.True(s.SaveLanguageMaster(new List<LanguageInfo> { new LanguageInfo { LangID = 1, LangName = "English", LiveStat = "1" }, new LanguageInfo { LangID = 2, LangName = "Hindi", modion = Modion } }));
            Assert.True(s.SaveCaptionMaster(new List<CaptionMaster> { new CaptionMaster { CaptID = 1, CaptText = "Choose language", langid = 1, Modion = Modion },
                new CaptionMaster { CaptID = 107, CaptText = "Verified by O'Neil bank", langid = 1, FieldEmb = true } }));
            // Caption 1 is saved again for language 2 with a CaptLangID, so FillCaption must pick
            // the text by language.
            Assert.True(s.SaveCaptionMaster(new List<CaptionMaster> { new CaptionMaster { CaptID = 1, CaptLangID = 5, CaptText = "Bhasha chunen", langid = 2, Modion = Modion } }));
            Assert.True(s.SaveFeildMaster(new List<FieldMaster> { new FieldMaster { FieldID = 1, FieldName = "Name", PlayAudiMode = "1", Modion = Modion } }));
            // Item1 of the returned tuple is the success flag, and Item2 is a list of audio rows,
            // read later in MastersSaveThenFill. The folder in "audiofile\\hello.mp3" is expected
            // to be gone when the file name is read back.
            Assert.True(s.SaveAudioMaster(new List<AudioDownloadInfo> {
                new AudioDownloadInfo { AudioPiecID = 10, LangID = 1, AudioType = "M", WritScript = " Hello O'Neil ", AudioFile = "audiofile\\hello.mp3", ModiOn = Modion },
                new AudioDownloadInfo { AudioPiecID = 11, LangID = 1, AudioType = "S", WritScript = "Other", AudioFile = "other.mp3", ModiOn = Modion } }).Item1);
            Assert.True(s.SaveScreenMaster(new List<ScreenDownload> { new ScreenDownload { ScreID = 5, ScreName = "Policy", ScreDesc = "Policy's details", TabMob = "M", Modion = Modion } }));
            Assert.True(s.SaveProdMaster(new List<product> { new product { ProdID = 100, ProdName = "Term's plan", ProdGroupID = 7, Modion = Modion } }));
            Assert.True(s.SaveProdGroupMaster(new List<productGroup> { new productGroup { ProdGrouID = 7, ProdGrouName = "Term" } }));
            Assert.True(s.SaveScriptMast(new List<ScriptMastDowload> { new ScriptMastDowload { ScriptID = 20, LangID = 1, Title = "Intro", DeviType = "M" } }));
            // Script 20 plays audio piece 10 and then field 1, in that order.
            Assert.True(s.SavescriptDeata(new List<ScriptDetaDownload> { new ScriptDetaDownload { ScreenScriptDetailID = 1, ScriptID = 20, Type = "A", AudioPieceID = 10, SequenceNo = 1 },
                new ScriptDetaDownload { ScreenScriptDetailID = 2, ScriptID = 20, Type = "F", FieldID = 1, SequenceNo = 2 } }));
            Assert.True(s.SavescriptMapping(new List<scriptMapDownload> { new scriptMapDownload { ScriptMapID = 1, ScriID = 20, ProductGroupID = 7, ScreenID = 5, ChannelID = 1, ModiOn = Modion } }));
            // Product group 7 maps screen 3 first and screen 5 second. The sequence numbers, not
            // the ids, set the order.
            Assert.True(s.SaveprodGrpScrnMap(new List<prodGrpScrnMapMast> { new prodGrpScrnMapMast { ProdGrpScrnMapID = 1, ProdGrouID = 7, ScreID = 5, SequNo = 2, TabMob = "M" },
                new prodGrpScrnMapMast { ProdGrpScrnMapID = 2, ProdGrouID = 7, ScreID = 3, SequNo = 1, TabMob = "M" } }));
        }

        [Fact]
        public void UserMasterSavesValidatesAndDropsStaleUser()
        {
            IPCVCUIService s = Svc();
            UserManagementInputInfo login = new UserManagementInputInfo { UserCode = "U1", Password = "p" };
            // With no user saved, validation returns null and DeleteOldData returns false.
            Assert.Null(s.ValidateUser(login));
            Assert.False(s.DeleteOldData("U1"));
            UserManagementResultInfo u = new UserManagementResultInfo { UserID = 1, UserCode = "U1", UserName = "O'Neil", Password = "p", ChanID = 2, SaveFlag = "Save", LastDownloadDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
            Assert.True(s.SaveUserMaster(u));
            Assert.True(s.SaveUserMaster(u));
            UserManagementResultInfo v = s.ValidateUser(login);
            Assert.Equal(("O'Neil", 2, false), (v.UserName, v.ChanID, v.IsDownloaded));
            u.SaveFlag = "Update";
            u.IsDownloaded = true;
            Assert.True(s.SaveUserMaster(u));
            // Saving with "Update" changes IsDownloaded on the existing user.
            Assert.True(s.ValidateUser(login).IsDownloaded);
            Assert.True(s.DeleteOldData("U1"));
            // The user survives a clean while LastDownloadDate is today.
            Assert.NotNull(s.ValidateUser(login));
            u.SaveFlag = "Save";
            u.LastDownloadDate = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd HH:mm:ss");
            Assert.True(s.SaveUserMaster(u));
            Assert.True(s.DeleteOldData("U1"));
            // After a save with a download date two days old, the same clean removes the user.
            Assert.Null(s.ValidateUser(login));
        }

        [Fact]
        public void ProposalIsFoundOnlyOnceDownloaded()
        {
            IPCVCUIService s = Svc();
            PraposalDetailResultInfo p = new PraposalDetailResultInfo { ApplicationNumber = "W1234", ProposerName = "O'Brien", ProductID = 100, ChanID = 1 };
            Assert.True(s.SavePropDataMaster(p));
            // A saved proposal stays hidden until an offline row with IsDownloaded "Y" exists; an
            // "N" row is not enough.
            Assert.Null(s.GetPropDataByAppNo("W1234"));
            Assert.Null(s.GetOfflineData("W1234"));
            Assert.True(s.SaveDispositon(new List<OfflineDispositionListInfo> { Offline("W1234", "N", DateTime.Now) }));
            Assert.Null(s.GetPropDataByAppNo("W1234"));
            Assert.True(s.SaveDispositon(new List<OfflineDispositionListInfo> { Offline("W1234", "Y", DateTime.Now) }));
            PraposalDetailResultInfo got = s.GetPropDataByAppNo("W1234");
            // UserCode comes from the offline row and CreaOn is today, although the proposal
            // itself set neither.
            Assert.Equal(("O'Brien", 100, "U1", DateTime.Today), (got.ProposerName, got.ProductID, got.UserCode, got.CreaOn.Date));
            Assert.Equal("W1234", s.GetOfflineData("W1234").ApplNumb);
            p.IsCompl = 1;
            Assert.True(s.UpdatePropDataMaster(p));
            Assert.Equal(1, s.GetPropDataByAppNo("W1234").IsCompl);
            // Updating a number that was never saved returns false.
            Assert.False(s.UpdatePropDataMaster(new PraposalDetailResultInfo { ApplicationNumber = "W9999" }));
        }

        [Fact]
        public void ComboIsFoundByComboIdOrMemberNumberOnceDownloaded()
        {
            IPCVCUIService s = Svc();
            PraposalDetailResultInfoComboPlan c = new PraposalDetailResultInfoComboPlan { comboid = "EAS0001", proposername = "Ravi", comboprodid = 3, city = "Pune", address = "1 Main Road" };
            // The comma list gives the member numbers by which the combo can also be found.
            Assert.True(s.SaveComboPropData(c, "W2001,W2002"));
            Assert.Null(s.GetComboPropDataByComboId("EAS0001"));
            Assert.True(s.SaveDispositon(new List<OfflineDispositionListInfo> { Offline("EAS0001", "Y", DateTime.Now) }));
            Assert.Equal(("Ravi", 3), (s.GetComboPropDataByComboId("EAS0001").proposername, s.GetComboPropDataByComboId("EAS0001").comboprodid));
            Assert.Equal("EAS0001", s.GetComboPropDataByComboId("W2002").comboid);
            Assert.Equal("EAS0001", s.GetOfflineData("EAS0001").ApplNumb);
            Assert.Null(s.GetComboPropDataByComboId("W3003"));
            c.isCompl = 1;
            Assert.True(s.UpdateComboPropDataMaster(c));
            Assert.Equal(1, s.GetComboPropDataByComboId("W2001").isCompl);
        }

        [Fact]
        public void OfflineDispositionsListAndAgeOut()
        {
            IPCVCUIService s = Svc();
            Assert.True(s.SaveDispositon(new List<OfflineDispositionListInfo> { Offline("W1", "Y", DateTime.Now.AddDays(-2)), Offline("W2", "Y", DateTime.Now) }));
            // Rows come back newest download first: W2 from today before W1 from two days ago.
            Assert.Equal(new[] { "W2", "W1" }, s.GeOfflineDataListData().Select(o => o.ApplNumb));
            // Saving W2 again with complete "Y" updates the existing row.
            Assert.True(s.SaveDispositon(new List<OfflineDispositionListInfo> { Offline("W2", "Y", DateTime.Now, "Y") }));
            Assert.Equal("Y", s.FillIncompleteList().IncompletePCVCList.Single(o => o.ApplNumb == "W2").IsComplete);
            // The return value is not checked. The clean drops W1 because it is two days old and
            // keeps W2.
            s.DeleteOldData("U1");
            Assert.Equal(new[] { "W2" }, s.GeOfflineDataListData().Select(o => o.ApplNumb));
        }

        [Fact]
        public void MastersSaveThenFill()
        {
            IPCVCUIService s = Upgrade(Svc());
            SaveMasters(s);
            // Saving twice still gives exactly one row per id in every fill below.
            SaveMasters(s);
            Assert.Equal(new[] { "English", "Hindi" }, s.FillLanguage().LaugageList.Select(l => l.LangName));
            CaptionMasterResultInfo en = s.FillCaption(new CaptionMasterInputInfo { langID = 1 });
            Assert.Equal(("Choose language", "Verified by O'Neil bank"), (en.langSelConf, en.VerifiedDetailsDraraTia));
            Assert.Equal("Bhasha chunen", s.FillCaption(new CaptionMasterInputInfo { langID = 2 }).langSelConf);
            Assert.Equal("Name", s.FillField(new FieldMasterInputInfo { langID = 1 }).FieldMasterlist.Single().FieldName);
            Assert.Equal("hello.mp3", s.FillAudioMaster(new AudioMasterInputInfo { langId = 1 }).AudioMasterList.Single().AudioFile);
            // The lookup finds the row from upper-case text without the surrounding spaces, so
            // matching ignores case and those spaces.
            Assert.Equal("hello.mp3", s.GetAudioMaster(1, "HELLO O'NEIL").AudioFile);
            Assert.Equal(1, s.UpdateDownloadAudio(new AudioDownloadInfo { AudioPiecID = 10, IsDownloaded = 1, ModiOn = Modion }));
            // An empty save still returns the stored audio rows in Item2, here used to read the
            // flag just set.
            Assert.Equal(1, s.SaveAudioMaster(new List<AudioDownloadInfo>()).Item2.Single(a => a.AudioPiecID == 10).IsDownloaded);
            List<AudioScript> script = s.GetScriptSequence(new AudioScriptInputInfo { LangID = 1, ChannelID = 1, ScreenID = 5, ProductID = 100 }).AudioScript;
            // The audio step carries its trimmed script text and FieldID 0, while the field step
            // has no text and FieldID 1.
            Assert.Equal(new[] { ("A", "Hello O'Neil", 0), ("F", (string)null, 1) }, script.Select(a => (a.Type, a.WritScript, a.FieldID)));
            List<ScreenSequencInfo> screens = s.GetScreenSequence(new ScreenSequencInputInfo { ProdID = 100, MobileType = "M" }).sequencList;
            Assert.Equal(new[] { (3, 1), (5, 2) }, screens.OrderBy(x => x.SequNo).Select(x => (x.ScreID, x.SequNo)));
            // SelectScriptToDB returns the value of the column named Parmcount.
            Assert.Equal(1, s.SelectScriptToDB("select count(*) as Parmcount from ProdMast where ProdName = 'Term''s plan'"));
            Assert.Equal(1, s.SelectScriptToDB("select count(*) as Parmcount from ScreMast where ScreDesc = 'Policy''s details'"));
        }

        [Fact]
        public void LanguageDownloadStatusIsKeptAndCleared()
        {
            IPCVCUIService s = Upgrade(Svc());
            SaveMasters(s);
            Assert.False(s.GetLangDownloadStatus(1).IsDownloaded);
            DateTime when = new DateTime(2024, 7, 3, 14, 5, 9);
            Assert.True(s.UpdateLanguageMaster(new DownloadLangDate { LangID = 1, IsDownloaded = true, LastDownloadDate = when }));
            // Language 9 does not exist, so the update returns false.
            Assert.False(s.UpdateLanguageMaster(new DownloadLangDate { LangID = 9, IsDownloaded = true, LastDownloadDate = when }));
            Assert.Equal((true, when), (s.GetLangDownloadStatus(1).IsDownloaded, s.GetLangDownloadStatus(1).LastDownloadDate));
            Assert.True(s.FillLanguage().LaugageList.Single(l => l.LangID == 1).IsDownloaded);
            Assert.True(s.CleanTable("110"));
            // Clean "110" resets the flag to false and the date to DateTime.MinValue.
            Assert.Equal((false, DateTime.MinValue), (s.GetLangDownloadStatus(1).IsDownloaded, s.GetLangDownloadStatus(1).LastDownloadDate));
        }

        [Fact]
        public void DisagreementLists()
        {
            IPCVCUIService s = Svc();
            // These values come from rows in the database script, not from any save in this test.
            Assert.Equal(new[] { "Agent related", "Customer related", "Policy related" }, s.FillDisposition().DisagreeMasterResultInfo.Select(d => d.DISPOSITION));
            Assert.Equal(new[] { "Complaint", "Query" }, s.FillCategory("Customer related").DisagreeMasterResultInfo.Select(d => d.CATEGORY));
            List<DisagreeMasterInfo> general = s.FillDescription("Complaint", "Customer related").DisagreeMasterResultInfo;
            Assert.Equal(2, general.Count);
            Assert.All(general, d => Assert.False(string.IsNullOrEmpty(d.SCALE)));
            Assert.Contains(s.FillDescriptionForTORRELIA("Complaint", "Customer related").DisagreeMasterResultInfo, d => d.DESCRIPTION == "Disagree to share personal Information" && d.SCALE == "Critical");
            Assert.Empty(s.FillCategory("Unknown").DisagreeMasterResultInfo);
        }

        [Fact]
        public void DbVersionAndCleanFollowFirstInstall()
        {
            IPCVCUIService s = Svc();
            // A fresh database returns an empty version string.
            Assert.Equal("", s.GetDBVersion());
            // On the script's tables LangMast has no download columns yet: the clean reports false and the upgrade goes on.
            Assert.False(s.CleanTable("100"));
            Upgrade(s);
            Assert.True(s.UpdateScriptToDB("insert into DBManagement(ID,Version) values(1,'1.0')"));
            Assert.Equal("1.0", s.GetDBVersion());
            SaveMasters(s);
            // After the clean, fields and captions are empty while one caption-language mapping
            // row is left.
            Assert.True(s.CleanTable("110"));
            Assert.Empty(s.FillField(new FieldMasterInputInfo()).FieldMasterlist);
            Assert.Equal(0, s.SelectScriptToDB("select count(*) as Parmcount from CaptMast"));
            Assert.Equal(1, s.SelectScriptToDB("select count(*) as Parmcount from CaptLangMapp"));
        }

        [Fact]
        public void UsageLogIsStored()
        {
            IPCVCUIService s = Svc();
            Assert.True(s.SaveUsageLogInfo(new UsageLogInfo { usercode = "U1", applnumb = "W1", action = PCVCLogEnum.POST_LOGIN.ToString(), lang = "1", remarks = "it's fine" }));
            // The doubled quote in the query finds the remark with its apostrophe intact.
            Assert.Equal(1, s.SelectScriptToDB("select count(*) as Parmcount from UsageLogInfo where remarks = 'it''s fine'"));
        }

        [Fact]
        public void DalFactoryReachesTheSameDatabase()
        {
            // A DAL from its own factory on a fresh database sees the same three disagreement
            // dispositions that the service lists.
            IPCVCDAL dal = FENMETORClientAppDalFactory.GetUserManagementDAL(Platform(TestDb.Create()));
            Assert.Equal(3, dal.FillDisposition().DisagreeMasterResultInfo.Count);
        }
    }
}
