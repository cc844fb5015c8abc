/*
 * Defines the caption request, which names only a language, and the caption result, a flat object
 * with one string property per caption. The result spans btn-prefixed labels, OTP prompts, plan
 * and policy captions, a block for incomplete PCVC records and a long family of VerifiedDetails
 * variants. No member holds logic: every property is a string that stays null until set, and
 * nothing here picks a variant, formats a value or checks for an empty caption.
 */
namespace Bralerio.AppServices.Info
{
    /// <summary>
    /// Carries only langID, an int that reads 0 when unset; nothing here rejects 0 or an unknown
    /// id.
    /// </summary>
    public class CaptionMasterInputInfo
    {
       public int langID { get; set; }
    }
    /// <summary>
    /// Every member is a string, including ones named for amounts, terms or dates such as
    /// PremiumAmt, SumAssured and date, so they hold text only and nothing converts them.
    /// </summary>
    public class CaptionMasterResultInfo
    {
        public string langSelConf { get; set; }
        public string PreLogVeriDesc { get; set; }
        public string Langchoice { get; set; }
        public string PraopNameConfirmMsg { get; set; }
        public string MobNoVeriMsg { get; set; }
        public string Start { get; set; }
        public string ImpPolicyDetail { get; set; }
        public string PraposerName { get; set; }
        public string MobNo { get; set; }
        public string email { get; set; }
        public string CommAddress { get; set; }
        public string FutureCoomMsg { get; set; }
        public string DisagreeMsg { get; set; }
        /// <summary>
        /// The btn-prefixed members are spread among message captions, and their casing varies
        /// (btnagree, btnNo, btnCancel), so code reading them must use each exact name.
        /// </summary>
        public string btnagree { get; set; }
        public string btndisagree { get; set; }
        public string captureImg { get; set; }
        public string TapPicture { get; set; }
        public string PhotoCaptMsg { get; set; }
        public string CaptPhotoProceed { get; set; }
        public string btnyes { get; set; }
        public string btnNo { get; set; }
        public string RegretMsg { get; set; }
        public string KindlyDetail { get; set; }
        public string SubmitExit { get; set; }
        public string ApplicationNo { get; set; }
        public string planName { get; set; }
        public string planType { get; set; }
        public string PremiumAmt { get; set; }
        public string Frequency { get; set; }
        public string PolicyTerm { get; set; }
        public string PremiumPayTerm { get; set; }
        public string SumAssured { get; set; }
        public string MaturityAmt { get; set; }
        public string ULIPMaturity { get; set; }
        public string DeathBeni { get; set; }
        public string AnnuityOptn { get; set; }
        public string AnnuityAmt { get; set; }
        public string AnnuityFrequency { get; set; }
        public string OTP { get; set; }
        public string OTPSentMsg { get; set; }
        public string OTPConfirm { get; set; }
        public string btnregenerate { get; set; }
        public string btnubmit { get; set; }
        public string btnCancel { get; set; }
        public string ThankYou { get; set; }
        public string VeriCompleteMsg { get; set; }
        public string SalesRepre { get; set; }
        public string FrontCameraStand { get; set; }
        public string ClickContinue { get; set; }
        public string btncontinue { get; set; }
        public string PCVCAgentName { get; set; }
        public string AgentCode { get; set; }
        public string PCVCConfirmMsg { get; set; }
        public string TimeRemain { get; set; }
        public string CapturePhoto { get; set; }
        public string PhotoOf { get; set; }
        public string PCVC { get; set; }
        public string SuccessfullyComplete { get; set; }
        public string btnexit { get; set; }
        public string date { get; set; }

        /// <summary>
        /// These five members form a separate block for incomplete PCVC records; they are plain
        /// strings like the rest, with no link to IncompleteListInfo.
        /// </summary>
        public string IncompletePCVC { get; set; }
        public string PolicyHolderName { get; set; }
        public string PCVCStartTime { get; set; }
        public string PCVCIncompleteSince { get; set; }
        public string btnClose { get; set; }

        /// <summary>
        /// From here down most members are VerifiedDetails variants differing by name suffix (Par,
        /// NonPar, ULIP, NonSelf, New and others), alongside per-field captions such as OwnerDOB,
        /// NomineeName and Pincode; the class never chooses which variant applies.
        /// </summary>
        public string VerifiedDetails { get; set; }
        public string OwnerDOB { get; set; }
        public string PolicyOwner { get; set; }
        public string InsuredDOB { get; set; }
        public string LifeInsured { get; set; }
        public string NomineeName { get; set; }
        public string AlternateNumber { get; set; }
        public string ProposerIncome { get; set; }
        public string Occupation { get; set; }
        public string City { get; set; }
        public string Pincode { get; set; }
        public string Mode { get; set; }
        public string Address { get; set; }
        public string Purposeofinsu { get; set; }
        public string DispotionRemark { get; set; }
        public string VerifiedDetailshdfc { get; set; }
        /// <summary>
        /// ComboId and ComboName are strings like the rest, with no tie to ComboPropData.comboid or
        /// comboname.
        /// </summary>
        public string ComboId { get; set; }
        public string ComboName { get; set; }
        public string VerifiedDetailsTorreliaPar { get; set; }
        public string VerifiedDetailsTorreliaNonPar { get; set; }
        public string VerifiedDetailsTorreliaULIP { get; set; }
        /// <summary>
        /// One more independent string; the class does not fall back to it when a specific variant
        /// is null.
        /// </summary>
        public string CommonForAllVerifiedDetails { get; set; }
        public string VerifiedDetailsDraraTia { get; set; }
        public string VerifiedDetailsTorreliaParNonSelf { get; set; }
        public string VerifiedDetailsTorreliaNonParNonSelf { get; set; }
        public string VerifiedDetailsTorreliaULIPNonSelf { get; set; }
        /// <summary>
        /// The New variants spell Ulip where the older variants use ULIP, so each must be named
        /// exactly.
        /// </summary>
        public string VerifiedDetailsTorreliaParNew { get; set; }
        public string VerifiedDetailsTorreliaNonParNew { get; set; }
        public string VerifiedDetailsTorreliaUlipNew { get; set; }
        /// <summary>
        /// Non-Torrelia counterparts of the New variants above.
        /// </summary>
        public string VerifiedDetailsNonTorreliaParNew { get; set; }
        public string VerifiedDetailsNonTorreliaNonParNew { get; set; }
        public string VerifiedDetailsNonTorreliaUlipNew { get; set; }
        public string VerifiedDetailsAllaTro { get; set; }
    }
}
