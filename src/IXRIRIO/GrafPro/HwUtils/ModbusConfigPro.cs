using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// One Modbus Pro device entry of a configuration file and its files:
    /// &lt;Geraet Name="device type" Bezeichnung XmlFile="HW...xml" DpktFile="MOD...xml"
    /// ImageFile SymbolFile FehlerSymbolFile AusfallSymbolFile SperrSymbolFile/&gt;.
    /// The setters write into the entry's node. The description and data point files lie in
    /// SrcPath (copies go to DstPath), the symbol files in the subfolder SymbolPfad there.
    /// </summary>
    public class ModbusConfigPro
    {
        /// <summary>Where the entry comes from: the project's configuration, a template, a project device offered for copying.</summary>
        public enum CfgTyp
        {
            CtHwConfig,
            Vorlage,
            Project,
        }

        public readonly CfgTyp m_Typ;
        /// <summary>Values changed (entry or description).</summary>
        public bool m_bModified;
        /// <summary>The device description changed and must be saved.</summary>
        public bool m_bXmlModified;
        /// <summary>A file of the entry is missing or the description cannot be read.</summary>
        public bool m_bInvalid;

        private readonly XmlElement m_Node;
        private string m_CheckDpkt = "";

        public ModbusConfigPro(CfgTyp typ, XmlNode geraetNode)
        {
            m_Typ = typ;
            m_Node = (XmlElement)geraetNode;
            SrcPath = DstPath = SymbolPfad = "";
            Geraet = new ModbusDeviceConfig();
        }

        /// <summary>A copy with its own node (not in any document) and its own description.</summary>
        public ModbusConfigPro(CfgTyp typ, ModbusConfigPro src)
        {
            m_Typ = typ;
            m_Node = (XmlElement)src.m_Node.Clone();
            CopyValues(src);
        }

        #region Values
        public XmlNode GeraeteNode
        {
            get { return m_Node; }
        }

        public ModbusDeviceConfig Geraet { get; private set; }

        public string GeraeteTyp
        {
            get { return m_Node.GetAttribute("Name"); }
            set { SetAttr("Name", value); }
        }

        public string Bezeichnung
        {
            get { return m_Node.GetAttribute("Bezeichnung"); }
            set { SetAttr("Bezeichnung", value); }
        }

        /// <summary>The device description HW*.xml.</summary>
        public string XmlFile
        {
            get { return m_Node.GetAttribute("XmlFile"); }
            set { SetAttr("XmlFile", value); }
        }

        /// <summary>The data point description MOD*.xml.</summary>
        public string DpktFile
        {
            get { return m_Node.GetAttribute("DpktFile"); }
            set { SetAttr("DpktFile", value); }
        }

        public string ImageFile
        {
            get { return m_Node.GetAttribute("ImageFile"); }
            set { SetAttr("ImageFile", value); }
        }

        public string SymbolFile
        {
            get { return m_Node.GetAttribute("SymbolFile"); }
            set { SetAttr("SymbolFile", value); }
        }

        public string FehlerSymbolFile
        {
            get { return m_Node.GetAttribute("FehlerSymbolFile"); }
            set { SetAttr("FehlerSymbolFile", value); }
        }

        public string AusfallSymbolFile
        {
            get { return m_Node.GetAttribute("AusfallSymbolFile"); }
            set { SetAttr("AusfallSymbolFile", value); }
        }

        public string SperrSymbolFile
        {
            get { return m_Node.GetAttribute("SperrSymbolFile"); }
            set { SetAttr("SperrSymbolFile", value); }
        }

        /// <summary>The check data point of the description (its CheckDP value); UpdateInfo writes it there.</summary>
        public string CheckDpkt
        {
            get { return m_CheckDpkt; }
            set { m_CheckDpkt = value ?? ""; }
        }

        public string SrcPath { get; set; }
        public string DstPath { get; set; }
        public string SymbolPfad { get; set; }

        private void SetAttr(string name, string value)
        {
            if (m_Node.GetAttribute(name) != (value ?? "")) m_Node.SetAttribute(name, value ?? "");
        }
        #endregion

        /// <summary>
        /// Reads the description from SrcPath. An entry of the project's configuration lies in
        /// the project folder; templates and project devices come with their paths set.
        /// Returns false (and sets m_bInvalid) when a file is missing or unreadable.
        /// </summary>
        public bool Init(ModbusHwConfig hwConfig)
        {
            if (m_Typ == CfgTyp.CtHwConfig) SrcPath = DstPath = ModbusHwConfig.GetModbusProjPath();
            if (SymbolPfad == "") SymbolPfad = hwConfig.SymbolPfad;

            Geraet = new ModbusDeviceConfig();
            m_bInvalid = !SrcFilesExist() || !Geraet.Load(Path.Combine(SrcPath, XmlFile));
            XmlElement check = Geraet.CheckDPNode as XmlElement;
            m_CheckDpkt = check != null ? check.GetAttribute("Wert") : "";
            return !m_bInvalid;
        }

        /// <summary>Takes over all values of src, a copy of its description and its change flags.</summary>
        public void CopyValues(ModbusConfigPro src)
        {
            GeraeteTyp = src.GeraeteTyp;
            Bezeichnung = src.Bezeichnung;
            XmlFile = src.XmlFile;
            DpktFile = src.DpktFile;
            ImageFile = src.ImageFile;
            SymbolFile = src.SymbolFile;
            FehlerSymbolFile = src.FehlerSymbolFile;
            AusfallSymbolFile = src.AusfallSymbolFile;
            SperrSymbolFile = src.SperrSymbolFile;
            CheckDpkt = src.CheckDpkt;
            SrcPath = src.SrcPath;
            DstPath = src.DstPath;
            SymbolPfad = src.SymbolPfad;
            Geraet = src.Geraet.Copy();
            m_bModified = src.m_bModified;
            m_bXmlModified = src.m_bXmlModified;
        }

        /// <summary>
        /// Writes the data point file and the check data point into the description. False when
        /// there is no loaded description to save.
        /// </summary>
        public bool UpdateInfo()
        {
            if (XmlFile == "" || !Geraet.IsLoaded) return false;
            Geraet.DpktDef = DpktFile;
            XmlElement check = Geraet.CheckDPNode as XmlElement;
            if (check != null) check.SetAttribute("Wert", CheckDpkt);
            return true;
        }

        /// <summary>True when the description and the data point file exist in SrcPath.</summary>
        public bool SrcFilesExist()
        {
            return XmlFile != "" && DpktFile != ""
                && File.Exists(Path.Combine(SrcPath, XmlFile)) && File.Exists(Path.Combine(SrcPath, DpktFile));
        }

        /// <summary>True when DstPath already holds the description or data point file with that suffix instead of the index.</summary>
        public bool CheckDestFile(string suffix)
        {
            foreach (string file in new string[] { XmlFile, DpktFile })
            {
                string name = "", aux = "", ext = "";
                ModbusHwConfig.GetModbusFileIndex(file, ref name, ref aux, ref ext);
                if (File.Exists(Path.Combine(DstPath, name + suffix + ext))) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The description file of one Modbus Pro device (HW*.xml):
    /// &lt;Geraetebeschreibung&gt; with &lt;DPKTBESCHREIBUNG Wert="MOD...xml"/&gt;, &lt;CheckDP Wert Typ Change/&gt;,
    /// &lt;Tooltip B H/&gt;, &lt;GeraetInfo X Y/&gt; and &lt;AusfallSymbol|WarnSymbol|PauseSymbol X Y Wert="file"/&gt;.
    /// The layout elements are read into properties; UpdateInfo writes their items back.
    /// </summary>
    public class ModbusDeviceConfig
    {
        private static readonly string[] m_PropNamen = { "Tooltip", "GeraetInfo", "AusfallSymbol", "WarnSymbol", "PauseSymbol" };

        private XmlDocument m_Doc;
        private readonly Dictionary<string, SaProperty> m_Props = new Dictionary<string, SaProperty>();

        public ModbusDeviceConfig()
        {
        }

        /// <summary>Reads the file; false (and no content) when it is missing or no valid XML.</summary>
        public bool Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(path);
            }
            catch (SystemException)
            {
                SetDocument(null);
                return false;
            }
            SetDocument(doc);
            return true;
        }

        /// <summary>Writes the description to path, first running UpdateInfo if bUpdateInfo.</summary>
        public void Save(string path, bool bUpdateInfo)
        {
            if (bUpdateInfo) UpdateInfo();
            m_Doc.Save(path);
        }

        /// <summary>Writes the items of the layout properties back into their elements.</summary>
        public void UpdateInfo()
        {
            foreach (KeyValuePair<string, SaProperty> p in m_Props)
            {
                XmlElement node = m_Doc.DocumentElement[p.Key];
                foreach (SaPropertyItem item in p.Value.Items) node.SetAttribute(item.Name, item.Wert);
            }
        }

        internal bool IsLoaded
        {
            get { return m_Doc != null; }
        }

        /// <summary>A copy with its own document, including property values not yet written back.</summary>
        internal ModbusDeviceConfig Copy()
        {
            ModbusDeviceConfig copy = new ModbusDeviceConfig();
            if (m_Doc != null)
            {
                UpdateInfo();
                copy.SetDocument((XmlDocument)m_Doc.CloneNode(true));
            }
            return copy;
        }

        private void SetDocument(XmlDocument doc)
        {
            m_Doc = doc;
            m_Props.Clear();
            if (doc == null || doc.DocumentElement == null) return;
            foreach (string name in m_PropNamen)
            {
                XmlElement node = doc.DocumentElement[name];
                if (node != null) m_Props[name] = new SaProperty(node);
            }
        }

        private SaProperty Prop(string name)
        {
            SaProperty p;
            return m_Props.TryGetValue(name, out p) ? p : null;
        }

        /// <summary>The data point description file the device uses.</summary>
        public string DpktDef
        {
            get
            {
                XmlElement e = m_Doc != null ? m_Doc.DocumentElement["DPKTBESCHREIBUNG"] : null;
                return e != null ? e.GetAttribute("Wert") : "";
            }
            set
            {
                if (m_Doc == null) return;
                XmlElement e = m_Doc.DocumentElement["DPKTBESCHREIBUNG"];
                if (e == null) e = (XmlElement)m_Doc.DocumentElement.PrependChild(m_Doc.CreateElement("DPKTBESCHREIBUNG"));
                e.SetAttribute("Wert", value);
            }
        }

        /// <summary>The CheckDP element (the data point that shows the device answers), or null.</summary>
        public XmlNode CheckDPNode
        {
            get { return m_Doc != null ? m_Doc.DocumentElement["CheckDP"] : null; }
        }

        /// <summary>Width B and height H of the tooltip, or null.</summary>
        public SaProperty Tooltip
        {
            get { return Prop("Tooltip"); }
        }

        /// <summary>Position X/Y of the info box, or null.</summary>
        public SaProperty GeraetInfo
        {
            get { return Prop("GeraetInfo"); }
        }

        /// <summary>Position X/Y and file (Wert) of the 24-pixel failure symbol, or null.</summary>
        public SaProperty AusfallSymbol
        {
            get { return Prop("AusfallSymbol"); }
        }

        public SaProperty WarnSymbol
        {
            get { return Prop("WarnSymbol"); }
        }

        public SaProperty PauseSymbol
        {
            get { return Prop("PauseSymbol"); }
        }
    }
}
