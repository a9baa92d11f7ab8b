using System;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// The extended Modbus configuration of a central device (Schnittstelle3 "aktiv"), stored as
    /// &lt;ModbusExtension Modus SlaveAdr BaudRate/&gt; in the device's element. It is in use
    /// (IsValid) once a mode is set.
    /// </summary>
    public class ModbusExtension
    {
        public enum Betriebsart
        {
            Keine,
            Master,
            Slave,
        }

        public ModbusExtension()
        {
            SlaveAdr = 1;
            BaudRate = 19200;
        }

        public ModbusExtension(ModbusExtension src)
        {
            Modus = src.Modus;
            SlaveAdr = src.SlaveAdr;
            BaudRate = src.BaudRate;
        }

        public ModbusExtension(XmlElement node)
            : this()
        {
            Betriebsart modus;
            if (Enum.TryParse(node.GetAttribute("Modus"), out modus)) Modus = modus;
            if (node.HasAttribute("SlaveAdr")) SlaveAdr = GpConvert.ToUInt(node.GetAttribute("SlaveAdr"));
            if (node.HasAttribute("BaudRate")) BaudRate = GpConvert.ToUInt(node.GetAttribute("BaudRate"));
        }

        public Betriebsart Modus { get; set; }

        /// <summary>The CPU's own address while it is a slave (1..247).</summary>
        public uint SlaveAdr { get; set; }

        public uint BaudRate { get; set; }

        public bool IsValid
        {
            get { return Modus != Betriebsart.Keine; }
        }

        public bool IsModbusSlave
        {
            get { return Modus == Betriebsart.Slave; }
        }

        public void WriteXml(XmlElement node)
        {
            node.SetAttribute("Modus", Modus.ToString());
            node.SetAttribute("SlaveAdr", SlaveAdr.ToString());
            node.SetAttribute("BaudRate", BaudRate.ToString());
        }
    }
}
