/*
 * Reads and writes a local SQLite database that holds proposal and combo records, their
 * OfflineData rows, the cached user, and downloaded master tables for languages, captions, fields,
 * screens, products, audio pieces and scripts. Most public methods pass the call to a private
 * worker. The workers read through a connection obtained from CommonDAL and write through
 * SQLiteDatabase, passing a dictionary that maps column names to text values. The master-table
 * saves share one pattern: GetParams or GetParamslang counts the rows that have the item's key,
 * and the count is stored in Recount. Zero means insert and any other count means update, and most
 * loops stop at the first failed write. Some methods turn errors into null, empty or false results
 * while others rethrow, so callers must handle both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bralerio.AppServices.Info;
using SQLite;
using Bralerio.AppServices.DataAccess;


namespace Bralerio.AppServices.DataAccess
{
    /// <summary>
    /// Every read and write opens its own connection through CommonDAL and closes it again. The
    /// class holds no open connection between calls.
    /// </summary>
    public class PCVCDAL : IPCVCDAL
    {
        #region Data Members

        /// <summary>
        /// Row count from the most recent GetParams or GetParamslang call inside a save loop. Each
        /// loop sets it just before its insert-or-update test, where zero selects Insert and any
        /// other value selects Update. It is overwritten for every item, so its value means nothing
        /// outside the item being processed.
        /// </summary>
        private int Recount;
        /// <summary>
        /// Modion text of a matched row. It is refreshed only when GetParams or GetParamslang runs
        /// with qr 1, so a qr 2 call leaves the earlier value in place. SaveAudioMasterResult
        /// parses it with Convert.ToDateTime, which turns a null value into DateTime.MinValue, so
        /// any incoming date then counts as newer.
        /// </summary>
        private string ReDate;
        /// <summary>
        /// Passed unchanged to every CommonDAL and SQLiteDatabase this class creates, so all reads
        /// and writes of one instance go to the same database. It stays null when the parameterless
        /// constructor is used.
        /// </summary>
        DBPlatformInfo dbPlatform;
        /// <summary>
        /// param, Recount and ReDate are shared between the save methods. An instance must not be
        /// used by two saves at the same time.
        /// </summary>
        chkparam param;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves dbPlatform unset. Every method still passes that null on to CommonDAL and
        /// SQLiteDatabase.
        /// </summary>
        public PCVCDAL()
        {

        }

        /// <summary>
        /// Ties the instance to one platform object for its whole lifetime. There is no setter, so
        /// working with a different database needs a new instance.
        /// </summary>
        public PCVCDAL(DBPlatformInfo dbPlatform)
        {
            this.dbPlatform = dbPlatform;
        }

        #endregion
        /// <summary>
        /// Get PropData
        /// </summary>
        /// <returns></returns>
        #region Get PropData

        public PraposalDetailResultInfo GetPropDataByAppNo(string appno)
        {
            // The result comes unchanged from GetPropDataByID, which catches its own query errors.
            // A caller therefore gets a row, null or an empty object, rather than an exception
            // from the query.
            PraposalDetailResultInfo praposalDetailResultInfo = null;
            try
            {
                // appno is bound as given, with no trimming or case change. SQLite's = on text is
                // case-sensitive by default, so appno must match the stored ApplicationNumber
                // exactly.
                praposalDetailResultInfo = GetPropDataByID(appno);

            }
            catch
            {
                throw;
            }
            return praposalDetailResultInfo;
        }

        /// <summary>
        /// Looks up one downloaded proposal by application number, using a connection from
        /// CommonDAL that is closed before the method returns.
        /// </summary>
        private PraposalDetailResultInfo GetPropDataByID(string appno)
        {
            StringBuilder sql = null;
            // Created up front so that a swallowed failure still returns a non-null object. A
            // successful query replaces it with the first row or with null.
            PraposalDetailResultInfo praposalDetailResultInfo = new PraposalDetailResultInfo();
            try
            {
                // The connection is closed and disposed on both the success path and the error
                // path before control leaves this block.
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql = new StringBuilder();
                        // Only proposals whose OfflineData row is marked IsDownloaded = 'Y' are
                        // returned. A PropData row without that mark behaves as if it did not
                        // exist.
                        sql.Append("select * from PropData pd inner join OfflineData od on pd.[ApplicationNumber]==od.ApplNumb where od.IsDownloaded ='Y' and ApplicationNumber=?");
                        // The join uses SQLite's == operator, which means the same as =. select *
                        // brings back the columns of both tables, and SQLite-net fills the
                        // PraposalDetailResultInfo properties whose names match. appno binds to
                        // the only ? placeholder.
                        praposalDetailResultInfo = conn1.Query<PraposalDetailResultInfo>(sql.ToString() + " ", appno).FirstOrDefault();

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        // The connection is closed before the error goes to the outer catch, where
                        // it stops.
                        throw ex;
                    }


                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here, so on failure the caller gets the empty
                // PraposalDetailResultInfo created above, not an error. If the query simply finds
                // no row, FirstOrDefault sets the result to null instead.
                ex.Message.ToString();
            }
            return praposalDetailResultInfo;
        }
        #endregion

        /// <summary>
        /// Get Combo Product PropData
        /// </summary>
        /// <returns></returns>
        #region Get Combo PropData

        public ComboPropData GetComboPropDataByComboId(string appno)
        {
            ComboPropData comboPropData = null;
            try
            {
                // Null is returned both when nothing matches and when the lookup fails, because
                // GetComboPropDataByID starts from null and swallows its errors.
                comboPropData = GetComboPropDataByID(appno);

            }
            catch
            {
                throw;
            }
            return comboPropData;
        }

        /// <summary>
        /// Resolves the input to a combo row, then reads that combo again through a join with
        /// OfflineData, so only combos marked as downloaded are returned. Both queries run on one
        /// connection.
        /// </summary>
        private ComboPropData GetComboPropDataByID(string appno)
        {
            StringBuilder sql = null;
            StringBuilder sql1 = null;
            ComboPropData comboPropData = null;
            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql1 = new StringBuilder();

                        // The same two-step lookup is used in GetOfflineDispositionInfo. The input
                        // can be either a combo id or an application number found inside
                        // appldetails. The resolved comboid is then joined to OfflineData.
                        sql1.Append("select * from ComboPropData  where comboid =? or appldetails like '%' || ? || '%'");

                        ComboPropData matchedCombo = null;
                        // appno is bound twice, once for each ?. The pattern is built in SQL with
                        // ||, so the input A123 becomes %A123% and also matches appldetails text
                        // holding A1234. SQLite's built-in LIKE ignores ASCII letter case, but
                        // comboid = ? does not.
                        matchedCombo = conn1.Query<ComboPropData>(sql1.ToString() + " ", appno, appno).FirstOrDefault();
                        // When nothing matches, comboPropData stays null and the caller gets null,
                        // not an empty object.
                        if (matchedCombo != null)
                        {

                        sql = new StringBuilder();
                        sql.Append("select * from ComboPropData pd inner join OfflineData od on pd.[comboid]==od.ApplNumb where od.IsDownloaded ='Y' and comboid=?  ");

                        // The second query uses the resolved comboid, not the raw input, so a
                        // member application number returns its bundle's row. A combo that is
                        // stored but not downloaded gives null.
                        comboPropData = conn1.Query<ComboPropData>(sql.ToString() + " ", matchedCombo.comboid).FirstOrDefault();
                    }
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();

                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }


                }
            }
            catch (Exception ex)
            {
                // Any failure stops here, and the method returns comboPropData as it stood. That
                // is null unless the join query had already assigned it.
                ex.Message.ToString();
            }
            return comboPropData;
        }
        #endregion
        /// <summary>
        /// Get OfflineData
        /// </summary>
        /// <param name="appno"></param>
        /// <returns></returns>
        #region Get Offline Details

        public OfflineDispositionListInfo GetOfflineData(string appno)
        {
            OfflineDispositionListInfo offlineDisposition = null;
            try
            {
                // GetOfflineDispositionInfo picks the table to search from the format of appno.
                // Null means nothing downloaded matched or the lookup failed.
                offlineDisposition = GetOfflineDispositionInfo(appno);

            }
            catch
            {
                throw;
            }
            return offlineDisposition;
        }

        /// <summary>
        /// Returns only the OfflineData part of a downloaded record, for either a single proposal
        /// or a combo. The prefix and length of the number decide which path is taken.
        /// </summary>
        private OfflineDispositionListInfo GetOfflineDispositionInfo(string appno)
        {
            StringBuilder sql = null;
            StringBuilder sql1 = null;
            OfflineDispositionListInfo offlineDisposition = null;
            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {


                        sql1 = new StringBuilder();

                        // A null appno throws at its first ToUpper call. The error reaches the
                        // outer catch, so the method returns null.
                        bool IsCombo = false;
                        // Application numbers that start with one of these four prefixes are
                        // always treated as bundled (combo) plans, whatever their length. This
                        // check has to run before the single-letter check below, because every one
                        // of these prefixes also starts with "E".
                        if (
                               appno.ToUpper().StartsWith("EAS")
                            || appno.ToUpper().StartsWith("EMS")
                            || appno.ToUpper().StartsWith("EAC")
                            || appno.ToUpper().StartsWith("EMC")
                            )
                        {
                            IsCombo = true;
                        }
                        else if (
                                 appno.ToUpper().StartsWith("W")
                              || appno.ToUpper().StartsWith("A")
                              || appno.ToUpper().StartsWith("B")
                              || appno.ToUpper().StartsWith("E")
                              || appno.ToUpper().StartsWith("I")
                              )
                        {
                            // Example: W123456789 has 10 characters and is looked up as a single
                            // proposal. W1234567890 has 11 characters and is looked up as a combo.
                            // Upper-casing does not change the length that is measured.
                            if (appno.ToUpper().Length > 10) { IsCombo = true; }
                            else
                            { IsCombo = false; }
                        }
                        else
                        {
                            // Numbers that start with any other letter, or with a digit, always
                            // take the single-proposal path, whatever their length.
                            IsCombo = false;
                        }
                        // Single-proposal path. od.* limits the columns to OfflineData, and the
                        // inner join with PropData means the proposal itself must also be stored
                        // locally.
                        if (IsCombo == false)
                        {
                            sql = new StringBuilder();
                            sql.Append("select  od.* from PropData pd inner join OfflineData od on pd.[ApplicationNumber]==od.ApplNumb where od.IsDownloaded ='Y' and ApplicationNumber=?  ");
                            // If no downloaded row matches, offlineDisposition stays null and is
                            // returned as it is.
                            offlineDisposition = conn1.Query<OfflineDispositionListInfo>(sql.ToString() + " ", appno).FirstOrDefault();
                        }
                        else
                        {
                            // The combo id is resolved first. A match is either the id itself or
                            // any ComboPropData row whose appldetails text contains the number.
                            // This lets a member application number of a bundle find its bundle.
                            // When several rows match, only the first one returned is used.
                            sql1.Append("select * from ComboPropData  where comboid =? or appldetails like '%' || ? || '%'");

                            ComboPropData comboPropData = null;
                            comboPropData = conn1.Query<ComboPropData>(sql1.ToString() + " ", appno, appno).FirstOrDefault();
                            if (comboPropData != null)
                            {
                                sql = new StringBuilder();
                                sql.Append("select od.* from ComboPropData pd inner join OfflineData od on pd.[comboid]==od.ApplNumb where od.IsDownloaded ='Y' and comboid=?  ");
                                // This second query returns only the OfflineData columns, and only
                                // when the bundle was downloaded (IsDownloaded = 'Y'). If no combo
                                // row matched, the method returns null.
                                offlineDisposition = conn1.Query<OfflineDispositionListInfo>(sql.ToString() + " ", comboPropData.comboid).FirstOrDefault();
                            }
                        }

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();

                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }


                }
            }
            catch (Exception ex)
            {
                // Errors on either path are swallowed here. The method returns null unless a
                // result was assigned before the failure.
                ex.Message.ToString();
            }
            return offlineDisposition;
        }
        #endregion
        /// <summary>
        /// Validate User
        /// </summary>
        /// <param name="userManagementInputInfo"></param>
        /// <returns></returns>
        #region User Validate
        public UserManagementResultInfo ValidateUser(UserManagementInputInfo userManagementInputInfo)
        {
            UserManagementResultInfo userManagementResultInfo = null;
            try
            {
                // Validate looks the user up only by UserCode. It returns the stored UserMast row,
                // or null when that code is not cached. No other field of the input takes part in
                // the query.
                userManagementResultInfo = Validate(userManagementInputInfo);

            }
            catch
            {
                throw;
            }
            return userManagementResultInfo;
        }

        private UserManagementResultInfo Validate(UserManagementInputInfo userManagementInputInfo)
        {
            StringBuilder sql;
            UserManagementResultInfo userManagementResultInfo = null;
            UserManagementResultInfo storedUser = null;

            try
            {
                userManagementResultInfo = new UserManagementResultInfo();
                userManagementResultInfo.LastDownloadDate = "";
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql = new StringBuilder();
                        sql.Append("SELECT * FROM UserMast ");
                        sql.Append("WHERE UserCode = ? ");

                        // UserCode is bound as a parameter. When several rows share the code, the
                        // first one returned is used.
                        storedUser = conn1.Query<UserManagementResultInfo>(sql.ToString() + " ", userManagementInputInfo.UserCode).FirstOrDefault();

                    
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception)
            {
                // Unlike most readers in this class, a failure here is rethrown, so callers get an
                // exception rather than null.
                throw;
            }
            return storedUser;
        }

        #endregion

        /// <summary>
        /// FillLanguage
        /// </summary>
        /// <returns></returns>
        #region fill language

        public LanguageResultInfo FillLanguage()
        {
            LanguageResultInfo languageResultInfo = null;
            try
            {
                // getFillLanguage swallows query errors, so a failure returns a result object
                // whose list was never assigned.
                languageResultInfo = getFillLanguage();

            }
            catch
            {
                throw;
            }
            return languageResultInfo;
        }

        #endregion

        /// <summary>
        /// FillCaption
        /// </summary>
        /// <param name="captionMasterInputInfo"></param>
        /// <returns></returns>
        #region fill caption

        public CaptionMasterResultInfo FillCaption(CaptionMasterInputInfo captionMasterInputInfo)
        {
            CaptionMasterResultInfo captionMasterResultInfo = null;
            try
            {
                // GetFillCaption swallows errors from the caption query, so this still returns a
                // result object when nothing was loaded.
                captionMasterResultInfo = GetFillCaption(captionMasterInputInfo);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return captionMasterResultInfo;

        }

        /// <summary>
        /// Works only on rows already in memory and makes no database call. A null list throws
        /// ArgumentNullException from Where. Example: with rows for ids 1, 1 and 2, asking for id 1
        /// gives the text of the second row that has id 1.
        /// </summary>
        public string captionreturn(List<CaptionMaster> mylist, int id)
        {
            string caption = "";

            // If several rows share the id, the last one wins. An id with no row gives an empty
            // string, so a missing caption shows as blank text rather than an error.
            foreach (CaptionMaster item in mylist.Where(fieldItem => fieldItem.CaptID == id))
            {
                caption = item.CaptText;
            }
            return caption;
        }

        /// <summary>
        /// Reads every caption of one language in a single query. Each caption is then copied into
        /// a named property of the result by its fixed numeric CaptID.
        /// </summary>
        private CaptionMasterResultInfo GetFillCaption(CaptionMasterInputInfo captionMasterInputInfo)
        {
            StringBuilder sql = new StringBuilder(); ;
            CaptionMasterResultInfo captionMasterResultInfo = null;
            List<CaptionMaster> Captionlist;
            try
            {
                // Created before the query so that a failure still returns an object, with each
                // caption property left at its default.
                captionMasterResultInfo = new CaptionMasterResultInfo();
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        // Language 1 reads the base caption table. Every other language reads the
                        // per-language mapping table. langID is an int, so placing it directly
                        // into the SQL text cannot break the string quoting.
                        if (captionMasterInputInfo.langID == 1)
                        {
                            sql.Append("select  CaptID, CaptText   from CaptMast   order by CaptID asc ");
                        }
                        else
                        {
                            sql.Append("select  CaptID , CaptText   from CaptLangMapp where LangID = " + captionMasterInputInfo.langID + " order by CaptID asc ");
                        }

                        // All captions are fetched once. The assignments below then run in memory
                        // through captionreturn.
                        Captionlist = conn1.Query<CaptionMaster>(sql.ToString() + " ", "");
                        // Each property is tied to one CaptID number, and these numbers must agree
                        // with the rows stored by SaveCaptionMasterResult. If a caption is
                        // renumbered there, its text moves to a different property. An id with no
                        // row leaves its property blank.
                        captionMasterResultInfo.langSelConf = captionreturn(Captionlist, 1);
                        captionMasterResultInfo.PreLogVeriDesc = captionreturn(Captionlist, 2);
                        captionMasterResultInfo.Langchoice = captionreturn(Captionlist, 3);
                        captionMasterResultInfo.PraopNameConfirmMsg = captionreturn(Captionlist, 4);
                        captionMasterResultInfo.MobNoVeriMsg = captionreturn(Captionlist, 5);
                        captionMasterResultInfo.Start = captionreturn(Captionlist, 6);
                        captionMasterResultInfo.ImpPolicyDetail = captionreturn(Captionlist, 7);
                        captionMasterResultInfo.PraposerName = captionreturn(Captionlist, 8);
                        captionMasterResultInfo.MobNo = captionreturn(Captionlist, 9);
                        captionMasterResultInfo.email = captionreturn(Captionlist, 10);
                        captionMasterResultInfo.CommAddress = captionreturn(Captionlist, 11);
                        captionMasterResultInfo.FutureCoomMsg = captionreturn(Captionlist, 12);
                        captionMasterResultInfo.DisagreeMsg = captionreturn(Captionlist, 13);
                        captionMasterResultInfo.btnagree = captionreturn(Captionlist, 14);
                        captionMasterResultInfo.btndisagree = captionreturn(Captionlist, 15);
                        captionMasterResultInfo.captureImg = captionreturn(Captionlist, 16);
                        captionMasterResultInfo.TapPicture = captionreturn(Captionlist, 17);
                        captionMasterResultInfo.PhotoCaptMsg = captionreturn(Captionlist, 18);
                        captionMasterResultInfo.CaptPhotoProceed = captionreturn(Captionlist, 19);
                        captionMasterResultInfo.btnyes = captionreturn(Captionlist, 20);
                        captionMasterResultInfo.btnNo = captionreturn(Captionlist, 21);
                        captionMasterResultInfo.RegretMsg = captionreturn(Captionlist, 22);
                        captionMasterResultInfo.KindlyDetail = captionreturn(Captionlist, 23);
                        captionMasterResultInfo.SubmitExit = captionreturn(Captionlist, 24);
                        captionMasterResultInfo.ApplicationNo = captionreturn(Captionlist, 25);
                        captionMasterResultInfo.planName = captionreturn(Captionlist, 26);
                        captionMasterResultInfo.planType = captionreturn(Captionlist, 27);
                        captionMasterResultInfo.PremiumAmt = captionreturn(Captionlist, 28);
                        captionMasterResultInfo.Frequency = captionreturn(Captionlist, 29);
                        captionMasterResultInfo.PolicyTerm = captionreturn(Captionlist, 30);
                        captionMasterResultInfo.PremiumPayTerm = captionreturn(Captionlist, 31);
                        captionMasterResultInfo.SumAssured = captionreturn(Captionlist, 32);
                        captionMasterResultInfo.MaturityAmt = captionreturn(Captionlist, 33);
                        captionMasterResultInfo.ULIPMaturity = captionreturn(Captionlist, 34);
                        captionMasterResultInfo.DeathBeni = captionreturn(Captionlist, 35);
                        captionMasterResultInfo.AnnuityOptn = captionreturn(Captionlist, 36);
                        captionMasterResultInfo.AnnuityAmt = captionreturn(Captionlist, 37);
                        captionMasterResultInfo.AnnuityFrequency = captionreturn(Captionlist, 38);
                        captionMasterResultInfo.OTP = captionreturn(Captionlist, 39);
                        captionMasterResultInfo.OTPSentMsg = captionreturn(Captionlist, 40);
                        captionMasterResultInfo.OTPConfirm = captionreturn(Captionlist, 41);
                        captionMasterResultInfo.btnregenerate = captionreturn(Captionlist, 42);
                        captionMasterResultInfo.btnubmit = captionreturn(Captionlist, 43);
                        captionMasterResultInfo.btnCancel = captionreturn(Captionlist, 44);
                        captionMasterResultInfo.ThankYou = captionreturn(Captionlist, 45);
                        captionMasterResultInfo.VeriCompleteMsg = captionreturn(Captionlist, 46);
                        captionMasterResultInfo.SalesRepre = captionreturn(Captionlist, 47);
                        captionMasterResultInfo.FrontCameraStand = captionreturn(Captionlist, 48);
                        captionMasterResultInfo.ClickContinue = captionreturn(Captionlist, 49);
                        captionMasterResultInfo.btncontinue = captionreturn(Captionlist, 50);
                        captionMasterResultInfo.PCVCAgentName = captionreturn(Captionlist, 51);
                        captionMasterResultInfo.AgentCode = captionreturn(Captionlist, 52);
                        captionMasterResultInfo.PCVCConfirmMsg = captionreturn(Captionlist, 53);
                        captionMasterResultInfo.TimeRemain = captionreturn(Captionlist, 54);
                        captionMasterResultInfo.CapturePhoto = captionreturn(Captionlist, 55);
                        captionMasterResultInfo.PhotoOf = captionreturn(Captionlist, 56);
                        captionMasterResultInfo.PCVC = captionreturn(Captionlist, 57);
                        captionMasterResultInfo.SuccessfullyComplete = captionreturn(Captionlist, 58);
                        captionMasterResultInfo.btnexit = captionreturn(Captionlist, 59);
                        captionMasterResultInfo.date = captionreturn(Captionlist, 60);

                        captionMasterResultInfo.IncompletePCVC = captionreturn(Captionlist, 61);
                        captionMasterResultInfo.PolicyHolderName = captionreturn(Captionlist, 62);
                        captionMasterResultInfo.PCVCStartTime = captionreturn(Captionlist, 63);
                        captionMasterResultInfo.PCVCIncompleteSince = captionreturn(Captionlist, 64);
                        captionMasterResultInfo.btnClose = captionreturn(Captionlist, 65);
                        // Ids 66 to 73 and 85 are not mapped to any property, and neither are ids
                        // 87 to 98 or 108. Adding a caption needs both a row on the server and a
                        // line here.
                        captionMasterResultInfo.VerifiedDetails = captionreturn(Captionlist, 74);
                        captionMasterResultInfo.OwnerDOB = captionreturn(Captionlist, 75);
                        captionMasterResultInfo.PolicyOwner = captionreturn(Captionlist, 76);
                        captionMasterResultInfo.InsuredDOB = captionreturn(Captionlist, 77);
                        captionMasterResultInfo.LifeInsured = captionreturn(Captionlist, 78);
                        captionMasterResultInfo.NomineeName = captionreturn(Captionlist, 79);
                        captionMasterResultInfo.AlternateNumber = captionreturn(Captionlist, 80);
                        captionMasterResultInfo.City = captionreturn(Captionlist, 81);
                        captionMasterResultInfo.Pincode = captionreturn(Captionlist, 82);
                        captionMasterResultInfo.Mode = captionreturn(Captionlist, 83);
                        captionMasterResultInfo.Address = captionreturn(Captionlist, 84);
                        captionMasterResultInfo.Purposeofinsu = captionreturn(Captionlist, 86);
                        captionMasterResultInfo.DispotionRemark = captionreturn(Captionlist, 99);
                       
                        captionMasterResultInfo.VerifiedDetailshdfc = captionreturn(Captionlist, 100);
                        captionMasterResultInfo.ComboId = captionreturn(Captionlist, 101);
                        captionMasterResultInfo.ComboName = captionreturn(Captionlist, 102);
                        captionMasterResultInfo.VerifiedDetailsTorreliaPar = captionreturn(Captionlist, 103);
                        captionMasterResultInfo.VerifiedDetailsTorreliaNonPar = captionreturn(Captionlist, 104);
                        captionMasterResultInfo.VerifiedDetailsTorreliaULIP = captionreturn(Captionlist, 105);
                        captionMasterResultInfo.CommonForAllVerifiedDetails = captionreturn(Captionlist, 106);
                        captionMasterResultInfo.VerifiedDetailsDraraTia = captionreturn(Captionlist, 107);
                        captionMasterResultInfo.VerifiedDetailsTorreliaParNonSelf = captionreturn(Captionlist, 109);
                        captionMasterResultInfo.VerifiedDetailsTorreliaNonParNonSelf = captionreturn(Captionlist, 110);
                        captionMasterResultInfo.VerifiedDetailsTorreliaULIPNonSelf = captionreturn(Captionlist, 111);
                        captionMasterResultInfo.ProposerIncome = captionreturn(Captionlist, 112);
                        captionMasterResultInfo.Occupation = captionreturn(Captionlist, 113);
                        captionMasterResultInfo.VerifiedDetailsTorreliaParNew = captionreturn(Captionlist, 114);
                        captionMasterResultInfo.VerifiedDetailsTorreliaNonParNew = captionreturn(Captionlist, 115);
                        captionMasterResultInfo.VerifiedDetailsTorreliaUlipNew = captionreturn(Captionlist, 116);
                        captionMasterResultInfo.VerifiedDetailsNonTorreliaParNew = captionreturn(Captionlist, 117);
                        captionMasterResultInfo.VerifiedDetailsNonTorreliaNonParNew = captionreturn(Captionlist, 118);
                        captionMasterResultInfo.VerifiedDetailsNonTorreliaUlipNew = captionreturn(Captionlist, 119);
                        captionMasterResultInfo.VerifiedDetailsAllaTro = captionreturn(Captionlist, 120);
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return captionMasterResultInfo;
        }
        #endregion

        /// <summary>
        /// FillField
        /// </summary>
        /// <param name="fieldMasterInputInfo"></param>
        /// <returns></returns>
        #region fill feild

        public FieldMasterInfo FillField(FieldMasterInputInfo fieldMasterInputInfo)
        {
            FieldMasterInfo fieldMasterInfo = null;
            try
            {
                // GetFillField rethrows query errors, so a failure reaches the caller as an
                // exception, not as an empty list.
                fieldMasterInfo = GetFillField(fieldMasterInputInfo);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return fieldMasterInfo;
        }


        /// <summary>
        /// Returns every FieldMaster row in one list, with no ORDER BY, on a connection from
        /// CommonDAL.
        /// </summary>
        private FieldMasterInfo GetFillField(FieldMasterInputInfo fieldMasterInputInfo)
        {
            StringBuilder sql;
            List<FieldMaster> fieldList = null;
            FieldMasterInfo fieldMasterInfo = null;

            try
            {
                fieldMasterInfo = new FieldMasterInfo();

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        sql = new StringBuilder();
                        // Only FieldID, PlayAudiMode and FieldName are selected, so every other
                        // FieldMaster property stays at its default in the returned rows. This
                        // holds even for SampleData and Modion, which SaveFeildMasterResult does
                        // store.
                        sql.Append("select  FieldID, PlayAudiMode,FieldName from FieldMaster");

                        fieldList = conn1.Query<FieldMaster>(sql.ToString() + " ", "");

                        fieldMasterInfo.FieldMasterlist = fieldList;

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch
            {
                throw;
            }
            return fieldMasterInfo;
        }
        #endregion
        #region Get AudioMaster
        public AudioMaster GetAudioMaster(int LangId, string WritScript)
        {
            AudioMaster audioMaster = null;
            try
            {
                // Finds one audio piece by language and script text through GetAudioMasters. Null
                // means no row matched. Errors propagate to the caller.
                audioMaster = GetAudioMasters(LangId, WritScript);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return audioMaster;

        }
        #endregion
        #region Get Fill AudioMaster
        public AudioMasterResulInfo FillAudioMaster(AudioMasterInputInfo audioMasterInputInfo)
        {
            AudioMasterResulInfo audioMasterResultInfo = null;
            try
            {
                // Returns every audio piece of the requested language in one list. Errors from
                // GetFillAudioMaster propagate to the caller.
                audioMasterResultInfo = GetFillAudioMaster(audioMasterInputInfo);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return audioMasterResultInfo;

        }
        #endregion
        #region fill audiomaster by lang id

        private AudioMasterResulInfo GetFillAudioMaster(AudioMasterInputInfo audioMasterInputInfo)
        {
            StringBuilder sql;
            List<AudioMaster> audioList = null;
            AudioMasterResulInfo audioMasterResultInfo = null;

            try
            {
                audioMasterResultInfo = new AudioMasterResulInfo();

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql = new StringBuilder();
                        // langId is an int, so it goes into the SQL as digits. AudioType 'M' is
                        // the same filter that GetAudioMasters applies, so both readers see the
                        // same set of rows.
                        sql.Append("select  WritScript,AudioFile from AudioPiceMast where LangID=" + audioMasterInputInfo.langId + " and AudioType ='M'");

                        audioList = conn1.Query<AudioMaster>(sql.ToString() + " ", "");

                        audioMasterResultInfo.AudioMasterList = audioList;

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch
            {
                throw;
            }
            return audioMasterResultInfo;
        }

        #endregion
        #region get audio master

        private AudioMaster GetAudioMasters(int LangID, string WritScript)
        {
            StringBuilder sql = null;
            AudioMaster audioMaster = null;

            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql = new StringBuilder();
                        // The stored text is trimmed and upper-cased in SQL, but the parameter is
                        // bound as given. WritScript must therefore already be trimmed and
                        // upper-case: hello would not match a stored Hello. SQLite's built-in
                        // upper() changes only ASCII letters.
                        sql.Append("select  WritScript,AudioFile from AudioPiceMast where LangID=" + LangID + " and  upper(TRIM(WritScript))=? and AudioType ='M'");

                        // There is no ORDER BY, so when several rows in one language share the
                        // same text, SQLite decides which one comes first. Null means no row
                        // matched.
                        audioMaster = conn1.Query<AudioMaster>(sql.ToString() + " ", WritScript).FirstOrDefault();

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch
            {
                throw;
            }
            return audioMaster;
        }
        #endregion
        #region ScreenSequence
        
        public ScreenSequencResultInfo GetScreenSequence(ScreenSequencInputInfo ScreenSequencInputInfo)
        {
            ScreenSequencResultInfo screenSequenceResultInfo = null;
            try
            {
                // Errors from the query propagate to the caller.
                screenSequenceResultInfo = GetScreenSequencevalue(ScreenSequencInputInfo);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return screenSequenceResultInfo;

        }
        /// <summary>
        /// Returns the screen list for a product's group and device kind, as pairs of screen id and
        /// sequence number.
        /// </summary>
        private ScreenSequencResultInfo GetScreenSequencevalue(ScreenSequencInputInfo ScreenSequencInputInfo)
        {
            StringBuilder sql;
            List<ScreenSequencInfo> sequencList = new List<ScreenSequencInfo>();
             
            ScreenSequencResultInfo screenSequenceResultInfo;


            try
            {
                screenSequenceResultInfo = new ScreenSequencResultInfo();

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql = new StringBuilder();

                        // The subquery maps ProdID to its product group, and the rows for that
                        // group and the bound TabMob value are returned. A ProdID not in ProdMast
                        // makes the subquery NULL, which matches nothing, so the list comes back
                        // empty. There is no ORDER BY, so a caller that needs the screen order
                        // must sort by SequNo.
                        sql.Append("select ScreID,SequNo  from ProdGrouScreMappMast where ProdGrouID = (select ProdGroupID from ProdMast where ProdID = " + ScreenSequencInputInfo.ProdID + ") and TabMob = ? ");

                        sequencList = conn1.Query<ScreenSequencInfo>(sql.ToString() + " ", ScreenSequencInputInfo.MobileType);

                        screenSequenceResultInfo.sequencList = sequencList;


                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch
            {
                throw;
            }


            return screenSequenceResultInfo;
        }
        #endregion
        #region LanguageResult
        /// <summary>
        /// Lists every language with its download flag. A query error is swallowed, and the
        /// returned object's list is then left unassigned.
        /// </summary>
        private LanguageResultInfo getFillLanguage()
        {
            StringBuilder sql;
            List<LanguageInfo> languageList = new List<LanguageInfo>();
            LanguageResultInfo languageResultInfo = new LanguageResultInfo();

            try
            {
                languageResultInfo = new LanguageResultInfo();
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        sql = new StringBuilder();
                        // Ordering by LangID keeps the list in the same order from one call to the
                        // next.
                        sql.Append("select LangName,LangID,IsDownloaded from LangMast ORDER BY LangID ASC ");

                        languageList = conn1.Query<LanguageInfo>(sql.ToString() + " ", "");

                        languageResultInfo.LaugageList = languageList;

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return languageResultInfo;
        }
        #endregion
        #region script sequence
        
        public AudioScriptResultInfo GetScriptSequence(AudioScriptInputInfo AudioScriptInputInfo)
        {
            AudioScriptResultInfo audioScriptResultInfo = null;
            try
            {
                // Returns the ordered script steps for the given ids. A failed query gives an
                // object whose AudioScript was never set.
                audioScriptResultInfo = GetScriptSequencelist(AudioScriptInputInfo);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return audioScriptResultInfo;

        }
        /// <summary>
        /// Builds the ordered script steps for one channel, product, screen and language.
        /// ScriptDeta is joined to ScriptMapping, ScriptMast, ProdMast and, where present,
        /// AudioPiceMast.
        /// </summary>
        private AudioScriptResultInfo GetScriptSequencelist(AudioScriptInputInfo audioScriptInputInfo)
        {
            StringBuilder sql;
            List<AudioScript> sequenceislit = new List<AudioScript>();
            
            AudioScriptResultInfo audioScriptResultInfo = new AudioScriptResultInfo();


            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql = new StringBuilder();

                        // distinct drops repeated steps that the joins can create, for example
                        // when two ScriptMapping rows link the same script to the same screen,
                        // group and channel. SequenceNo is renamed SequNo so that it maps onto
                        // AudioScript.
                        sql.Append("select distinct SM.[ScriID], AM.[AudioFile], AM.[AudioPiecID],AM.[WritScript] ,SD.FieldID, SD.SequenceNo as [SequNo] ,SD.[Type] from ScriptDeta SD  ");
                        sql.Append(" inner join ScriptMapping SM on SM.[ScriID] = SD.[ScriptID]");
                        sql.Append(" INNER JOIN ScriptMast  SMS ON  SMS.[ScriptID] =  SD.[ScriptID] ");
                        // The LEFT JOIN keeps steps that have no audio piece. For those steps,
                        // AudioFile, AudioPiecID and WritScript come back unset.
                        sql.Append(" LEFT JOIN AudioPiceMast AM ON AM.[AudioPiecID] = SD.[AudioPieceID]");
                        sql.Append(" INNER JOIN ProdMast PM ON PM.[ProdGroupID] = SM.[ProductGroupID] ");
                        // All four ids are joined into the SQL as numbers. The ProdMast join turns
                        // ProdID into its group, so a mapping stored for a product group applies
                        // to every product in that group.
                        sql.Append(" where SM.[ChannelID] = " + audioScriptInputInfo.ChannelID + " AND PM.[ProdID] =" + audioScriptInputInfo.ProductID + " AND SM.[ScreenID]  = " + audioScriptInputInfo.ScreenID + " AND SMS.[LangID] = " + audioScriptInputInfo.LangID + " ORDER BY SD.SequenceNo  ");
                        sequenceislit = conn1.Query<AudioScript>(sql.ToString() + " ", "");

                        
                        List<ScriptDetaDownload> scriptDetaList = new List<ScriptDetaDownload>();


                        sql = new StringBuilder();
                        sql.Append("select   * from ScriptDeta  ");




                        scriptDetaList = conn1.Query<ScriptDetaDownload>(sql.ToString() + " ", "");


                        List<scriptMapDownload> MapList = new List<scriptMapDownload>();

                        sql = new StringBuilder();
                        sql.Append(" select * from ScriptMapping where [ChannelID] = 1");



                        MapList = conn1.Query<scriptMapDownload>(sql.ToString() + " ", "");



                        List<ScriptMastDowload> scriptMastList = new List<ScriptMastDowload>();

                        sql = new StringBuilder();

                        sql.Append("select *  from ScriptMast ");

                        scriptMastList = conn1.Query<ScriptMastDowload>(sql.ToString() + " ", "");

                        List<AudioDownloadInfo> AudioList = new List<AudioDownloadInfo>();
                        sql = new StringBuilder();
                        sql.Append("select  * from AudioPiceMast   ");

                        AudioList = conn1.Query<AudioDownloadInfo>(sql.ToString() + " ", "");

                        List<product> productList = new List<product>();


                        sql = new StringBuilder();
                        sql.Append("select    *  from ProdMast   ");

                        productList = conn1.Query<product>(sql.ToString() + " ", "");



                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                    // This runs after the inner try, so when a query fails it is skipped and
                    // AudioScript keeps its default.
                    audioScriptResultInfo.AudioScript = sequenceislit;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }


            return audioScriptResultInfo;
        }
        #endregion

        /// <summary>
        /// Get Incomplete PCVC
        /// </summary>
        #region Get Incomplete PCVC

        public IncompletePCVCOutPutInfo FillIncompleteList()
        {
            IncompletePCVCOutPutInfo incompletePCVCOutPutInfo = null;
            try
            {
                // Returns every OfflineData row, complete or not, ordered by Downloadedon as
                // stored, newest first. A failed query gives an object whose list was never set.
                incompletePCVCOutPutInfo = GetIncompleteList();
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return incompletePCVCOutPutInfo;

        }


        #endregion


        /// <summary>
        /// Get Offline Data List
        /// </summary>
        #region Get Offline Data List

        public List<OfflineDispositionListInfo> GeOfflineDataListData()
        {
            List<OfflineDispositionListInfo> offlineDataList = null;
            try
            {
                // Same rows and order as FillIncompleteList, but mapped to
                // OfflineDispositionListInfo. A failed query returns an empty list.
                offlineDataList = GeOfflineDataList();
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return offlineDataList;

        }


        #endregion

        /// <summary>
        /// DeleteOldData
        /// </summary>
        /// <returns></returns>
        #region Delete

        public bool DeleteOldData(string usercode)
        {
            bool IsDeleted = false;

            try
            {
                // Runs the retention cleanup for the given user. false means the last delete that
                // ran failed, the user is not in UserMast, or an error stopped the cleanup.
                IsDeleted = DeleteOfflineData(usercode);


            }
            catch
            {
                throw;
            }
            return IsDeleted;
        }
        /// <summary>
        /// DeleteOfflineData
        /// </summary>
        /// <returns></returns>
        /// 

        public bool DeleteOfflineData(string usercode)
        {

            // Starts as true so that a pass that deletes nothing still reports success.
            bool IsDeleted = true;
            StringBuilder sql;
            List<IncompleteListInfo> Incompletelist = new List<IncompleteListInfo>();
            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        sql = new StringBuilder();
                        // Every OfflineData row is checked, whichever user it belongs to. Only the
                        // UserMast step at the end is limited to usercode. The rows are read into
                        // memory first, so deleting them during the loop does not disturb it.
                        sql.Append("select * from   OfflineData  ORDER BY Downloadedon DESC");
                        Incompletelist = conn1.Query<IncompleteListInfo>(sql.ToString() + " ", "");
                        foreach (var valueOff in Incompletelist)
                        {

                            // Downloadedon and Syncedon are parsed with the current culture. A
                            // stored value that does not parse throws, and the outer catch then
                            // turns the whole cleanup into a false result.
                            TimeSpan oDate = DateTime.Now - Convert.ToDateTime(valueOff.Downloadedon);


                            // A downloaded proposal that has not been completed is removed after
                            // 24 hours. The row is deleted from all three tables, whether it was a
                            // single proposal or a combo.
                            if (oDate.TotalHours > 24)
                            {

                                // Both flags are compared as exact strings, so y or 1 does not
                                // qualify. Example: a row downloaded 25 hours ago with IsComplete
                                // N is removed, while one downloaded 23 hours ago is kept. A null
                                // Downloadedon converts to DateTime.MinValue and always counts as
                                // old.
                                if (valueOff.IsDownloaded == "Y" && valueOff.IsComplete == "N")
                                {

                                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                                    // ApplNumb is escaped by doubling single quotes, because it is
                                    // placed inside a quoted SQL literal.
                                    IsDeleted = dbcmd.Deletescript("delete from OfflineData where ApplNumb='" + EscapeSqlText(valueOff.ApplNumb) + "'");
                                    IsDeleted = dbcmd.Deletescript("delete from PropData where ApplicationNumber='" + EscapeSqlText(valueOff.ApplNumb) + "'");
                                    // The same key is tried against ComboPropData. A combo id
                                    // therefore clears its combo row, while a single proposal
                                    // number simply matches nothing there.
                                    IsDeleted = dbcmd.Deletescript("delete from ComboPropData where comboid='" + EscapeSqlText(valueOff.ApplNumb) + "'");
                                }
                            }

                            // Completed and synced records are kept for 48 hours after Syncedon,
                            // then removed the same way. IsDeleted only reflects the last delete
                            // that ran, not every delete.
                            if (DateTime.Now > Convert.ToDateTime(valueOff.Syncedon).AddHours(48))
                            {
                                // Example: a row synced 49 hours ago with IsComplete and IsSync
                                // both Y is removed, while at 47 hours it is kept. A null Syncedon
                                // converts to DateTime.MinValue, so only the flags decide. An
                                // empty string throws, and the whole cleanup returns false.
                                if (valueOff.IsComplete == "Y" && valueOff.IsSync == "Y")
                                {
                                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                                    IsDeleted = dbcmd.Deletescript("delete from OfflineData where ApplNumb='" + EscapeSqlText(valueOff.ApplNumb) + "'");
                                    IsDeleted = dbcmd.Deletescript("delete from PropData where ApplicationNumber='" + EscapeSqlText(valueOff.ApplNumb) + "'");
                                    IsDeleted = dbcmd.Deletescript("delete from ComboPropData where comboid='" + EscapeSqlText(valueOff.ApplNumb) + "'");
                                }
                            }
                        }

                        UserManagementResultInfo userManagementResultInfo = new UserManagementResultInfo();
                        // UserCode is bound as a parameter. The first matching row is the one
                        // checked.
                        userManagementResultInfo = conn1.Query<UserManagementResultInfo>("SELECT * FROM UserMast  where UserCode=?", usercode).FirstOrDefault();

                        // If the user is missing from UserMast, the method returns false straight
                        // away. That early return skips the dispose and close calls below, so the
                        // connection is left to the using block.
                        if (userManagementResultInfo != null)
                        {
                            // The cached user row is removed once its LastDownloadDate is more
                            // than 24 hours old. Removing it forces a fresh download on the next
                            // login.
                            if (DateTime.Now > Convert.ToDateTime(userManagementResultInfo.LastDownloadDate).AddHours(24))
                            {
                                SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                                // Example: a LastDownloadDate 25 hours old deletes the row. A null
                                // date, as left by CleanTableData, reads as DateTime.MinValue and
                                // is always deleted. Text that does not parse throws, and the
                                // method returns false.
                                IsDeleted = dbcmd.Deletescript("delete from UserMast where UserCode='" + EscapeSqlText(usercode) + "'");
                            }
                        }
                        else
                        {
                            IsDeleted = false;
                            return IsDeleted;
                        }
                        
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }


                }
                // Reached after a normal pass. It holds the result of the last delete that ran, or
                // true when none ran.
                return IsDeleted;
            }
            catch (Exception)
            {
                // Any exception ends the cleanup with false. Deletes that already ran are not
                // undone.
                IsDeleted = false;
                return IsDeleted;
            }
        }
        #endregion

        /// <summary>
        /// Get Incomplete PCVC
        /// </summary>
        #region Get Incomplete PCVCList

        private IncompletePCVCOutPutInfo GetIncompleteList()
        {
            // Loads every OfflineData row for FillIncompleteList, using a connection obtained from
            // CommonDAL.
            StringBuilder sql;
            List<IncompleteListInfo> Incompletelist = new List<IncompleteListInfo>();
            IncompletePCVCOutPutInfo incompletePCVCOutPutInfo = new IncompletePCVCOutPutInfo();
            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        sql = new StringBuilder();
                        // Every OfflineData row is returned, not only incomplete ones. Any
                        // filtering has to happen after this call.
                        sql.Append("select * from   OfflineData  ORDER BY Downloadedon DESC");
                        Incompletelist = conn1.Query<IncompleteListInfo>(sql.ToString() + " ", "");

                        
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                    // Set after the inner try, so a failed query leaves IncompletePCVCList at its
                    // default instead of the empty list created above.
                    incompletePCVCOutPutInfo.IncompletePCVCList = Incompletelist;

                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }


            return incompletePCVCOutPutInfo;
        }
        #endregion

        /// <summary>
        /// Get OfflineDataListData
        /// </summary>
        #region Get OfflineDataListData

        private List<OfflineDispositionListInfo> GeOfflineDataList()
        {
            StringBuilder sql;
            // Created empty and returned as it is when the query fails, so callers see no rows
            // rather than an error.
            List<OfflineDispositionListInfo> offlineDataList = new List<OfflineDispositionListInfo>();

            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        sql = new StringBuilder();
                        sql.Append("select * from   OfflineData  ORDER BY Downloadedon DESC");
                        offlineDataList = conn1.Query<OfflineDispositionListInfo>(sql.ToString() + " ", "");
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }

                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }


            return offlineDataList;
        }
        #endregion
        /// <summary>
        /// Save Language Master
        /// </summary>
        /// <param name="langResult"></param>
        /// <returns></returns>
        #region Save Language Master


        public bool SaveLanguageMaster(List<LanguageInfo> langResult)
        {
            bool Issaved = false;
            try
            {
                // Errors are rethrown, so a caller sees false only when an insert or update
                // reported a failure.
                Issaved = SaveLanguageMasterResult(langResult);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        /// <summary>
        /// Upserts LangMast rows one at a time, keyed by LangID.
        /// </summary>
        private bool SaveLanguageMasterResult(List<LanguageInfo> langResult)
        {
            // The loop stops and returns false at the first row that fails. Rows saved before it
            // stay saved, because there is no transaction around the loop.
            bool Issaved = true;
            try
            {
                foreach (LanguageInfo Lanitem in langResult)
                {
                    param = new chkparam();
                    // qr 2 asks only for a count, keyed on LangID in LangMast.
                    param = GetParams(Lanitem.LangID, "LangMast", "LangID", 2);
                    // GetParams always returns one count row. With qr 2 it selects only the count,
                    // so Modion is not read. That is why only Recount is taken here.
                    this.Recount = param.list[0].Parmcount;
                    if (this.Recount == 0)
                    {

                        // modion passes through CommonDAL.GetDate and is then parsed with the
                        // current culture. A value that fails to parse throws, and the catch below
                        // passes it on to the caller.
                        DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(Lanitem.modion));
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("LangID", Convert.ToString(Lanitem.LangID));
                        dic.Add("LangName", Convert.ToString(Lanitem.LangName));
                        dic.Add("LangFont", Convert.ToString(Lanitem.LangFont));
                        dic.Add("LiveSatus", Convert.ToString(Lanitem.LiveStat));
                        // Stored as day, abbreviated month and year with 24-hour time. Both MMM
                        // and the / separator follow the current culture.
                        dic.Add("Modion", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                        Issaved = dbcmd.Insert("LangMast", dic);
                    }
                    else
                    {
                        DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(Lanitem.modion));
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("LangID", Convert.ToString(Lanitem.LangID));
                        dic.Add("LangName", Convert.ToString(Lanitem.LangName));
                        dic.Add("LangFont", Convert.ToString(Lanitem.LangFont));
                        dic.Add("LiveSatus", Convert.ToString(Lanitem.LiveStat));
                        dic.Add("Modion", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                        // The update sends these five columns, keyed by LangID. IsDownloaded and
                        // LastDownloadDate are not in the dictionary, so this refresh supplies no
                        // new values for the download state kept by UpdateLanguageMaster.
                        Issaved = dbcmd.Update("LangMast", dic, "LangID", Convert.ToString(Lanitem.LangID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }

            }
            catch
            {
                // The flag is reset, but the exception is still rethrown, so the caller sees the
                // error rather than false.
                Issaved = false;
                throw;
            }
            return Issaved;
        }
        #endregion
        /// <summary>
        /// Save Feild Master
        /// </summary>
        /// <param name="FeildInfo"></param>
        /// <returns></returns>
        #region Save Feild Master

        public bool SaveFeildMaster(List<FieldMaster> FeildInfo)
        {
            bool Issaved = false;
            try
            {
                // Returns false, rather than throwing, when a row fails to parse or save. Rows
                // before that one stay saved.
                Issaved = SaveFeildMasterResult(FeildInfo);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }

        /// <summary>
        /// Same insert-or-update loop as the language save, except that one dictionary serves both
        /// paths and errors become false instead of exceptions.
        /// </summary>
        private bool SaveFeildMasterResult(List<FieldMaster> FeildInfo)
        {
            bool Issaved = true;
            try
            {
                foreach (FieldMaster Fielditem in FeildInfo)
                {
                    param = new chkparam();
                    // qr 1 also returns a Modion, which is kept in ReDate.
                    param = GetParams(Fielditem.FieldID, "FieldMaster", "FieldID", 1);
                    this.Recount = param.list[0].Parmcount;
                    this.ReDate = param.list[0].Modion;
                    DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(Fielditem.Modion));
                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("FieldID", Convert.ToString(Fielditem.FieldID));
                    dic.Add("FieldName", Convert.ToString(Fielditem.FieldName));
                    dic.Add("SampleData", Convert.ToString(Fielditem.SampData));
                    dic.Add("PlayAudiMode", Convert.ToString(Fielditem.PlayAudiMode));
                    dic.Add("Modion", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                    if (this.Recount == 0)
                    {
                        Issaved = dbcmd.Insert("FieldMaster", dic);
                    }
                    else
                    {
                        Issaved = dbcmd.Update("FieldMaster", dic, "FieldID", Convert.ToString(Fielditem.FieldID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a Modion that will not parse, gives false. Rows saved
                // before the failing one stay saved.
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        /// <summary>
        /// SaveCaptionMaster
        /// </summary>
        /// <param name="Captions"></param>
        /// <returns></returns>
        #region Save Caption Master

        public bool SaveCaptionMaster(List<CaptionMaster> Captions)
        {
            bool Issaved = false;
            try
            {
                // Returns true when the whole list is saved. A failure on one row stops the rest,
                // and exceptions are rethrown.
                Issaved = SaveCaptionMasterResult(Captions);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        /// <summary>
        /// Both loops follow the shape of the other master saves: count, insert when the count is
        /// zero, otherwise update, and stop at the first row that reports a failure.
        /// </summary>
        private bool SaveCaptionMasterResult(List<CaptionMaster> Captions)
        {
            bool Issaved = true;
            string SQL = string.Empty;
            try
            {
                // The language of the first item decides the table for the whole list. With langID
                // 1 the rows go to CaptMast, and with any other value they go to CaptLangMapp. An
                // empty list throws here.
                if (Captions[0].langid == 1)
                {
                    foreach (CaptionMaster Capitem in Captions)
                    {
                        param = new chkparam();
                        // CaptMast is keyed by CaptID alone, so an existing row is overwritten in
                        // full, including CaptText and Modiby.
                        param = GetParams(Capitem.CaptID, "CaptMast", "CaptID", 1);
                        this.Recount = param.list[0].Parmcount;
                        this.ReDate = param.list[0].Modion;
                        DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(Capitem.Modion));
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("CaptID", Convert.ToString(Capitem.CaptID));
                        dic.Add("CaptText", Capitem.CaptText);
                        // FieldEmb is stored only in the base table. The CaptLangMapp rows below
                        // carry CaptLangID and LangID instead.
                        dic.Add("FieldEmb", Convert.ToString(Capitem.FieldEmb));
                        dic.Add("Modion", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                        dic.Add("Modiby", Convert.ToString(Capitem.Modiby));

                        if (this.Recount == 0)
                        {
                            Issaved = dbcmd.Insert("CaptMast", dic);
                        }
                        else
                        {
                            Issaved = dbcmd.Update("CaptMast", dic, "CaptID", Convert.ToString(Capitem.CaptID));
                        }
                        if (Issaved == false)
                        {
                            return Issaved;
                        }
                    }
                }
                else
                {
                    foreach (CaptionMaster Capitem in Captions)
                    {
                        param = new chkparam();
                        // A translated caption counts as existing only when both CaptID and LangID
                        // match. An update, however, is keyed by CaptLangID, so that id must match
                        // the one already stored.
                        param = GetParamslang(Capitem.CaptID, "CaptLangMapp", "CaptID", 1, "LangID", Capitem.langid);
                        this.Recount = param.list[0].Parmcount;
                        this.ReDate = param.list[0].Modion;
                        DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(Capitem.Modion));
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();

                        // CaptLangID comes from the incoming item. It is written on insert and
                        // serves as the key of the update below.
                        dic.Add("CaptLangID", Convert.ToString(Capitem.CaptLangID));
                        dic.Add("CaptText", Capitem.CaptText);
                        dic.Add("LangID", Convert.ToString(Capitem.langid));
                        dic.Add("Modion", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                        dic.Add("Modiby", Convert.ToString(Capitem.Modiby));
                        dic.Add("CaptID", Convert.ToString(Capitem.CaptID));

                        // Example: if CaptID 5 is already stored for LangID 3, the count is 1 and
                        // the row is updated by CaptLangID. If CaptID 5 is stored only for LangID
                        // 2, the count is 0 and a new row is inserted.
                        if (this.Recount == 0)
                        {
                            Issaved = dbcmd.Insert("CaptLangMapp", dic);
                        }
                        else
                        {

                            Issaved = dbcmd.Update("CaptLangMapp", dic, "CaptLangID", Convert.ToString(Capitem.CaptLangID));
                        }
                        if (Issaved == false)
                        {
                            return Issaved;
                        }
                    }
                }

            }
            catch
            {
                Issaved = false;
                throw;
            }
            return Issaved;
        }

        /// <summary>
        /// Returns the Base64 text of the UTF-8 bytes. Example: ab becomes YWI=, and an empty
        /// string stays empty.
        /// </summary>
        public static string encode(string text)
        {
            string sBase64 = "";
            try
            {
                // Null input throws inside GetBytes, and the catch turns it into an empty string.
                sBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            }
            catch (Exception)
            {

            }
            return sBase64;
        }

        /// <summary>
        /// Returns a chkparam whose list holds a single count row, counting the rows where colnm
        /// equals val and col2 equals val2. With qr 1 that row also carries a Modion from a
        /// matching row.
        /// </summary>
        public chkparam GetParamslang(int val, string tablenm, string colnm, int qr, string col2, int val2)
        {
            StringBuilder sql = null;
            List<CheckParams> list = new List<CheckParams>();
            chkparam param;
            try
            {
                param = new chkparam();
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        sql = new StringBuilder();
                        // qr must be 1 or 2. With any other value, no SELECT text is built.
                        if (qr == 1)
                        {
                            // This works like GetParams, but the existence check adds a second int
                            // column condition.
                            sql.Append(string.Concat(new object[] { "select count(*) as [Parmcount] , Modion as [Modion] from ", tablenm, " where ", colnm, " = ", val, " and ", col2, " = ", val2 + "" }));
                        }
                        else if (qr == 2)
                        {
                            // Both values are ints, so they go into the SQL as digits. tablenm,
                            // colnm and col2 go in as they are.
                            sql.Append(string.Concat(new object[] { "select count(*) as [Parmcount]  from ", tablenm, " where ", colnm, " = ", val, " and ", col2, " = ", val2 }));
                        }
                        list = conn1.Query<CheckParams>(sql.ToString() + " ", "");
                        param.list = list;

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }


            }
            catch
            {
                // Errors are rethrown, so a failed check stops the calling save loop.
                throw;
            }

            return param;

        }

        #endregion
        /// <summary>
        /// SavePropDataMaster
        /// </summary>
        /// <param name="PropResult"></param>
        /// <returns></returns>
        #region Save Property Data Master

        public bool SavePropDataMaster(PraposalDetailResultInfo PropResult)
        {
            bool Issaved = false;
            try
            {
                // Saves one proposal as an insert or an update keyed by ApplicationNumber.
                // Failures come back as false, not as exceptions.
                Issaved = SavePropDataMasterResult(PropResult);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }

        /// <summary>
        /// Decides between insert and update with one count query on a connection from CommonDAL,
        /// then writes through SQLiteDatabase.
        /// </summary>
        private bool SavePropDataMasterResult(PraposalDetailResultInfo PropResult)
        {
            bool Issaved = false;
            try
            {
                string strQuery = "";
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        // The existence check runs and its connection is closed before
                        // SQLiteDatabase writes. This avoids having two open connections at the
                        // same time.
                        int recCount = conn1.ExecuteScalar<int>("Select count(*) from PropData WHERE ApplicationNumber = ? ", PropResult.ApplicationNumber);
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                        // Example: a count of 0 picks Insert, and a count of 1 or more picks
                        // Update.
                        if (recCount > 0)
                        {
                            strQuery = "Update";
                        }
                        else
                        {
                            strQuery = "Insert";
                        }
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
                // The full column set is sent on both paths, so saving a stored proposal again
                // overwrites every listed column, including CreaOn.
                SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("ApplicationNumber", PropResult.ApplicationNumber);
                dic.Add("ProposerName", PropResult.ProposerName);
                dic.Add("EmailID", PropResult.EmailID);
                dic.Add("Mobileno", PropResult.Mobileno);
                dic.Add("CommuAddr", PropResult.CommuAddr);
                dic.Add("PlanName", PropResult.PlanName);
                dic.Add("PlanType", PropResult.PlanType);
                dic.Add("PremiumAmt", PropResult.PremiumAmt);
                dic.Add("Frequency", PropResult.Frequency);
                dic.Add("PolicyTerm", PropResult.PolicyTerm);
                dic.Add("PremiumPayTerm", PropResult.PremiumPayTerm);
                dic.Add("SumAssured", PropResult.SumAssured);
                dic.Add("Maturity4", PropResult.Maturity4);
                dic.Add("Maturity8", PropResult.Maturity8);
                dic.Add("MaturityULIP", PropResult.MaturityULIP);
                dic.Add("DeathBenifit", PropResult.DeathBenifit);
                dic.Add("DOB", PropResult.DOB);
                dic.Add("AnnuityOpt", PropResult.AnnuityOpt);
                dic.Add("AnnuityAmt", PropResult.AnnuityAmt);
                dic.Add("AnnuityFreq", PropResult.AnnuityFreq);
                dic.Add("BrokerName", PropResult.BrokerName);
                dic.Add("BankName", PropResult.BankName);
                dic.Add("ProductID", Convert.ToString(PropResult.ProductID));
                dic.Add("IsCompl", Convert.ToString(PropResult.IsCompl));
                // CreaOn and EndOn are both set to the save time. EndOn is changed later by
                // UpdatePropDataMasterResult.
                DateTime now = System.DateTime.Now;
                dic.Add("CreaOn", now.ToString("dd/MMM/yyyy HH:mm:ss"));
                dic.Add("EndOn", now.ToString("dd/MMM/yyyy HH:mm:ss"));
                dic.Add("FrequencyMode", PropResult.FrequencyMode);
                dic.Add("SingleFrequency", PropResult.SingleFrequency);
                dic.Add("ChanID", Convert.ToString(PropResult.ChanID));
                dic.Add("AllowUsageLogs", PropResult.AllowUsageLogs);
                dic.Add("AgentCode", PropResult.AgentCode);
                dic.Add("AgentName", PropResult.AgentName);
                dic.Add("RiderName", PropResult.RiderName);
                dic.Add("PayMethod", PropResult.PayMethod);
                dic.Add("ModalFrequency", PropResult.ModalFrequency);
                dic.Add("insureddob", PropResult.insureddob);
                dic.Add("nomineename", PropResult.nomineename);
                dic.Add("purpsofinsure", PropResult.purpsofinsure);
                dic.Add("PurposeOfInsurance", PropResult.PurposeOfInsurance);
                dic.Add("mode", PropResult.mode);
                dic.Add("pincode", PropResult.pincode);
                dic.Add("alternatenumber", PropResult.alternatenumber);
                dic.Add("State", PropResult.State);
                dic.Add("city", PropResult.city);
                dic.Add("ownerdob", PropResult.ownerdob);
                dic.Add("address", PropResult.address);
                dic.Add("OwnerName", PropResult.OwnerName);
                dic.Add("InsuredName", PropResult.InsuredName);
                dic.Add("AgentDetail", PropResult.AgentDetail);
                dic.Add("PolicyHolder", PropResult.PolicyHolder);
                dic.Add("refno", PropResult.refno);
                dic.Add("isjointli", PropResult.isjointli);
                // If the count query failed, strQuery stays empty and nothing is written. The
                // method then returns false.
                if (strQuery == "Insert")
                {
                    Issaved = dbcmd.Insert("PropData", dic);
                }
                else if (strQuery == "Update")
                {
                    Issaved = dbcmd.Update("PropData", dic, "ApplicationNumber", Convert.ToString(PropResult.ApplicationNumber));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown from the count query, ends with false.
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion

        #region Save Combo Product data

        public bool SaveComboPropData(PraposalDetailResultInfoComboPlan PropResult, string appldetails)
        {
            bool Issaved = false;
            try
            {
                // appldetails is passed separately from the combo object and stored as it is. The
                // combo readers later match member application numbers against this text with
                // LIKE.
                Issaved = SaveComboPropDataMasterResult(PropResult, appldetails);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }

        /// <summary>
        /// Same two steps as the proposal save: a count by comboid on a connection from CommonDAL,
        /// then an insert or update through SQLiteDatabase.
        /// </summary>
        private bool SaveComboPropDataMasterResult(PraposalDetailResultInfoComboPlan PropResult, string appldetails)
        {
            bool Issaved = false;
            try
            {
                string strQuery = "";
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        // Combo rows are keyed by comboid. The appldetails text is stored so that
                        // member application numbers can be matched with LIKE later.
                        int recCount = conn1.ExecuteScalar<int>("Select count(*) from ComboPropData WHERE comboid = ? ", PropResult.comboid);
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                        if (recCount > 0)
                        {
                            strQuery = "Update";
                        }
                        else
                        {
                            strQuery = "Insert";
                        }
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
                SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("comboid", PropResult.comboid);
                dic.Add("comboname", PropResult.comboname);
                dic.Add("combotype", PropResult.combotype);
                // comboprodid is turned into text by calling ToString on the value itself.
                dic.Add("comboprodid", PropResult.comboprodid.ToString());
                dic.Add("proposername", PropResult.proposername);
                dic.Add("emailid", PropResult.emailid);
                dic.Add("mobileno", PropResult.mobileno);
                dic.Add("commuaddr", PropResult.commuaddr);
                dic.Add("brokername", PropResult.brokername);
                dic.Add("bankname", PropResult.bankname);
                dic.Add("chanelid", PropResult.chanelid);
                dic.Add("agentcode", PropResult.agentcode);
                dic.Add("agentname", PropResult.agentname);
                dic.Add("allowusagelogs", PropResult.allowusagelogs);
                dic.Add("ridername", PropResult.ridername);
                dic.Add("mode", PropResult.mode);
                dic.Add("pincode", PropResult.pincode);
                dic.Add("alternatenumber", PropResult.alternatenumber);
                dic.Add("state", PropResult.state);
                dic.Add("refno", PropResult.refno);
                dic.Add("isjointli", PropResult.isjointli);
                // city and address also call ToString directly, so a null city or address throws,
                // and the catch returns false with nothing written.
                dic.Add("isCompl", PropResult.isCompl.ToString());
                dic.Add("city", PropResult.city.ToString());
                dic.Add("address", PropResult.address.ToString());
                dic.Add("appldetails", appldetails);                
              
                // The count above made the choice, and combos are matched on comboid alone.
                if (strQuery == "Insert")
                {
                    Issaved = dbcmd.Insert("ComboPropData", dic);
                }
                else if (strQuery == "Update")
                {
                    Issaved = dbcmd.Update("ComboPropData", dic, "comboid", Convert.ToString(PropResult.comboid));
                }
            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        
        /// <summary>
        /// UpdatePropDataMaster
        /// </summary>
        /// <param name="PropResult"></param>
        /// <returns></returns>
        #region Update Property Data Master

        public bool UpdatePropDataMaster(PraposalDetailResultInfo PropResult)
        {
            bool Issaved = false;
            try
            {
                // Records the completion state and end time of a stored proposal. No existence
                // check runs first, and errors come back as false.
                Issaved = UpdatePropDataMasterResult(PropResult);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }

        public bool UpdateComboPropDataMaster(PraposalDetailResultInfoComboPlan PropResult)
        {
            bool Issaved = false;
            try
            {
                // Only the completion flag of the combo row is written. Combos have no end time
                // here.
                Issaved = UpdateComboPropDataMasterResult(PropResult);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        /// <summary>
        /// Sends only IsCompl and EndOn for one proposal, keyed by ApplicationNumber, the same key
        /// SavePropDataMasterResult uses.
        /// </summary>
        private bool UpdatePropDataMasterResult(PraposalDetailResultInfo PropResult)
        {
            bool Issaved = false;
            try
            {
                SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // IsCompl is written as 0 or 1 through Convert.ToByte. Only the completion flag
                // and EndOn change on an update.
                dic.Add("IsCompl", Convert.ToString(Convert.ToByte(PropResult.IsCompl)));
                DateTime now = System.DateTime.Now;
                dic.Add("EndOn", now.ToString("dd/MMM/yyyy HH:mm:ss"));
                Issaved = dbcmd.Update("PropData", dic, "ApplicationNumber", PropResult.ApplicationNumber);
            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }

        private bool UpdateComboPropDataMasterResult(PraposalDetailResultInfoComboPlan PropResult)
        {
            bool Issaved = false;
            try
            {
                SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Convert.ToByte turns a bool into 1 or 0. A numeric value outside 0 to 255 would
                // throw OverflowException, which the catch turns into false.
                dic.Add("isCompl", Convert.ToString(Convert.ToByte(PropResult.isCompl)));
                
                Issaved = dbcmd.Update("ComboPropData", dic, "comboid", PropResult.comboid);
            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        #region Update PCVC Log

        public bool UpdatePCVCLog(UploadResultInfo UplodResult)
        {
            bool Issaved = false;
            try
            {
                Issaved = UpdatePCVCLogResult(UplodResult);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }

        private bool UpdatePCVCLogResult(UploadResultInfo UplodResult)
        {

            return false;
        }
        #endregion
        /// <summary>
        /// SaveUserMaster
        /// </summary>
        /// <param name="userinfo"></param>
        /// <returns></returns>
        #region Save User Master

        public bool SaveUserMaster(UserManagementResultInfo userinfo)
        {
            bool Issave = false;
            try
            {
                // SaveUserMasterResult picks the write mode from userinfo.SaveFlag. Failures come
                // back as false.
                Issave = SaveUserMasterResult(userinfo);
            }
            catch
            {
                throw;
            }
            return Issave;

        }

        /// <summary>
        /// As in the proposal saves, the user row is written through SQLiteDatabase only after the
        /// count connection has been closed.
        /// </summary>
        private bool SaveUserMasterResult(UserManagementResultInfo userinfo)
        {
            bool Issaved = true;

            try
            {
                // SaveFlag "Save" writes the full user row, using an insert or an update. SaveFlag
                // "Update" refreshes only the download flag and date. Any other value writes
                // nothing and still returns true.
                if (userinfo.SaveFlag == "Save")
                {
                    using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                    {
                        SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                        {
                            try
                            {
                                // The count decides the path, and the choice is written into
                                // userinfo.Query, so this call changes the caller's object.
                                int recCount = conn1.ExecuteScalar<int>("Select count(*) from UserMast WHERE UserCode = ?", userinfo.UserCode);
                                objCommonDal.Dispose();
                                conn1.Close();
                                conn1.Dispose();
                                if (recCount > 0)
                                {
                                    userinfo.Query = "Update";
                                }
                                else
                                {
                                    userinfo.Query = "Insert";
                                }
                            }
                            catch (Exception ex)
                            {
                                conn1.Close();
                                conn1.Dispose();
                                throw ex;
                            }
                        }
                    }
                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                    Dictionary<string, string> dic = new Dictionary<string, string>();

                    // This parse is not used for storage. It only throws early when
                    // LastDownloadDate cannot be read as a date.
                    DateTime LastDownloadDate = Convert.ToDateTime(userinfo.LastDownloadDate);
                    dic.Add("UserID", Convert.ToString(userinfo.UserID));
                    dic.Add("UserCode", userinfo.UserCode);
                    dic.Add("UserName", userinfo.UserName);
                    dic.Add("Password", userinfo.Password);
                    dic.Add("UserCont", userinfo.UserCont);
                    dic.Add("Email", userinfo.Email);
                    dic.Add("UserDesig", userinfo.UserDesig);
                    dic.Add("UserStat", userinfo.UserStat);
                    dic.Add("ChanID", Convert.ToString(userinfo.ChanID));
                    dic.Add("UserType", userinfo.UserType);
                    // IsDownloaded is stored as 0 or 1 through Convert.ToByte.
                    dic.Add("IsDownloaded", Convert.ToString(Convert.ToByte(userinfo.IsDownloaded)));
                    // In the "Save" branch, the date is stored exactly as the caller passed it. In
                    // the "Update" branch below, it is reformatted to yyyy-MM-dd.
                    dic.Add("LastDownloadDate", userinfo.LastDownloadDate);

                    try
                    {

                        // Query is always set by the count above when this line runs, because a
                        // failed count leaves the method through the outer catch.
                        if (userinfo.Query == "Insert")
                        {
                            Issaved = dbcmd.Insert("UserMast", dic);
                        }
                        else if (userinfo.Query == "Update")
                        {
                            Issaved = dbcmd.Update("UserMast", dic, "UserCode", Convert.ToString(userinfo.UserCode));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed insert or update gives false.
                        Issaved = false;
                        ex.Message.ToString();
                    }
                }
                else if (userinfo.SaveFlag == "Update")
                {

                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                    Dictionary<string, string> dic = new Dictionary<string, string>();

                    DateTime LastDownloadDate = Convert.ToDateTime(userinfo.LastDownloadDate);
                    // Only UserID, UserCode, IsDownloaded and LastDownloadDate are supplied here.
                    // UserID and UserCode are sent with their current values.
                    dic.Add("UserID", Convert.ToString(userinfo.UserID));
                    dic.Add("UserCode", userinfo.UserCode);
                    dic.Add("IsDownloaded", Convert.ToString(Convert.ToByte(userinfo.IsDownloaded)));
                    dic.Add("LastDownloadDate", LastDownloadDate.ToString("yyyy-MM-dd HH:mm:ss"));

                    try
                    {
                        Issaved = dbcmd.Update("UserMast", dic, "UserCode", Convert.ToString(userinfo.UserCode));

                    }
                    catch (Exception ex)
                    {
                        Issaved = false;
                        ex.Message.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Date parse failures in either branch end up here and give false.
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        #region SaveScreenMaster
        public bool SaveScreenMaster(List<ScreenDownload> screenDownload)
        {
            bool Issaved = false;
            try
            {
                // Saves screen rows by ScreID. The first failure stops the list, and errors come
                // back as false.
                Issaved = SaveScreenMasterResult(screenDownload);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool SaveScreenMasterResult(List<ScreenDownload> screenDownload)
        {
            bool Issaved = true;
            try
            {
                foreach (ScreenDownload scrdata in screenDownload)
                {
                    // The date is parsed before the existence check, so a Modion that will not
                    // parse ends the whole loop before any query runs for that row.
                    DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(scrdata.Modion));
                    param = new chkparam();
                    // qr 1 also returns the stored Modion, which is kept in ReDate.
                    param = GetParams(scrdata.ScreID, "ScreMast", "ScreID", 1);
                    this.Recount = param.list[0].Parmcount;
                    this.ReDate = param.list[0].Modion;
                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("ScreID", Convert.ToString(scrdata.ScreID));
                    dic.Add("ScreName", scrdata.ScreName);
                    dic.Add("ScreDesc", scrdata.ScreDesc);
                    dic.Add("ScreImagFileName", scrdata.ScreImagFileName);
                    dic.Add("TabMob", scrdata.TabMob);
                    dic.Add("Modion", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                    if (this.Recount == 0)
                    {
                        Issaved = dbcmd.Insert("ScreMast", dic);
                    }
                    else
                    {
                        Issaved = dbcmd.Update("ScreMast", dic, "ScreID", Convert.ToString(scrdata.ScreID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }

            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        #region SaveProductMAster
        public bool SaveProdMaster(List<product> prod)
        {
            bool Issaved = false;
            try
            {
                // Saves product rows by ProdID. The first failure stops the list, and errors come
                // back as false.
                Issaved = SaveProdMasterResult(prod);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool SaveProdMasterResult(List<product> prod)
        {
            bool Issaved = true;
            try
            {
                foreach (product pritem in prod)
                {
                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    param = new chkparam();
                    param = GetParams(pritem.ProdID, "ProdMast", "ProdID", 1);
                    this.Recount = param.list[0].Parmcount;
                    this.ReDate = param.list[0].Modion;
                    DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(pritem.Modion));
                    dic.Add("ProdID", Convert.ToString(pritem.ProdID));
                    dic.Add("ProdName", pritem.ProdName);
                    // ProdGroupID links the product to its group. GetScreenSequencevalue and
                    // GetScriptSequencelist use that link to find the screens and scripts for a
                    // ProdID.
                    dic.Add("ProdGroupID", Convert.ToString(pritem.ProdGroupID));
                    dic.Add("Modion", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                    if (this.Recount == 0)
                    {
                        Issaved = dbcmd.Insert("ProdMast", dic);
                    }
                    else
                    {
                        Issaved = dbcmd.Update("ProdMast", dic, "ProdID", Convert.ToString(pritem.ProdID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }

            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        #region SaveProductMAsterGrop
        public bool SaveProdGroupMaster(List<productGroup> productgr)
        {
            bool Issaved = false;
            try
            {
                // Saves product group rows by ProdGrouID. The first failure stops the list, and
                // errors come back as false.
                Issaved = SaveProdGroupMasterResult(productgr);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool SaveProdGroupMasterResult(List<productGroup> productgr)
        {
            bool Issaved = true;
            try
            {
                foreach (productGroup prodgr in productgr)
                {
                    param = new chkparam();
                    param = GetParams(prodgr.ProdGrouID, "ProdGrouMast", "ProdGrouID", 2);
                    // The insert path writes the id. The update path changes only the name.
                    this.Recount = param.list[0].Parmcount;
                    if (this.Recount == 0)
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ProdGrouID", Convert.ToString(prodgr.ProdGrouID));
                        dic.Add("ProdGrouName", prodgr.ProdGrouName);
                        Issaved = dbcmd.Insert("ProdGrouMast", dic);
                    }
                    else
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ProdGrouName", prodgr.ProdGrouName);
                        Issaved = dbcmd.Update("ProdGrouMast", dic, "ProdGrouID", Convert.ToString(prodgr.ProdGrouID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }

            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        #region SaveAudioMaster
        public Tuple<bool, List<AudioDownloadResumeInfo>> SaveAudioMaster(List<AudioDownloadInfo> audio)
        {
            Tuple<bool, List<AudioDownloadResumeInfo>> Issaved = null;
            try
            {
                // Returns the save flag together with the download state of every stored audio
                // piece. The list is null when the read-back did not finish.
                Issaved = SaveAudioMasterResult(audio);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }

        private Tuple<bool, List<AudioDownloadResumeInfo>> SaveAudioMasterResult(List<AudioDownloadInfo> audio)
        {
            // Stays null unless the final read-back succeeds, and the tuple then carries null.
            List<AudioDownloadResumeInfo> audioResumeInfo=null;
            bool Issaved = true;
            try
            {
                foreach (AudioDownloadInfo Aurtemp in audio)
                {
                    param = new chkparam();
                    // qr 1 also returns the stored Modion, which is kept in ReDate for the
                    // newer-date test below.
                    param = GetParams(Aurtemp.AudioPiecID, "AudioPiceMast", "AudioPiecID", 1);
                    this.Recount = param.list[0].Parmcount;
                    this.ReDate = param.list[0].Modion;
                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    DateTime dt2 = Convert.ToDateTime(GetDate1(Aurtemp.ModiOn));
                    // The text is trimmed, which keeps it comparable with the
                    // upper(TRIM(WritScript)) lookup in GetAudioMasters.
                    dic.Add("AudioPiecID", Convert.ToString(Aurtemp.AudioPiecID));
                    dic.Add("LangID", Convert.ToString(Aurtemp.LangID));
                    dic.Add("AudioType", Aurtemp.AudioType);
                    // A null WritScript or AudioFile throws on Trim or Replace. That ends the
                    // whole loop and returns false with a null list.
                    dic.Add("WritScript", Aurtemp.WritScript.Trim());
                    // The "audiofile\" folder prefix is removed, so only the file name is stored.
                    // For example, "audiofile\intro.mp3" becomes "intro.mp3".
                    dic.Add("AudioFile", Aurtemp.AudioFile.Replace("audiofile\\", ""));
                    dic.Add("ModiBy", Convert.ToString(Aurtemp.ModiBy));

                    // Existing audio rows are updated only when the downloaded ModiOn is newer
                    // than the stored Modion. Rows with equal or older dates are left alone, so
                    // their IsDownloaded flag is kept. A failed insert or update does not stop the
                    // loop here, unlike in the other save methods.
                    if (this.Recount == 0)
                    {
                        Issaved = dbcmd.Insert("AudioPiceMast", dic);
                    }
                    else if (Convert.ToDateTime(GetDate1(Aurtemp.ModiOn)) > Convert.ToDateTime(ReDate))
                    {
                        // Example: an incoming ModiOn one day later than the stored Modion updates
                        // the row, while the same timestamp leaves the row and its IsDownloaded
                        // flag as they are. Issaved reflects only the last insert or update that
                        // ran.
                        Issaved = dbcmd.Update("AudioPiceMast", dic, "AudioPiecID", Convert.ToString(Aurtemp.AudioPiecID));
                    }

                }

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        StringBuilder sql = new StringBuilder();
                        // After saving, the full download state of every audio piece is read back.
                        // The caller uses it to decide which files still need fetching.
                        sql.Append("select AudioPiecID,  IsDownloaded ,ModiOn from AudioPiceMast ");
                        audioResumeInfo = conn1.Query<AudioDownloadResumeInfo>(sql.ToString() + " ", "");

                        
                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
                // Normal exit, returning the flag of the last write together with the full
                // read-back list.
                return new Tuple<bool, List<AudioDownloadResumeInfo>>(Issaved, audioResumeInfo);
            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();

            }
            return new Tuple<bool, List<AudioDownloadResumeInfo>>(Issaved, audioResumeInfo);
        }


        /// <summary>
        /// Turns a month-first server date into the dd/MMM/yyyy HH:mm:ss text used for the audio
        /// Modion values. It never throws.
        /// </summary>
        internal static string GetDate1(string dateToConvert)
        {
            string dateString = String.Empty;

            // The formats are tried with the invariant culture. H:m:s accepts a single-digit hour,
            // minute and second, and the date-only formats give a time of 00:00:00. The output,
            // however, uses the current culture for the month abbreviation and the / separator.
            DateTime datetimeValue = DateTime.MinValue;
            // The server dates come in month-first form, with or without a time part. For example,
            // "03/07/2024 14:05:09" parses as 3 July and is written as "07/Jul/2024 14:05:09".
            // Input that does not parse becomes DateTime.MinValue in the same format, not an
            // exception.
            string[] ampm_formats = { "MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy H:m:s", "MM/dd/yyyy", "M/d/yyyy", "MM/d/yyyy", "M/dd/yyyy" };

            if (DateTime.TryParseExact(dateToConvert, ampm_formats,
                           CultureInfo.InvariantCulture, DateTimeStyles.None, out datetimeValue))

                dateString = datetimeValue.ToString("dd/MMM/yyyy HH:mm:ss");
            else
                dateString = datetimeValue.ToString("dd/MMM/yyyy HH:mm:ss");

            // An empty or null input does not parse and gives the MinValue text.
            return dateString;
        }


        #endregion

        #region Script Master

        public bool SaveScriptMast(List<ScriptMastDowload> ScriptMast)
        {
            bool Issaved = false;
            try
            {
                // Saves script headers by ScriptID. The first failure stops the list, and errors
                // come back as false.
                Issaved = SaveScriptMastResult(ScriptMast);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool SaveScriptMastResult(List<ScriptMastDowload> ScriptMast)
        {
            bool Issaved = true;
            try
            {
                foreach (ScriptMastDowload SCtemp in ScriptMast)
                {
                    param = new chkparam();
                    param = GetParams(SCtemp.ScriptID, "ScriptMast", "ScriptID", 2);
                    this.Recount = param.list[0].Parmcount;
                    if (this.Recount == 0)
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ScriptID", Convert.ToString(SCtemp.ScriptID));
                        dic.Add("LangID", Convert.ToString(SCtemp.LangID));
                        dic.Add("Title", SCtemp.Title);
                        dic.Add("DeviType", SCtemp.DeviType);
                        Issaved = dbcmd.Insert("ScriptMast", dic);
                    }
                    else
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ScriptID", Convert.ToString(SCtemp.ScriptID));
                        dic.Add("LangID", Convert.ToString(SCtemp.LangID));
                        dic.Add("Title", SCtemp.Title);
                        dic.Add("DeviType", SCtemp.DeviType);
                        // Insert and update send the same four columns. Scripts carry no Modion,
                        // so no date comparison is made.
                        Issaved = dbcmd.Update("ScriptMast", dic, "ScriptID", Convert.ToString(SCtemp.ScriptID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }


            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }

        #endregion

        #region Script Deata

        public bool SavescriptDeata(List<ScriptDetaDownload> scriptDeata)
        {
            bool Issaved = false;
            try
            {
                // Replaces the detail rows of each script in the list. The first failed insert or
                // update stops the rest, and errors come back as false.
                Issaved = SavescriptDeataResult(scriptDeata);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool SavescriptDeataResult(List<ScriptDetaDownload> scriptDeata)
        {
            bool Issaved = true;

            try
            {
                // All detail rows of each incoming ScriptID are deleted before the new rows are
                // inserted. This way, rows that the server removed from a script do not stay in
                // the local copy. Because of this, the count check below normally finds 0 and
                // takes the insert path.
                foreach (int cur in scriptDeata.Select(x => x.ScriptID).Distinct().ToList())
                {
                    SQLiteDatabase dbcmd1 = new SQLiteDatabase(dbPlatform);
                    // cur is an int taken from the incoming rows, so it goes into the SQL as
                    // digits.
                    string deleteQry = " delete from ScriptDeta where ScriptID = " + cur + " ";
                    // Each delete result is overwritten by the first insert, so only insert and
                    // update results decide the return value. An empty list deletes nothing and
                    // returns true.
                    Issaved = dbcmd1.Deletescript(deleteQry);
                }
                foreach (ScriptDetaDownload Scritemp in scriptDeata)
                {
                    param = new chkparam();
                    // qr 2 counts by ScreenScriptDetailID. The update path is still reached when
                    // that detail id is stored under a ScriptID that was not in this list, because
                    // only listed scripts were cleared.
                    param = GetParams(Scritemp.ScreenScriptDetailID, "ScriptDeta", "ScreenScriptDetailID", 2);
                    this.Recount = param.list[0].Parmcount;
                    if (this.Recount == 0)
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ScreenScriptDetailID", Convert.ToString(Scritemp.ScreenScriptDetailID));
                        dic.Add("ScriptID", Convert.ToString(Scritemp.ScriptID));
                        dic.Add("Type", Scritemp.Type);
                        dic.Add("AudioPieceID", Convert.ToString(Scritemp.AudioPieceID));
                        dic.Add("FieldID", Convert.ToString(Scritemp.FieldID));
                        dic.Add("SequenceNo", Convert.ToString(Scritemp.SequenceNo));
                        Issaved = dbcmd.Insert("ScriptDeta", dic);
                    }
                    else
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ScreenScriptDetailID", Convert.ToString(Scritemp.ScreenScriptDetailID));
                        dic.Add("ScriptID", Convert.ToString(Scritemp.ScriptID));
                        dic.Add("Type", Scritemp.Type);
                        dic.Add("AudioPieceID", Convert.ToString(Scritemp.AudioPieceID));
                        dic.Add("FieldID", Convert.ToString(Scritemp.FieldID));
                        dic.Add("SequenceNo", Convert.ToString(Scritemp.SequenceNo));
                        Issaved = dbcmd.Update("ScriptDeta", dic, "ScreenScriptDetailID", Convert.ToString(Scritemp.ScreenScriptDetailID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }
            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }

        #endregion

        #region scriptMapDownload

        public bool SavescriptMapping(List<scriptMapDownload> scriptMap)
        {
            bool Issaved = false;
            try
            {
                // Saves script mapping rows by ScriptMapID. The first failure stops the list, and
                // errors come back as false.
                Issaved = SavescriptMappingResult(scriptMap);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool SavescriptMappingResult(List<scriptMapDownload> scriptMap)
        {
            bool Issaved = true;
            try
            {
                foreach (scriptMapDownload Scritemp in scriptMap)
                {
                    param = new chkparam();
                    param = GetParams(Scritemp.ScriptMapID, "ScriptMapping", "ScriptMapID", 2);
                    this.Recount = param.list[0].Parmcount;
                    if (this.Recount == 0)
                    {
                        // ModiOn goes through CommonDAL.GetDate like the other master tables.
                        // GetDate1 is used only for audio rows.
                        DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(Scritemp.ModiOn));
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ScriptMapID", Convert.ToString(Scritemp.ScriptMapID));
                        dic.Add("ScriID", Convert.ToString(Scritemp.ScriID));
                        dic.Add("ProductGroupID", Convert.ToString(Scritemp.ProductGroupID));
                        dic.Add("ScreenID", Convert.ToString(Scritemp.ScreenID));
                        // ChannelID, ScreenID, ProductGroupID and ScriID are the columns that
                        // GetScriptSequencelist filters and joins on.
                        dic.Add("ChannelID", Convert.ToString(Scritemp.ChannelID));
                        dic.Add("ModiOn", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                        dic.Add("Modiby", Convert.ToString(Scritemp.Modiby));
                        Issaved = dbcmd.Insert("ScriptMapping", dic);
                    }
                    else
                    {
                        DateTime dt = Convert.ToDateTime(CommonDAL.GetDate(Scritemp.ModiOn));
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ScriptMapID", Convert.ToString(Scritemp.ScriptMapID));
                        dic.Add("ScriID", Convert.ToString(Scritemp.ScriID));
                        dic.Add("ProductGroupID", Convert.ToString(Scritemp.ProductGroupID));
                        dic.Add("ScreenID", Convert.ToString(Scritemp.ScreenID));
                        dic.Add("ChannelID", Convert.ToString(Scritemp.ChannelID));
                        dic.Add("ModiOn", dt.ToString("dd/MMM/yyyy HH:mm:ss"));
                        dic.Add("Modiby", Convert.ToString(Scritemp.Modiby));
                        Issaved = dbcmd.Update("ScriptMapping", dic, "ScriptMapID", Convert.ToString(Scritemp.ScriptMapID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }

            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }


        public bool SaveprodGrpScrnMap(List<prodGrpScrnMapMast> scriptMap)
        {
            bool Issaved = false;
            try
            {
                // Saves product group screen mappings by ProdGrpScrnMapID. The first failure stops
                // the list, and errors come back as false.
                Issaved = SaveprodGrpScrnMapresult(scriptMap);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool SaveprodGrpScrnMapresult(List<prodGrpScrnMapMast> scriptMap)
        {
            bool Issaved = true;
            try
            {
                foreach (prodGrpScrnMapMast Scritemp in scriptMap)
                {
                    param = new chkparam();
                    param = GetParams(Scritemp.ProdGrpScrnMapID, "ProdGrouScreMappMast", "ProdGrpScrnMapID", 2);
                    this.Recount = param.list[0].Parmcount;
                    if (this.Recount == 0)
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ProdGrpScrnMapID", Convert.ToString(Scritemp.ProdGrpScrnMapID));
                        dic.Add("ProdGrouID", Convert.ToString(Scritemp.ProdGrouID));
                        dic.Add("ScreID", Convert.ToString(Scritemp.ScreID));
                        // SequNo and TabMob are the values that GetScreenSequencevalue returns and
                        // filters on.
                        dic.Add("SequNo", Convert.ToString(Scritemp.SequNo));
                        dic.Add("TabMob", Convert.ToString(Scritemp.TabMob));
                        Issaved = dbcmd.Insert("ProdGrouScreMappMast", dic);
                    }
                    else
                    {
                        SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ProdGrpScrnMapID", Convert.ToString(Scritemp.ProdGrpScrnMapID));
                        dic.Add("ProdGrouID", Convert.ToString(Scritemp.ProdGrouID));
                        dic.Add("ScreID", Convert.ToString(Scritemp.ScreID));
                        dic.Add("SequNo", Convert.ToString(Scritemp.SequNo));
                        dic.Add("TabMob", Convert.ToString(Scritemp.TabMob));
                        Issaved = dbcmd.Update("ProdGrouScreMappMast", dic, "ProdGrpScrnMapID", Convert.ToString(Scritemp.ProdGrpScrnMapID));
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }

            }
            catch (Exception ex)
            {
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
        
        /// <summary>
        /// Counts the rows of tablenm whose colnm equals the int val. Each master save loop calls
        /// it once per item, through its own CommonDAL, to choose between insert and update.
        /// </summary>
        public chkparam GetParams(int val, string tablenm, string colnm, int qr)
        {
            StringBuilder sql = null;
            List<CheckParams> list = new List<CheckParams>();
            chkparam param;
            try
            {
                param = new chkparam();
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        sql = new StringBuilder();
                        // With qr 1 the count row also carries Modion. qr 2 returns the count
                        // only, so it also works on tables without that column.
                        if (qr == 1)
                        {
                            // qr 1 also returns Modion, which the audio save step compares
                            // against. val is an int, but tablenm and colnm go into the SQL text
                            // as they are, so they must be fixed names chosen by the caller.
                            sql.Append(string.Concat(new object[] { "select count(*) as [Parmcount] , Modion as [Modion] from ", tablenm, " where ", colnm, " = ", val + "" }));
                        }
                        else if (qr == 2)
                        {
                            // With any qr other than 1 or 2, no SELECT is built.
                            sql.Append(string.Concat(new object[] { "select count(*) as [Parmcount]  from ", tablenm, " where ", colnm, " = ",   val}));
                        }
                        
                        // An aggregate count(*) always yields exactly one row, even when nothing
                        // matches. That makes list[0] safe for the callers.
                        list = conn1.Query<CheckParams>(sql.ToString() + " ", "");
                        param.list = list;

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }


            }
            catch
            {
                throw;
            }

            return param;

        }

        /// <summary>
        /// Doubling each single quote keeps the value inside its quoted SQL literal: it's becomes
        /// it''s. Convert.ToString turns null into an empty string.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        #region UpdateDownload Audio

        public int UpdateDownloadAudio(AudioDownloadInfo audioResumeInfo)
        {
            int rowsAffected = 0;
            try
            {
                // Returns the number of rows changed: 1 when AudioPiecID exists, 0 when it matches
                // nothing.
                rowsAffected = UpdateDownloadAudioStatus(audioResumeInfo);
            }
            catch
            {
                throw;
            }
            return rowsAffected;
        }


        /// <summary>
        /// Marks one audio piece as downloaded or not and stores its refreshed date, keyed by
        /// AudioPiecID.
        /// </summary>
        private int UpdateDownloadAudioStatus(AudioDownloadInfo audioResumeInfo)
        {
            CommonDAL objCommonDal = null;
            StringBuilder sql = null;
            SQLiteConnection conn1 = null;
            int rowsAffected = 0;
            try
            {
                sql = new StringBuilder();
                objCommonDal = new CommonDAL(dbPlatform);
                conn1 = objCommonDal.GetSQLiteConnection();
                using (SQLiteConnection model = conn1)
                {
                    // GetDate1 never throws. An unparseable ModiOn becomes the DateTime.MinValue
                    // text, which Convert.ToDateTime reads back with the current culture.
                    DateTime dt2 = Convert.ToDateTime(GetDate1(audioResumeInfo.ModiOn));

                    // IsDownloaded is written as 0 or 1. The date is reformatted from the server's
                    // month-first form first. All parts are numbers or formatted dates, so no
                    // quoting is needed.
                    sql.Append("UPDATE AudioPiceMast SET IsDownloaded=" + (Convert.ToByte(audioResumeInfo.IsDownloaded)) + " , Modion ='" + dt2.ToString("dd/MMM/yyyy HH:mm:ss") + "'  WHERE  AudioPiecID=" + audioResumeInfo.AudioPiecID + "");
                    // No parameters are bound, because every value is already in the SQL text.
                    rowsAffected = model.Execute(sql.ToString(), new object[0]);
                    // This connection is disposed inside the using block and then closed and
                    // disposed again below. Both belong to the same object.
                    model.Commit();
                    model.Close();
                    model.Dispose();
                }
                objCommonDal.Dispose();
                conn1.Close();
                conn1.Dispose();
            }

            catch
            {
                throw;
            }
            return rowsAffected;
        }
        #endregion

        #region Get Language download Status

        public DownloadLangDate GetLangDownloadStatus(int langid)
        {
            DownloadLangDate downloadLangDate = null;
            try
            {
                // Errors here propagate to the caller.
                downloadLangDate = GetLangDownloadStatusresult(langid);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return downloadLangDate;

        }

        /// <summary>
        /// Reads the download flag and date of one language from LangMast.
        /// </summary>
        private DownloadLangDate GetLangDownloadStatusresult(int langid)
        {
            StringBuilder sql = null;
            List<DownloadLangDateDub> downloadLangDateDub = null;
            DownloadLangDate downloadLangDate;
            try
            {
                downloadLangDate = new DownloadLangDate();
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {
                        sql = new StringBuilder();
                        // langid is an int, so it goes into the SQL as digits.
                        sql.Append("select  LastDownloadDate,IsDownloaded from LangMast where LangID = " + langid + "");
                        downloadLangDateDub = conn1.Query<DownloadLangDateDub>(sql.ToString() + " ", "");

                        // Only the first row is used, because LangID identifies one language. With
                        // no row, the defaults of DownloadLangDate are returned.
                        for (int i = 0; i < downloadLangDateDub.Count; i++)
                        {
                            downloadLangDate.IsDownloaded = downloadLangDateDub[0].IsDownloaded;
                            // A NULL LastDownloadDate, as CleanTableData leaves it, converts to
                            // DateTime.MinValue instead of throwing. Text that does not parse
                            // throws and reaches the caller.
                            downloadLangDate.LastDownloadDate = Convert.ToDateTime(downloadLangDateDub[0].LastDownloadDate);
                        }




                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();

                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }


                }
            }
            catch
            {
                throw;
            }
            return downloadLangDate;
        }
        #endregion

        #region UpdateDownloadLanguageMaster

        public bool UpdateLanguageMaster(DownloadLangDate langResult)
        {
            bool Issaved = false;
            try
            {
                // Writes one language's download flag and date. Exceptions are rethrown.
                Issaved = UpdateLanguageMasterResult(langResult);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        private bool UpdateLanguageMasterResult(DownloadLangDate langResult)
        {
            bool Issaved = true;
            try
            {

                SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Written in the same dd/MMM/yyyy pattern as Modion, which Convert.ToDateTime
                // reads back in GetLangDownloadStatusresult under the same culture.
                dic.Add("LastDownloadDate", langResult.LastDownloadDate.ToString("dd/MMM/yyyy HH:mm:ss"));

                
                dic.Add("IsDownloaded", Convert.ToString(Convert.ToByte(langResult.IsDownloaded)));
                // Keyed by LangID, and only these two columns are supplied.
                Issaved = dbcmd.Update("LangMast", dic, "LangID", Convert.ToString(langResult.LangID));


                if (Issaved == false)
                {
                    return Issaved;
                }


            }
            catch
            {
                // The flag is reset, but the exception still reaches the caller.
                Issaved = false;
                throw;
            }
            return Issaved;


        }
        #endregion

        #region UpdateScript to DB
       
        /// <summary>
        /// Runs a statement supplied by the caller as it is, with no parameters. The caller is
        /// responsible for its text and for any quoting inside it.
        /// </summary>
        public bool UpdateScriptToDB(string qr)
        {



            return UpdateScriptToDBResult(qr);

        }

        /// <summary>
        /// Runs qr on a connection from CommonDAL and commits it.
        /// </summary>
        private bool UpdateScriptToDBResult(string qr)
        {
            CommonDAL objCommonDal = null;
            StringBuilder sql = null;
            bool isUpdated = false;
            try
            {

                objCommonDal = new CommonDAL(dbPlatform);
                SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                using (SQLiteConnection model = conn1)
                {
                    sql = new StringBuilder();

                    // qr is copied into the builder unchanged.
                    sql.Append(qr);


                    // The result is true only when exactly one row changed. A statement that
                    // changes zero rows, or more than one, reports false.
                    isUpdated = model.Execute(sql.ToString(), new object[0]) == 1 ? true : false;
                    model.Commit();
                    model.Dispose();
                    model.Close();
                }
                objCommonDal.Dispose();
                conn1.Close();
                conn1.Dispose();
            }

            catch
            {
                throw;
            }
            return isUpdated;
        }
        #endregion

        #region Select Script DB
        public int SelectScriptToDB(string qr)
        {

            try
            {
                // Returns the Parmcount of the first row of a query supplied by the caller, or 0
                // on any failure. A 0 on its own cannot tell an empty count from an error.
                return SelectScriptToDBResult(qr);

            }
            catch
            {
                throw;
            }
            finally
            {

            }


        }
        /// <summary>
        /// Opens a connection from CommonDAL, runs qr and reads the Parmcount of the first row.
        /// </summary>
        private int SelectScriptToDBResult(string qr)
        {
            StringBuilder sql;
            int result = 0;
            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                    try
                    {
                        param = new chkparam();
                        sql = new StringBuilder();
                        sql.Append(qr);

                        // The query passed in must return a column named Parmcount. Only the first
                        // row is read. Errors are swallowed and give 0.
                        result = conn1.Query<CheckParams>(sql.ToString() + " ", "")[0].Parmcount;

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return result;

        }

        #endregion

        #region GetDBVersion
        public string GetDBVersion()
        {


            string DBVersonInfo = null;
            try
            {
                // A missing table or row gives an empty string, because GetDBVersionResult
                // swallows the error.
                DBVersonInfo = GetDBVersionResult();

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return DBVersonInfo;

        }
        /// <summary>
        /// Reads the version text from DBManagement.
        /// </summary>
        private string GetDBVersionResult()
        {
            string result = "";
            StringBuilder sql = null;
            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        sql = new StringBuilder();
                        // When DBManagement has several rows, there is no ORDER BY, so SQLite
                        // decides which row counts as the first.
                        sql.Append("select ID, Version from DBManagement");

                        // With no DBManagement row, FirstOrDefault gives null and the access
                        // throws. That error is swallowed, so the result is an empty string.
                        result = conn1.Query<DBVersionManagement>(sql.ToString(), "").FirstOrDefault().Version;

                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return result;
        }
        #endregion

        #region CleanTableData

public bool CleanTable(string DbVersion)
        {

            bool IsCleaned=false;
            try
            {
                // Clears the downloaded master data so that it is fetched again. The result is
                // that of the last statement in CleanTableData.
                IsCleaned=CleanTableData(DbVersion);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return IsCleaned;
        }
        
        private bool CleanTableData(string DbVersion)
        {

            // This clears the downloaded master tables and resets the download flags, so that
            // everything is fetched again. Only the result of the last statement is returned.
            SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);

            // ScreMast, ProdMast, LangMast, CaptLangMapp and the proposal and OfflineData tables
            // are not deleted. The user and language rows only lose their download state.
            dbcmd.Deletescript("delete from CaptMast");
            dbcmd.Deletescript("delete from FieldMaster");
            dbcmd.Deletescript("delete from ProdGrouMast");
            // Clearing AudioPiceMast also drops every IsDownloaded flag, so the next
            // SaveAudioMaster finds no existing rows and inserts each incoming piece again.
            dbcmd.Deletescript("delete from AudioPiceMast");
            dbcmd.Deletescript("delete from ScriptMast");
            dbcmd.Deletescript("delete from ScriptDeta");
            dbcmd.Deletescript("delete from ScriptMapping");
            dbcmd.Deletescript("delete from ProdGrouScreMappMast");
            // Setting LastDownloadDate to NULL makes DeleteOfflineData read it as
            // DateTime.MinValue, so the user row is removed the next time that cleanup runs.
            dbcmd.Deletescript("update UserMast set IsDownloaded = 0,LastDownloadDate=NULL");
            return dbcmd.Deletescript("update LangMast set IsDownloaded = 0,LastDownloadDate=NULL");

        }
        #endregion
        #region Get Disagreement Master

        public DisagreeMasterResult FillDisposition()
        {
            DisagreeMasterResult DisagreeMasterResult = null;
            try
            {
                // First level of the disagreement choices. FillCategory and FillDescription then
                // narrow it by the values chosen.
                DisagreeMasterResult = GetFillDisposition();
            }
            catch
            {
                throw;
            }
            return DisagreeMasterResult;
        }


        /// <summary>
        /// Reads the distinct dispositions through a connection from CommonDAL and swallows errors.
        /// </summary>
        private DisagreeMasterResult GetFillDisposition()
        {
            StringBuilder sql = null;
            List<DisagreeMasterInfo> DisagreeMasterInfo = new List<DisagreeMasterInfo>();
            DisagreeMasterResult DisagreeMasterResult = new DisagreeMasterResult();

            try
            {
                DisagreeMasterResult = new DisagreeMasterResult();

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        sql = new StringBuilder();
                        sql.Append("select distinct DISPOSITION from DisagreeMaster order by DISPOSITION ");

                        DisagreeMasterInfo = conn1.Query<DisagreeMasterInfo>(sql.ToString() + " ", "");

                        // The disposition list comes back distinct and sorted. A query failure
                        // gives an empty result object, not an error.
                        DisagreeMasterResult.DisagreeMasterResultInfo = DisagreeMasterInfo;


                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return DisagreeMasterResult;
        }

        public DisagreeMasterResult FillCategory(string Disposition)
        {
            DisagreeMasterResult DisagreeMasterResult = null;
            try
            {
                // Second level of the choices: the categories for one disposition, distinct and
                // sorted.
                DisagreeMasterResult = GetFillCategory(Disposition);
            }
            catch
            {
                throw;
            }
            return DisagreeMasterResult;
        }


        private DisagreeMasterResult GetFillCategory(string Disposition)
        {
            StringBuilder sql = null;
            List<DisagreeMasterInfo> DisagreeMasterInfo = new List<DisagreeMasterInfo>();
            DisagreeMasterResult DisagreeMasterResult = new DisagreeMasterResult();

            try
            {
                DisagreeMasterResult = new DisagreeMasterResult();

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        sql = new StringBuilder();
                        // Disposition is compared with =, so its case and spacing must match the
                        // stored value exactly.
                        sql.Append("select distinct CATEGORY from DisagreeMaster where   DISPOSITION=?  order by CATEGORY");

                        // Categories are limited to the chosen disposition and bound as
                        // parameters.
                        DisagreeMasterInfo = conn1.Query<DisagreeMasterInfo>(sql.ToString() + " ", Disposition);

                        DisagreeMasterResult.DisagreeMasterResultInfo = DisagreeMasterInfo;


                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return DisagreeMasterResult;
        }

        public DisagreeMasterResult FillDescription(string Category, string Disposition)
        {
            DisagreeMasterResult DisagreeMasterResult = null;
            try
            {
                // Third level of the choices: description and scale rows for a category within a
                // disposition. Errors give an empty result object.
                DisagreeMasterResult = GetFillDescription(Category, Disposition);
            }
            catch
            {
                throw;
            }
            return DisagreeMasterResult;
        }


        private DisagreeMasterResult GetFillDescription(string Category, string Disposition)
        {
            StringBuilder sql = null;
            List<DisagreeMasterInfo> DisagreeMasterInfo = new List<DisagreeMasterInfo>();
            DisagreeMasterResult DisagreeMasterResult = new DisagreeMasterResult();

            try
            {
                DisagreeMasterResult = new DisagreeMasterResult();

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        sql = new StringBuilder();
                        // Disagreement row id 39 is left out here but kept in the TORRELIA variant
                        // below.
                        sql.Append("select DESCRIPTION,SCALE from DisagreeMaster where Category =? and Disposition=? and id <> 39");

                        // Values bind in the order of the placeholders, Category first and then
                        // Disposition. There is no ORDER BY, so SQLite decides the row order.
                        DisagreeMasterInfo = conn1.Query<DisagreeMasterInfo>(sql.ToString() + " ", Category, Disposition);

                        DisagreeMasterResult.DisagreeMasterResultInfo = DisagreeMasterInfo;


                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return DisagreeMasterResult;
        }
        public DisagreeMasterResult FillDescriptionForTORRELIA(string Category, string Disposition)
        {
            DisagreeMasterResult DisagreeMasterResult = null;
            try
            {
                // Same lookup as FillDescription, except that no row id is left out.
                DisagreeMasterResult = GetFillDescriptionForTORRELIA(Category, Disposition);
            }
            catch
            {
                throw;
            }
            return DisagreeMasterResult;
        }


        /// <summary>
        /// Same query as GetFillDescription, without the id filter.
        /// </summary>
        private DisagreeMasterResult GetFillDescriptionForTORRELIA(string Category, string Disposition)
        {
            StringBuilder sql = null;
            List<DisagreeMasterInfo> DisagreeMasterInfo = new List<DisagreeMasterInfo>();
            DisagreeMasterResult DisagreeMasterResult = new DisagreeMasterResult();

            try
            {
                DisagreeMasterResult = new DisagreeMasterResult();

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    try
                    {

                        sql = new StringBuilder();
                        // Parameters bind in placeholder order, Category and then Disposition, as
                        // in GetFillDescription.
                        sql.Append("select DESCRIPTION,SCALE from DisagreeMaster where Category =? and Disposition=?");

                        DisagreeMasterInfo = conn1.Query<DisagreeMasterInfo>(sql.ToString() + " ", Category, Disposition);

                        DisagreeMasterResult.DisagreeMasterResultInfo = DisagreeMasterInfo;


                        objCommonDal.Dispose();
                        conn1.Close();
                        conn1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        conn1.Close();
                        conn1.Dispose();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return DisagreeMasterResult;
        }

        #endregion

        #region To Save Usage Log Info

        public bool SaveUsageLogInfo(UsageLogInfo usageloginfo)
        {
            bool Issaved = false;
            try
            {
                // Adds one usage log row. false means the row was not added or the write failed.
                Issaved = SaveUsageLogInfoResult(usageloginfo);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }


        /// <summary>
        /// Inserts one row into UsageLogInfo, with all five values bound as text through
        /// Convert.ToString.
        /// </summary>
        private bool SaveUsageLogInfoResult(UsageLogInfo info)
        {
            bool Issaved = true;
            try
            {
                SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);

                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();

                    {
                        try
                        {

                            // Inside this using, conn1 is also named model, so it is disposed when
                            // the block ends.
                            using (SQLiteConnection model = conn1)
                            {
                                // INSERT OR IGNORE returns 0 when a constraint skips the row, and
                                // that is reported as false.
                                int rowsAffected = model.Execute("INSERT OR IGNORE INTO UsageLogInfo(usercode, applnumb,action,lang,remarks) VALUES(?, ?, ?, ?, ?)",
                                    new string[] {
                                    Convert.ToString(info.usercode),
                                    Convert.ToString(info.applnumb),
                                    Convert.ToString(info.action),
                                    Convert.ToString(info.lang),
                                    Convert.ToString(info.remarks)
                                    });

                                model.Commit();
                                model.Close();
                                model.Dispose();

                                // Success means exactly one inserted row.
                                if (rowsAffected == 1)
                                {
                                    Issaved = true;
                                }
                                else
                                {
                                    Issaved = false;
                                }
                            }

                            objCommonDal.Dispose();
                            conn1.Close();
                            conn1.Dispose();
                        }
                        catch (Exception ex)
                        {
                            conn1.Close();
                            conn1.Dispose();
                            throw ex;
                        }
                    }
                }





                if (Issaved == false)
                {
                    return Issaved;
                }

            }
            catch (Exception ex)
            {
                // Any exception gives false.
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion

        #region SaveDisposition to Dbase
        public bool SaveDispositon(List<OfflineDispositionListInfo> SaveDisposition)
        {
            bool Issaved = false;
            try
            {
                // Upserts OfflineData rows keyed by ApplNumb. It stops at the first row that is
                // not written and keeps the rows before it.
                Issaved = SaveDispositonResult(SaveDisposition);
            }
            catch
            {
                throw;
            }
            return Issaved;
        }
        /// <summary>
        /// For each row, a count by ApplNumb runs on one connection, and the insert or update then
        /// runs on another.
        /// </summary>
        private bool SaveDispositonResult(List<OfflineDispositionListInfo> SaveDisposition)
        {
            int rowexist = 0;

            bool Issaved = true;
            try
            {
                foreach (OfflineDispositionListInfo temp in SaveDisposition)
                {
                    // Each row gets one connection for the count and a second one for the write.
                    SQLiteDatabase dbcmd = new SQLiteDatabase(dbPlatform);

                    using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                    {
                        SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                        {
                            try
                            {
                                //Checking whether this application is already stored in offline data

                                param = new chkparam();

                                StringBuilder sql = new StringBuilder();
                                sql.Append(" select count(ApplNumb) as [Parmcount]  from  OfflineData   where ApplNumb =? ");
                                // The row count decides between insert and update for each
                                // application. The loop stops at the first record that does not
                                // change exactly one row.
                                rowexist = conn1.Query<CheckParams>(sql.ToString() + " ", temp.ApplNumb)[0].Parmcount;
                                objCommonDal.Dispose();
                                conn1.Close();
                                conn1.Dispose();
                            }
                            catch (Exception ex)
                            {
                                conn1.Close();
                                conn1.Dispose();
                                throw ex;
                            }
                        }
                    }
                    // Zero existing rows selects INSERT OR IGNORE. Any other count selects an
                    // UPDATE by ApplNumb.
                    if (rowexist == 0)
                    {
                        using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                        {
                            SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                            {
                                try
                                {

                                    using (SQLiteConnection model = conn1)
                                    {
                                        // All values are bound as text, including the flags and
                                        // dates. Any later comparison relies on 'Y' and 'N'
                                        // strings and on date text that can be parsed.
                                        int rowsAffected = model.Execute("INSERT OR IGNORE INTO OfflineData(ApplNumb, UserCode,IsSync,Syncedon,DispositionData,LANG,Combo,IsDownloaded ,Downloadedon,IsComplete,Completedon) VALUES" +
                                            "                      (?, ?, ?, ?, ?, ?, ?,?,?,?,?)",
                                        new string[] {Convert.ToString(temp.ApplNumb),
                                        Convert.ToString(temp.UserCode),

                                        Convert.ToString(temp.IsSync),
                                        Convert.ToString(temp.Syncedon),
                                        Convert.ToString(temp.DispositionData),
                                        Convert.ToString(temp.LANG),
                                        Convert.ToString(temp.Combo),
                                        Convert.ToString(temp.IsDownloaded),
                                        Convert.ToString(temp.Downloadedon),
                                        Convert.ToString(temp.IsComplete),
                                        Convert.ToString(temp.Completedon)
                                        });
                                        model.Commit();
                                        model.Close();
                                        model.Dispose();
                                        // INSERT OR IGNORE reports 0 when a constraint blocks the
                                        // row, for example when the same ApplNumb was added after
                                        // the count. That stops the loop with false.
                                        if (rowsAffected == 1)
                                        {
                                            Issaved = true;
                                        }
                                        else
                                        {
                                            Issaved = false;
                                        }
                                    }
                                    objCommonDal.Dispose();
                                    conn1.Close();
                                    conn1.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    conn1.Close();
                                    conn1.Dispose();
                                    throw ex;
                                }
                            }
                        }

                    }
                    else
                    {
                        using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                        {
                            SQLiteConnection conn1 = objCommonDal.GetSQLiteConnection();
                            {
                                try
                                {

                                    using (SQLiteConnection model = conn1)
                                    {

                                        // ApplNumb binds last because it is the WHERE key. The ten
                                        // other values follow the order of the SET list.
                                        int rowsAffected = model.Execute("UPDATE OfflineData SET UserCode= ?,IsSync=?,Syncedon = ?,DispositionData= ?,LANG= ?,Combo= ?,IsDownloaded=? ,Downloadedon=?,IsComplete=?,Completedon=? WHERE ApplNumb =?",
                                        new string[] 
                                        {Convert.ToString(temp.UserCode),
                                        Convert.ToString(temp.IsSync),
                                        (temp.Syncedon),
                                        Convert.ToString(temp.DispositionData),
                                        Convert.ToString(temp.LANG),
                                        Convert.ToString(temp.Combo),
                                        Convert.ToString(temp.IsDownloaded),
                                        Convert.ToString(temp.Downloadedon),
                                        Convert.ToString(temp.IsComplete),
                                        Convert.ToString(temp.Completedon),
                                        Convert.ToString(temp.ApplNumb)});
                                        model.Commit();
                                        model.Close();
                                        model.Dispose();
                                        // An update that matches no row, or more than one, counts
                                        // as false and stops the loop.
                                        if (rowsAffected == 1)
                                        {
                                            Issaved = true;
                                        }
                                        else
                                        {
                                            Issaved = false;
                                        }
                                    }
                                    objCommonDal.Dispose();
                                    conn1.Close();
                                    conn1.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    conn1.Close();
                                    conn1.Dispose();
                                    throw ex;
                                }

                            }
                        }
                    }
                    if (Issaved == false)
                    {
                        return Issaved;
                    }
                }
            }

            catch (Exception ex)
            {
                // Any exception ends the method with false. Rows already written stay written.
                Issaved = false;
                ex.Message.ToString();
            }
            return Issaved;
        }
        #endregion
    }
}
