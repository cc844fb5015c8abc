/*
 * Creates the user-management UI service by constructing a PCVCBAL from the given database
 * platform information, returned as IPCVCUIService.
 */
namespace Bralerio.AppServices.BridgeFactory
{
    public static class PCVCCLientAppBridgeFactory
    {
        public static Bralerio.AppServices.UIService.IPCVCUIService GetUserManagementUIService(Bralerio.AppServices.Info.DBPlatformInfo dbPlatform)
        {
            Bralerio.AppServices.UIService.IPCVCUIService bal = null;
            try
            {
                bal = new BusinessLogic.PCVCBAL(dbPlatform);
            }
            catch
            {
                // Construction errors propagate unchanged, so this method never returns null.
                throw;
            }
            return bal;
        }
    }
}
