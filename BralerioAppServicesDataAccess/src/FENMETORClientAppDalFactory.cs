/*
 * Creates the data access object for a database platform, returning a new PCVCDAL as IPCVCDAL.
 */
using Bralerio.AppServices.Info;
using System;

namespace Bralerio.AppServices.DataAccess
{
    public static class FENMETORClientAppDalFactory
    {
        public static IPCVCDAL GetUserManagementDAL(DBPlatformInfo dbPlatform)
        {
            IPCVCDAL msIPCVC = null;
            try
            {
                msIPCVC = new PCVCDAL(dbPlatform);
            }
            catch (Exception)
            {
                // Constructor failures propagate unchanged, so callers never receive null.
                throw;
            }
            return msIPCVC;
        }
    }
}
