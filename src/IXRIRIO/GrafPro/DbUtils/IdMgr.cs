using System;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.DbUtils
{
    /// <summary>
    /// Hands out the project's new ids. An id carries its group in the top byte and a running
    /// number below it; the counter is stored with the project, so ids stay unique across runs.
    /// </summary>
    public class IdMgr
    {
        private uint m_Zaehler;

        public IdMgr(uint zaehler)
        {
            m_Zaehler = zaehler;
        }

        /// <summary>The last number handed out; the hardware configuration stores it.</summary>
        public uint Zaehler
        {
            get { return m_Zaehler; }
        }

        public uint GetId(IDKenner kenner)
        {
            m_Zaehler = (m_Zaehler + 1) & 0x00FFFFFF;
            return ((uint)kenner << 24) | m_Zaehler;
        }

        /// <summary>The group of an id, e.g. "BAC" for a BACnet object; "" for an unknown group.</summary>
        public static string GetKennerGroupFromID(uint id)
        {
            switch ((IDKenner)(id >> 24))
            {
                case IDKenner.BACnetObjekt: return "BAC";
                case IDKenner.DIMENSIONSLISTE: return "DIM";
                case IDKenner.ModuleModbusAnalog: return "MBA";
                case IDKenner.ModuleModbusBinaer: return "MBB";
            }
            return "";
        }
    }
}
