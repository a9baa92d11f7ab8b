/*
 * Loads and saves a project's whole hardware configuration from and to one XML file in the project
 * folder. Load fills the Anlage step by step: root attributes, stations with their devices,
 * function block objects and parameters, dataset, substitute texts, BACnet objects, and last the
 * Modbus part, which looks up the devices read before it. store rebuilds the file from the Anlage
 * in the same sections and overwrites it, so every Save method here writes everything. NeuesGeraet
 * and Klasse map the Klasse attribute to a device type and back.
 */
using System;
using System.IO;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>
    /// The hardware configuration file HwCfg.xml of a project folder:
    /// &lt;HwCfg Anlage="..." IdZaehler="..." Flags="a,b"&gt;
    ///   &lt;AS IdAS="1" Name="..."&gt; &lt;Geraet Klasse="Zentralgeraet|IoGeraet|ModbusGeraet|Modem" ...&gt; ... &lt;/AS&gt;
    ///   &lt;FbCfg&gt; &lt;Objekt ID="..." .../&gt; &lt;Parameter ID="..." .../&gt; &lt;/FbCfg&gt;
    ///   &lt;DataSetProjekt&gt; &lt;Table Name="..."&gt; &lt;Row .../&gt; &lt;/Table&gt; &lt;/DataSetProjekt&gt;
    ///   &lt;BACnet&gt; &lt;Objekt IdBACnet="..." .../&gt; &lt;/BACnet&gt;
    /// &lt;/HwCfg&gt;
    /// Every Save... writes the whole file.
    /// </summary>
    public partial class HwKonfiguration
    {
        public const string DateiName = "HwCfg.xml";

        private readonly Anlage m_Anlage;

        public HwKonfiguration(Anlage anlage)
        {
            m_Anlage = anlage;
        }

        public string Datei
        {
            get { return Path.Combine(m_Anlage.Pfad, DateiName); }
        }

        public void SaveSingleHwCfg(XML_Geraet geraet)
        {
            store();
        }

        public void SaveSingleEA(XML_EA ea)
        {
            store();
        }

        public void ResetSymtabModified()
        {
            // Clears only SymtabModified; Modified is cleared by store.
            m_Anlage.SymtabModified = false;
        }

        public void Load()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Datei);
            XmlElement root = doc.DocumentElement;
            m_Anlage.Name = root.GetAttribute("Anlage");
            // The counter continues from the stored IdZaehler, so ids handed out after loading
            // follow those of earlier runs.
            m_Anlage.IdMgr = new IdMgr(GpConvert.ToUInt(root.GetAttribute("IdZaehler")));
            string flags = root.GetAttribute("Flags");
            // Splitting an empty string would add one empty flag, hence the length check. The
            // flags are appended to those already in the list.
            if (flags.Length > 0) m_Anlage.Flags.AddRange(flags.Split(','));

            foreach (XmlNode asNode in root.SelectNodes("AS"))
            {
                Automationsstation station = new Automationsstation();
                station.IdAS = GpConvert.ToUInt(((XmlElement)asNode).GetAttribute("IdAS"));
                station.Name = ((XmlElement)asNode).GetAttribute("Name");
                foreach (XmlNode gNode in asNode.SelectNodes("Geraet"))
                {
                    // An unknown Klasse makes NeuesGeraet throw ArgumentException, which ends Load
                    // with only the earlier stations added.
                    XML_Geraet geraet = NeuesGeraet(((XmlElement)gNode).GetAttribute("Klasse"));
                    // The station id is set on the device before the device's own ReadXml runs.
                    geraet.IdAS = station.IdAS;
                    geraet.ReadXml((XmlElement)gNode);
                    station.Geraete.Add(geraet);
                }
                m_Anlage.AS_Liste.Add(station);
            }

            XmlElement fbCfg = root["FbCfg"];
            // Objects and parameters are read only when the file has an FbCfg element.
            if (fbCfg != null) m_Anlage.FbCfg.ReadXml(fbCfg);
            if (fbCfg != null) m_Anlage.FbCfg.ReadParameter(fbCfg);
            m_Anlage.DataSetProjekt.ReadXml(root["DataSetProjekt"]);
            ReadErsatztexte(root);

            foreach (XmlNode oNode in root.SelectNodes("BACnet/Objekt"))
            {
                CSaGPItemBACnetObject obj = new CSaGPItemBACnetObject();
                obj.ReadXml((XmlElement)oNode);
                m_Anlage.BACnet.Objekte.Add(obj);
            }

            // Must come after the stations are read, because register entries are attached to
            // Modbus devices found among them.
            LoadModbus(root);
        }

        public void store()
        {
            XmlDocument doc = new XmlDocument();
            // A new document is built each time, so nothing survives from the old file that the
            // Anlage does not hold.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("HwCfg");
            root.SetAttribute("Anlage", m_Anlage.Name);
            root.SetAttribute("IdZaehler", m_Anlage.IdMgr.Zaehler.ToString());
            // An empty Flags list writes an empty attribute, which Load skips.
            root.SetAttribute("Flags", string.Join(",", m_Anlage.Flags.ToArray()));
            doc.AppendChild(root);

            foreach (Automationsstation station in m_Anlage.AS_Liste)
            {
                XmlElement asNode = doc.CreateElement("AS");
                asNode.SetAttribute("IdAS", station.IdAS.ToString());
                asNode.SetAttribute("Name", station.Name);
                foreach (XML_Geraet geraet in station.Geraete)
                {
                    XmlElement gNode = doc.CreateElement("Geraet");
                    gNode.SetAttribute("Klasse", Klasse(geraet));
                    geraet.WriteXml(gNode);
                    asNode.AppendChild(gNode);
                }
                root.AppendChild(asNode);
            }

            XmlElement fbCfg = doc.CreateElement("FbCfg");
            m_Anlage.FbCfg.WriteXml(fbCfg);
            m_Anlage.FbCfg.WriteParameter(fbCfg);
            root.AppendChild(fbCfg);

            XmlElement dataSet = doc.CreateElement("DataSetProjekt");
            m_Anlage.DataSetProjekt.WriteXml(dataSet);
            root.AppendChild(dataSet);

            XmlElement bacnet = doc.CreateElement("BACnet");
            foreach (CSaGPItemBACnetObject obj in m_Anlage.BACnet.Objekte)
            {
                XmlElement oNode = doc.CreateElement("Objekt");
                obj.WriteXml(oNode);
                bacnet.AppendChild(oNode);
            }
            root.AppendChild(bacnet);
            WriteErsatztexte(root);

            // StoreModbus writes into the FbCfg element appended above, so it must run after that
            // step.
            StoreModbus(root);

            doc.Save(Datei);
            // Modified is cleared only after Save returns; if saving throws, the project stays
            // marked as modified.
            m_Anlage.Modified = false;
        }

        private static XML_Geraet NeuesGeraet(string klasse)
        {
            switch (klasse)
            {
                case "Zentralgeraet": return new XML_Zentralgeraet();
                case "IoGeraet": return new XML_IoGeraet();
                case "ModbusGeraet": return new XML_ModbusGeraet();
                case "Modem": return new XML_Modem();
            }
            throw new ArgumentException("Unbekannte Geraeteklasse " + klasse);
        }

        private static string Klasse(XML_Geraet geraet)
        {
            // The checks run in this order, and any other device is written as Modem. The names
            // must match those NeuesGeraet accepts, or the file cannot be loaded again.
            if (geraet is XML_Zentralgeraet) return "Zentralgeraet";
            if (geraet is XML_IoGeraet) return "IoGeraet";
            if (geraet is XML_ModbusGeraet) return "ModbusGeraet";
            return "Modem";
        }
    }
}
