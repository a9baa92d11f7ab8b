using System;
using System.IO;
using System.Reflection;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.E33_Utils.GrafPro
{
    public static partial class Daten
    {
        private static CSaHwBibliothek m_HwLibrary;

        /// <summary>The hardware library, read once from Resources\HwBibliothek.xml beside the library.</summary>
        public static CSaHwBibliothek HwLibrary
        {
            get
            {
                if (m_HwLibrary == null)
                {
                    string dir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                    m_HwLibrary = CSaHwBibliothek.Load(Path.Combine(Path.Combine(dir, "Resources"), "HwBibliothek.xml"));
                }
                return m_HwLibrary;
            }
        }

        /// <summary>PIOs of the channels changed in the dialogs, for the host to load into the stations.</summary>
        public static readonly IdListe TmpEaChanged = new IdListe();

        public static void AddToTmpEaChanged(uint pio)
        {
            if (!TmpEaChanged.Contains(pio)) TmpEaChanged.Add(pio);
        }
    }

    public static partial class Globals
    {
        /// <summary>The current project's off texts of binary channels.</summary>
        public static Ersatztexte Ersatztexte_0
        {
            get { return Daten.CurrentProjekt != null ? Daten.CurrentProjekt.Ersatztexte_0 : null; }
        }

        /// <summary>The current project's on texts of binary channels.</summary>
        public static Ersatztexte Ersatztexte_1
        {
            get { return Daten.CurrentProjekt != null ? Daten.CurrentProjekt.Ersatztexte_1 : null; }
        }

        /// <summary>The current project's units.</summary>
        public static SaDimensionListe DimensionList
        {
            get { return Daten.CurrentProjekt != null ? Daten.CurrentProjekt.DimensionList : null; }
        }

        /// <summary>The character sets of the hardware library.</summary>
        public static SaZeichensatzListe Zeichensaetze
        {
            get { return Daten.HwLibrary.Zeichensaetze; }
        }

        /// <summary>The channel clipboard shared by the device dialogs.</summary>
        public static SaEaClipboard EaClipboard;
    }
}
