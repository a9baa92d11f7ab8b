/*
 * Loads and writes the project's substitute texts for the binary off and on states and its list of
 * measuring-range units as part of HwCfg.xml. Loading replaces the Anlage's three lists with new
 * ones built from the file. Writing appends one element per list to the root, in the order off
 * texts, on texts, Dimensionen, and writes each one even when it is empty. SaveErsatztexte has no
 * separate file and writes everything through store.
 */
using System;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.DataBase
{
    public partial class Anlage
    {
        /// <summary>The substitute texts of the binary channels' off state (Globals.Ersatztexte_0).</summary>
        public Ersatztexte Ersatztexte_0 = new Ersatztexte();

        /// <summary>The substitute texts of the binary channels' on state (Globals.Ersatztexte_1).</summary>
        public Ersatztexte Ersatztexte_1 = new Ersatztexte();

        /// <summary>The units of the measuring ranges (Globals.DimensionList).</summary>
        public SaDimensionListe DimensionList = new SaDimensionListe();
    }

    /// <summary>
    /// Substitute texts and units in HwCfg.xml:
    /// &lt;Ersatztexte_0&gt;&lt;Text Wert="Aus"/&gt;...&lt;/Ersatztexte_0&gt; (likewise Ersatztexte_1),
    /// &lt;Dimensionen&gt;&lt;Dimension ID="0x44000001" BACnetID="62" Text="°C" Specification="Standard"/&gt;...&lt;/Dimensionen&gt;
    /// </summary>
    public partial class HwKonfiguration
    {
        /// <summary>Writes the substitute texts and units (with the whole file).</summary>
        public void SaveErsatztexte()
        {
            store();
        }

        private void ReadErsatztexte(XmlElement root)
        {
            // root[...] gives the first child element of that name or null, and ReadTexte turns a
            // missing element into an empty list rather than an error.
            m_Anlage.Ersatztexte_0 = ReadTexte(root["Ersatztexte_0"]);
            m_Anlage.Ersatztexte_1 = ReadTexte(root["Ersatztexte_1"]);
            // A new list is made before filling, so dimensions held before loading are not kept.
            m_Anlage.DimensionList = new SaDimensionListe();
            foreach (XmlNode node in root.SelectNodes("Dimensionen/Dimension"))
            {
                XmlElement e = (XmlElement)node;
                SaDimension dim = new SaDimension();
                dim.ID = GpConvert.ToUInt(e.GetAttribute("ID"));
                dim.BACnetID = GpConvert.ToInt(e.GetAttribute("BACnetID"));
                dim.Text = e.GetAttribute("Text");
                dim.Specification = e.GetAttribute("Specification");
                m_Anlage.DimensionList.Add(dim);
            }
        }

        private void WriteErsatztexte(XmlElement root)
        {
            WriteTexte(root, "Ersatztexte_0", m_Anlage.Ersatztexte_0);
            WriteTexte(root, "Ersatztexte_1", m_Anlage.Ersatztexte_1);
            // All Dimension elements go under one Dimensionen element, which the loader reads back
            // through the path Dimensionen/Dimension.
            XmlElement dims = root.OwnerDocument.CreateElement("Dimensionen");
            foreach (SaDimension dim in m_Anlage.DimensionList)
            {
                XmlElement e = root.OwnerDocument.CreateElement("Dimension");
                e.SetAttribute("ID", GpConvert.ToHex(dim.ID));
                e.SetAttribute("BACnetID", dim.BACnetID.ToString());
                e.SetAttribute("Text", dim.Text);
                e.SetAttribute("Specification", dim.Specification);
                dims.AppendChild(e);
            }
            root.AppendChild(dims);
        }

        private static Ersatztexte ReadTexte(XmlElement node)
        {
            Ersatztexte texte = new Ersatztexte();
            if (node == null) return texte;
            // Texts keep their document order, so the index of a text in the list matches its
            // position in the file.
            foreach (XmlNode t in node.SelectNodes("Text")) texte.Add(((XmlElement)t).GetAttribute("Wert"));
            return texte;
        }

        private static void WriteTexte(XmlElement root, string name, Ersatztexte texte)
        {
            XmlElement node = root.OwnerDocument.CreateElement(name);
            // An empty list still writes the element, and that element reads back as an empty
            // list.
            foreach (string text in texte)
            {
                XmlElement t = root.OwnerDocument.CreateElement("Text");
                t.SetAttribute("Wert", text);
                node.AppendChild(t);
            }
            root.AppendChild(node);
        }
    }
}
