using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.TurboDataSet
{
    /// <summary>
    /// A table of the project's data set: rows of named columns, all values as text.
    /// </summary>
    public class TurboDataTableGP
    {
        private readonly List<SaProperty> m_Rows = new List<SaProperty>();

        public TurboDataTableGP(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int rowCount
        {
            get { return m_Rows.Count; }
        }

        /// <summary>The column's value in the row; "" when the row has no such column.</summary>
        public string getItem(string col, int row)
        {
            return m_Rows[row].GetItemString(col);
        }

        public uint getItemUInt(string col, int row)
        {
            return m_Rows[row].GetItemUInt(col);
        }

        /// <summary>Adds a row; the items of the property are its columns.</summary>
        public void addRow(SaProperty row)
        {
            m_Rows.Add(row);
        }

        internal IEnumerable<SaProperty> Rows
        {
            get { return m_Rows; }
        }
    }

    /// <summary>
    /// The project's tables by name (Anlage.DataSetProjekt), stored as
    /// &lt;DataSetProjekt&gt;&lt;Table Name&gt;&lt;Row column="value" .../&gt;&lt;/Table&gt;&lt;/DataSetProjekt&gt;.
    /// </summary>
    public class TurboDataSetGP
    {
        private readonly Dictionary<string, TurboDataTableGP> m_Tables = new Dictionary<string, TurboDataTableGP>();

        /// <summary>The table (a TurboDataTableGP) of that name; a table the project lacks is added empty.</summary>
        public object getTable(string name)
        {
            TurboDataTableGP tab;
            if (!m_Tables.TryGetValue(name, out tab))
            {
                tab = new TurboDataTableGP(name);
                m_Tables[name] = tab;
            }
            return tab;
        }

        public void ReadXml(XmlElement node)
        {
            if (node == null) return;
            foreach (XmlNode t in node.SelectNodes("Table"))
            {
                TurboDataTableGP tab = (TurboDataTableGP)getTable(((XmlElement)t).GetAttribute("Name"));
                foreach (XmlNode r in t.SelectNodes("Row"))
                {
                    SaProperty row = new SaProperty("Row");
                    foreach (XmlAttribute a in r.Attributes) row.Items.Add(new SaPropertyItem(a.Name, a.Value));
                    tab.addRow(row);
                }
            }
        }

        public void WriteXml(XmlElement node)
        {
            foreach (TurboDataTableGP tab in m_Tables.Values)
            {
                XmlElement t = node.OwnerDocument.CreateElement("Table");
                t.SetAttribute("Name", tab.Name);
                foreach (SaProperty row in tab.Rows)
                {
                    XmlElement r = node.OwnerDocument.CreateElement("Row");
                    foreach (SaPropertyItem item in row.Items) r.SetAttribute(item.Name, item.Wert ?? "");
                    t.AppendChild(r);
                }
                node.AppendChild(t);
            }
        }
    }
}
