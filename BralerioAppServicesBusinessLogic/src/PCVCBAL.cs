/*
 * Acts as a pass-through business layer for IPCVCUIService. Each public method builds a new
 * PCVCDAL from the stored DBPlatformInfo, calls the data-layer method of the same name with its
 * arguments unchanged, and returns that result as is. The only instance state is dbPlatform, fixed
 * at construction, so this class puts no order on its calls. Reads cover proposal, offline,
 * language, caption, field, audio, script, screen and disposition data; writes cover save, update,
 * delete and clean. Every method rethrows data-layer exceptions except SaveLanguageMaster, which
 * returns false instead.
 */
using System;
using System.Collections.Generic;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.UIService;
using Bralerio.AppServices.DataAccess;

namespace Bralerio.AppServices.BusinessLogic
{
    public class PCVCBAL : IPCVCUIService
    {
        /// <summary>
        /// Connection settings handed to every PCVCDAL this class creates; set only by the second
        /// constructor and never changed afterwards.
        /// </summary>
        DBPlatformInfo dbPlatform;
        static int userID = 0;
        #region Construtor
        /// <summary>
        /// Leaves dbPlatform null, so every later call passes null into the PCVCDAL constructor;
        /// use the other overload when a platform is available.
        /// </summary>
        public PCVCBAL()
        {
        }

        /// <summary>
        /// Stores the platform reference as given, with no copy or null check, so later changes to
        /// that object are seen by every subsequent call.
        /// </summary>
        public PCVCBAL(DBPlatformInfo dbPlatform)
        {
            this.dbPlatform = dbPlatform;
        }

        #endregion

        #region GetDatafromServer
        
        /// <summary>
        /// The appno argument goes to the data layer's combo lookup unchanged; because the catch
        /// rethrows, the method returns exactly what PCVCDAL returned, and the initial null is
        /// never returned on failure.
        /// </summary>
        public ComboPropData GetComboPropDataByComboId(string appno)
        {
            ComboPropData result = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                result = pcvcDAL.GetComboPropDataByComboId(appno);
            }
            
            catch
            {
                // A bare throw keeps the original stack trace, so callers see the data-layer
                // exception as if this wrapper were not there; the same pattern repeats in the
                // methods below.
                throw;
            }
            return result;
        }
        /// <summary>
        /// Returns a single OfflineDispositionListInfo for one application number, the same type
        /// that GeOfflineDataListData returns as a list and SaveDispositon accepts.
        /// </summary>
        public OfflineDispositionListInfo GetOfflineData(string appno)
        {
            OfflineDispositionListInfo Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.GetOfflineData(appno);
            }

