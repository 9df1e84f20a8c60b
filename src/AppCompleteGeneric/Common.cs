/*
 * Derives a host folder from the program's base directory and builds a server address and a
 * temporary folder from it. GetServerUrl reads the field that FindHostAdress sets, so before that
 * call it yields only the bare server name.
 */
using System;
using System.IO;

namespace AppCompleteGenericCommon
{
    public static class Common
    {
        static string hostAdress;

        public static string FindHostAdress(string folder)
        {
            string start = AppContext.BaseDirectory;
            int index = start.IndexOf(Path.DirectorySeparatorChar + folder + Path.DirectorySeparatorChar);
            // With folder BrowserApps and base /x/BrowserApps/bin/, index finds the separator
            // before the folder, so /x/ is kept. With no match, the whole base directory is kept.
            hostAdress = index < 0 ? start : start.Substring(0, index + 1);
            return hostAdress;
        }

        public static string GetServerUrl() => hostAdress + "AppCompleteServer";

        /// <summary>
        /// Creates the folder if it is absent and returns its full path either way.
        /// </summary>
        public static string DirectoryForTempAss() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AppCompleteTempAss")).FullName;
    }
}
