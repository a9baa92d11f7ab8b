using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// A Modbus slave device that the station's CPU polls.
    /// </summary>
    public class XML_ModbusGeraet : XML_Geraet
    {
        /// <summary>IdGeraet of the central device whose CPU polls this device.</summary>
        public uint CpuID;

        public override void ReadXml(XmlElement node)
        {
            base.ReadXml(node);
            CpuID = GpConvert.ToUInt(node.GetAttribute("CpuID"));
        }

        public override void WriteXml(XmlElement node)
        {
            base.WriteXml(node);
            node.SetAttribute("CpuID", CpuID.ToString());
        }
    }
}
