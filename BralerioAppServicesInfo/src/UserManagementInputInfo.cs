/*
 * Holds a user code and password as two settable strings, both null until set.
 */
namespace Bralerio.AppServices.Info
{
    public class UserManagementInputInfo
    {
        public string UserCode { get; set; }

        public string Password { get; set; }
    }
}
