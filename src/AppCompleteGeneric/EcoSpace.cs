/*
 * Opens an admin EcoSpace against the server address from Common, using credentials held in static
 * fields. SetUserCredentials must run before construction, and the credentials then apply to every
 * later instance.
 */
using AppCompleteGenericCommon;
using Eco.Handles;

namespace EcoSpaceGenericx
{
    public class AppCompleteAdminEcoSpace : EcoSpace
    {
        static string userName;
        static string password;

        public AppCompleteAdminEcoSpace() : base(Common.GetServerUrl(), userName, password)
        {
        }

        public static void SetUserCredentials(string user, string pwd)
        {
            userName = user;
            password = pwd;
        }
    }
}
