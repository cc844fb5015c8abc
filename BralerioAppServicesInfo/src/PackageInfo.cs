/*
 * Describes combo-plan proposals in two shapes and an upload result pairing a plan with an
 * outcome. ComboPropData keeps appldetails as one string, while PraposalDetailResultInfoComboPlan
 * holds appldetails as a List of Appldetail rows, so moving between them means converting that
 * string to the list or back. ComboUploadResultInfo pairs a plan with an UploadResultInfo. No
 * member holds logic, and each string or list is null until assigned.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{  
    /// <summary>
    /// One application row: every member is a string, including premiumamt, sumassured and the two
    /// dob members, and maturity4 and maturity8 are separate values with nothing linking them.
    /// </summary>
    public class Appldetail
    {
        public string planname { get; set; }
        public string plantype { get; set; }
        public string premiumamt { get; set; }
        public string frequency { get; set; }
        public string policyterm { get; set; }
        public string premiumpayterm { get; set; }
        public string sumassured { get; set; }
        public string maturity4 { get; set; }
        public string maturity8 { get; set; }
        public string maturityulip { get; set; }
        public string deathbenifit { get; set; }
        public string annuityopt { get; set; }
        public string annuityamt { get; set; }
        public string annuityfreq { get; set; }
        public string frequencymode { get; set; }
        public string singlefrequency { get; set; }
        public string applicationNumber { get; set; }
        public string policyowner { get; set; }
        public string ownerdob { get; set; }
        public string lifeinsured { get; set; }
        public string insureddob { get; set; }
        public string nomineename { get; set; }
        public string nomineeowner { get; set; }
        public string purpsofinsure { get; set; }
    }
    
    /// <summary>
    /// Shares most member names with PraposalDetailResultInfoComboPlan but adds UserCode and lacks
    /// proposerIncome and occupation.
    /// </summary>
    public class ComboPropData
    {
        public string proposername { get; set; }
        public string emailid { get; set; }
        public string mobileno { get; set; }        
        public string commuaddr { get; set; }
        public string brokername { get; set; }
        public string bankname { get; set; }
        public string chanelid { get; set; }
        public string version { get; set; }
        public string agentname { get; set; }
        public string agentcode { get; set; }
        public string allowusagelogs { get; set; }
        public string apptype { get; set; }
        public string autopay { get; set; } 
        public string ridername { get; set; }
        public string mode { get; set; }
        public string pincode { get; set; }
        public string alternatenumber { get; set; }
        public string city { get; set; }
        public string address { get; set; }
        public string state { get; set; }
        public string comboname { get; set; }
        public string comboid { get; set; }
        public string combotype { get; set; }
        /// <summary>
        /// comboprodid and isCompl are the only ints; both read 0 when unset, which a caller cannot
        /// tell apart from an explicit 0.
        /// </summary>
        public int comboprodid { get; set; }
        public string appldetails { get; set; }
        public int isCompl { get; set; }
        public string refno { get; set; }
        /// <summary>
        /// isjointli is a string rather than a bool, so its values are whatever text the caller
        /// stores.
        /// </summary>
        public string isjointli { get; set; }
        public string UserCode { get; set; }
    }

    public class PraposalDetailResultInfoComboPlan
    {
        public string proposername { get; set; }
        public string emailid { get; set; }
        public string mobileno { get; set; }
        public string proposerIncome { get; set; }
        public string occupation { get; set; }
        public string commuaddr { get; set; }        
        public string brokername { get; set; }
        public string bankname { get; set; }
        public string chanelid { get; set; }
        public string version { get; set; }
        public string agentname { get; set; }
        public string agentcode { get; set; }
        public string allowusagelogs { get; set; }
        public string apptype { get; set; }
        public string autopay { get; set; }
        public string ridername { get; set; }
        public string mode { get; set; }
        public string pincode { get; set; }
        public string alternatenumber { get; set; }
        public string city { get; set; }
        public string address { get; set; }
        public string state { get; set; }
        public string comboname { get; set; }
        public string comboid { get; set; }
        public string combotype { get; set; }
        public int comboprodid { get; set; }
        /// <summary>
        /// A List of Appldetail rows that is null until assigned, so code iterating it must handle
        /// null.
        /// </summary>
        public List<Appldetail> appldetails { get; set; }
        public int isCompl { get; set; }
        public string refno { get; set; }
        public string isjointli { get; set; }
    }

    /// <summary>
    /// Holds references to both objects; either may be null, and nothing here checks that they
    /// describe the same application.
    /// </summary>
    public class ComboUploadResultInfo
    {
        public PraposalDetailResultInfoComboPlan comboPlan { get; set; }
        public UploadResultInfo uploadResultInfo { get; set; }
    }
}
