using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>A parameter of a plan's function block: its id, original name and present value.</summary>
    public class CSaGPItemParameter
    {
        public uint ID;
        public string Name = "";
        public string Wert = "";
    }

    /// <summary>
    /// The parameters of the plans' function blocks, stored as &lt;Parameter ID Name Wert/&gt; in FbCfg.
    /// </summary>
    public partial class FbKonfiguration
    {
        private readonly List<CSaGPItemParameter> m_Parameter = new List<CSaGPItemParameter>();

        public List<CSaGPItemParameter> Parameter
        {
            get { return m_Parameter; }
        }

        /// <summary>The datapoint of that id: a parameter (CSaGPItemParameter) or a function block object (IoInfo); null when none.</summary>
        public object DP(uint id)
        {
            foreach (CSaGPItemParameter p in m_Parameter)
            {
                if (p.ID == id) return p;
            }
            return Find(id);
        }

        public void ReadParameter(XmlElement node)
        {
            foreach (XmlNode child in node.SelectNodes("Parameter"))
            {
                XmlElement e = (XmlElement)child;
                CSaGPItemParameter p = new CSaGPItemParameter();
                p.ID = GpConvert.ToUInt(e.GetAttribute("ID"));
                p.Name = e.GetAttribute("Name");
                p.Wert = e.GetAttribute("Wert");
                m_Parameter.Add(p);
            }
        }

        public void WriteParameter(XmlElement node)
        {
            foreach (CSaGPItemParameter p in m_Parameter)
            {
                XmlElement e = node.OwnerDocument.CreateElement("Parameter");
                e.SetAttribute("ID", GpConvert.ToHex(p.ID));
                e.SetAttribute("Name", p.Name);
                e.SetAttribute("Wert", p.Wert);
                node.AppendChild(e);
            }
        }
    }
}
