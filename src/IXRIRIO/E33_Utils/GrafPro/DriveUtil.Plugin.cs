/*
 * Gives the plug-in folder: a Plugins subfolder beside the assembly that holds DriveUtil.
 */
using System;
using System.IO;

namespace IXRIRIO.E33_Utils.GrafPro
{
    public static partial class DriveUtil
    {
        /// <summary>The plug-in folder: Plugins beside the library.</summary>
        public static string PluginPfad()
        {
            // CodeBase is a URI, so LocalPath turns it into a file path before its folder is
            // taken.
            string dir = Path.GetDirectoryName(new Uri(typeof(DriveUtil).Assembly.CodeBase).LocalPath);
            return Path.Combine(dir, "Plugins");
        }
    }
}
