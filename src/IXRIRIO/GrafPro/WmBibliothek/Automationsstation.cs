using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// One automation station: its central device (the CPU) and all other devices.
    /// </summary>
    public partial class Automationsstation
    {
        public uint IdAS;
        public string Name = "";
        public List<XML_Geraet> Geraete = new List<XML_Geraet>();

        /// <summary>The station's central device, or null when it has none.</summary>
        public XML_Zentralgeraet Zentralgeraet
        {
            get
            {
                foreach (XML_Geraet g in Geraete)
                {
                    if (g is XML_Zentralgeraet) return (XML_Zentralgeraet)g;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// The automation stations of the project (Globals.AS_Liste).
    /// </summary>
    public class Automationsstationen : IEnumerable
    {
        /// <summary>Station numbers of CPUs run from 1 to this.</summary>
        public const int MaxStation = 99;
        /// <summary>Logical addresses of I/O devices in a station run from 1 to this.</summary>
        public const int MaxIoAdr = 32;

        private readonly List<Automationsstation> m_Liste = new List<Automationsstation>();

        public void Add(Automationsstation station)
        {
            m_Liste.Add(station);
        }

        public IEnumerator GetEnumerator()
        {
            return m_Liste.GetEnumerator();
        }

        /// <summary>The station of the loaded project with that id, or null.</summary>
        public static Automationsstation FindAs(uint idAS)
        {
            Automationsstationen liste = Globals.AS_Liste as Automationsstationen;
            if (liste == null) return null;
            foreach (Automationsstation a in liste.m_Liste)
            {
                if (a.IdAS == idAS) return a;
            }
            return null;
        }

        /// <summary>
        /// Station numbers no CPU of the project uses, plus the given own one, in ascending order.
        /// </summary>
        public ArrayList GetFreeCpuAdresses(string station)
        {
            List<uint> belegt = new List<uint>();
            foreach (Automationsstation a in m_Liste)
            {
                if (a.Zentralgeraet != null) belegt.Add(a.Zentralgeraet.StationUInt);
            }
            return FreieAdressen(belegt, MaxStation, GpConvert.ToUInt(station));
        }

        /// <summary>
        /// Logical addresses no I/O device of the station uses, plus the given own one.
        /// </summary>
        public ArrayList GetFreeIoAddresses(uint idAS, string logAdr)
        {
            List<uint> belegt = new List<uint>();
            Automationsstation station = Find(idAS);
            if (station != null)
            {
                foreach (XML_Geraet g in station.Geraete)
                {
                    if (g.IsIoGeraet) belegt.Add(GpConvert.ToUInt(g.LogAdr));
                }
            }
            return FreieAdressen(belegt, MaxIoAdr, GpConvert.ToUInt(logAdr));
        }

        private Automationsstation Find(uint idAS)
        {
            foreach (Automationsstation a in m_Liste)
            {
                if (a.IdAS == idAS) return a;
            }
            return null;
        }

        private static ArrayList FreieAdressen(List<uint> belegt, int max, uint eigene)
        {
            ArrayList frei = new ArrayList();
            for (uint adr = 1; adr <= max; adr++)
            {
                if (adr == eigene || !belegt.Contains(adr)) frei.Add(adr.ToString());
            }
            return frei;
        }
    }
}
