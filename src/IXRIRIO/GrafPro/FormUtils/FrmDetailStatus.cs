/*
 * Shows one station's detail status in a grid, comparing values read online from the station with
 * the configured project values, plus a remark for each row. Either constructor supplies the
 * HwStationStatus. The CPU constructor looks the status up by station and runs CheckStatus, and
 * the form closes itself on load if no status is found. On load the form registers a messenger
 * client, adds three column headers and calls FillGrid, which rebuilds every row from m_ModStat. A
 * configuration-change message for this station triggers FillGrid again, and the client is
 * terminated when the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.SymTab;
using GProHwUtils;

namespace IXRIRIO.GrafPro.FormUtils
{
    public class FrmDetailStatus : System.Windows.Forms.Form, IXRIRIO.E33_Utils.GrafPro.IMessengerNotify
    {
        private System.Windows.Forms.Button m_ctrlOKButton;
        private IXRIRIO.MSGrid.CMSGrid cmsGrid;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Every row FillGrid writes is read from this status; a null value makes the load handler
        /// close the form.
        /// </summary>
        private IXRIRIO.GrafPro.HwUtils.HwStationStatus m_ModStat = null;
        private IXRIRIO.E33_Utils.GrafPro.MsGridUtils m_grid = null;
        /// <summary>
        /// Created on load and terminated in FormClosing; while it exists, ClientMessengerNotify
        /// receives this form's notifications.
        /// </summary>
        private IXRIRIO.E33_Utils.GrafPro.GpMessengerClient m_mCli = null;
        #region Initialisierung
        /// <summary>
        /// Uses the status as given; unlike the CPU constructor, it does not call CheckStatus.
        /// </summary>
        public FrmDetailStatus(IXRIRIO.GrafPro.HwUtils.HwStationStatus status)
        {
            InitializeComponent();
            m_ModStat = status;
        }
        /// <summary>
        /// Replaced on load by the CPU found for the status's configured station; FillGrid reads
        /// CRCs only when this is not null.
        /// </summary>
        IXRIRIO.GrafPro.HwUtils.CpuInfo m_Cpu = null;
        public FrmDetailStatus(IXRIRIO.GrafPro.HwUtils.CpuInfo cpu)
        {
            InitializeComponent();
            m_Cpu = cpu;

            // When no status exists for the station, m_ModStat stays null, CheckStatus is
            // skipped and the form closes on loading.
            m_ModStat = HwStatus.GetModulStatus(cpu.Station);
            if (m_ModStat == null) return;
            m_ModStat.CheckStatus();
        }
        private void FrmDetailStatus_Load(object sender, EventArgs e)
        {
            if (m_ModStat == null)
            {
                // Closing here ends the dialog before FillGrid could read from a missing status.
                Close();
                return;
            }
            this.Text = LangUtils.Translate("DLG_TITLE_AS_StatusDetails", m_ModStat.Cfg_Station.ToString(), m_ModStat.m_Cpu.IpAdr);
            this.m_ctrlOKButton.Text = LangUtils.Translate("$btnSchliessen");
            if(m_mCli == null) m_mCli = Globals.GrafProMessenger.CreateClient(this);
            // Nur der aktuelle mCli bekommt die Notification dieses Fensters

            m_Cpu = HwInfo.FindCpuByAdr(m_ModStat.Cfg_Station);      // Den geladenen Status nehmen

            m_grid = new MsGridUtils(cmsGrid);
            m_grid.Text = LangUtils.Translate("S_D_Bezeichnung");
            m_grid.Grid.rowHeadersWidth = 150;

            // A new header object is created for each column, so every AddHeader call gets its own
            // instance instead of one shared object that is reused and changed.
            CGridColumnHeader gridHead = new CGridColumnHeader();

            gridHead.text = LangUtils.Translate("S_D_onlineWert");
            gridHead.width = 300;
            m_grid.AddHeader(gridHead);
            gridHead = new CGridColumnHeader();
            gridHead.text = LangUtils.Translate("S_D_konfigurierterWert");
            gridHead.width = 300;
            m_grid.AddHeader(gridHead);
            gridHead = new CGridColumnHeader();
            gridHead.text = LangUtils.Translate("S_D_Bemerkungen");
            gridHead.width = 300;
            m_grid.AddHeader(gridHead);
            // Runs last because it writes through m_grid, which must already exist with its
            // headers.
            FillGrid();
        }
        #endregion

        private void m_ctrlOKButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #region Messenger-Funktionen
        /// <summary>
        /// Terminating and clearing the client stops messenger notifications from reaching a closed
        /// form.
        /// </summary>
        private void FrmDetailStatus_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_mCli != null)
            {
                m_mCli.Terminate();
                m_mCli = null;
            }
        }

        public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
        {
            // On a non-UI thread with the flag set, the call is re-entered on the UI thread
            // through Invoke, and this outer call returns 0.
            if (bUseInvokeRequired && this.InvokeRequired)
                this.Invoke(new GpMessengerClient.MessengerNotifyDelegate(ClientMessengerNotify), 
                        new Object[] { source, args, bUseInvokeRequired });
            else
            {
                EventHint hint = args.Hint;
                switch(hint)
                { 
                    // Any message with this hint returns 1, but only data that is a uint matching
                    // the configured station refreshes the grid.
                    case EventHint.AS_CFG_MODUL_GEWECHSELT:
                        if (args.Daten != null && args.Daten is uint)
                        {
                            uint station = (uint)args.Daten;
                            if (station == m_ModStat.Cfg_Station) FillGrid();
                        }
                        return 1;
                    default:
                        break;
                }
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Clears and rebuilds the grid in a fixed order: plant, station, then hardware and module
        /// addresses when both module lists are non-empty, project date, CRC, firmware and kernel
        /// version when known, station start, plant loading, and finally the error section taken
        /// from the property list.
        /// </summary>
        private void FillGrid()
        {
            m_grid.ClearData();

            CGridRow row = null;
            string sOnl = m_ModStat.Onl_AnlagenName;
            string sCfg = m_ModStat.Cfg_AnlagenName;
            string sOk = LangUtils.Translate("MNU_Werkseinstellungen_uebertragen");
            // Equal plant names, or an online name of "Werkseinstellungen" or "Default", count as
            // OK. Otherwise, if the configured name starts with a non-empty online name (e.g.
            // online "Plant", configured "Plant2"), the remark asks about a plant extension. Any
            // other mismatch shows the text under MNU_Werkseinstellungen_uebertragen.
            if (sOnl == sCfg || sOnl == "Werkseinstellungen" || sOnl =="Default" ) sOk = "OK";
            else if(sOnl.Length > 0 && (sCfg.StartsWith(sOnl) || sOnl == "Werkseinstellungen" || sOnl =="Default") )
                sOk = LangUtils.TranslateCond("$Anlagenerweiterung") + "?";
            string sLabel = LangUtils.Translate("S_D_Anlage");

            row = m_grid.AddTextRow(sLabel, sOnl , sCfg, sOk);

            sOnl  = m_ModStat.Onl_Station.ToString(); 
            sCfg  = m_ModStat.Cfg_Station.ToString(); 
            sOk   = LangUtils.Translate("status.AS_CFG_ERROR");
            // Different station numbers still count as OK when the online plant name is one of the
            // two default names.
            if (m_ModStat.Onl_Station == m_ModStat.Cfg_Station || (m_ModStat.Onl_AnlagenName == "Werkseinstellungen" || m_ModStat.Onl_AnlagenName =="Default" ))
                sOk = "OK";
            sLabel = LangUtils.Translate("S_D_Station");
            // The configured cell becomes "station : Kommentar / Einbauort / Schranknummer". This
            // requires m_Cpu.Geraet to be an XML_Geraet that has all three properties.
            sCfg = sCfg + " : " +  ( (XML_Geraet)m_ModStat.m_Cpu.Geraet ).m_PropListStd.Find("Kommentar").GetItemString("Wert");
            sCfg = sCfg + " / " +  ( (XML_Geraet)m_ModStat.m_Cpu.Geraet ).m_PropListStd.Find("Einbauort").GetItemString("Wert");
            sCfg = sCfg + " / " +  ( (XML_Geraet)m_ModStat.m_Cpu.Geraet ).m_PropListStd.Find("Schranknummer").GetItemString("Wert");

            row = m_grid.AddTextRow(sLabel, sOnl , sCfg, sOk);

            if (m_ModStat.m_OnlineModule.Count > 0 && m_ModStat.m_ProjektModule.Count > 0)
            {
                sCfg = m_ModStat.m_ProjektModule[0].io_addr;
                // For a central unit whose Kanaele value is not above zero, the online address is
                // copied from the project, so this row always shows OK; otherwise slot 0 of the
                // online modules is compared.
                if ( m_ModStat.m_ProjektModule[0].geraet is XML_Zentralgeraet
                   && !(E33_Utils.GpConvert.ToInt(((XML_Zentralgeraet)m_ModStat.m_ProjektModule[0].geraet).Kanaele) > 0))
                {
                    // bei der CPU 6636 mit Kanälen ist der 1. Slot nicht die Zentraleinheit
                    sOnl = sCfg;
                }
                else
                    sOnl = m_ModStat.m_OnlineModule[0].io_addr;
                sOk = LangUtils.Translate("status.AS_CFG_ERROR");
                sLabel = LangUtils.Translate("S_D_HWAdr");
                if (sOnl == sCfg) sOk = "OK";
                row = m_grid.AddTextRow(sLabel, sOnl , sCfg, sOk);

                int projAdr, onlAdr;
                // A false result gives an address error, while differing addresses give only a
                // warning, e.g. project 3 and online 5.
                bool bHasAdr = m_ModStat.CheckSysStartCfg(out projAdr, out onlAdr);
                sOnl = LangUtils.Translate("Adr_AngModul") + ": " + onlAdr.ToString();
                sCfg = LangUtils.Translate("Adr_ProjModul") + ": " + projAdr.ToString();
                sOk = "OK";
                sLabel = LangUtils.Translate("S_D_ModAdr");
                if (!bHasAdr)
                    sOk = LangUtils.Translate("status.AS_CFG_ERR_Adr");
                else if (projAdr != onlAdr)
                    sOk = LangUtils.Translate("status.AS_CFG_WARNING");
                row = m_grid.AddTextRow(sLabel,sOnl,sCfg, sOk);
            }

            sOnl  = m_ModStat.Onl_ProjektDatum;
            sCfg  = m_ModStat.Cfg_Projektdatum;
            sLabel = LangUtils.Translate("S_D_ProjektDatum");

            // The project date is listed without comparison, so its remark stays empty.
            row = m_grid.AddTextRow(sLabel, sOnl , sCfg, "");

            AnlagenSymtabs symtabs = Globals.AnlagenSymtabs as AnlagenSymtabs;
            uint onlCrc = 0;
            uint cfgCrc = 0;
            // Without symbol tables or a CPU, both CRCs stay 0, and the row shows two equal hex
            // strings marked OK.
            if (symtabs != null && m_Cpu != null)
            {
                onlCrc = symtabs.CRC_Online(m_Cpu.Station);
                cfgCrc = symtabs.CRC_Cfg(m_Cpu.Station);
            }
            sOnl = IXRIRIO.E33_Utils.GpConvert.ToHex(onlCrc);
            sCfg = IXRIRIO.E33_Utils.GpConvert.ToHex(cfgCrc);
            sOk = sOnl == sCfg ? "OK" : "-";
            sLabel = LangUtils.Translate("S_D_CRC");
            row = m_grid.AddTextRow(sLabel, sOnl, sCfg, sOk);

            if (m_ModStat.m_Version != null)
            {
                sLabel = LangUtils.Translate("S_D_Version");
                sCfg = "";
                sOk = "";
                // Fetched once and used by both device-type checks below.
                UploadViaFtp.Helper.CpuProperties.Data data = UploadViaFtp.Helper.CpuProperties.Create(m_ModStat.m_Cpu.Station, false, null);
                // An empty firmware version shows a warning text. On device type "6610" a hint is
                // also put in the remark, and the row is colored as an error instead of a warning.
                if (String.IsNullOrEmpty(m_ModStat.m_Version.FirmwareVersion))
                {
                    if(data.Geraetetyp != "6610")
                        sOnl = LangUtils.Translate("S_D_Version_Warning");
                    else
                    {
                        sOnl = LangUtils.Translate("S_D_Version_Warning");
                        sOk = LangUtils.Translate("S_D_Version_Hint");
                    }
                }
                else
                {
                    sOnl = m_ModStat.m_Version.ToString();
                }
                row = m_grid.AddTextRow(sLabel, sOnl, sCfg, sOk);
                if(String.IsNullOrEmpty(m_ModStat.m_Version.FirmwareVersion))
                {
                    if(data.Geraetetyp != "6610")
                        row.rowBackColor = MsGridUtils.ROW_COLOR_Warning;
                    else
                        row.rowBackColor = MsGridUtils.ROW_COLOR_Error;
                }
            }
            if (m_ModStat.m_Version != null)
            {
                sLabel = LangUtils.Translate("S_D_Kernel");
                sOnl = m_ModStat.m_Version.KernelVersion;
                sCfg = "";
                sOk = "";
                row = m_grid.AddTextRow(sLabel, sOnl, sCfg, sOk);
            }
                        
            sOnl  = m_ModStat.Onl_CpuStart;
            sLabel = LangUtils.Translate("S_D_StationStart");

            // These rows pass only a label and the online value, leaving the other cells empty.
            row = m_grid.AddTextRow(sLabel, sOnl);

            sOnl  = m_ModStat.Onl_AnlageAktiv;
            sLabel = LangUtils.Translate("S_D_AnlageLaden");

            row = m_grid.AddTextRow(sLabel, sOnl);

            // Without a property list the grid ends here, and the error section is skipped.
            if (m_ModStat.PropList == null) return;
        //  CPU-Timestamp-Status
            SaProperty sys = m_ModStat.PropList.Find("SYSTEM");
            if (sys != null)
            {
                string sUnix = sys.GetItemString("t");
                DateTime ts = TimeUtils.GetWindowsDateTimeFromUnixTimestamp(sUnix);
            }

        //  Fehlergrupperabschnitt
            StatusErrorSection section = new StatusErrorSection(m_ModStat.PropList.Find("FEHLER"));
            // The section is built from whatever Find returns for FEHLER and appends its own rows
            // to m_grid.
            section.AddToGrid(m_grid);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> columnHeaders = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState gridState = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> rows = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> selectedRowIndexes = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> selectedRows = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDetailStatus));
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.AccessibleName = "btnOK1";
            this.m_ctrlOKButton.Location = new System.Drawing.Point(953, 498);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(112, 23);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // cmsGrid
            // 
            this.cmsGrid.alternateRowBackColor = System.Drawing.Color.FromArgb(225, 225, 255);
            this.cmsGrid.BackColor = System.Drawing.SystemColors.ControlDark;
            this.cmsGrid.columnHeaderHeight = 22;
            this.cmsGrid.columnHeaders = columnHeaders;
            this.cmsGrid.drawBorder = true;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = gridState;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.ControlText;
            this.cmsGrid.Location = new System.Drawing.Point(12, 12);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.LightYellow;
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = rows;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = selectedRowIndexes;
            this.cmsGrid.selectedRows = selectedRows;
            this.cmsGrid.Size = new System.Drawing.Size(1053, 480);
            this.cmsGrid.TabIndex = 0;
            this.cmsGrid.Text = "cmsGrid1";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = this.toolTip1;
            this.cmsGrid.toolTipText = "";
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Fehlermeldung(en) der Station";
            // 
            // FrmDetailStatus
            // 
            this.AcceptButton = this.m_ctrlOKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1075, 533);
            this.Controls.Add(this.cmsGrid);
            this.Controls.Add(this.m_ctrlOKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmDetailStatus";
            this.RightToLeftLayout = true;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FrmDetailStatus";
            this.Load += new System.EventHandler(this.FrmDetailStatus_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmDetailStatus_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
