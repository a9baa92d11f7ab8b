using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// A modem of the station. Besides the standard properties its Geraet element holds:
    ///   &lt;Kennwert .../&gt;     what the modem type offers, e.g. "Rufnummernliste" (it keeps a number list)
    ///   &lt;Eigenschaft .../&gt;  its settings (Pos "1" ones are shown); "COL3" names the item shown in a third column
    ///   &lt;Verbindung Name=".."&gt; a connection with its settings as Property children, e.g. IP_CLIENT, IP_SERVER
    ///   &lt;Rufnummer&gt;        an entry of the number list with its Property children Rufnummer, IP and Name
    /// </summary>
    public class XML_Modem : XML_Geraet
    {
        public SaPropertyList Kennwerte = new SaPropertyList();
        public SaPropertyList Eigenschaften = new SaPropertyList();

        /// <summary>The connections: each entry a SaPropertyList under the connection's name.</summary>
        public ListObjectList Verbindungen = new ListObjectList();

        /// <summary>The number list: each entry a SaPropertyList (Rufnummer, IP, Name) under "Num".</summary>
        public ListObjectList Rufnummern = new ListObjectList();

        /// <summary>A new, empty entry for the number list.</summary>
        public SaPropertyList NeueRufnummer()
        {
            SaPropertyList rNum = new SaPropertyList();
            rNum.Add(NeuerEintrag("Rufnummer", "$Modem_Dlg_Rufnummer", "String"));
            rNum.Add(NeuerEintrag("IP", "DLG_TITLE_IP_Adresse", "IP4"));
            rNum.Add(NeuerEintrag("Name", "$Modem_Dlg_Name", "String"));
            return rNum;
        }

        public override void ReadXml(XmlElement node)
        {
            base.ReadXml(node);
            Kennwerte = XmlPropertyList.Read(node, "Kennwert");
            Eigenschaften = XmlPropertyList.Read(node, "Eigenschaft");
            Verbindungen = new ListObjectList();
            Rufnummern = new ListObjectList();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "Verbindung") Verbindungen.Add(((XmlElement)child).GetAttribute("Name"), XmlPropertyList.Read((XmlElement)child, "Property"));
                else if (child.Name == "Rufnummer") Rufnummern.Add("Num", XmlPropertyList.Read((XmlElement)child, "Property"));
            }
        }

        public override void WriteXml(XmlElement node)
        {
            base.WriteXml(node);
            XmlPropertyList.Write(node, "Kennwert", Kennwerte);
            XmlPropertyList.Write(node, "Eigenschaft", Eigenschaften);
            foreach (ListObject v in Verbindungen.Listen)
            {
                XmlElement e = node.OwnerDocument.CreateElement("Verbindung");
                e.SetAttribute("Name", v.Key);
                XmlPropertyList.Write(e, "Property", v.MyObject as SaPropertyList);
                node.AppendChild(e);
            }
            foreach (ListObject r in Rufnummern.Listen)
            {
                XmlElement e = node.OwnerDocument.CreateElement("Rufnummer");
                XmlPropertyList.Write(e, "Property", r.MyObject as SaPropertyList);
                node.AppendChild(e);
            }
        }

        private static SaProperty NeuerEintrag(string name, string bezeichnung, string typ)
        {
            SaProperty p = new SaProperty(name, bezeichnung, "");
            p.Typ = typ;
            p.Change = "Yes";
            return p;
        }
    }
}
