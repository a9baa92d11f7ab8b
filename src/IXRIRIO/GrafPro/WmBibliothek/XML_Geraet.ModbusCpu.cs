using System;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    public partial class XML_Geraet
    {
        /// <summary>The classic Modbus settings of a central device's CPU (SlaveAdr, BaudRate, RecvTimeout, ...).</summary>
        public SaPropertyList m_PListModbus = new SaPropertyList();

        /// <summary>The extended Modbus configuration; null when the device has none.</summary>
        public ModbusExtension m_oModbusExt;

        /// <summary>
        /// While the CPU is a Modbus slave: which channel answers at which register. One entry per
        /// channel, named by its PIO in hex, items Register and Typ ("Holding" or "Coil").
        /// </summary>
        public SaPropertyList m_ModbusSlaveTab = new SaPropertyList();
    }

    /// <summary>
    /// A central device keeps its Modbus data as child elements: Modbus (one per setting),
    /// ModbusExtension and ModbusSlave (one per slave table entry).
    /// </summary>
    public partial class XML_Zentralgeraet
    {
        public override void ReadXml(XmlElement node)
        {
            base.ReadXml(node);
            m_PListModbus = XmlPropertyList.Read(node, "Modbus");
            m_oModbusExt = node["ModbusExtension"] != null ? new ModbusExtension(node["ModbusExtension"]) : null;
            m_ModbusSlaveTab = XmlPropertyList.Read(node, "ModbusSlave");
        }

        public override void WriteXml(XmlElement node)
        {
            base.WriteXml(node);
            XmlPropertyList.Write(node, "Modbus", m_PListModbus);
            if (m_oModbusExt != null)
            {
                XmlElement ext = node.OwnerDocument.CreateElement("ModbusExtension");
                m_oModbusExt.WriteXml(ext);
                node.AppendChild(ext);
            }
            XmlPropertyList.Write(node, "ModbusSlave", m_ModbusSlaveTab);
        }
    }
}
