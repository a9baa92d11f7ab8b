using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// One item of a property: "key=value" in the text form, an attribute in the XML form.
    /// </summary>
    public class SaPropertyItem
    {
        public string Name;
        public string Wert;

        public SaPropertyItem(string name, string wert)
        {
            Name = name;
            Wert = wert;
        }
    }

    /// <summary>
    /// A named property with its items. Value, label, type and change flag are items too
    /// ("Wert", "Bezeichnung", "Typ", "Change"), so the item accessors reach them as well.
    /// In text it is a section: "[Name]" and one "key=value" line per item; in XML an element
    /// whose attribute Name is the name and whose other attributes are the items.
    /// </summary>
    public class SaProperty
    {
        private string m_Name = "";
        private List<SaPropertyItem> m_Items = new List<SaPropertyItem>();

        public SaProperty()
        {
        }

        public SaProperty(string name)
        {
            m_Name = name;
        }

        public SaProperty(string name, string bezeichnung)
        {
            m_Name = name;
            Bezeichnung = bezeichnung;
        }

        public SaProperty(string name, string bezeichnung, string wert)
        {
            m_Name = name;
            Bezeichnung = bezeichnung;
            Wert = wert;
        }

        public SaProperty(SaProperty src)
        {
            m_Name = src.m_Name;
            foreach (SaPropertyItem item in src.m_Items)
                m_Items.Add(new SaPropertyItem(item.Name, item.Wert));
        }

        /// <summary>
        /// Reads an element: the attribute Name (else the element name) is the name, every other
        /// attribute an item. An element without a Wert attribute takes its text as value.
        /// </summary>
        public SaProperty(XmlNode node)
        {
            XmlAttribute attrName = node.Attributes != null ? node.Attributes["Name"] : null;
            m_Name = attrName != null ? attrName.Value : node.Name;
            if (node.Attributes != null)
            {
                foreach (XmlAttribute attr in node.Attributes)
                {
                    if (attr != attrName) m_Items.Add(new SaPropertyItem(attr.Name, attr.Value));
                }
            }
            if (Find("Wert") == null && node.InnerText.Length > 0) Wert = node.InnerText;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public List<SaPropertyItem> Items
        {
            get { return m_Items; }
        }

        public string Wert
        {
            get { return GetItemString("Wert"); }
            set { SetItemValue("Wert", value); }
        }

        public string Bezeichnung
        {
            get { return GetItemString("Bezeichnung"); }
            set { SetItemValue("Bezeichnung", value); }
        }

        public string Typ
        {
            get { return GetItemString("Typ"); }
            set { SetItemValue("Typ", value); }
        }

        /// <summary>"Yes" lets the user edit the value, "No" shows it read-only.</summary>
        public string Change
        {
            get { return GetItemString("Change"); }
            set { SetItemValue("Change", value); }
        }

        public bool bChange
        {
            get { return Change == "Yes"; }
            set { Change = value ? "Yes" : "No"; }
        }

        /// <summary>The values the user may choose from, the comma list of the item "Werteliste".</summary>
        public List<string> Werteliste
        {
            get { return GetItemList("Werteliste"); }
            set { SetItemValue("Werteliste", value == null ? "" : string.Join(",", value)); }
        }

        public string this[string item]
        {
            get { return GetItemString(item); }
            set { SetItemValue(item, value); }
        }

        /// <summary>The item's value, or "" when the property has no such item.</summary>
        public string GetItemString(string item)
        {
            SaPropertyItem it = Find(item);
            return it != null && it.Wert != null ? it.Wert : "";
        }

        public string GetItemValue(string item)
        {
            return GetItemString(item);
        }

        public int GetItemInt(string item)
        {
            return GpConvert.ToInt(GetItemString(item));
        }

        public uint GetItemUInt(string item)
        {
            return GpConvert.ToUInt(GetItemString(item));
        }

        /// <summary>The item's comma list; empty when the item is missing or empty.</summary>
        public List<string> GetItemList(string item)
        {
            List<string> list = new List<string>();
            string s = GetItemString(item);
            if (s.Length > 0) list.AddRange(s.Split(','));
            return list;
        }

        /// <summary>Sets the item, adding it when the property has none of that name.</summary>
        public void SetItemValue(string item, string wert)
        {
            SaPropertyItem it = Find(item);
            if (it != null) it.Wert = wert;
            else m_Items.Add(new SaPropertyItem(item, wert));
        }

        public void SetItemString(string item, string wert)
        {
            SetItemValue(item, wert);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[").Append(m_Name).Append("]\n");
            foreach (SaPropertyItem item in m_Items) sb.Append(item.Name).Append("=").Append(item.Wert).Append("\n");
            return sb.ToString();
        }

        private SaPropertyItem Find(string item)
        {
            foreach (SaPropertyItem it in m_Items)
            {
                if (it.Name == item) return it;
            }
            return null;
        }
    }
}
