/*
 * Shows the Modbus devices of the project's hardware configuration in a grid and lets the user
 * insert, edit and remove them from a right-click menu. On load it collects the Modbus devices of
 * the global device list, copies the template files, loads the configuration XML and builds one
 * ModbusConfigPro per "Geraet" node, which UpdateData turns into grid rows. After every insert or
 * remove, InitData and UpdateData run in that order to rebuild the config list and the rows from
 * the changed XML. OK saves the changed device files and the configuration, then deletes removed
 * files that nothing uses any more. Cancel deletes copied files that only newly inserted devices
 * used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.ResourceManager;

namespace IXRIRIO.GrafPro.HwForms
{
    public partial class FormModbusProCfg : Form
    {
        /// <summary>
        /// Parent node of the device entries in the loaded configuration; inserted nodes are
        /// appended here and removed ones taken out.
        /// </summary>
        XmlNode geraeteNode;
        /// <summary>
        /// The "Geraet" children of geraeteNode, searched again after each insert or remove so it
        /// matches the XML.
        /// </summary>
        ArrayList geraeteListe;
        /// <summary>
        /// Modbus devices taken from the global device list; a grid row whose device type appears
        /// here is made read-only.
        /// </summary>
        List<XML_ModbusGeraet> ModbusGeraeteListe = null;
        ModbusHwConfig modbusHwConfig;

        /// <summary>
        /// One entry per device node, rebuilt by InitData; stays null if LoadSpezData returns
        /// early.
        /// </summary>
        List<ModbusConfigPro> ConfigListe;

        /// <summary>
        /// Set by a right click on a row and read by the menu handlers, which run after the menu
        /// has closed.
        /// </summary>
        int currRowIndex = -1;
        CGridRow currRow = null;
        // The grid's last context menu, disposed when the next one is made.
        ContextMenuStrip m_ContextMenu = null;

        /// <summary>
        /// Set once any device is edited and never reset; it then disables insert and remove for
        /// the rest of the dialog.
        /// </summary>
        bool m_bModified = false;

        /// <summary>
        /// Files, nodes and removal candidates gathered in this session, used when OK or Cancel
        /// decides which files to delete.
        /// </summary>
        SaList<string> AddedFiles = null;
        SaList<string> RemovedFiles = null;
        SaList<XmlNode> AddedNodes = null;

        //**********************************************************
        // Contruktor/Init
        // *********************************************************
        public FormModbusProCfg()
        {
            InitializeComponent();
            // Runs after InitializeComponent so it can override the designer's button sizes and
            // positions.
            InitializeComponentDPI();
        }

        private void InitializeComponentDPI()
        {
            int iDPIFont, iDPIRoom;
            // Only adjusts the layout when the DPI values can be read and either one is above the
            // default of 96.
            if (SystemSettings.GetSystemDPIScaling(out iDPIFont, out iDPIRoom))
            {
                if ((iDPIFont > 96) || (iDPIRoom > 96))
                {
                    // vergrößert darstellen
                    m_ctrlOKButton.Location = new System.Drawing.Point(514, 270);
                    // The buttons grow from 80 to 100 pixels and move left so they still end near
                    // the right edge: OK now spans 514 to 614, Cancel 628 to 728.
                    m_ctrlOKButton.Size = new System.Drawing.Size(100, 24);
                    m_ctrlCancelButton.Location = new System.Drawing.Point(628, 270);
                    m_ctrlCancelButton.Size = new System.Drawing.Size(100, 24);
                }
            }
        }

        private void m_ctrlCancelButton_Click(object sender, EventArgs e)
        {
            // Runs before closing so template files copied for devices that are now dropped are
            // removed; removed devices' files stay, because RemovedFiles is only processed on OK.
            DeleteUnusedCopiedFiles();
            Close();
        }

        private void m_ctrlOKButton_Click(object sender, EventArgs e)
        {
            // Infoboder für Dateiablage im Semaphorenverzeichnis
            MessageBox.Show(LangUtils.Translate("ModbusPro.MsgVorlagenSpeichern"), LangUtils.Translate("ModbusPro.DlgCaption"));

            // Lösche gelöschte Temmplatedateien im Verzeichnis sofern nicht benutzt
            DeleteUnusedRemovedFiles();

            // Nothing was loaded (LoadSpezData gave up), so there is nothing to save.
            if (ConfigListe == null) { this.Close(); return; }

            // Alle Änderungen nach Modbusconfigpro übernehmen
            // Alle XML-Änderungen von Geräten speichern
            foreach (ModbusConfigPro cfg in ConfigListe)
            {
                // Only devices whose XML was flagged as changed are written back, and only when
                // their UpdateInfo reports success.
                if (cfg.m_bXmlModified)
                {
                    if (cfg.UpdateInfo())
                    {
                        cfg.Geraet.UpdateInfo();
                        // The device file is written into that entry's DstPath under its XmlFile
                        // name.
                        string dstFile = cfg.DstPath + "\\" + cfg.XmlFile;
                        cfg.Geraet.Save(dstFile, true);
                    }
                }
      
                if (cfg.m_bModified)
                {
                    // Für Modbusprogeräte ist keine Aktion notwendig 
                }
            }

            // Alle zu speichernden Nodes nach configfile übernehmen
            // Die Nodes sind schon im alten configfile enthalten, es müssen jedoch 
            // alle geänderten Node (geraetenode) nach oben gereicht werden
            modbusHwConfig.UpdateInfo();
            // und abspeichern
            modbusHwConfig.Save(true);

            // The configuration is saved before closing, so inserted and removed device nodes
            // reach the file only through OK.
            this.Close();
        }

        private void FormSpezModbusCfg_Load(object sender, EventArgs e)
        {
            CLanguageResourceManager manager = LangUtils.Manager;
            manager.initForm(this);
            // The caption is set after initForm so the translated dialog caption replaces whatever
            // that call set.
            this.Text = LangUtils.Translate("ModbusPro.DlgCaption");

            // Liste der Modbusgeräte erstellen
            ModbusGeraeteListe = new List<XML_ModbusGeraet>();

            // Filled before LoadSpezData because UpdateData checks each row's device type against
            // this list.
            HwGeraete geraete = (HwGeraete)Globals.Geraete_Liste;
            foreach (HwGeraeteItem item in geraete)
            {
                if (item.Geraet.IsModbus)
                    ModbusGeraeteListe.Add((XML_ModbusGeraet)item.Geraet);
            }

            // Load data
            LoadSpezData();
        }

        //**********************************************************
        // Daten Hndling 
        // *********************************************************
        private void LoadSpezData()
        {
            // Each early return leaves the grid empty and ConfigListe null; the OK handler checks
            // for that case.
            bool bRes = ModbusHwConfig.CopyModbusTemplateFiles();
            if (!bRes)
                return;

            // Copied und RemovedList
            AddedFiles = new SaList<string>();
            // These lists are created only after the template copy succeeds, so the delete helpers
            // check them for null.
            AddedNodes = new SaList<XmlNode>();
            RemovedFiles = new SaList<string>();

            modbusHwConfig = new ModbusHwConfig();
            string instFile = DriveUtil.XMLModbusProHwConfig();
            bRes = modbusHwConfig.Load(instFile);
            if (!bRes)
                return;

            // A configuration without a device section stops here, before the grid is built.
            geraeteNode = modbusHwConfig.GetModbusGeraete();
            if (geraeteNode == null)
                return;
            geraeteListe = XmlUtil.FindChildren(geraeteNode, "Geraet");

            // Init grid
            InitGrid();
            // InitData needs geraeteListe and modbusHwConfig set, and UpdateData needs the
            // ConfigListe that InitData fills.
            InitData();
            UpdateData();
        }
        
        // Erstelle Grid mit Geräteliste
        private void InitGrid()
        {
            // The column setup is bracketed by beginUpdate and endUpdate so the grid redraws once
            // at the end.
            msGrid1.beginUpdate();
            MsGridUtils.Clear(msGrid1);
            MsGridUtils.SetDefault(msGrid1);
            MsGridUtils.Alternate(msGrid1, false);
            msGrid1.Text = LangUtils.Translate("DLG_GRID_LFDNR");

            CGridColumnHeader colGef = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Geraetetyp"));
            CGridColumnHeader colGer = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Bezeichnung"));
            CGridColumnHeader colXml = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Geraetebeschreibung"));
            CGridColumnHeader colDpkt = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Datenpunktbeschreibung"));

            colGef.minWidth = 120;
            msGrid1.columnHeaders.Add(colGef);
            colGer.minWidth = 120;
            msGrid1.columnHeaders.Add(colGer);
            colXml.minWidth = 120;
            msGrid1.columnHeaders.Add(colXml);
            colDpkt.minWidth = 120;
            msGrid1.columnHeaders.Add(colDpkt);

            msGrid1.rowHeadersWidth = 40;

            // Only the first column gets a maximum width of 200; the others keep just the 120
            // minimum, and the last column is stretched.
            msGrid1.columnHeaders[0].minWidth = 120;
            msGrid1.columnHeaders[0].maxWidth = 200;
            MsGridUtils.OptimizeDataColumns(msGrid1);
            msGrid1.extendLastColumn();
            msGrid1.endUpdate();
        }

        // Erstelle Modbusconfigeintraege
        private void InitData()
        {
            // A fresh list each call, so the entries always match the current geraeteListe.
            ConfigListe = new List<ModbusConfigPro>();

            // Lösche Vorlagenmodbusgerät
            foreach (XmlNode geraetNode in geraeteListe)
            {
                if(XmlUtil.GetAttributeValue(geraetNode, "Name") != null)
                { 
                    // Only the first device named "MODBUSVORLAGE" is dropped from the list; the
                    // XML node itself is not touched.
                    if (XmlUtil.GetAttributeValue(geraetNode, "Name") == "MODBUSVORLAGE")
                    {
                        // Removing an item while iterating invalidates the enumerator, so the loop
                        // must break right after this.
                        geraeteListe.Remove(geraetNode);
                        break;
                    }
                }
            }

            foreach (XmlNode geraetNode in geraeteListe)
            {
                // Each entry is built from its device node and initialised against the loaded
                // configuration.
                ModbusConfigPro cfg = new ModbusConfigPro(ModbusConfigPro.CfgTyp.CtHwConfig, geraetNode);
                cfg.Init(modbusHwConfig);
                ConfigListe.Add(cfg);
            }
        }

        // Darstellung der Geräteliste im Grid
        private void UpdateData()
        {
            // Rows are cleared each time, so every call rebuilds the whole grid from ConfigListe.
            MsGridUtils.ClearData(msGrid1);

            int i = 0;

            // neues Element einfügen
            if (geraeteListe.Count == 0)
            {
                // With no devices a single placeholder row with an empty header and no tag is
                // shown, so a right click still hits a row and can open the menu for inserting.
                CGridRow row = new CGridRow("");
                CGridTextCell c0 = new CGridTextCell(LangUtils.Translate("GrafPro.MsGridTextNew"));
                msGrid1.rows.Add(row);
                row.cells.Add(c0);
                row.cells.Add(new CGridTextCell());
                row.cells.Add(new CGridTextCell());
                row.cells.Add(new CGridTextCell());
            }
            else
            {
                foreach (ModbusConfigPro cfg in ConfigListe)
                {
                    // Row headers count from 1: the first entry gets "1", the second "2".
                    CGridRow row = new CGridRow((++i).ToString());
                    // The tag links the row to its entry; EditDevice and RemoveDevice read the
                    // entry from here.
                    row.tag = cfg;

                    CGridTextCell gef = new CGridTextCell(cfg.GeraeteTyp);
                    CGridTextCell ger = new CGridTextCell(LangUtils.TranslateCond(cfg.Bezeichnung));
                    CGridTextCell xml = new CGridTextCell(cfg.XmlFile);
                    CGridTextCell dpkt = new CGridTextCell(cfg.DpktFile);

                    row.cells.Add(gef);
                    row.cells.Add(ger);
                    row.cells.Add(xml);
                    row.cells.Add(dpkt);


                    // Red marks an invalid entry; the click handler checks for this colour on the
                    // first cell to disable editing.
                    if (cfg.m_bInvalid)
                    {
                        gef.backColor = Color.Red;
                        ger.backColor = Color.Red;
                        xml.backColor = Color.Red;
                        dpkt.backColor = Color.Red;
                    }

                    // zugeordneten Gerätetyp auslesen
                    bool found = false;
                    foreach (XML_ModbusGeraet g in ModbusGeraeteListe)
                    {
                        // A match by device type means a device in the project uses this
                        // description.
                        if (g.Geraetetyp == cfg.GeraeteTyp)
                        {
                            found = true;
                            break;
                        }
                    }
                    // Gerätetyp ist in Verwendung -> keine Änderung zulässig
                    if (found)
                    {
                        // The click handler recognises such rows by the first cell's read-only
                        // colour and disables edit and remove.
                        MsGridUtils.SetRO(row);
                    }
                    msGrid1.rows.Add(row);
                }
                msGrid1.optimizeColumnWidthsToFitScreen();
            }
        }
        // Handle des Gridmausklicks
        private void msGrid1_MouseClick(object sender, MouseEventArgs e)
        {
            // Nur auf RightMouseClick reagieren
            if (e.Button != MouseButtons.Right)
                return;

            // A negative index means the click was below the last row, and no menu is shown.
            currRowIndex = GetCurrRowIndex(sender, e);
            if (currRowIndex < 0)
                return;

            currRow = msGrid1.rows[currRowIndex];

            // Spezialfälle
            bool isRO = false;
            bool isInvalid = false;
            // The row state is read back from the cell colours set in UpdateData rather than from
            // the entry.
            if (currRow.cells[0].backColor == MsGridUtils.CELL_COLOR_ReadOnly)
                isRO = true;
            if (currRow.cells[0].backColor == Color.Red)
                isInvalid = true;

            #region Popup- MenuStrip

            // The previous menu is disposed here because each right click creates a new one.
            if (m_ContextMenu != null)
                m_ContextMenu.Dispose();
            ContextMenuStrip popupMenu = m_ContextMenu = new ContextMenuStrip();

            ToolStripMenuItem insertDevMenuItem = new ToolStripMenuItem(
                LangUtils.Translate("ModbusPro.Insert"),
                ImageLib.GetInstanceImage("16_document_gear.png"),
                new System.EventHandler(InsertDevice));

            ToolStripMenuItem editDevMenuItem = new ToolStripMenuItem(
                LangUtils.Translate("ModbusPro.Edit"),
                ImageLib.GetInstanceImage("16_document_gear.png"),
                new System.EventHandler(EditDevice));

            ToolStripMenuItem removeDevMenuItem = new ToolStripMenuItem(
                LangUtils.Translate("ModbusPro.Remove"),
                ImageLib.GetInstanceImage("16_document_gear.png"),
                new System.EventHandler(RemoveDevice));

            ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();

            ToolStripMenuItem removeFilesMenuItem = new ToolStripMenuItem(
                LangUtils.Translate("ModbusPro.RemoveFiles"),
                ImageLib.GetInstanceImage("16_document_gear.png"),
                new System.EventHandler(RemoveFiles));

            // After an edit, inserting and removing are no longer allowed in this session.
            if (m_bModified)
            {
                insertDevMenuItem.Enabled = false;
                removeDevMenuItem.Enabled = false;
            }


            if (isRO)
            {
                editDevMenuItem.Enabled = false;
                removeDevMenuItem.Enabled = false;
            }
            if (isInvalid)
            {
                editDevMenuItem.Enabled = false;
            }

            // With no devices only the placeholder row exists, which has no entry to edit or
            // remove.
            if (ConfigListe.Count == 0)
            {
                editDevMenuItem.Enabled = false;
                removeDevMenuItem.Enabled = false;
            }

            popupMenu.Items.AddRange(
                new ToolStripItem[] { insertDevMenuItem, editDevMenuItem, removeDevMenuItem });

            // The click position is offset by 2 pixels so the menu opens just beside the cursor.
            System.Drawing.Point screenPoint = this.PointToScreen(new System.Drawing.Point( e.X + 2, e.Y + 2));
            popupMenu.Show(screenPoint);
            #endregion 

        }

        private void InsertDevice(object sender, System.EventArgs e)
        {
            if(currRowIndex < 0)
                return;

            // The dialog gets AddedFiles so the files it copies are recorded for the Cancel
            // cleanup.
            FormModbusProVorlagen formMPVorlagen = new FormModbusProVorlagen();
            formMPVorlagen.CopiedFiles = AddedFiles;
            DialogResult res = formMPVorlagen.ShowDialog();

            if (res != DialogResult.OK)
                return;

            if (formMPVorlagen.neuesGeraet != null)
            {
                // Kopiere XmlNode in templateverzeichnis
                XmlNode devNode = formMPVorlagen.neuesGeraet.GeraeteNode;
                // Importing gives the node the configuration document as owner; AppendChild on
                // XmlNode would reject a node from another document.
                XmlNode insertNode = geraeteNode.OwnerDocument.ImportNode(devNode, true);

                // The template file is expected in the project folder under the new device's
                // XmlFile name.
                string dstFile = ModbusHwConfig.GetModbusProjPath() + "\\" + formMPVorlagen.neuesGeraet.XmlFile;
                if (!File.Exists(dstFile))
                {
                    MessageBox.Show(dstFile + "ist nicht vorhanden", "ModbusPro.Projekt");
                }
                else
                {
                    try
                    {
                        // Lese das Template und finde und ersetze DPKTBESCHREIBUNG
                        ModbusDeviceConfig geraet = new ModbusDeviceConfig();
                        // A device file that cannot be loaded stops the insert before any node is
                        // appended.
                        if (!geraet.Load(dstFile))
                        {
                            MessageBox.Show("Fehler in Gerätebeschreibung " + formMPVorlagen.neuesGeraet.XmlFile, "ModbusPro.Projekt");
                            return;
                        }
                        // The chosen datapoint file is written into the device description before
                        // the node joins the configuration.
                        geraet.DpktDef = formMPVorlagen.neuesGeraet.DpktFile;
                        geraet.Save(dstFile, false);

                        // hänge den Node in die geraete.xml ein
                        // neuen Node anhängen
                        geraeteNode.AppendChild(insertNode);
                        // Recorded so DeleteUnusedCopiedFiles treats this device's files as unused
                        // when the dialog is cancelled.
                        AddedNodes.Add(insertNode);

                        // Gerätetliste updaten
                        geraeteListe = XmlUtil.FindChildren(geraeteNode, "Geraet");
                    }
                    catch (SystemException ex)
                    {
                        MessageBox.Show("Fehler beim Importieren\r\n" + ex.Message, "ModbusPro.Projekt");
                        return;
                    }

                    // Reached only after a successful insert; the failure paths return before the
                    // grid is rebuilt.
                    InitData();
                    UpdateData();
                }
            }
        }

        private void EditDevice(object sender, System.EventArgs e)
        {
            if (currRowIndex < 0)
                return;

            // Guards against the placeholder row, whose tag is not a ModbusConfigPro.
            if (currRow == null || !(currRow.tag is ModbusConfigPro))
                return;

            ModbusConfigPro cfg = (ModbusConfigPro)currRow.tag;

            // Erstelle Gerät
            FormModbusProDetail formModbusProDetail = new FormModbusProDetail();
            // Edits go to a copy, so closing the detail dialog with Cancel leaves the original
            // entry unchanged.
            ModbusConfigPro tmp_cfg = new ModbusConfigPro(ModbusConfigPro.CfgTyp.CtHwConfig, cfg);
            tmp_cfg.Init(modbusHwConfig);
            tmp_cfg.CopyValues(cfg);

            // Both flags are cleared so the detail dialog starts from an unchanged state.
            tmp_cfg.m_bModified = tmp_cfg.m_bXmlModified = false;

            formModbusProDetail.ModbusConfig = tmp_cfg;
            DialogResult res = formModbusProDetail.ShowDialog();

            if (res != DialogResult.OK)
                return;
            // OK without changes leaves everything as it was, including m_bModified.
            if (!formModbusProDetail.IsModified)
                return;

            m_bModified = true;

            // Changed values are copied back into the entry held by the row and by ConfigListe.
            cfg.CopyValues(tmp_cfg);
            UpdateData();
        }

        private void RemoveDevice(object sender, System.EventArgs e)
        {
            if (currRowIndex < 0)
                return;

            ModbusConfigPro cfg = (ModbusConfigPro)currRow.tag;

            string meldung = LangUtils.Translate("ModbusPro.RemoveQ");
            string betreff = LangUtils.Translate("ModbusPro.Remove");

            // Nothing is changed unless the user confirms with OK.
            DialogResult res = MessageBox.Show(meldung, betreff, MessageBoxButtons.OKCancel);
            if (res != DialogResult.OK)
                return;

            // Entferne Dateien
            string dstFile;
            // Files are only queued here; DeleteUnusedRemovedFiles deletes them on OK, and only
            // when no remaining device still uses them.
            if (cfg.XmlFile != "")
            {
                dstFile = DriveUtil.ModbusProjPath() + "\\" + cfg.XmlFile;
                RemovedFiles.Add(dstFile);                    
            }
            if (cfg.DpktFile != "")
            {
                dstFile = DriveUtil.ModbusProjPath() + "\\" + cfg.DpktFile;
                RemovedFiles.Add(dstFile);                    
            }

            // Entferne Node 
            try
            {
                // An exception while removing the node is ignored, and the list and grid are
                // rebuilt anyway.
                geraeteNode.RemoveChild(cfg.GeraeteNode);
                // Gerätetliste updaten
                geraeteListe = XmlUtil.FindChildren(geraeteNode, "Geraet");
            }
            catch (SystemException)
            {
            }

            InitData();
            UpdateData();
        }

        private void RemoveFiles(object sender, System.EventArgs e)
        {
            try
            {
                SaList<string> usedListe = new SaList<string>();
                SaList<string> removeListe = new SaList<string>();

                string srcPath = DriveUtil.ModbusProjPath();
                // Every file in the project folder is a candidate unless its lower-cased name is
                // in the used list.
                string[] files = Directory.GetFiles(srcPath);
                FillUsedList(usedListe, false);

                for (int i = 0; i < files.Length; i++)
                {
                    string file = files[i];
                    string filename = Path.GetFileName(file);
                    if (!usedListe.Contains(filename.ToLower()))
                        removeListe.Add(file);
                }
                foreach (string file in removeListe)
                {
                    // One try block covers the whole loop, so the first failed delete skips the
                    // remaining files.
                    File.Delete(file);
                }
            }
            catch (SystemException)
            {
            }
        }

        private void MoveUp(object sender, System.EventArgs e)
        {
            if (currRowIndex < 0)
            {
            }
        }

        private void MoveDown(object sender, System.EventArgs e)
        {
            if (currRowIndex < 0)
            {
            }
        }

        private void DeleteUnusedRemovedFiles()
        {
            // Nothing is removed unless a device was removed in this session.
            if (RemovedFiles == null || RemovedFiles.Count == 0)
                return;

            SaList<string> usedListe = new SaList<string>();
            // With configOnly false every remaining device counts, including newly inserted ones,
            // so a file still named by any of them is kept.
            FillUsedList(usedListe, false);
            foreach (string file in RemovedFiles)
            {
                if (!File.Exists(file))
                    continue;
                string filename = Path.GetFileName(file);
                // Names are compared in lower case on both sides: a removed "Pump.xml" is kept if
                // another device still names "pump.xml".
                if (usedListe.Contains(filename.ToLower()))
                {
                    // benutzt
                    continue;
                }
                try
                {
                    // A file that cannot be deleted is skipped and the loop goes on with the next
                    // one.
                    File.Delete(file);
                }
                catch (SystemException)
                {
                }
            }
        }

        private void DeleteUnusedCopiedFiles()
        {
            if (AddedFiles == null || AddedFiles.Count == 0)
                return;

            SaList<string> usedListe = new SaList<string>();
            // With configOnly true, newly inserted devices do not count, so files used only by
            // them are deleted on Cancel.
            FillUsedList(usedListe, true);
            foreach (string file in AddedFiles)
            {
                if (!File.Exists(file))
                    continue;
                string filename = Path.GetFileName(file);
                if (usedListe.Contains(filename.ToLower()))
                {
                    // benutzt
                    continue;
                }
                try
                {
                    File.Delete(file);
                }
                catch (SystemException)
                {
                }
            }
        }


        // Lese alle benutzte Dateien ein
        private void FillUsedList(SaList<string> usedListe, bool configOnly)
        {
            // Die für uns wichtigen Datei stehen in den Kopfzeilen von geraete.xml
            usedListe.Add("hwconfig_mod.xml");
            // These fixed names are always treated as used, so the cleanup never deletes them.
            usedListe.Add("hwmodvorlage.xml");
            usedListe.Add("modvorlage.xml");

            // Each device adds its description file and datapoint file in lower case; empty names
            // are left out.
            foreach (ModbusConfigPro cfg in ConfigListe)
            {
                bool isNewDev = false;

                if(configOnly)
                {
                    // A device counts as new if its node is one of the nodes appended by
                    // InsertDevice in this session.
                    foreach (XmlNode node in AddedNodes)
                    {
                        if (node == cfg.GeraeteNode)
                        {
                            isNewDev = true;
                            break;
                        }
                    }
                }
                if (isNewDev)
                    continue;

                string file = cfg.XmlFile;
                if(file != "")
                        usedListe.Add(file.ToLower());
                file = cfg.DpktFile;
                if (file != "")
                        usedListe.Add(file.ToLower());
           }
        }

        private CGridRow GetCurrRow(object sender, MouseEventArgs e)
        {
            CMSGrid grid = (CMSGrid)sender;
            // getRowAt gives the row under the vertical mouse position, or a negative value when
            // there is none.
            int mouseRow = grid.getRowAt(e.Y);
            if (mouseRow >= 0)
                return grid.rows[mouseRow];
            else
                return null;
        }
        private int GetCurrRowIndex(object sender, MouseEventArgs e)
        {
            CMSGrid grid = (CMSGrid)sender;
            // Only the Y coordinate is used, so any click within a row's height selects that row.
            return grid.getRowAt(e.Y);
        }
    }
}
