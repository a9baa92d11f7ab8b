using System;
using System.Collections.Generic;
using System.IO;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>
    /// A project (plant): its automation stations with their devices and channels, its BACnet
    /// objects and its id counter, kept in the hardware configuration file of the project folder.
    /// </summary>
    public partial class Anlage
    {
        /// <summary>Where FindUniqueName looks: A = the plant's channel names, GLOBAL = these and the device names.</summary>
        public enum NameScope
        {
            A,
            GLOBAL,
        }

        private readonly HwKonfiguration m_HwCfg;

        public Anlage(string pfad)
        {
            Pfad = pfad;
            Name = "";
            AS_Liste = new Automationsstationen();
            BACnet = new CSaGPBACnetManager();
            IdMgr = new IdMgr(0);
            FbCfg = new FbKonfiguration();
            m_HwCfg = new HwKonfiguration(this);
        }

        public string Name { get; set; }

        /// <summary>The project folder.</summary>
        public string Pfad { get; private set; }

        public bool Modified { get; set; }

        /// <summary>Set when a channel name changed, so the symbol tables must be rebuilt.</summary>
        public bool SymtabModified { get; set; }

        public Automationsstationen AS_Liste { get; private set; }

        public CSaGPBACnetManager BACnet { get; private set; }

        public IdMgr IdMgr { get; internal set; }

        /// <summary>The function block objects of the project's plans.</summary>
        public FbKonfiguration FbCfg { get; private set; }

        /// <summary>Names of the global flags that are set for this project (DispCondition of properties).</summary>
        public List<string> Flags = new List<string>();

        public HwKonfiguration HwCfg
        {
            get { return m_HwCfg; }
        }

        /// <summary>Reads the project from its folder.</summary>
        public static Anlage Load(string pfad)
        {
            Anlage anlage = new Anlage(pfad);
            anlage.m_HwCfg.Load();
            return anlage;
        }

        /// <summary>Writes the whole project.</summary>
        public void store(string reason)
        {
            m_HwCfg.store();
        }

        /// <summary>
        /// The id of the object that already carries the name: the PIO of a channel, in GLOBAL
        /// scope also the IdGeraet of a device. 0 when the name is free. Case is ignored.
        /// </summary>
        public uint FindUniqueName(string name, NameScope scope)
        {
            foreach (Automationsstation station in AS_Liste)
            {
                foreach (XML_Geraet g in station.Geraete)
                {
                    if (scope == NameScope.GLOBAL && Gleich(g.Bezeichnung, name)) return g.IdGeraet;
                    foreach (XML_EA ea in g.EaListe)
                    {
                        if (Gleich(ea.Eigenname, name)) return ea.PIO;
                    }
                }
            }
            return 0;
        }

        /// <summary>All devices of all stations.</summary>
        public IEnumerable<XML_Geraet> AlleGeraete()
        {
            foreach (Automationsstation station in AS_Liste)
            {
                foreach (XML_Geraet g in station.Geraete) yield return g;
            }
        }

        private static bool Gleich(string a, string b)
        {
            return a.Length > 0 && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
