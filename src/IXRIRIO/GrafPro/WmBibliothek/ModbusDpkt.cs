using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// A register of a Modbus device. In the device template (XML_ModbusGeraet.st_Holdings,
    /// st_Coils) it describes what the register is; in the project's register table
    /// (Anlage.ModbusReg) it is a datapoint with its own ID. Xml_Prop is the template register:
    /// its name is the register number, its items Prefix, Bezeichnung, Kommentar, Zugriff
    /// ("R", "W" or "RW"), Einheit/NkStelle or Text0/Text1, and for a Romutec card ModulTyp and
    /// Offset (register = the slot's Adr + Offset).
    /// </summary>
    public class ModbusDpkt
    {
        /// <summary>The device; set for datapoints of the register table.</summary>
        public XML_ModbusGeraet m_Modbus;

        private string m_Kommentar = "";

        protected ModbusDpkt(SaProperty xmlProp)
        {
            Xml_Prop = xmlProp;
            Register = GpConvert.ToUInt(xmlProp.Name);
            ModulTyp = xmlProp["ModulTyp"];
            Steckplatz = "";
        }

        protected ModbusDpkt(ModbusDpkt src)
        {
            m_Modbus = src.m_Modbus;
            m_Kommentar = src.m_Kommentar;
            Xml_Prop = src.Xml_Prop;
            ID = src.ID;
            IDGeraet = src.IDGeraet;
            IDLink = src.IDLink;
            Register = src.Register;
            ModulTyp = src.ModulTyp;
            Steckplatz = src.Steckplatz;
        }

        /// <summary>Datapoint ID from the IdMgr; 0 while the register is no datapoint.</summary>
        public uint ID { get; set; }

        public uint IDGeraet { get; set; }

        /// <summary>The plan object that uses the datapoint (FbCfg.AdminObj); 0 = none.</summary>
        public uint IDLink { get; set; }

        public uint Register { get; internal set; }

        /// <summary>Card type of a Romutec point, "" otherwise.</summary>
        public string ModulTyp { get; internal set; }

        /// <summary>Card slot (name of the m_Typen property) of a Romutec point, "" otherwise.</summary>
        public string Steckplatz { get; internal set; }

        public SaProperty Xml_Prop { get; private set; }

        public string Name
        {
            get { return Xml_Prop.Name; }
        }

        public string Prefix
        {
            get { return Xml_Prop["Prefix"]; }
        }

        public string RegisterString
        {
            get { return Register.ToString(); }
        }

        public string Bezeichnung
        {
            get { return Xml_Prop.Bezeichnung; }
        }

        /// <summary>The user's comment; without one the template's.</summary>
        public string Kommentar
        {
            get { return m_Kommentar != "" ? m_Kommentar : Xml_Prop["Kommentar"]; }
            set { m_Kommentar = value ?? ""; }
        }

        /// <summary>The user's comment only, "" when there is none.</summary>
        public string KommentarEx
        {
            get { return m_Kommentar; }
        }

        public bool IsAnalog
        {
            get { return this is ModbusHolding; }
        }

        public bool IsBinary
        {
            get { return this is ModbusCoil; }
        }

        public bool IsReadOnly
        {
            get { return Xml_Prop["Zugriff"] == "R"; }
        }

        public bool IsWriteOnly
        {
            get { return Xml_Prop["Zugriff"] == "W"; }
        }

        public string GeraeteKennung
        {
            get { return m_Modbus != null ? m_Modbus.Geraetetyp : ""; }
        }

        #region XML
        /// <summary>
        /// A datapoint of the register table from its element
        /// &lt;Reg ID IDGeraet Register Kommentar ModulTyp Steckplatz/&gt;; the ID's group says
        /// holding or coil. Null when the device's template has no such register.
        /// </summary>
        public static ModbusDpkt ReadXml(XmlElement e, XML_ModbusGeraet dev)
        {
            uint id = GpConvert.ToUInt(e.GetAttribute("ID"));
            uint reg = GpConvert.ToUInt(e.GetAttribute("Register"));
            bool binaer = (id >> 24) == (uint)IDKenner.ModuleModbusBinaer;
            ModbusDpkt vorlage = dev.FindVorlage(reg, binaer, e.GetAttribute("ModulTyp"), e.GetAttribute("Steckplatz"));
            if (vorlage == null) return null;

            ModbusDpkt d = binaer ? (ModbusDpkt)new ModbusCoil(vorlage) : new ModbusHolding(vorlage);
            d.ID = id;
            d.IDGeraet = dev.IdGeraet;
            d.m_Modbus = dev;
            d.Register = reg;
            d.Steckplatz = e.GetAttribute("Steckplatz");
            d.m_Kommentar = e.GetAttribute("Kommentar");
            return d;
        }

        public void WriteXml(XmlElement e)
        {
            e.SetAttribute("ID", GpConvert.ToHex(ID));
            e.SetAttribute("IDGeraet", IDGeraet.ToString());
            e.SetAttribute("Register", Register.ToString());
            e.SetAttribute("Kommentar", m_Kommentar);
            e.SetAttribute("ModulTyp", ModulTyp);
            e.SetAttribute("Steckplatz", Steckplatz);
        }
        #endregion
    }

    /// <summary>An analog register (holding register).</summary>
    public class ModbusHolding : ModbusDpkt
    {
        public ModbusHolding(SaProperty xmlProp) : base(xmlProp)
        {
        }

        public ModbusHolding(ModbusDpkt src) : base(src)
        {
        }

        public string Einheit
        {
            get { return Xml_Prop["Einheit"]; }
        }

        /// <summary>Decimal places of the value, as text.</summary>
        public string NkStelle
        {
            get { return Xml_Prop["NkStelle"]; }
        }
    }

    /// <summary>A binary register (coil).</summary>
    public class ModbusCoil : ModbusDpkt
    {
        public ModbusCoil(SaProperty xmlProp) : base(xmlProp)
        {
        }

        public ModbusCoil(ModbusDpkt src) : base(src)
        {
        }

        /// <summary>Text of the state 0.</summary>
        public string Text0
        {
            get { return Xml_Prop["Text0"]; }
        }

        /// <summary>Text of the state 1.</summary>
        public string Text1
        {
            get { return Xml_Prop["Text1"]; }
        }
    }

    /// <summary>Registers of a device by register number.</summary>
    public class ModbusDpktRegList : SortedDictionary<uint, ModbusDpkt>
    {
    }

    public class ModbusHoldingList : SortedDictionary<uint, ModbusHolding>
    {
    }

    public class ModbusCoilList : SortedDictionary<uint, ModbusCoil>
    {
    }

    /// <summary>A register of a device that the host opens FormEditModbus on.</summary>
    public class ModInfo
    {
        public ModInfo(XML_ModbusGeraet geraet, uint register, bool isAnalog)
        {
            XML_ModbusGeraet = geraet;
            Register = register;
            IsAnalog = isAnalog;
        }

        public XML_ModbusGeraet XML_ModbusGeraet { get; private set; }

        public uint Register { get; private set; }

        public bool IsAnalog { get; private set; }
    }
}
