using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// The CPU of an automation station, read from its central device.
    /// </summary>
    public partial class CpuInfo
    {
        private readonly XML_Zentralgeraet m_Geraet;

        public CpuInfo(XML_Zentralgeraet geraet)
        {
            m_Geraet = geraet;
        }

        public object Geraet
        {
            get { return m_Geraet; }
        }

        public uint IdAS
        {
            get { return m_Geraet.IdAS; }
        }

        public uint Station
        {
            get { return m_Geraet.StationUInt; }
        }

        /// <summary>The IdGeraet of the central device.</summary>
        public uint uID
        {
            get { return m_Geraet.IdGeraet; }
        }

        public int ID
        {
            get { return (int)m_Geraet.IdGeraet; }
        }

        public string IpAdr
        {
            get { return m_Geraet.m_PropListStd.GetValue("IpAdr") ?? ""; }
        }

        /// <summary>True when the CPU is a BACnet device ("BACnetDevice" = "1").</summary>
        public bool BACnetDevice
        {
            get { return m_Geraet.m_PropListStd.GetValue("BACnetDevice") == "1"; }
        }

        /// <summary>IdBACnet of the CPU's BACnet device object, 0 = none.</summary>
        public uint BACnetID
        {
            get { return GpConvert.ToUInt(m_Geraet.m_PropListStd.GetValue("BACnetID")); }
            set { m_Geraet.m_PropListStd.SetValue("BACnetID", GpConvert.ToHex(value)); }
        }
    }

    /// <summary>
    /// Finds the CPUs and devices of the current project.
    /// </summary>
    public partial class HwInfo
    {
        private static IEnumerable<Automationsstation> Stationen()
        {
            Automationsstationen liste = Globals.AS_Liste as Automationsstationen;
            if (liste == null) yield break;
            foreach (Automationsstation a in liste) yield return a;
        }

        public static CpuInfo FindCpuByAsId(uint idAS)
        {
            foreach (Automationsstation a in Stationen())
            {
                if (a.IdAS == idAS && a.Zentralgeraet != null) return new CpuInfo(a.Zentralgeraet);
            }
            return null;
        }

        /// <summary>The CPU of the station that holds the device.</summary>
        public static CpuInfo FindCpuByGeraeteId(uint idGeraet)
        {
            foreach (Automationsstation a in Stationen())
            {
                foreach (XML_Geraet g in a.Geraete)
                {
                    if (g.IdGeraet == idGeraet) return FindCpuByAsId(a.IdAS);
                }
            }
            return null;
        }

        /// <summary>The CPU with that station number.</summary>
        public static CpuInfo FindCpuByAdr(uint station)
        {
            foreach (Automationsstation a in Stationen())
            {
                if (a.Zentralgeraet != null && a.Zentralgeraet.StationUInt == station) return new CpuInfo(a.Zentralgeraet);
            }
            return null;
        }

        /// <summary>All devices of the station with that number; empty when there is none.</summary>
        public static List<XML_Geraet> FindGeraeteListe(uint station)
        {
            foreach (Automationsstation a in Stationen())
            {
                if (a.Zentralgeraet != null && a.Zentralgeraet.StationUInt == station) return new List<XML_Geraet>(a.Geraete);
            }
            return new List<XML_Geraet>();
        }
    }
}
