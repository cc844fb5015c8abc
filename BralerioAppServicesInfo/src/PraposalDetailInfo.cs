/*
 * Defines the proposal request, keyed by user, proposal and channel strings, and a result that
 * flattens applicant, plan, owner, insured, agent and contact data into one object. Most members
 * are strings; only ProductID, IsCompl and ChanID are ints, and CreaOn and EndOn are DateTime
 * values.
 */
using System;

namespace Bralerio.AppServices.Info
{
    public class PraposalDetailInputInfo
    {
        public string UserId { get; set; }
        public string PraposalNo { get; set; }
        /// <summary>
        /// ChannelNo is a string while the result's ChanID is an int, so matching them needs a
        /// conversion.
        /// </summary>
        public string ChannelNo { get; set; } 
    }
    public class PraposalDetailResultInfo
    {
        public string ApplicationNumber { get; set; }
        public string ProposerName { get; set; }
        public string EmailID { get; set; }
        public string Mobileno { get; set; }
        public string proposerIncome { get; set; }
        public string occupation { get; set; }
        public string CommuAddr { get; set; }
        public string PlanName { get; set; }
        public string PlanType { get; set; }
        public string PremiumAmt { get; set; }
        public string Frequency { get; set; }
        public string PolicyTerm { get; set; }
        public string PremiumPayTerm { get; set; }
        public string SumAssured { get; set; }
        public string Maturity4 { get; set; }
        public string Maturity8 { get; set; }
        public string MaturityULIP { get; set; }
        public string DeathBenifit { get; set; }
        public string DOB { get; set; }
        public string AnnuityOpt { get; set; }
        public string AnnuityAmt { get; set; }
        public string AnnuityFreq { get; set; }
        public string BrokerName { get; set; }
        public string BankName { get; set; }
        public int ProductID { get; set; }
        public int IsCompl { get; set; }
        /// <summary>
        /// Unset DateTime members read DateTime.MinValue, so a missing CreaOn or EndOn is never
        /// null.
        /// </summary>
        public DateTime CreaOn { get; set; }
        public DateTime EndOn { get; set; }
        public string FrequencyMode { get; set; }
        public string SingleFrequency { get; set; }        
        public int ChanID { get; set; }
        public string AllowUsageLogs { get; set; }
        public string AgentCode { get; set; }
        public string AgentName { get; set; }
        public string RiderName { get; set; }
        public string PayMethod { get; set; }
        public string ModalFrequency { get; set; }
        public string insureddob { get; set; }
        /// <summary>
        /// purpsofinsure and PurposeOfInsurance are two independent strings; nothing keeps them in
        /// step, so a caller must choose which one to read.
        /// </summary>
        public string nomineename { get; set; }
        public string purpsofinsure { get; set; }
        public string PurposeOfInsurance { get; set; }
        public string mode { get; set; }
        public string pincode { get; set; }
        public string alternatenumber { get; set; }
        public string State { get; set; }
        public string city { get; set; }
        public string ownerdob { get; set; }
        public string address { get; set; }
        /// <summary>
        /// Casing mixes throughout, with OwnerName and InsuredName beside lower-case ownerdob and
        /// insureddob, so each member must be named exactly.
        /// </summary>
        public string OwnerName { get; set; }
        public string InsuredName { get; set; }
        public string AgentDetail { get; set; }
        public string PolicyHolder { get; set; }
        public string refno { get; set; }
        public string isjointli { get; set; }
        public string UserCode { get; set; }

    }
}
