using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// A Modbus Pro configuration file: the list of device descriptions, either the templates
    /// shipped with the program (HWCONFIG.XML) or those of the project (hwconfig_mod.xml).
    /// Format: &lt;HwConfig SymbolPfad="folder of the symbol files"&gt; with one or more
    /// &lt;Modbus&gt; nodes, each holding &lt;Geraet&gt; entries (see ModbusConfigPro).
    /// </summary>
    public class ModbusHwConfig
    {
        /// <summary>Folder name of the Modbus Pro files, beside the library and in the project folder.</summary>
        private const string Ordner = "ModbusPro";

        /// <summary>The files a project folder starts with: its configuration and the hidden template device.</summary>
        private static readonly string[] m_ProjektDateien = { "hwconfig_mod.xml", "hwmodvorlage.xml", "modvorlage.xml" };

        private XmlDocument m_Doc;
        private string m_File = "";

        public ModbusHwConfig()
        {
        }

        #region Files and folders
        /// <summary>The folder of the templates shipped with the program.</summary>
        public static string GetConfigPath()
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(ModbusHwConfig).Assembly.CodeBase).LocalPath);
            return Path.Combine(dir, Ordner);
        }

        public static string GetModbusProjPath()
        {
            return DriveUtil.ModbusProjPath();
        }

        /// <summary>
        /// Gives the project folder the files it starts with, where missing. False when they
        /// cannot be copied.
        /// </summary>
        public static bool CopyModbusTemplateFiles()
        {
            try
            {
                string dst = GetModbusProjPath();
                Directory.CreateDirectory(dst);
                foreach (string file in m_ProjektDateien)
                {
                    string dstFile = Path.Combine(dst, file);
                    if (!File.Exists(dstFile)) File.Copy(Path.Combine(GetConfigPath(), file), dstFile);
                }
                return true;
            }
            catch (SystemException)
            {
                return false;
            }
        }

        /// <summary>Copies, overwriting. Returns "" on success, else the error text.</summary>
        public static string CopyFile(string srcFile, string dstFile)
        {
            try
            {
                File.Copy(srcFile, dstFile, true);
                return "";
            }
            catch (SystemException ex)
            {
                return LangUtils.Translate("ModbusPro.KopierFehler", srcFile, dstFile, ex.Message);
            }
        }

        /// <summary>
        /// Copies the file of that name from one folder to another, creating the target folder.
        /// Nothing to do ("") for an empty name or when both folders are the same.
        /// </summary>
        public static string CopyFile(string fileName, string srcDir, string dstDir)
        {
            if (fileName == "" || Path.GetFullPath(srcDir) == Path.GetFullPath(dstDir)) return "";
            try
            {
                Directory.CreateDirectory(dstDir);
            }
            catch (SystemException ex)
            {
                return LangUtils.Translate("ModbusPro.KopierFehler", fileName, dstDir, ex.Message);
            }
            return CopyFile(Path.Combine(srcDir, fileName), Path.Combine(dstDir, fileName));
        }
        #endregion

        #region Name index "_N"
        /// <summary>
        /// Splits a trailing index "_N" off a name: "WP_3" gives baseName "WP", aux "_3" and
        /// returns 3. A name without one is its own base; aux is "" and the result 0.
        /// </summary>
        public static int GetModbusNameIndex(string name, ref string baseName, ref string aux)
        {
            int pos = name.LastIndexOf('_');
            int index;
            string zahl = pos >= 0 ? name.Substring(pos + 1) : "";
            if (zahl.Length > 0 && zahl.Trim("0123456789".ToCharArray()) == "" && int.TryParse(zahl, out index))
            {
                baseName = name.Substring(0, pos);
                aux = name.Substring(pos);
                return index;
            }
            baseName = name;
            aux = "";
            return 0;
        }

        /// <summary>The same for a file name: "HWWP_3.xml" gives "HWWP", "_3", ".xml" and 3.</summary>
        public static int GetModbusFileIndex(string file, ref string baseName, ref string aux, ref string ext)
        {
            ext = Path.GetExtension(file);
            return GetModbusNameIndex(file.Substring(0, file.Length - ext.Length), ref baseName, ref aux);
        }
        #endregion

        #region Document
        /// <summary>Reads the file; false when it is missing or no valid XML.</summary>
        public bool Load(string file)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(file);
            }
            catch (SystemException)
            {
                return false;
            }
            m_Doc = doc;
            m_File = file;
            return true;
        }

        /// <summary>The Modbus nodes holding the Geraet entries; null when nothing is loaded.</summary>
        public List<XmlNode> GetModbusNodeList()
        {
            if (m_Doc == null) return null;
            List<XmlNode> list = new List<XmlNode>();
            foreach (XmlNode node in XmlUtil.FindChildren(m_Doc.DocumentElement, "Modbus")) list.Add(node);
            return list;
        }

        /// <summary>The (first) Modbus node, the one a project's entries are added to; null if none.</summary>
        public XmlNode GetModbusGeraete()
        {
            List<XmlNode> list = GetModbusNodeList();
            return list != null && list.Count > 0 ? list[0] : null;
        }

        /// <summary>The subfolder of the symbol files, beside the configuration file.</summary>
        public string SymbolPfad
        {
            get { return m_Doc != null ? m_Doc.DocumentElement.GetAttribute("SymbolPfad") : ""; }
        }

        /// <summary>
        /// Brings the document up to date. The entries (ModbusConfigPro) write their values
        /// straight into their nodes, so there is nothing kept apart to write back.
        /// </summary>
        public void UpdateInfo()
        {
        }

        /// <summary>Writes the file it was loaded from, first running UpdateInfo if bUpdateInfo.</summary>
        public bool Save(bool bUpdateInfo)
        {
            if (m_Doc == null) return false;
            if (bUpdateInfo) UpdateInfo();
            m_Doc.Save(m_File);
            return true;
        }
        #endregion
    }
}
