/*
 * Gives each named screen an explicit integer, using every number from 1 to 23 exactly once.
 */
namespace Bralerio.AppServices.Info
{
    public enum ScreenMasterEnum
    {
        TM_langConfirma = 1,
        TM_Communication = 2,
        M_PolicyDetailOne = 3,
        M_PolicyDetailTwo = 4,
        /// <summary>
        /// Members are grouped by name, not by value, so the numbers jump here. A new screen needs
        /// an unused value, because C# silently accepts a repeated value as an alias.
        /// </summary>
        M_PDTwoForTermPSP = 9,
        M_PDTwo_HealthSinglePremiumPSP = 11,
        M_PDOne_ImmediateAnnuity = 13,
        M_PDTwo_ImmediateAnnuity = 14,
        M_PDTwoForULIP = 16,
        T_PD_TermPSP = 10,
        T_PD_HealthSinglePremiumPSP = 12,
        T_PDForImmediateAnnuity = 15,
        T_PDULIP = 17,
        T_PolicyDetail = 5,
        TM_OTPScreen = 6,
        TM_Thankyou = 7,
        TM_DisagreeScr = 8,
        TM_CommunicationOne = 18,
        TM_ComboCommunicationOne = 19,
        Fr_PolicySum = 20,
        Fr_ComboPolicySum = 21,
        Disclaimer = 22,
        CameraPreview = 23
    }
}
