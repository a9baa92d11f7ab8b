using System;
using System.Collections.Generic;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// The loaded projects; the host opens one with OpenProjekt.
    /// </summary>
    public static partial class Daten
    {
        private static readonly Dictionary<string, Anlage> m_Projekte = new Dictionary<string, Anlage>();

        public static Anlage CurrentProjekt { get; private set; }

        /// <summary>The loaded project of that name, or null.</summary>
        public static Anlage GetProjekt(string anlagenName)
        {
            Anlage anlage;
            return anlagenName != null && m_Projekte.TryGetValue(anlagenName, out anlage) ? anlage : null;
        }

        /// <summary>
        /// Loads the project of a folder and makes it the current one: Globals then hold its
        /// stations, name and id manager, and XML_EA.eaTab its channels.
        /// </summary>
        public static Anlage OpenProjekt(string pfad)
        {
            Anlage anlage = Anlage.Load(pfad);
            m_Projekte[anlage.Name] = anlage;
            CurrentProjekt = anlage;

            Globals.AS_Liste = anlage.AS_Liste;
            Globals.AnlageName = anlage.Name;
            Globals.IdMgr = anlage.IdMgr;
            Globals.Geraete_Liste = new IXRIRIO.GrafPro.HwUtils.HwGeraete(anlage);
            XML_EA.eaTab.Clear();
            foreach (XML_Geraet g in anlage.AlleGeraete())
            {
                foreach (XML_EA ea in g.EaListe) XML_EA.eaTab[ea.PIO] = ea;
            }
            return anlage;
        }
    }

    /// <summary>
    /// What the dialogs share with the host program and each other.
    /// </summary>
    public static partial class Globals
    {
        public static readonly GpMessenger GrafProMessenger = new GpMessenger();

        /// <summary>The host's main window (a Form).</summary>
        public static object AppForm;

        /// <summary>The stations of the current project (Automationsstationen).</summary>
        public static object AS_Liste;

        public static string AnlageName = "";

        /// <summary>The id manager of the current project (DbUtils.IdMgr).</summary>
        public static object IdMgr;

        /// <summary>True while the program is connected to the stations.</summary>
        public static bool OnlineBetrieb;

        /// <summary>True while online: what may only change offline is read-only.</summary>
        public static bool Online;

        /// <summary>True when the current project sets the flag that a property's DispCondition names.</summary>
        public static bool GlobalFlag(string condition)
        {
            Anlage anlage = Daten.CurrentProjekt;
            return anlage != null && anlage.Flags.Contains(condition);
        }
    }
}