            catch
            {
                throw;
            }
            return Results;
        }

        /// <summary>
        /// Loads proposal details for an application number; the resulting PraposalDetailResultInfo
        /// is the type that SavePropDataMaster and UpdatePropDataMaster take back in.
        /// </summary>
        public PraposalDetailResultInfo GetPropDataByAppNo(string appno)
        {
            PraposalDetailResultInfo result = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                result = pcvcDAL.GetPropDataByAppNo(appno);
                
            }
            catch
            {
                throw;
            }
            return result;
        }

        #endregion

        #region FillAndValidate

        /// <summary>
        /// Forwards the whole input object to the data layer's user validation and returns its
        /// result object; no check of the credentials happens in this layer.
        /// </summary>
        public UserManagementResultInfo ValidateUser(UserManagementInputInfo userManagementInputInfo)
        {
            UserManagementResultInfo Results = null;
            IPCVCDAL pcvcDAL;
            try
            {
                 pcvcDAL = new PCVCDAL(dbPlatform);
                 Results = pcvcDAL.ValidateUser(userManagementInputInfo);

                                
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on both success and rethrow; it clears only the local reference and does
                // not change the returned value.
                pcvcDAL = null;
            }
            return Results;
        }

        /// <summary>
        /// Takes no arguments, so the language list depends only on what the data layer reads
        /// through dbPlatform.
        /// </summary>
        public LanguageResultInfo FillLanguage()
        {
            LanguageResultInfo Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillLanguage();

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }

        /// <summary>
        /// Caption lookup is driven entirely by the fields of captionMasterInputInfo; the empty
        /// finally block adds no behaviour.
        /// </summary>
        public CaptionMasterResultInfo FillCaption(CaptionMasterInputInfo captionMasterInputInfo)
        {
            CaptionMasterResultInfo Results = null;
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillCaption(captionMasterInputInfo);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }
        /// <summary>
        /// Returns field definitions for the given input object, unchanged from the data layer.
        /// </summary>
        public FieldMasterInfo FillField(FieldMasterInputInfo fieldMasterInputInfo)
        {
            FieldMasterInfo Results = null;
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillField(fieldMasterInputInfo);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }
        /// <summary>
        /// Returns the audio master result for the given input; the declared type name is used as
        /// it stands.
        /// </summary>
        public AudioMasterResulInfo FillAudioMaster(AudioMasterInputInfo audioMasterInputInfo)
        {
            AudioMasterResulInfo Results = null;
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillAudioMaster(audioMasterInputInfo);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }

        /// <summary>
        /// Unlike FillAudioMaster, this takes a language id and a script string directly and
        /// returns a single AudioMaster rather than a result wrapper.
        /// </summary>
        public AudioMaster GetAudioMaster(int LangId, string WritScript)
        {
            AudioMaster Results = null;
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.GetAudioMaster(LangId, WritScript);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }

        /// <summary>
        /// Returns the audio script sequence chosen by the input object's contents.
        /// </summary>
        public AudioScriptResultInfo GetScriptSequence(AudioScriptInputInfo audioScriptInputInfo)
        {
            AudioScriptResultInfo Results = null;
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.GetScriptSequence(audioScriptInputInfo);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }
        /// <summary>
        /// Returns the screen sequence for the given input, passed through without change.
        /// </summary>
        public ScreenSequencResultInfo GetScreenSequence(ScreenSequencInputInfo screenSequencInputInfo)
        {
            ScreenSequencResultInfo Results = null;
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.GetScreenSequence(screenSequencInputInfo);

            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }


        #endregion

        #region Fill

        /// <summary>
        /// Takes no filter, so the incomplete list returned is whatever the data layer selects with
        /// the current platform settings.
        /// </summary>
        public IncompletePCVCOutPutInfo FillIncompleteList()
        {
            IncompletePCVCOutPutInfo Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillIncompleteList();

            }
            catch
            {
                throw;
            }
            finally
            {
            }
            return Results;
        }

        /// <summary>
        /// Returns the full list of offline disposition records; a null or empty list is passed to
        /// the caller as is.
        /// </summary>
        public List<OfflineDispositionListInfo> GeOfflineDataListData()
        {
            List<OfflineDispositionListInfo> Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.GeOfflineDataListData();

            }
            catch
            {
                throw;
            }
            finally
            {
            }
            return Results;
        }

        
        #endregion

        #region Save Data
        /// <summary>
        /// Inserts a proposal record; the boolean is the data layer's success flag, while failures
        /// that throw reach the caller as exceptions, not as false.
        /// </summary>
        public Boolean SavePropDataMaster(PraposalDetailResultInfo PropResult)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SavePropDataMaster(PropResult);
            }
            catch
            {
                throw;
            }
            return status;

        }

        /// <summary>
        /// Takes the combo-plan proposal plus a separate applicant-details string; both go to the
        /// data layer in the same order.
        /// </summary>
        public Boolean SaveComboPropData(PraposalDetailResultInfoComboPlan PropResult,string appldetails)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveComboPropData(PropResult,appldetails);
            }
            catch
            {
                throw;
            }
            return status;

        }

        /// <summary>
        /// Saves downloaded language rows; this is the one method here whose failure shows up as a
        /// false return rather than an exception.
        /// </summary>
        public Boolean SaveLanguageMaster(List<LanguageInfo> langResult)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                // When the PCVCDAL constructor or the save throws, control skips this assignment
                // and status stays false.
                status = pcvcDAL.SaveLanguageMaster(langResult);
            }
            catch (Exception)
            {
            }
            return status;

        }

        /// <summary>
        /// Saves the field list; the parameter and method spelling match the interface and
        /// data-layer names and must stay as they are.
        /// </summary>
        public Boolean SaveFeildMaster(List<FieldMaster> FeildInfo)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveFeildMaster(FeildInfo);
            }
            catch
            {
                throw;
            }
            return status;

        }
        /// <summary>
        /// Saves a list of caption records and returns the data layer's success flag.
        /// </summary>
        public Boolean SaveCaptionMaster(List<CaptionMaster> Captions)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveCaptionMaster(Captions);
            }
            catch
            {
                throw;
            }
            return status;

        }

        /// <summary>
        /// Records upload results in the log through the data layer; the flag returned is the data
        /// layer's own.
        /// </summary>
        public Boolean UpdatePCVCLog(UploadResultInfo UplodResult)
        {
            bool status = false;
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.UpdatePCVCLog(UplodResult);
            }
            catch
            {
                throw;
            }
            return status;

        }

        /// <summary>
        /// Saves the user record supplied, typically the same result type ValidateUser returns.
        /// </summary>
        public Boolean SaveUserMaster(UserManagementResultInfo userinfo)
        {
            bool status = false; 
            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveUserMaster(userinfo);
            }
            catch
            {
                throw;
            }
            return status;

        }

        /// <summary>
        /// Updates an existing proposal using the same type as SavePropDataMaster; the data layer
        /// decides which fields change.
        /// </summary>
        public Boolean UpdatePropDataMaster(PraposalDetailResultInfo PropResult)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.UpdatePropDataMaster(PropResult);
            }
            catch
            {
                throw;
            }
            return status;

        }

        /// <summary>
        /// Update counterpart of SaveComboPropData, but without the separate applicant-details
        /// string.
        /// </summary>
        public Boolean UpdateComboPropDataMaster(PraposalDetailResultInfoComboPlan PropResult)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.UpdateComboPropDataMaster(PropResult);
            }
            catch
            {
                throw;
            }
            return status;

        }


        /// <summary>
        /// Bulk-saves product rows; the list is passed through without filtering or deduplication
        /// here.
        /// </summary>
        public bool SaveProdMaster(List<product> prod)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveProdMaster(prod);
            }
            catch
            {
                throw;
            }
            return status;
        }

        /// <summary>
        /// Bulk-saves downloaded screen definitions.
        /// </summary>
        public bool SaveScreenMaster(List<ScreenDownload> screenDownload)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveScreenMaster(screenDownload);
            }
            catch
            {
                throw;
            }
            return status;

        }
        /// <summary>
        /// Bulk-saves product group rows.
        /// </summary>
        public bool SaveProdGroupMaster(List<productGroup> productgr)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveProdGroupMaster(productgr);
            }
            catch
            {
                throw;
            }
            return status;
        }
        /// <summary>
        /// Returns the data layer's tuple as is: a success flag plus a list of
        /// AudioDownloadResumeInfo entries; the initial null is replaced on success and never
        /// returned on failure.
        /// </summary>
        public Tuple<bool, List<AudioDownloadResumeInfo>> SaveAudioMaster(List<AudioDownloadInfo> audioinfo)
        {
            Tuple<bool, List<AudioDownloadResumeInfo>>    status=null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveAudioMaster(audioinfo);
            }
            catch
            {
                throw;
            }
            return status;
        }
        /// <summary>
        /// Bulk-saves script mapping rows.
        /// </summary>
        public bool SavescriptMapping(List<scriptMapDownload> scriptMap)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SavescriptMapping(scriptMap);
            }
            catch
            {
                throw;
            }
            return status;
        }
        /// <summary>
        /// Bulk-saves script detail rows; the member names are used as they stand.
        /// </summary>
        public bool SavescriptDeata(List<ScriptDetaDownload> scriptDeata)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SavescriptDeata(scriptDeata);
            }
            catch
            {
                throw;
            }
            return status;
        }

        /// <summary>
        /// Bulk-saves script master rows.
        /// </summary>
        public bool SaveScriptMast(List<ScriptMastDowload> ScriptMast)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveScriptMast(ScriptMast);
            }
            catch
            {
                throw;
            }
            return status;
        }
        /// <summary>
        /// Bulk-saves product-group-to-screen mapping rows; the parameter name scriptMap does not
        /// change what is sent.
        /// </summary>
        public bool SaveprodGrpScrnMap(List<prodGrpScrnMapMast> scriptMap)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveprodGrpScrnMap(scriptMap);
            }
            catch
            {
                throw;
            }
            return status;
        }
        /// <summary>
        /// Returns the data layer's integer for one audio download update unchanged; its meaning is
        /// set by PCVCDAL.
        /// </summary>
        public int UpdateDownloadAudio(AudioDownloadInfo audioDownloadInfo)
        {
            int result = 0;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                result = pcvcDAL.UpdateDownloadAudio(audioDownloadInfo);
            }
            catch
            {
                throw;
            }
            return result;

        }
        /// <summary>
        /// Stores a language's download date record; GetLangDownloadStatus reads the same
        /// DownloadLangDate type back.
        /// </summary>
        public Boolean UpdateLanguageMaster(DownloadLangDate langResult)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.UpdateLanguageMaster(langResult);
            }
            catch
            {
                throw;
            }
            return status;

        }

        /// <summary>
        /// Reads the download status for one language id; a null from the data layer is returned as
        /// null.
        /// </summary>
        public DownloadLangDate GetLangDownloadStatus(int langid)
        {
            DownloadLangDate Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.GetLangDownloadStatus(langid);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }

        /// <summary>
        /// Passes the qr string straight to the data layer with no check or change in this layer
        /// and returns its boolean.
        /// </summary>
        public Boolean UpdateScriptToDB(string qr)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform); 
                status = pcvcDAL.UpdateScriptToDB(qr);
            }
            catch
            {
                throw;
            }
            return status;
        }


        /// <summary>
        /// Starts at -1, but since the catch rethrows, the value returned is always the data
        /// layer's integer for qr.
        /// </summary>
        public int SelectScriptToDB(string qr)
        {
            int status= -1;

            IPCVCDAL pcvcDAL;
            try
            {
                pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SelectScriptToDB(qr);
            }
            catch
            {
                throw;
            }
            return status;
        }


        /// <summary>
        /// Returns the version string read by the data layer, or whatever null it returns.
        /// </summary>
        public string GetDBVersion()
        {
            string Version = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Version = pcvcDAL.GetDBVersion();
            }
            catch
            {
                throw;
            }
            return Version;

        }


        /// <summary>
        /// Passes a version string to the data layer's table clean-up and returns its success flag.
        /// </summary>
        public Boolean CleanTable(string DbVersion)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.CleanTable(DbVersion);
            }
            catch
            {
                throw;
            }
            return status;
        }

        /// <summary>
        /// First of a three-step lookup: dispositions here, then categories for a disposition, then
        /// descriptions for a category and disposition.
        /// </summary>
        public DisagreeMasterResult FillDisposition()
        {
            DisagreeMasterResult Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillDisposition();
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }
        /// <summary>
        /// Filters categories by the disposition string given.
        /// </summary>
        public DisagreeMasterResult FillCategory(string Disposition)
        {
            DisagreeMasterResult Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillCategory(Disposition);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }


        /// <summary>
        /// Takes Category before Disposition; swapping the two string arguments compiles but sends
        /// the wrong values to the data layer.
        /// </summary>
        public DisagreeMasterResult FillDescription(string Category, string Disposition)
        {
            DisagreeMasterResult Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillDescription(Category, Disposition);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }

        /// <summary>
        /// Same arguments and argument order as FillDescription, forwarded to the data layer's
        /// separate FillDescriptionForTORRELIA query.
        /// </summary>
        public DisagreeMasterResult FillDescriptionForTORRELIA(string Category, string Disposition)
        {
            // Same pass-through shape as FillDescription, with Category still first.
            DisagreeMasterResult Results = null;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                Results = pcvcDAL.FillDescriptionForTORRELIA(Category, Disposition);
            }
            catch
            {
                throw;
            }
            finally
            {

            }
            return Results;
        }
        #endregion

        /// <summary>
        /// Saves a list of disposition records, the same element type that GetOfflineData and
        /// GeOfflineDataListData return.
        /// </summary>
        public bool SaveDispositon(List<OfflineDispositionListInfo> disposition)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveDispositon(disposition);
            }
            catch
            {
                throw;
            }
            return status;
        }


        /// <summary>
        /// Removes old data for the given user code through the data layer and returns its success
        /// flag.
        /// </summary>
        public bool DeleteOldData(string usercode)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.DeleteOldData(usercode);
            }
            catch
            {
                throw;
            }
            return status;
        }

        #region Usage Log

        /// <summary>
        /// Writes one usage log entry and returns the data layer's success flag; exceptions reach
        /// the caller.
        /// </summary>
        public bool SaveUsageLogInfo(UsageLogInfo usageloginfo)
        {
            bool status = false;
            try
            {
                IPCVCDAL pcvcDAL = new PCVCDAL(dbPlatform);
                status = pcvcDAL.SaveUsageLogInfo(usageloginfo);
            }
            catch
            {
                throw;
            }
            return status;
        }
        #endregion


    }
}
