using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// The type of a channel: a bit pattern ("Wert", e.g. "0x00000001" for binary) and the key of
    /// its name (StrTyp).
    /// </summary>
    public partial class Kanaltyp
    {
        public string StrTyp = "";
        public string Wert = "0x00000000";

        public Kanaltyp()
        {
        }

        public Kanaltyp(Kanaltyp src)
        {
            StrTyp = src.StrTyp;
            Wert = src.Wert;
            Property = new SaProperty(src.Property);
        }

        public uint uiBitmuster
        {
            get { return GpConvert.ToUInt(Wert); }
        }

        public bool IsBinary
        {
            get { return uiBitmuster == 0x00000001 || uiBitmuster == 0x00000800 || uiBitmuster == 0x80000001; }
        }

        public bool IsCounter
        {
            get { return uiBitmuster == 0x80000008 || uiBitmuster == 0x80000010; }
        }
    }

    /// <summary>
    /// One I/O channel of a device with its datapoint ids: PIO is the standard point (the
    /// present value), internID the calculated value and zwangshandID the forced (manual) value.
    /// Name, comment, off/on texts and the other per-channel settings are properties of m_PropList.
    /// </summary>
    public partial class XML_EA
    {
        /// <summary>All channels of the loaded project by PIO.</summary>
        public static Hashtable eaTab = new Hashtable();

        public XML_Geraet Parent;
        public string FixName = "";
        public string Kanalnummer = "";
        public bool IsOutput;
        public uint PIO;
        public uint internID;
        public uint zwangshandID;
        /// <summary>Id of the function block the channel is linked to, 0 = none.</summary>
        public uint FB;
        public uint BACnetID;
        /// <summary>Check stamp, e.g. "OK, 3.12.2026"; "" when unchecked.</summary>
        public string Check = "";
        public Kanaltyp Kanaltyp = new Kanaltyp();
        public SaPropertyList m_PropList = new SaPropertyList();
        /// <summary>Measuring range of an analog channel: sMin, sMax, sDim (unit), decimals.</summary>
        public SaZahlenwert Messbereich = new SaZahlenwert(new SaProperty("Messbereich"));
        /// <summary>Process value range the measuring range is scaled to.</summary>
        public SaProzesswert Prozesswert = new SaProzesswert(new SaProperty("Prozesswert"));

        public XML_EA()
        {
        }

        public XML_EA(XML_EA src)
        {
            Copy(src);
        }

        public uint Id
        {
            get { return PIO; }
        }

        public int iKanal
        {
            get { return GpConvert.ToInt(Kanalnummer); }
        }

        public bool IsBinary
        {
            get { return Kanaltyp.IsBinary; }
        }

        public bool IsCounter
        {
            get { return Kanaltyp.IsCounter; }
        }

        public bool IsAnalog
        {
            get { return Kanaltyp.uiBitmuster != 0 && !IsBinary && !IsCounter; }
        }

        public string Eigenname
        {
            get { return m_PropList.GetValue("Eigenname") ?? ""; }
            set { m_PropList.SetValue("Eigenname", value); }
        }

        public string Kommentar
        {
            get { return m_PropList.GetValue("Kommentar") ?? ""; }
            set { m_PropList.SetValue("Kommentar", value); }
        }

        public XML_Klemme GetKlemme()
        {
            return new XML_Klemme(FixName);
        }

        public SaProperty FindProp(string name)
        {
            return m_PropList.Find(name);
        }

        /// <summary>Takes over everything of src, its identity included.</summary>
        public void Copy(XML_EA src)
        {
            Parent = src.Parent;
            FixName = src.FixName;
            Kanalnummer = src.Kanalnummer;
            IsOutput = src.IsOutput;
            PIO = src.PIO;
            internID = src.internID;
            zwangshandID = src.zwangshandID;
            CopyData(src, true);
        }

        /// <summary>
        /// Takes over the data of src (type, name, texts, settings) and keeps this channel's own
        /// place and ids. The link to a function block and BACnet moves along only on a move.
        /// </summary>
        public void Paste(XML_EA src, bool bVerschieben)
        {
            CopyData(src, bVerschieben);
        }

        /// <summary>Empties the channel: no name, comment, check or links.</summary>
        public void Reset()
        {
            Eigenname = "";
            Kommentar = "";
            Check = "";
            FB = 0;
            BACnetID = 0;
        }

        #region XML
        /// <summary>
        /// Reads the channel from its EA element: ids and type as attributes, m_PropList as
        /// Property child elements.
        /// </summary>
        public void ReadXml(XmlElement node)
        {
            FixName = node.GetAttribute("FixName");
            Kanalnummer = node.GetAttribute("Kanalnummer");
            IsOutput = node.GetAttribute("Richtung") == "A";
            PIO = GpConvert.ToUInt(node.GetAttribute("PIO"));
            internID = GpConvert.ToUInt(node.GetAttribute("internID"));
            zwangshandID = GpConvert.ToUInt(node.GetAttribute("zwangshandID"));
            FB = GpConvert.ToUInt(node.GetAttribute("FB"));
            BACnetID = GpConvert.ToUInt(node.GetAttribute("BACnetID"));
            Check = node.GetAttribute("Check");
            Kanaltyp.Wert = node.GetAttribute("Typ");
            Kanaltyp.StrTyp = node.GetAttribute("StrTyp");
            Kanaltyp.Property["Typlist"] = node.GetAttribute("Typlist");
            m_PropList = XmlPropertyList.Read(node, "Property");
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "Messbereich") Messbereich = new SaZahlenwert(new SaProperty(child));
                else if (child.Name == "Prozesswert") Prozesswert = new SaProzesswert(new SaProperty(child));
            }
        }

        public void WriteXml(XmlElement node)
        {
            node.SetAttribute("FixName", FixName);
            node.SetAttribute("Kanalnummer", Kanalnummer);
            node.SetAttribute("Richtung", IsOutput ? "A" : "E");
            node.SetAttribute("PIO", GpConvert.ToHex(PIO));
            node.SetAttribute("internID", GpConvert.ToHex(internID));
            node.SetAttribute("zwangshandID", GpConvert.ToHex(zwangshandID));
            node.SetAttribute("FB", GpConvert.ToHex(FB));
            node.SetAttribute("BACnetID", GpConvert.ToHex(BACnetID));
            node.SetAttribute("Check", Check);
            node.SetAttribute("Typ", Kanaltyp.Wert);
            node.SetAttribute("StrTyp", Kanaltyp.StrTyp);
            if (Kanaltyp.Property["Typlist"] != "") node.SetAttribute("Typlist", Kanaltyp.Property["Typlist"]);
            XmlPropertyList.Write(node, "Property", m_PropList);
            XmlPropertyList.WriteProperty(node, "Messbereich", Messbereich);
            XmlPropertyList.WriteProperty(node, "Prozesswert", Prozesswert);
        }
        #endregion

        private void CopyData(XML_EA src, bool mitVerknuepfung)
        {
            Kanaltyp = new Kanaltyp(src.Kanaltyp);
            m_PropList = new SaPropertyList(src.m_PropList);
            Messbereich = new SaZahlenwert(src.Messbereich);
            Prozesswert = new SaProzesswert(src.Prozesswert);
            Check = src.Check;
            if (mitVerknuepfung)
            {
                FB = src.FB;
                BACnetID = src.BACnetID;
            }
        }
    }

    public class XML_EAList : List<XML_EA>
    {
    }
}
