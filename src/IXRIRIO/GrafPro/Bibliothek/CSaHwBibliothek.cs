using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.Bibliothek
{
    /// <summary>
    /// The hardware library: the channel types, the character sets of the station's texts and the
    /// device templates (each device type as it comes new, with its channels and their
    /// properties). It is read from a plain XML file:
    /// &lt;HwBibliothek&gt;
    ///   &lt;Kanaltyp Name="$KT_PT1000" Wert="0x00000004" Min=".." Max=".." Dim=".." NkStelle=".." Minwert=".." Maxwert=".."/&gt;
    ///     (Name = key of the type's text, Wert = bit pattern, the rest = default range of the type)
    ///   &lt;Zeichensatz Name="ZS_ERSATZTEXT" Zeichen="..." MaxLen="16"/&gt;
    ///   &lt;Geraet Klasse="Zentralgeraet|IoGeraet" Name=".." Geraetetyp=".."&gt; as in HwCfg.xml &lt;/Geraet&gt;
    /// &lt;/HwBibliothek&gt;
    /// </summary>
    public class CSaHwBibliothek
    {
        private readonly List<XML_Geraet> m_Vorlagen = new List<XML_Geraet>();

        /// <summary>The channel types in library order.</summary>
        public SaPropertyList Kanaltypen = new SaPropertyList();

        public SaZeichensatzListe Zeichensaetze = new SaZeichensatzListe();

        public static CSaHwBibliothek Load(string datei)
        {
            CSaHwBibliothek bibl = new CSaHwBibliothek();
            XmlDocument doc = new XmlDocument();
            doc.Load(datei);
            XmlElement root = doc.DocumentElement;
            bibl.Kanaltypen = XmlPropertyList.Read(root, "Kanaltyp");
            foreach (SaProperty zs in XmlPropertyList.Read(root, "Zeichensatz"))
            {
                bibl.Zeichensaetze.Add(new SaZeichensatz(zs.Name, zs["Zeichen"], zs.GetItemInt("MaxLen")));
            }
            foreach (XmlNode node in root.SelectNodes("Geraet"))
            {
                XML_Geraet g;
                if (((XmlElement)node).GetAttribute("Klasse") == "Zentralgeraet") g = new XML_Zentralgeraet();
                else g = new XML_IoGeraet();
                g.ReadXml((XmlElement)node);
                bibl.m_Vorlagen.Add(g);
            }
            return bibl;
        }

        /// <summary>The template of a central device type, e.g. "6610"; null if the library has none.</summary>
        public XML_Zentralgeraet Vorlage_Zentralgeraet(string geraetetyp)
        {
            return Vorlage(geraetetyp) as XML_Zentralgeraet;
        }

        /// <summary>The template of an I/O device type, e.g. "6620"; null if the library has none.</summary>
        public XML_IoGeraet Vorlage_IoGeraet(string geraetetyp)
        {
            return Vorlage(geraetetyp) as XML_IoGeraet;
        }

        /// <summary>The channel type with that bit pattern, or null.</summary>
        public SaProperty FindKanaltyp(string wert)
        {
            foreach (SaProperty typ in Kanaltypen)
            {
                if (typ.Wert == wert) return typ;
            }
            return null;
        }

        private XML_Geraet Vorlage(string geraetetyp)
        {
            foreach (XML_Geraet g in m_Vorlagen)
            {
                if (g.Geraetetyp == geraetetyp) return g;
            }
            return null;
        }
    }
}
