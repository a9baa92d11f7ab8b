/*
 * Reads and writes the Modbus part of the project: the plan objects' Modbus datapoints inside
 * FbCfg and the register table under ModbusReg. Each register entry is tied to its Modbus device
 * through IDGeraet, so the devices must already be loaded when LoadModbus runs.
 */
using System;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>
    /// The Modbus part of HwCfg.xml: the register table as &lt;ModbusReg&gt;&lt;Reg .../&gt;&lt;/ModbusReg&gt;
    /// and the plan objects' Modbus datapoints as &lt;ModbusObjekt .../&gt; in &lt;FbCfg&gt;.
    /// </summary>
    public partial class HwKonfiguration
    {
        /// <summary>Writes the register table (with the whole file).</summary>
        public void SaveModbus()
        {
            store();
        }

        private void LoadModbus(XmlElement root)
        {
            XmlElement fbCfg = root["FbCfg"];
            if (fbCfg != null) m_Anlage.FbCfg.AdminObj.ReadXml(fbCfg);

            // Each Reg is handed to ModbusDpkt.ReadXml once for every Modbus device with the
            // matching IDGeraet. An entry with no such device, or one for which ReadXml returns
            // null, is dropped.
            m_Anlage.ModbusReg.Clear();
            foreach (XmlNode node in root.SelectNodes("ModbusReg/Reg"))
            {
                XmlElement e = (XmlElement)node;
                foreach (XML_Geraet g in m_Anlage.AlleGeraete())
                {
                    if (g is XML_ModbusGeraet && g.IdGeraet == GpConvert.ToUInt(e.GetAttribute("IDGeraet")))
                    {
                        ModbusDpkt d = ModbusDpkt.ReadXml(e, (XML_ModbusGeraet)g);
                        if (d != null) m_Anlage.ModbusReg.Add(d);
                    }
                }
            }
        }

        private void StoreModbus(XmlElement root)
        {
            // Relies on store having appended FbCfg to root first, so the ModbusObjekt elements
            // follow its Objekt and Parameter children.
            m_Anlage.FbCfg.AdminObj.WriteXml(root["FbCfg"]);

            XmlElement tab = root.OwnerDocument.CreateElement("ModbusReg");
            foreach (ModbusDpkt d in m_Anlage.ModbusReg)
            {
                XmlElement e = root.OwnerDocument.CreateElement("Reg");
                d.WriteXml(e);
                tab.AppendChild(e);
            }
            root.AppendChild(tab);
        }
    }
}
