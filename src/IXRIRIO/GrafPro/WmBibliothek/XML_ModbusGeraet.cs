using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// A Modbus slave device that the station's CPU polls. Besides its properties ("StationsNr",
    /// "CheckDP", ...) it carries the template of its type, as child elements of its Geraet
    /// element: the registers it offers (Holding, Coil), the columns the dialogs show for them
    /// (AnaFeld, BinFeld), the register lists for list objects (Liste) and, for a Romutec
    /// device, its card slots (Typ: value = card type, item Adr = first register of the slot).
    /// Which registers are project datapoints is the project's register table (SaHwTabUtils).
    /// </summary>
    public class XML_ModbusGeraet : XML_Geraet
    {
        /// <summary>IdGeraet of the central device whose CPU polls this device.</summary>
        public uint CpuID;

        /// <summary>Card slots of a Romutec device; null for other devices.</summary>
        public SaPropertyList m_Typen;

        /// <summary>Columns of the holding and coil grids: Pos, Breite, Wert (the template item shown).</summary>
        public SaPropertyList m_AnaFields = new SaPropertyList();
        public SaPropertyList m_BinFields = new SaPropertyList();

        /// <summary>Register lists (items Reg, Len) for list objects; null when the device has none.</summary>
        public SaPropertyList m_ListenParameter;

        public ModbusHoldingList st_Holdings = new ModbusHoldingList();
        public ModbusCoilList st_Coils = new ModbusCoilList();

        /// <summary>Modbus station address on the bus; "0" = not set.</summary>
        public string StationsNr
        {
            get { return Std("StationsNr"); }
        }

        public uint StationsNrUInt
        {
            get { return GpConvert.ToUInt(StationsNr); }
        }

        /// <summary>The address of a Modbus device is its station address.</summary>
        public new string LogAdr
        {
            get { return StationsNr; }
        }

        /// <summary>The device type's name in the library.</summary>
        public string IdBibl
        {
            get { return Name; }
        }

        /// <summary>A Romutec device takes its points from the cards in its slots.</summary>
        public bool IsRomutec
        {
            get { return m_Typen != null; }
        }

        public bool IsAnalogReg(uint reg)
        {
            return st_Holdings.ContainsKey(reg);
        }

        public bool IsBinaryReg(uint reg)
        {
            return st_Coils.ContainsKey(reg);
        }

        /// <summary>
        /// The template of the device's type: a device of that type with the template registers,
        /// columns, slots and lists, but no project data.
        /// </summary>
        public XML_ModbusGeraet GetModbusTemplate()
        {
            XML_ModbusGeraet t = new XML_ModbusGeraet();
            t.Name = Name;
            t.Geraetetyp = Geraetetyp;
            t.m_Typen = m_Typen;
            t.m_AnaFields = m_AnaFields;
            t.m_BinFields = m_BinFields;
            t.m_ListenParameter = m_ListenParameter;
            t.st_Holdings = st_Holdings;
            t.st_Coils = st_Coils;
            return t;
        }

        /// <summary>
        /// The template register of a datapoint: by register number, or for a Romutec point by card
        /// type and its offset in the slot. Null when the template has none.
        /// </summary>
        public ModbusDpkt FindVorlage(uint reg, bool binaer, string modulTyp, string steckplatz)
        {
            IEnumerable<ModbusDpkt> vorlagen = binaer ? (IEnumerable<ModbusDpkt>)st_Coils.Values : st_Holdings.Values;
            SaProperty slot = m_Typen != null ? m_Typen.Find(steckplatz) : null;
            foreach (ModbusDpkt v in vorlagen)
            {
                if (slot == null ? v.Register == reg
                    : v.ModulTyp == modulTyp && slot.GetItemUInt("Adr") + v.Xml_Prop.GetItemUInt("Offset") == reg)
                    return v;
            }
            return null;
        }

        public override void ReadXml(XmlElement node)
        {
            base.ReadXml(node);
            CpuID = GpConvert.ToUInt(node.GetAttribute("CpuID"));
            m_AnaFields = XmlPropertyList.Read(node, "AnaFeld");
            m_BinFields = XmlPropertyList.Read(node, "BinFeld");
            SaPropertyList typen = XmlPropertyList.Read(node, "Typ");
            m_Typen = typen.Count > 0 ? typen : null;
            SaPropertyList listen = XmlPropertyList.Read(node, "Liste");
            m_ListenParameter = listen.Count > 0 ? listen : null;

            st_Holdings.Clear();
            foreach (SaProperty p in XmlPropertyList.Read(node, "Holding"))
            {
                ModbusHolding h = new ModbusHolding(p);
                st_Holdings.Add(h.Register, h);
            }
            st_Coils.Clear();
            foreach (SaProperty p in XmlPropertyList.Read(node, "Coil"))
            {
                ModbusCoil c = new ModbusCoil(p);
                st_Coils.Add(c.Register, c);
            }
        }

        public override void WriteXml(XmlElement node)
        {
            base.WriteXml(node);
            node.SetAttribute("CpuID", CpuID.ToString());
            XmlPropertyList.Write(node, "AnaFeld", m_AnaFields);
            XmlPropertyList.Write(node, "BinFeld", m_BinFields);
            XmlPropertyList.Write(node, "Typ", m_Typen);
            XmlPropertyList.Write(node, "Liste", m_ListenParameter);
            foreach (ModbusHolding h in st_Holdings.Values) XmlPropertyList.WriteProperty(node, "Holding", h.Xml_Prop);
            foreach (ModbusCoil c in st_Coils.Values) XmlPropertyList.WriteProperty(node, "Coil", c.Xml_Prop);
        }
    }
}
