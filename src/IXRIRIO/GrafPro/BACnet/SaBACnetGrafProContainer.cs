using System;
using System.IO;
using IXRIRIO.GrafPro.DbUtils;

namespace IXRIRIO.GrafPro.BACnet
{
    /// <summary>
    /// Hands a working copy of a BACnet object to the plug-in's editor and back.
    /// </summary>
    public class SaBACnetGrafProContainer
    {
        private readonly CSaGPItemBACnetObject m_WorkingCopy;

        public SaBACnetGrafProContainer(CSaGPItemBACnetObject workingCopy)
        {
            m_WorkingCopy = workingCopy;
        }

        public object WorkingCopy
        {
            get { return m_WorkingCopy; }
        }
    }

    /// <summary>
    /// The help of the BACnet objects: Hilfe\BACnet.pdf beside the library.
    /// </summary>
    public static class BACnetObjectHelpFile
    {
        /// <summary>The help file of a BACnet object's id; "" for an id that is not a BACnet object's.</summary>
        public static string GetFileNamePDF(uint idBACnet)
        {
            if (IdMgr.GetKennerGroupFromID(idBACnet) != "BAC") return "";
            string dir = Path.GetDirectoryName(new Uri(typeof(BACnetObjectHelpFile).Assembly.CodeBase).LocalPath);
            return Path.Combine(Path.Combine(dir, "Hilfe"), "BACnet.pdf");
        }
    }
}
