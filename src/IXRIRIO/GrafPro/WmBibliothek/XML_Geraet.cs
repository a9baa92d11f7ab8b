using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// A device of an automation station as the hardware configuration holds it: its standard
    /// properties (m_PropListStd: "Station"/"LogAdr", "Io_Adr", "IpAdr", "KommSperre",
    /// "Kommentar", ...) and its I/O channels.
    /// </summary>
    public partial class XML_Geraet
    {
        public uint IdAS;
        public uint IdGeraet;
        /// <summary>Device name, e.g. the type name from the hardware library.</summary>
        public string Name = "";
        public string Geraetetyp = "";
        public SaPropertyList m_PropListStd = new SaPropertyList();
        protected XML_EAList m_EaListe = new XML_EAList();

        public bool IsZentralgeraet
        {
            get { return this is XML_Zentralgeraet; }
        }

        public bool IsIoGeraet
        {
            get { return this is XML_IoGeraet; }
        }

        public bool IsModbus
        {
            get { return this is XML_ModbusGeraet; }
        }

        public XML_EAList EaListe
        {
            get { return m_EaListe; }
        }

        public string Bezeichnung
        {
            get { return Std("Bezeichnung"); }
            set { m_PropListStd.SetValue("Bezeichnung", value); }
        }

        public string Kommentar
        {
            get { return Std("Kommentar"); }
        }

        /// <summary>Logical address of an I/O device in its station.</summary>
        public string LogAdr
        {
            get { return Std("LogAdr"); }
        }

        /// <summary>
        /// Station number of the automation station's CPU; a device without its own "Station"
        /// gives its station's central device's.
        /// </summary>
        public string Station
        {
            get
            {
                Automationsstation station = Std("Station") == "" ? Automationsstationen.FindAs(IdAS) : null;
                return station != null && station.Zentralgeraet != null ? station.Zentralgeraet.Station : Std("Station");
            }
        }

        public uint StationUInt
        {
            get { return GpConvert.ToUInt(Station); }
        }

        /// <summary>Hardware address of the module on the bus, "0x...".</summary>
        public string io_addr
        {
            get { return Std("Io_Adr"); }
        }

        public void GetNumChannel(ref int nInputs, ref int nOutputs)
        {
            nInputs = nOutputs = 0;
            foreach (XML_EA ea in m_EaListe)
            {
                if (ea.IsOutput) nOutputs++;
                else nInputs++;
            }
        }

        public XML_EA FindEA(string fixName)
        {
            foreach (XML_EA ea in m_EaListe)
            {
                if (ea.FixName == fixName) return ea;
            }
            return null;
        }

        public XML_EA FindEA(XML_Klemme klemme)
        {
            return klemme == null ? null : FindEA(klemme.m_strNr);
        }

        /// <summary>The channel after the one named, or null at the end.</summary>
        public XML_EA FindNextEA(string fixName)
        {
            int i = IndexOf(fixName);
            return i >= 0 && i + 1 < m_EaListe.Count ? m_EaListe[i + 1] : null;
        }

        /// <summary>The channel before the one named, or null at the start.</summary>
        public XML_EA FindPrevEA(string fixName)
        {
            int i = IndexOf(fixName);
            return i > 0 ? m_EaListe[i - 1] : null;
        }

        public int GetMinInputKanal()
        {
            return KanalGrenze(false, true);
        }

        public int GetMaxInputKanal()
        {
            return KanalGrenze(false, false);
        }

        public int GetMinOutputKanal()
        {
            return KanalGrenze(true, true);
        }

        public int GetMaxOutputKanal()
        {
            return KanalGrenze(true, false);
        }

        private int KanalGrenze(bool output, bool min)
        {
            int result = 0;
            bool first = true;
            foreach (XML_EA ea in m_EaListe)
            {
                if (ea.IsOutput != output) continue;
                int k = ea.iKanal;
                if (first || (min ? k < result : k > result)) result = k;
                first = false;
            }
            return result;
        }

        private int IndexOf(string fixName)
        {
            for (int i = 0; i < m_EaListe.Count; i++)
            {
                if (m_EaListe[i].FixName == fixName) return i;
            }
            return -1;
        }

        protected string Std(string name)
        {
            return m_PropListStd.GetValue(name) ?? "";
        }

        #region XML
        /// <summary>
        /// Reads the device from its element of the hardware configuration: attributes IdGeraet,
        /// Name, Geraetetyp; child elements Property (m_PropListStd) and EA (channels).
        /// </summary>
        public virtual void ReadXml(XmlElement node)
        {
            IdGeraet = GpConvert.ToUInt(node.GetAttribute("IdGeraet"));
            Name = node.GetAttribute("Name");
            Geraetetyp = node.GetAttribute("Geraetetyp");
            m_PropListStd = XmlPropertyList.Read(node, "Property");
            m_EaListe.Clear();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name != "EA") continue;
                XML_EA ea = new XML_EA();
                ea.Parent = this;
                ea.ReadXml((XmlElement)child);
                m_EaListe.Add(ea);
            }
        }

        public virtual void WriteXml(XmlElement node)
        {
            node.SetAttribute("IdGeraet", IdGeraet.ToString());
            node.SetAttribute("Name", Name);
            node.SetAttribute("Geraetetyp", Geraetetyp);
            XmlPropertyList.Write(node, "Property", m_PropListStd);
            foreach (XML_EA ea in m_EaListe)
            {
                XmlElement e = node.OwnerDocument.CreateElement("EA");
                ea.WriteXml(e);
                node.AppendChild(e);
            }
        }
        #endregion
    }

    /// <summary>
    /// The central device of an automation station: the CPU with its own channels.
    /// </summary>
    public partial class XML_Zentralgeraet : XML_Geraet
    {
        /// <summary>Channel count as text; "0" for a CPU without channels.</summary>
        public string Kanaele
        {
            get { return m_EaListe.Count.ToString(); }
        }

        /// <summary>The CPU part of the central device, with "IpAdr" in its properties.</summary>
        public XML_Zentralgeraet Cpu
        {
            get { return this; }
        }
    }

    /// <summary>
    /// An I/O module on the station's bus.
    /// </summary>
    public class XML_IoGeraet : XML_Geraet
    {
    }

    /// <summary>
    /// A terminal of a device; its number is the fixed name of the channel on it.
    /// </summary>
    public class XML_Klemme
    {
        public string m_strNr = "";

        public XML_Klemme(string nr)
        {
            m_strNr = nr;
        }
    }
}
