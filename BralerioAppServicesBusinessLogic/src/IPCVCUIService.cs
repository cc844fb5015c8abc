/*
 * Declares the local-data operations the client app calls. These cover reads of proposals, offline
 * verification rows, users, languages, captions, fields, narration scripts and screen sequences,
 * and saves of downloaded masters, proposals, dispositions and usage logs. Its 44 members match
 * IPCVCDAL's one for one in name, parameters, return type and order, so each call lines up with a
 * data-layer call of the same shape.
 */
using System;
using System.Collections.Generic;
using Bralerio.AppServices.Info;

namespace Bralerio.AppServices.UIService
{
    /// <summary>
    /// The service the app calls for all local data; PCVCBAL implements it over IPCVCDAL.
    /// </summary>
    public interface IPCVCUIService
    {
        ComboPropData GetComboPropDataByComboId(string appno);
        /// <summary>
        /// CommonFunctions.CallUpload passes the trimmed, upper-cased application number and reads
        /// a null result as no stored row for it.
        /// </summary>
        OfflineDispositionListInfo GetOfflineData(string appno);
        PraposalDetailResultInfo GetPropDataByAppNo(string appno);
        UserManagementResultInfo ValidateUser(UserManagementInputInfo userManagementInputInfo);
        /// <summary>
        /// CommonFunctions.GetLanguage replaces a null result, or a null LaugageList, with empty
        /// ones before handing it on.
        /// </summary>
        LanguageResultInfo FillLanguage();
        /// <summary>
        /// CommonFunctions.FillCaption stores this result in CommonVariables and scans every string
        /// property by reflection, so a new string property here joins its missing-caption check.
        /// </summary>
        CaptionMasterResultInfo FillCaption(CaptionMasterInputInfo captionMasterInputInfo);
        FieldMasterInfo FillField(FieldMasterInputInfo fieldMasterInputInfo);
        /// <summary>
        /// The client treats a null result or a null AudioMasterList as an empty list of narration
        /// files.
        /// </summary>
        AudioMasterResulInfo FillAudioMaster(AudioMasterInputInfo audioMasterInputInfo);
        AudioMaster GetAudioMaster(int LangId, string WritScript);
        /// <summary>
        /// The client drops entries without AudioFile and sorts by SequNo itself, so the order
        /// returned here does not decide playback order.
        /// </summary>
        AudioScriptResultInfo GetScriptSequence(AudioScriptInputInfo audioScriptInputInfo);
        ScreenSequencResultInfo GetScreenSequence(ScreenSequencInputInfo screenSequencInputInfo);
        IncompletePCVCOutPutInfo FillIncompleteList();
        List<OfflineDispositionListInfo> GeOfflineDataListData();
        bool SavePropDataMaster(PraposalDetailResultInfo PropResult);
        bool SaveComboPropData(PraposalDetailResultInfoComboPlan PropResult, string appldetails);
        bool SaveLanguageMaster(List<LanguageInfo> langResult);
        bool SaveFeildMaster(List<FieldMaster> FeildInfo);
        bool SaveCaptionMaster(List<CaptionMaster> Captions);
        bool UpdatePCVCLog(UploadResultInfo UplodResult);
        bool SaveUserMaster(UserManagementResultInfo userinfo);
        bool UpdatePropDataMaster(PraposalDetailResultInfo PropResult);
        bool UpdateComboPropDataMaster(PraposalDetailResultInfoComboPlan PropResult);
        bool SaveProdMaster(List<product> prod);
        bool SaveScreenMaster(List<ScreenDownload> screenDownload);
        bool SaveProdGroupMaster(List<productGroup> productgr);
        /// <summary>
        /// Returns a success flag paired with a list of AudioDownloadResumeInfo entries.
        /// </summary>
        Tuple<bool, List<AudioDownloadResumeInfo>> SaveAudioMaster(List<AudioDownloadInfo> audioinfo);
        bool SavescriptMapping(List<scriptMapDownload> scriptMap);
        bool SavescriptDeata(List<ScriptDetaDownload> scriptDeata);
        bool SaveScriptMast(List<ScriptMastDowload> ScriptMast);
        bool SaveprodGrpScrnMap(List<prodGrpScrnMapMast> scriptMap);
        int UpdateDownloadAudio(AudioDownloadInfo audioDownloadInfo);
        bool UpdateLanguageMaster(DownloadLangDate langResult);
        /// <summary>
        /// CommonFunctions.DownloadLangDate turns a null result into a not-downloaded status and
        /// always sets LangID to the id asked for.
        /// </summary>
        DownloadLangDate GetLangDownloadStatus(int langid);
        bool UpdateScriptToDB(string qr);
        int SelectScriptToDB(string qr);
        string GetDBVersion();
        bool CleanTable(string DbVersion);
        DisagreeMasterResult FillDisposition();
        DisagreeMasterResult FillCategory(string Disposition);
        DisagreeMasterResult FillDescription(string Category, string Disposition);
        DisagreeMasterResult FillDescriptionForTORRELIA(string Category, string Disposition);
        /// <summary>
        /// CallUpload passes one row at a time, either new or the one GetOfflineData returned, with
        /// its fields changed.
        /// </summary>
        bool SaveDispositon(List<OfflineDispositionListInfo> disposition);
        bool DeleteOldData(string usercode);
        /// <summary>
        /// CommonFunctions.UploadUsageLog catches and logs any exception from this call, so the
        /// screens never see a failure here.
        /// </summary>
        bool SaveUsageLogInfo(UsageLogInfo usageloginfo);
    }
}
