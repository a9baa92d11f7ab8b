/*
 * Edits one hardware device of the current project, either a central unit or an IO device, in a
 * tabbed dialog. Init builds working property lists from the device, and the grids for general
 * settings, inputs, outputs and Modbus fill from them on tab changes; edits stay in the working
 * lists and set b_modified. Apply and OK write them back through Modified, store the configuration
 * and notify other views through the messenger. When the program is online, ReadIO subscribes
 * channel datapoints, and DpManagerNotify calls ShowIO to write live values into the grid cells.
 * The BACnet interface members all work on one working copy of the device's BACnet object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;

using IXRIRIO.DataStorage;
using Crownwood.DotNetMagic.Controls;
using IXRIRIO.ResourceManager;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datentypen;

using IXRIRIO.GrafPro.HwForms.Utils;

using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WinGraFX;


namespace IXRIRIO.GrafPro.HwForms {
    using Crownwood.DotNetMagic.Controls;
    using IXRIRIO.TimeprogrammEditor;
    using IXRIRIO.TurboDataSet;
    using SaInterface;
    using SaPluginInterface;
    using System.Windows.Forms.Integration;





    public partial class FormEdit66xx : Form, IMessengerNotify, IDpManagerNotify, IBACnetDeviceObject, IBACnetGrafPro {
        #region Members
        /// <summary>
        /// Messenger client created in the Load handler and terminated in KommClose;
        /// ClientMessengerNotify returns uint.MaxValue while it is null, which covers both the time
        /// before Load and the time after closing.
        /// </summary>
        private GpMessengerClient m_mCli = null;
        /// <summary>
        /// Set only at the end of the Load handler; tabControl1_SelectionChanged returns early
        /// until then, so tab changes made by Init and Load do not rebuild grids or start datapoint
        /// reads before the form is ready.
        /// </summary>
        private bool InitOK = false;

        /// <summary>
        /// m_Geraet is the device being edited; m_SelEa is set only by the channel constructor and
        /// decides which tab is selected first and which grid row UpdateMsGrid2 or UpdateMsGrid3
        /// selects when called with true.
        /// </summary>
        private XML_Geraet m_Geraet = null;
        private XML_EA m_SelEa = null;
        /// <summary>
        /// Looked up by the device's AS id in the Load handler and then used for the Modbus state,
        /// the BACnet flags and id, the Modbus slave table and the station check in
        /// DpManagerNotify; members reading it assume Load has run.
        /// </summary>
        private CpuInfo m_Cpu = null;
        private CpuInfo m_CpuTemp = null;
        /// <summary>
        /// Only the DocName setter writes these; m_Knoten is the document path with each backslash
        /// turned into " / ", shown in the caption and handed to every FormEditEa opened from this
        /// form.
        /// </summary>
        private string m_DocName = "";
        private string m_Knoten = "";

        private Form myParent = null;
        /// <summary>
        /// b_modified marks pending device changes; Apply and OK call Modified only when it is set.
        /// b_SymModified marks changes that touch the symbol table, such as the IP address, and
        /// decides in Modified whether the project's symbol-table flag stays set after storing.
        /// </summary>
        bool b_modified = false;
        bool b_SymModified = false;
        /// <summary>
        /// m_StepTo stays 0 unless btnNext or btnPrev sets it to 1 or -1 just before closing
        /// through OK; the caller reads it through StepTo. m_StepEnabled decides whether those two
        /// buttons are visible.
        /// </summary>
        int m_StepTo = 0;
        bool m_StepEnabled = false;
        /// <summary>
        /// m_pList is the working list for the general tab, built from the device's standard list;
        /// Modified copies its values back. For a central device Init creates exactly one of
        /// m_pModbus and m_oModbusExtension, the extension when the device's extension is valid;
        /// for other devices both stay null.
        /// </summary>
        SaPropertyList m_pList = null;
        SaPropertyList m_pModbus = null;
        ModbusExtension m_oModbusExtension = null;


        /// <summary>
        /// Each eaVal ties one channel to its value, status and hand cells. The lists fill only
        /// while bOnline is true, are cleared on every tab change, and DpManagerNotify shows inputs
        /// when there are any, otherwise outputs.
        /// </summary>
        List<eaVal> inputs = new List<eaVal>();
        List<eaVal> outputs = new List<eaVal>();

        /// <summary>
        /// GetCurrRowCell sets these from the mouse position, and the context-menu handlers act on
        /// them later; msGrid1_beginCellEdit also stores currCell so msGrid1_endCellEdit has a cell
        /// when its sender is null.
        /// </summary>
        CMSGrid currGrid = null;
        CGridRow currRow = null;
        CGridCell currCell = null;
        /// <summary>
        /// Kept so the next right click can dispose the previous menu before building a new one.
        /// </summary>
        ContextMenuStrip m_ContextMenu = null;

        /// <summary>
        /// Wert-Änderung in MsGrid1 (Allgemein) laufend !!!
        /// </summary>
        bool m_Grid1EditAktiv = false;


        /// <summary>
        /// Station status of the device's CPU; ShowIO reads m_AsStatus to colour status cells
        /// yellow and show a station error text while the station is disconnected.
        /// </summary>
        HwStationStatus m_CpuStatus = null;

        /// <summary>
        /// Both start at the CPU's ModbusStateUI. msGrid1_endCellEdit changes m_uiModbusState to 0,
        /// 1, 2, 3 or 256 from the chosen mode; UpdateModbusState compares it with the old value to
        /// decide whether the slave table is cleared or rebuilt, then sets the old value equal to
        /// the new one.
        /// </summary>
        UInt32 m_uiOldModusState = 0;
        UInt32 m_uiModbusState = 0;


        // BACnet - Object
        TabPage m_tabPageBacnet = null;
        /// <summary>
        /// Created in the Load handler when the CPU has an active BACnet device, or when the user
        /// ticks BACnetDevice; set back to null when it is unticked. Apply and OK write it to the
        /// project, and the BACnet interface members read and write it through Func.CHECK guards.
        /// </summary>
        CSaGPItemBACnetObject m_oWorkingCopyBACnetDevice = null;
        /// <summary>
        /// Set whenever BACnet data was written into the project; Apply and OK pass it to Modified
        /// as bNotStore, so the configuration store then happens once after the notifications
        /// instead of inside Modified.
        /// </summary>
        bool b_BACnetDataChanged = false;

        /// <summary>
        /// Collects Station and KommSperre change events built in Modified; Apply and OK send it
        /// with PMC1610 and reset it to null so the same events are not sent twice.
        /// </summary>
        System.Collections.Hashtable m_tabChgEvent = null;

        /// <summary>
        /// Shared channel clipboard taken from Globals by OpenEaTemp, so channels copied in one
        /// device dialog can be pasted in another.
        /// </summary>
        SaEaClipboard EA_Zwischenablage = null;
        /// <summary>
        /// Datapoint access manager created by KommInit while online and released by KommClose;
        /// ReadIO subscribes through it and ShowIO returns at once when it is null.
        /// </summary>
        AccessHandleDpManager m_mgr = null;
        /// <summary>
        /// Set in the Load handler when the program runs online; UpdateMsGrid2 and UpdateMsGrid3
        /// only create eaVal entries while it is true, and the clipboard paste and delete entries
        /// are disabled while it is true.
        /// </summary>
        bool bOnline = false;

        /// <summary>
        /// UpdateModbusEx runs on every switch to the extended Modbus tab; this flag makes sure its
        /// UpdateModbusData handler is subscribed only once.
        /// </summary>
        bool m_bInitHandler = false;
        #endregion

        public bool IsApplyButtonEnabled {
            get {
                return m_ctrlApplyButton.Enabled;
            }
            private set {
                m_ctrlApplyButton.Enabled = value;
            }
        }

        /// <summary>
        /// Maps each raw code of the property's value list to the label shown in the mode combo
        /// box, keeping the order; codes outside the five known ones are dropped, so the result can
        /// be shorter. Example: {"0", "2", "99"} gives {"-", "Modbus RTU Slave"}. UpdateMsGrid1
        /// shows the same labels, and msGrid1_endCellEdit and msGrid_cellValueChanged match on
        /// them, so a label changed here must change there too.
        /// </summary>
        public static List<string> CreateWerteListeFrom(SaProperty propModbus) {
            List<string> liste = new List<string>();
            foreach (string strWert in propModbus.Werteliste) {
                switch (strWert) {
                    case "0":
                        liste.Add("-");
                        break;
                    case "1":
                        liste.Add("Modbus RTU Master");
                        break;
                    case "2":
                        liste.Add("Modbus RTU Slave");
                        break;
                    case "3":
                        liste.Add("Modbus TCP Client");
                        break;
                    case "256":
                        liste.Add("aktiv");
                        break;
                }
            }
            return liste;
        }

        /// <summary>
        /// Opens the dialog for a whole device; with no channel preselected, Init picks the first
        /// tab from the device's channel counts.
        /// </summary>
        public FormEdit66xx(XML_Geraet geraet) {
            m_Geraet = geraet;
            Init();
        }

        /// <summary>
        /// Opens the dialog for the device that owns the channel; Init selects the output or input
        /// tab from the channel's direction, and the first grid fill selects the row whose PIO
        /// matches it.
        /// </summary>
        public FormEdit66xx(XML_EA ea) {
            m_Geraet = ea.Parent;
            m_SelEa = ea;
            Init();
        }

        /// <summary>
        /// Runs for both constructors; all later steps touch controls, so InitializeComponent has
        /// to come first.
        /// </summary>
        private void Init() {

            InitializeComponent();
            InitializeComponentDPI();

            // Translates the form's texts through the shared language manager before the tab
            // titles and caption are set later in PresetControls.
            CLanguageResourceManager LSM = LangUtils.Manager;
            LSM.initForm(this);
            // The working list receives all edits of the general tab; Modified copies its values
            // back into the device's standard list by property name.
            m_pList = new SaPropertyList(m_Geraet.m_PropListStd);

            // A valid Modbus extension takes precedence over the classic Modbus property list, and
            // the later tab choice depends on which of the two was created here.
            if (m_Geraet.IsZentralgeraet) {
                if (m_Geraet.m_oModbusExt != null && m_Geraet.m_oModbusExt.IsValid)
                    m_oModbusExtension = new ModbusExtension(m_Geraet.m_oModbusExt);
                else
                    m_pModbus = new SaPropertyList(m_Geraet.m_PListModbus);
            }

            // A preselected channel decides the tab: outputs open on the output tab, everything
            // else on the input tab.
            if (m_SelEa != null) {
                if (m_SelEa.IsOutput) {
                    tabControl1.SelectedTab = tabPage3;
                }
                else {
                    tabControl1.SelectedTab = tabPage2;
                }
            }
            else {
                // For a central device, an empty input or output tab is removed and the first tab
                // that has channels is selected. Example: nAE = 0 and nAA = 4 removes the input
                // tab and selects the output tab; with both zero the general tab is selected.
                if (m_Geraet is XML_Zentralgeraet) {
                    int nAE = 0, nAA = 0;
                    m_Geraet.GetNumChannel(ref nAE, ref nAA);

                    if (!(nAE > 0)) {
                        tabControl1.TabPages.Remove(tabPage2);
                    }

                    if (!(nAA > 0)) {
                        tabControl1.TabPages.Remove(tabPage3);
                    }

                    if (nAE > 0)
                        tabControl1.SelectedTab = tabPage2;
                    else if (nAA > 0)
                        tabControl1.SelectedTab = tabPage3;
                    else
                        tabControl1.SelectedTab = tabPage1;

                }
                else {
                    // For other devices no tab is removed; only the selection moves to inputs or
                    // outputs, and with no channels at all the selection made in the designer
                    // stays.
                    int iAE = 0, iAA = 0;

                    m_Geraet.GetNumChannel(ref iAE, ref iAA);

                    if (iAE > 0) tabControl1.SelectedTab = tabPage2;
                    else if (iAA > 0) tabControl1.SelectedTab = tabPage3;
                }
            }

            // The CPU is found by the device id and its station status is refreshed; this assumes
            // a CPU exists for the device.
            CpuInfo Cpu = HwInfo.FindCpuByGeraeteId(m_Geraet.IdGeraet);
            m_CpuStatus = HwStatus.GetModulStatus(Cpu.Station);

            if (m_CpuStatus != null)
                m_CpuStatus.CheckStatus();
            else {
                m_CpuStatus = HwStatus.GetModulStatus(Cpu.Station);
            }
        }

        /// <summary>
        /// Above 96 dpi on either axis the OK, Cancel and Apply buttons are widened to 120 pixels
        /// and moved left so they still sit side by side, 6 pixels apart: 885 + 120 + 6 = 1011,
        /// 1011 + 120 + 6 = 1137, and the last ends at 1257. The hosted Modbus control also gets a
        /// larger font.
        /// </summary>
        private void InitializeComponentDPI() {
            int dpiX, dpiY;

            if (SystemSettings.GetSystemDPIScaling(out dpiX, out dpiY)) {

                if (dpiX > 96 || dpiY > 96) {
                    elemHost_ModbusEx.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.World);

                    m_ctrlOKButton.Location = new Point(885, 633);
                    m_ctrlOKButton.Size = new Size(120, 23);
                    m_ctrlCancelButton.Location = new Point(1011, 633);
                    m_ctrlCancelButton.Size = new Size(120, 23);
                    m_ctrlApplyButton.Location = new Point(1137, 633);
                    m_ctrlApplyButton.Size = new Size(120, 23);
                }
            }
        }

        /// <summary>
        /// Order matters: the clipboard and messenger client come first, then the Modbus tabs, the
        /// caption, the first grid fill, the BACnet tab, the online setup, and only at the end
        /// InitOK, which allows tab changes to rebuild grids.
        /// </summary>
        private void FormEdit66xx_Load(object sender, System.EventArgs e) {

            OpenEaTemp();


            // The client receives messenger notifications for this form and is terminated again in
            // KommClose.
            m_mCli = Globals.GrafProMessenger.CreateClient(this);

            // Both Modbus state fields start at the same value, so UpdateModbusState does nothing
            // until the user picks another mode in the general grid.
            m_Cpu = HwInfo.FindCpuByAsId(m_Geraet.IdAS);
            m_uiOldModusState = m_uiModbusState = m_Cpu.ModbusStateUI;

            // Both Modbus tabs are removed and at most one is added back: a state from 1 to 255
            // shows the classic tab, 256 or above the extended tab, and 0 neither. Devices that
            // are not central units never get either.
            tabControl1.TabPages.Remove(tabPage4);
            tabControl1.TabPages.Remove(tabPage_ModbusEx);

            if (m_Geraet.IsZentralgeraet) {
                if (m_uiModbusState > 0 &&
                    m_uiModbusState <= 255u)
                {
                        tabControl1.TabPages.Add(tabPage4);
                }
                else if (m_uiModbusState >= 256u) {
                    tabControl1.TabPages.Add(tabPage_ModbusEx);
                }
            }

            // Builds the caption and tab titles and disables Apply before any grid is filled.
            PresetControls();

            // The selection change handler is still blocked by InitOK, so the selected tab is
            // filled here directly; passing true lets the input and output grids select the
            // preselected channel's row.
            if (tabControl1.SelectedTab == tabPage1) UpdateMsGrid1();
            else if (tabControl1.SelectedTab == tabPage2) {
                UpdateMsGrid2(true);
            }
            else if (tabControl1.SelectedTab == tabPage3) {
                UpdateMsGrid3(true);

            }
            
            // BACnet-Tab nur bei Zentralgeräten verfügbar
            if (m_Geraet.IsZentralgeraet) {
                // Das TabPage-BACnet wird nur hinzugefügt, wenn für das ausgewählte Zentralgerät
                // auch ein BACnet-Device-Objekt aktiviert ist !!!

                IFfrmTypBacnet itfBACnet = SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as IFfrmTypBacnet;
                // The BACnet page wraps a form supplied by a plugin library; when the library or
                // its form cannot be obtained, m_tabPageBacnet stays null and no BACnet tab ever
                // appears.
                if (itfBACnet != null) {

                    System.Windows.Forms.Form oBACnetFormZentralgeraet = itfBACnet.FrmBacnetTyp(this);
                    if (oBACnetFormZentralgeraet != null) {
                        m_tabPageBacnet = new Crownwood.DotNetMagic.Controls.TabPage("BACnet", oBACnetFormZentralgeraet, ImageLib.GetInstanceImage("24_BAC.png"));
                    }
                }

                // BACnet-Parameter aktualisieren
                // Benutzer hat für dieses Zentralgerät BACnet-Device-Object aktiviert,
                // also zusätzliches BACnet-TabPage anzeigen (Bei Zentralgeräten 66xx)
                if (m_tabPageBacnet != null) {
                    // The tab is added only when the CPU has BACnet switched on with a non-zero
                    // id. If the object lookup or the working copy fails inside the try block, the
                    // message is shown, the CPU's BACnet id is set to 0 and the tab is not added.
                    if (m_Cpu.BACnetDevice && m_Cpu.BACnetID != 0) {
                        try {
                            Anlage oPjt = Daten.CurrentProjekt;
                            CSaGPItemBACnetObject oItemBACnetObject = oPjt.BACnet.GetBACnetObject(m_Cpu.BACnetID);
                            Func.CHECK((oItemBACnetObject == null), 20421, "FormEdit66xx_Load(): Function GetBACnetObject fails ID=0x" + m_Cpu.BACnetID.ToString("X8"));
                            m_oWorkingCopyBACnetDevice = oItemBACnetObject.CreateWorkingCopy();
                            // Tab-Seite einschalten
                            tabControl1.TabPages.Add(m_tabPageBacnet);
                        }
                        catch (Exception) {
                            MessageBox.Show("ERROR-DEVICE: BACnet-ID [" + m_Cpu.BACnetID + "] ==> Zuordnung fehlerhaft (kann nicht sein) !!\nZuordnung wird entfernt.", "GrafPro");
                            m_Cpu.BACnetID = 0;
                        }
                    }
                }
            }

            // Online, KommInit creates the access manager first; the open input or output grid is
            // then rebuilt because the first fill ran with bOnline still false and created no
            // eaVal entries.
            if (Globals.OnlineBetrieb) {
                bOnline = true;

                KommInit();

                if (tabControl1.SelectedTab == tabPage2)
                {
                    UpdateMsGrid2(true);
                    ReadIO(inputs);
                }
                else if (tabControl1.SelectedTab == tabPage3)
                {
                    UpdateMsGrid3(true);
                    ReadIO(outputs);
                }
            }
            // From now on tab changes rebuild their grids.
            InitOK = true;
        }

        // Zwischenablage für EAs
        private bool OpenEaTemp() {
            // Reuses the global channel clipboard when one exists, otherwise creates it and
            // publishes it, so every dialog instance shares one clipboard; the result is always
            // true.
            if (Globals.EaClipboard != null) {
                EA_Zwischenablage = Globals.EaClipboard as SaEaClipboard;
            }
            else {
                EA_Zwischenablage = new SaEaClipboard();
                Globals.EaClipboard = EA_Zwischenablage;
            }
            return true;
        }


        /// <summary>
        /// Writes the dialog's working data back into the device. Each working property is copied
        /// by name into the standard list, names missing there are skipped, and each write holds a
        /// lock on the target property. Then the Modbus data is written, the device configuration
        /// is saved, and the full configuration is stored only when bNotStore is false.
        /// </summary>
        private void Modified(bool bNotStore) {
            foreach (SaProperty prop in m_pList) {
                SaProperty prop_std = m_Geraet.m_PropListStd[prop.Name];

                if (prop_std == null) {
                    continue;
                } else {
                    lock (prop_std) {
                        if (m_Cpu != null) {
                            // Station and KommSperre changes become change events holding the old
                            // and new value, KommSperre also the CPU id; they are recorded only
                            // when a CPU is known and the value really differs.
                            if (prop.Name == "Station" && prop.Wert != prop_std.Wert) {
                                m_tabChgEvent = SaObjChangeEvent.AddEvent(m_tabChgEvent, new SaObjChangeEvent("Station", GpConvert.ToUInt(prop_std.Wert), GpConvert.ToUInt(prop.Wert)));
                            } else if (prop.Name == "KommSperre" && prop.Wert != prop_std.Wert) {
                                m_tabChgEvent = SaObjChangeEvent.AddEvent(m_tabChgEvent, new SaObjChangeEvent("KommSperre", (uint)m_Cpu.ID, GpConvert.ToUInt(prop_std.Wert), GpConvert.ToUInt(prop.Wert)));
                            }
                        }

                        prop_std.Wert = prop.Wert;
                    }
                }
            }

            // The device gets a new extension object built from the working extension, or its
            // classic Modbus list is updated from m_pModbus, depending on which of the two Init
            // created.
            if (m_Geraet.IsZentralgeraet) {
                if (m_Geraet.m_oModbusExt != null && m_Geraet.m_oModbusExt.IsValid) {
                    m_Geraet.m_oModbusExt = new ModbusExtension(m_oModbusExtension);
                }
                else {
                    if (m_Geraet.m_PListModbus != null) {
                        m_Geraet.m_PListModbus.Update(m_pModbus);
                    }
                }
            }

            Anlage pjt = Daten.CurrentProjekt;
            pjt.Modified = true;


            // Taken before saving so the symbol-table flag can be set again after storing: it
            // stays set when the project already had it or this dialog made symbol-relevant edits,
            // otherwise it is reset.
            bool bOldModified = (pjt.SymtabModified || b_SymModified);
            pjt.HwCfg.SaveSingleHwCfg(m_Geraet);

            if (!bNotStore) {
                pjt.HwCfg.store();
                if (bOldModified) pjt.SymtabModified = true;
                else pjt.HwCfg.ResetSymtabModified();
            }
        }

        /// <summary>
        /// Online, the main application form is made topmost while this form is hidden and
        /// disposed, so focus returns to it; errors during disposal are ignored, and topmost is
        /// cleared again afterwards.
        /// </summary>
        private void FormEdit66xx_FormClosed(object sender, FormClosedEventArgs e) {

            if (Globals.OnlineBetrieb) {
                ((Form)Globals.AppForm).TopMost = true;
                try {
                    this.Visible = false;
                    Func.CHECK_DISPOSE(this, MethodBase.GetCurrentMethod());
                }
                catch (Exception) {
                }

                ((Form)Globals.AppForm).TopMost = false;
            }
        }

        /// <summary>
        /// Runs for OK, Cancel and closing the window alike, so the messenger client and access
        /// manager are released on every path.
        /// </summary>
        private void FormEdit66xx_FormClosing(object sender, FormClosingEventArgs e) {
            KommClose();
        }

        /// <summary>
        /// On the extended Modbus tab the hosted control is first told to end any open cell edit,
        /// and WaitAndDoEvents(200) lets queued UI messages run before the flags below are
        /// evaluated.
        /// </summary>
        private void m_ctrlOKButton_Click(object sender, EventArgs e) {
            if (tabControl1.TabPages.Contains(tabPage_ModbusEx)) {
                if (elemHost_ModbusEx != null && elemHost_ModbusEx.Child != null && elemHost_ModbusEx.Child is GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx) {
                    bool bInputOk = ((GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx)elemHost_ModbusEx.Child).ForceEndCellEdit();
                    SFU.WaitAndDoEvents(200);
                }
            }

            // The BACnet working copy is written into the project first, so b_BACnetDataChanged is
            // known before Modified is called.
            Anlage proj = Daten.CurrentProjekt;
            if (m_oWorkingCopyBACnetDevice != null) {
                if (proj.BACnet.SetBACnetObject(m_oWorkingCopyBACnetDevice))
                    b_BACnetDataChanged = true;
            }

            // Must run before b_modified is tested, because a changed Modbus mode sets b_modified
            // there.
            UpdateModbusState();

            // When BACnet data changed, Modified skips its own store and ECC1392 is not sent; the
            // store then happens once further down, after HWC1504.
            if (b_modified) {
                Modified(b_BACnetDataChanged);
                if (!b_BACnetDataChanged) Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ECC1392, null));
            }

            if (m_tabChgEvent != null) {
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1610, m_tabChgEvent));
                m_tabChgEvent = null;
            }

            // PMC1600 is sent on every OK, carrying the BACnet id of the working copy, or null
            // when there is none.
            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1600, m_oWorkingCopyBACnetDevice != null ? m_oWorkingCopyBACnetDevice.IdBACnet : (uint?)null));

            if (b_BACnetDataChanged || b_modified) {
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.HWC1504, null));
                if (b_BACnetDataChanged) proj.HwCfg.store();
                b_BACnetDataChanged = false;
            }

            Close();
        }

        /// <summary>
        /// Eintragungen übernehmen
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e) {
            // Same steps as OK without closing; in addition the BACnet plugin page is refreshed,
            // b_modified is cleared and Apply is disabled, so a later Apply or OK writes only
            // edits made after this one.
            if (tabControl1.TabPages.Contains(tabPage_ModbusEx)) {
                if (elemHost_ModbusEx != null && 
                    elemHost_ModbusEx.Child != null && 
                    elemHost_ModbusEx.Child is GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx) {
                    bool bInputOk = ((GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx)elemHost_ModbusEx.Child).ForceEndCellEdit();
                    SFU.WaitAndDoEvents(200);
                }
            }

            Anlage proj = Daten.CurrentProjekt;
            if (m_oWorkingCopyBACnetDevice != null) {
                if (proj.BACnet.SetBACnetObject(m_oWorkingCopyBACnetDevice))
                    b_BACnetDataChanged = true;
                // Lets the plugin page reload its data once the BACnet object has been written to
                // the project.
                if (m_tabPageBacnet != null && m_tabPageBacnet.Control != null && m_tabPageBacnet.Control is IBACnetMBS)
                    ((SaInterface.IBACnetMBS)m_tabPageBacnet.Control).UpdateGrafProData();
            }

            UpdateModbusState();

            if (b_modified) {
                Modified(b_BACnetDataChanged);

                if (!b_BACnetDataChanged) Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ECC1392, null));
            }

            // Cleared even when nothing was modified; OK does not clear it, because the form
            // closes afterwards.
            b_modified = false;

            if (m_tabChgEvent != null) {
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1610, m_tabChgEvent));
                m_tabChgEvent = null;
            }

            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1600, m_oWorkingCopyBACnetDevice != null ? m_oWorkingCopyBACnetDevice.IdBACnet : (uint?)null));

            // The store happens here only when BACnet changed; otherwise Modified has already
            // stored when b_modified was set.
            if (b_BACnetDataChanged) {
                b_BACnetDataChanged = false;
                proj.HwCfg.store();
            }

            m_ctrlApplyButton.Enabled = false;

        }

        /// <summary>
        /// With a valid extension, every call rebuilds the CPU's slave table when the extension is
        /// a slave and clears it otherwise. Without one, nothing happens unless the mode changed;
        /// then b_modified is set, the table is cleared for any new mode but 2, and rebuilt when 2
        /// is entered. Example: 1 to 2 rebuilds the table, 2 to 3 clears it.
        /// </summary>
        private void UpdateModbusState() {

            if (m_oModbusExtension != null && m_oModbusExtension.IsValid) {
                HwInfo oTransfer = new HwInfo();
                if (m_oModbusExtension.IsModbusSlave) {
                    oTransfer.InitModbusSlaveTable(m_Cpu, true);
                } else {
                    oTransfer.ClearModbusSlaveTable(m_Cpu);
                }
            } else {
                if (m_uiModbusState == m_uiOldModusState) return;

                b_modified = true;
                HwInfo oTransfer = new HwInfo();
                if (m_uiModbusState != 2u) {
                    oTransfer.ClearModbusSlaveTable(m_Cpu);
                }

                if (m_uiModbusState == 2u && m_uiOldModusState != 2u) {
                    oTransfer.InitModbusSlaveTable(m_Cpu, true);
                }

                // Makes a second Apply with the same mode a no-op.
                m_uiOldModusState = m_uiModbusState;
            }

        }

        /// <summary>
        /// Cancel writes none of the working lists back. When BACnet data was already written into
        /// the project, PMC1600 is still sent so other views catch up; closing then runs KommClose
        /// through FormClosing.
        /// </summary>
        private void btnESC_Click(object sender, EventArgs e) {

            if (b_BACnetDataChanged) {
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1600, m_oWorkingCopyBACnetDevice != null ? m_oWorkingCopyBACnetDevice.IdBACnet : (uint?)null));
                b_BACnetDataChanged = false;
            }

            Close();
        }

        /// <summary>
        /// Only replaces the device reference; Init is not run again, so grids and working lists
        /// keep the earlier device.
        /// </summary>
        public XML_Geraet Geraet {
            set { m_Geraet = value; }
        }

        public string DocName {
            get {
                return m_DocName;
            }
            set {
                m_DocName = value;

                // Example: "Plant\Floor1" gives "Plant / Floor1" in m_Knoten.
                m_Knoten = m_DocName.Replace("\\", " / ");
            }
        }

        /// <summary>
        /// Has to be set before the form loads, because PresetControls reads it once to show or
        /// hide the next and previous buttons.
        /// </summary>
        public bool StepEnabled {
            get {
                return m_StepEnabled;
            }
            set {
                m_StepEnabled = value;
            }
        }

        /// <summary>
        /// Read by the caller after the dialog closes: 1 asks for the next device, -1 for the
        /// previous, 0 for neither.
        /// </summary>
        public int StepTo {
            get {
                return m_StepTo;
            }
        }


        private void PresetControls() {
            // The caption is extended from its current text with the station number padded to two
            // digits, so station 7 shows as "07", followed by the device name.
            this.Text = this.Text + "  " + LangUtils.Translate("$Automationsstation") + "_" + m_Geraet.StationUInt.ToString("D2") + "   " + m_Geraet.Bezeichnung;

            if (m_Geraet.IsIoGeraet) {
                this.Text += " " + LangUtils.Translate("$LfdNr") + m_Geraet.LogAdr;
            }

            // A comment that starts with "-" is left out of the caption; an empty one is left out
            // as well.
            if (m_Geraet.Kommentar.Length > 0 && (!m_Geraet.Kommentar.StartsWith("-"))) {
                this.Text += "   [" + m_Geraet.Kommentar + "] ";
            }

            if (m_Knoten.Length > 0) {
                this.Text += "   [" + m_Knoten + "] ";
            }

            // Online mode adds a translated marker to the caption.
            if (Globals.OnlineBetrieb)
                this.Text = this.Text + " " + LangUtils.Manager["GrafPro.CaptionTextOnline"];

            tabPage1.Title = LangUtils.Translate("DLG_SUBTITLE_Allgemein");
            tabPage2.Title = LangUtils.Translate("DLG_SUBTITLE_EINGAENGE");
            tabPage3.Title = LangUtils.Translate("DLG_SUBTITLE_AUSGAENGE");

            // Apply starts disabled and is enabled by grid edits, selection changes or the hosted
            // Modbus control.
            m_ctrlApplyButton.Enabled = false;
            btnNext.Visible = btnPrev.Visible = StepEnabled;
        }

        /// <summary>
        /// Ignored before InitOK and without a device. Both online lists are cleared first, so
        /// DpManagerNotify does not write values into cells of a grid that is no longer shown; then
        /// only the newly selected page is rebuilt, and the input and output pages also subscribe
        /// their datapoints again.
        /// </summary>
        private void tabControl1_SelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage) {
            if (m_Geraet == null) return;
            if (!InitOK) return;

            inputs.Clear();
            outputs.Clear();

            if (newPage == tabPage1) {
                UpdateMsGrid1();
            } else if (newPage == tabPage2) {
                UpdateMsGrid2(false);
                ReadIO(inputs);
            } else if (newPage == tabPage3) {
                UpdateMsGrid3(false);
                ReadIO(outputs);
            } else if (newPage == tabPage4) {

                UpdateMsGrid4();
            }
            else if (newPage == tabPage_ModbusEx) {
                UpdateModbusEx();
            }

            // The help button is shown only on the BACnet page.
            if (newPage != null && newPage == m_tabPageBacnet)
                btnHelp.Visible = true;
            else
                btnHelp.Visible = false;
        }

        /// <summary>
        /// Für Allgemeines Formular
        /// </summary>
        private void UpdateMsGrid1() {

            // Rebuilds the general grid with one value column and one row per property whose Pos
            // is "1". A DispCondition hides the row unless that global flag is set, and while
            // online a ChangeCondition of "Offline" makes the row read-only.
            msGrid1.beginUpdate();

            MsGridUtils.Clear(msGrid1);
            MsGridUtils.SetDefault(msGrid1);
            MsGridUtils.Alternate(msGrid1, false);
            msGrid1.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

            CGridColumnHeader msColumn_Wert = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Wert"));

            msColumn_Wert.minWidth = 200;
            msGrid1.columnHeaders.Add(msColumn_Wert);

            // Rows are added in the order of the working list, and each cell is tagged with its
            // property name by MsGridUtils.AddCell, which the edit handlers read back through
            // GetStrTag.
            foreach (SaProperty prop in m_pList) {
                SaZahlenwert zh = new SaZahlenwert(prop);
                if (zh.Pos != "1") {
                    continue;
                }

                string condition = prop.GetItemString("DispCondition");
                if (condition != "") {

                    if (!Globals.GlobalFlag(condition)) {
                        continue;
                    }
                }

                if (Globals.Online) {
                    string changeCondition = prop.GetItemString("ChangeCondition");
                    if (changeCondition == "Offline") {
                        zh.bChange = false;
                    }
                }

                CGridCell cell;
                // Station and LogAdr become drop-down lists of free addresses; without a global
                // station list the row is left out entirely.
                if (zh.Name == "Station" || zh.Name == "LogAdr") {
                    Automationsstationen AS_Liste = Globals.AS_Liste as Automationsstationen;
                    if (AS_Liste == null) {
                        continue;
                    }

                    zh.Typ = "List";

                    // A central device is offered free CPU addresses for its station, an IO device
                    // free IO addresses within its AS for its logical address; any other device
                    // type gets an empty list.
                    ArrayList computers = new ArrayList();
                    if (m_Geraet is XML_Zentralgeraet) {
                        computers = AS_Liste.GetFreeCpuAdresses(m_Geraet.Station);
                    }
                    else if (m_Geraet is XML_IoGeraet) {
                        computers = AS_Liste.GetFreeIoAddresses(m_Geraet.IdAS, m_Geraet.LogAdr);
                    }
                    List<string> strAdressen = ListUtils.MakeGenericList(computers);
                    zh.Werteliste = strAdressen;

                    cell = MsGridUtils.AddCell(msGrid1, zh);

                }
                else {

                    // The stored interface value is reduced to a mode code and shown as its label
                    // from CreateWerteListeFrom, for example "2" as "Modbus RTU Slave"; an unknown
                    // code is left as it is. msGrid1_endCellEdit converts the label back for
                    // storage.
                    if(prop != null && prop.Name == "Schnittstelle3") {
                        zh.Werteliste = CreateWerteListeFrom(prop);
                        string val = ModbusConfigFunc.ExtractModusValue(zh.Wert);
                        switch (val) {
                            case "0":
                                zh.Wert = "-";
                                break;
                            case "1":
                                zh.Wert = "Modbus RTU Master";
                                break;
                            case "2":
                                zh.Wert = "Modbus RTU Slave";
                                break;
                            case "3":
                                zh.Wert = "Modbus TCP Client";
                                break;
                            case "256":
                                zh.Wert = "aktiv";
                                break;
                            default:
                                break;
                        }

                    }

                    cell = MsGridUtils.AddCell(msGrid1, zh);

                    if (zh.Name == "IpAdr") {
                        cell.backColor = zh.Wert == "0.0.0.0" ? System.Drawing.Color.Red : System.Drawing.SystemColors.Window;
                    }

                    // When a central device has no channels, Io_Adr is shown read-only as "n/a";
                    // otherwise a zero Io_Adr, written either as "0" or "0x00000000", is marked
                    // yellow.
                    if (m_Geraet is XML_Zentralgeraet && GpConvert.ToInt(((XML_Zentralgeraet)m_Geraet).Kanaele) <= 0) {
                        if (zh.Name == "Io_Adr") {
                            cell.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
                            if (cell is CGridTextBoxCell)
                                ((CGridTextBoxCell)cell).Value = "n/a";
                        }
                    }
                    else {
                        if (zh.Name == "Io_Adr" && (zh.Wert == "0" || zh.Wert == "0x00000000")) {
                            cell.backColor = System.Drawing.Color.Yellow;
                        }
                    }
                }
            }

            // Widths are set after all rows exist, so the row-header column fits long property
            // names before OptimizeDataColumns adjusts the data column.
            msGrid1.rowHeadersWidth = 200;
            msGrid1.columnHeaders[0].minWidth = 150;
            msGrid1.columnHeaders[0].maxWidth = 300;

            MsGridUtils.OptimizeDataColumns(msGrid1);
            msGrid1.endUpdate();
        }

        /// <summary>
        /// Rebuilds the input grid with ten columns; each row's cells must be added in column
        /// order, because GetIoInfo reads the source column at index 9. The row text is the channel
        /// number padded to two digits, so 3 shows as "03", and the row tag is the channel.
        /// </summary>
        private void UpdateMsGrid2(bool select) {

            msGrid2.beginUpdate();

            MsGridUtils.Clear(msGrid2);
            MsGridUtils.SetDefault(msGrid2);
            inputs.Clear();
            msGrid2.Text = LangUtils.Translate("m_ctrl_EA_Kanal");

            CGridColumnHeader msColumn_EA = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_EA"));
            CGridColumnHeader msColumn_Klemme = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Klemme"));
            CGridColumnHeader msColumn_Typ = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Typ"));
            CGridColumnHeader msColumn_Name = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Name"));
            CGridColumnHeader msColumn_Wert = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Wert"));
            CGridColumnHeader msColumn_Einheit = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Einheit"));
            CGridColumnHeader msColumn_Kommentar = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Kommentar"));
            CGridColumnHeader msColumn_Status = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Status"));
            CGridColumnHeader msColumn_Hand = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Handwert"));
            CGridColumnHeader msColumn_Quelle = new CGridColumnHeader(LangUtils.Translate("m_ctrl_E_Quelle"));

            msColumn_Wert.minWidth = 80;
            msColumn_Status.minWidth = 90;
            msColumn_Hand.minWidth = 70;

            msGrid2.columnHeaders.Add(msColumn_EA);
            msGrid2.columnHeaders.Add(msColumn_Klemme);
            msGrid2.columnHeaders.Add(msColumn_Typ);
            msGrid2.columnHeaders.Add(msColumn_Name);
            msGrid2.columnHeaders.Add(msColumn_Wert);
            msGrid2.columnHeaders.Add(msColumn_Einheit);
            msGrid2.columnHeaders.Add(msColumn_Kommentar);
            msGrid2.columnHeaders.Add(msColumn_Status);
            msGrid2.columnHeaders.Add(msColumn_Hand);
            msGrid2.columnHeaders.Add(msColumn_Quelle);

            // Lookup used for the source column to resolve each linked channel's IO object.
            InfoPM pmInfo = new InfoPM();



            CGridRow rowSelect = null;
            foreach (XML_EA ea in m_Geraet.EaListe) {

                if (ea.IsOutput) {
                    continue;
                }

                CGridRow row = new CGridRow();
                CGridTextCell cell = null;

                // The channel number is parsed as unsigned and then shown with two digits.
                int iKanalNummer = (int)GpConvert.ToUInt(ea.Kanalnummer);
                row.text = iKanalNummer.ToString("00");
                row.tag = ea;

                cell = new CGridTextCell(ea.FixName);

                // The icon encodes two states: a link icon when the channel is linked, with a
                // checked variant when a check text exists; unlinked channels get a check icon or
                // an empty one.
                if (ea.FB != 0) {
                    if (ea.Check.Length == 0)
                        cell.icon = ImageLib.GProIcon("link");
                    else
                        cell.icon = ImageLib.GProIcon("link_check");
                }
                else {
                    if (ea.Check.Length > 0)
                        cell.icon = ImageLib.GProIcon("16_check");
                    else
                        cell.icon = ImageLib.GProIcon("leer");
                }
                row.cells.Add(cell);

                // Assumes every channel returns a terminal; its number fills the second column.
                XML_Klemme klemme = ea.GetKlemme();
                string strNr = klemme.m_strNr;
                cell = new CGridTextCell(strNr);
                row.cells.Add(cell);

                string strTyp = LangUtils.TranslateCond(ea.Kanaltyp.StrTyp);
                cell = new CGridTextCell(strTyp);
                row.cells.Add(cell);

                cell = new CGridTextCell(ea.Eigenname);
                row.cells.Add(cell);
                CGridTextCell msI_Wert = new CGridTextCell("");
                row.cells.Add(msI_Wert);


                cell = new CGridTextCell(LangUtils.TranslateCond(ea.Messbereich.Dimension));
                row.cells.Add(cell);

                string Kommentar = LangUtils.TranslateCond(ea.Kommentar);
                CGridTextCell msI_Kom = new CGridTextCell(Kommentar);
                row.cells.Add(msI_Kom);

                CGridTextCell msI_Status = new CGridTextCell("");
                msI_Status.selectable = false;
                row.cells.Add(msI_Status);

                CGridTextCell msI_Hand = new CGridTextCell("");
                row.cells.Add(msI_Hand);


                // The source column shows the linked object's path and name, "####" when the link
                // id cannot be resolved, and stays empty for unlinked channels, which GetIoInfo
                // relies on.
                CGridTextCell msI_Verknuepft = new CGridTextCell("");
                if (ea.FB != 0) {
                    IoInfo fb = pmInfo.FindIoByID(ea.FB) as IoInfo;
                    if (fb != null)
                        msI_Verknuepft.Value = fb.Pfad + "\\" + fb.Name;
                    else
                        msI_Verknuepft.Value = "####";
                }
                row.cells.Add(msI_Verknuepft);

                msGrid2.rows.Add(row);

                MsGridUtils.Selectable(msGrid2, false);


                // With select set, the row whose PIO matches the preselected channel is selected
                // once the grid is finished.
                if (select && m_SelEa != null) {
                    if (ea.PIO == m_SelEa.PIO) rowSelect = row;
                }

                // Online, the eaVal keeps the value, status and hand cells of this row, and each
                // of those cells is tagged with it; ShowIO writes into exactly these cells.
                if (bOnline) {

                    eaVal val = new eaVal(ea);

                    msI_Wert.tag = val;
                    val.value_cell = msI_Wert;

                    msI_Status.tag = val;
                    val.status_cell = msI_Status;

                    msI_Hand.tag = val;
                    val.hand_cell = msI_Hand;

                    inputs.Add(val);
                }
            }

            msGrid2.optimizeColumnWidths();
            msGrid2.extendLastColumn();
            msGrid2.endUpdate();

            // Subscribes the new entries only when online ones were created.
            if (inputs.Count > 0) ReadIO(inputs);

            if (rowSelect != null) msGrid2.selectedRow = rowSelect;
        }

        /// <summary>
        /// Mirror of UpdateMsGrid2 for output channels; the differences are the source column
        /// label, a selectable status cell, and a hand column that ShowIO fills with the output's
        /// hand value.
        /// </summary>
        private void UpdateMsGrid3(bool select) {

            msGrid3.beginUpdate();

            outputs.Clear();
            MsGridUtils.Clear(msGrid3);
            MsGridUtils.SetDefault(msGrid3);
            msGrid3.Text = LangUtils.Translate("m_ctrl_EA_Kanal");

            CGridColumnHeader msColumn_EA = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_EA"));
            CGridColumnHeader msColumn_Klemme = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Klemme"));
            CGridColumnHeader msColumn_Typ = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Typ"));
            CGridColumnHeader msColumn_Name = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Name"));
            CGridColumnHeader msColumn_Wert = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Wert"));
            CGridColumnHeader msColumn_Einheit = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Einheit"));
            CGridColumnHeader msColumn_Kommentar = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Kommentar"));
            CGridColumnHeader msColumn_Status = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Status"));
            CGridColumnHeader msColumn_Hand = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Handwert"));
            CGridColumnHeader msColumn_Quelle = new CGridColumnHeader(LangUtils.Translate("m_ctrl_A_Quelle"));

            msColumn_Wert.minWidth = 80;
            msColumn_Status.minWidth = 90;
            msColumn_Hand.minWidth = 70;

            msGrid3.columnHeaders.Add(msColumn_EA);
            msGrid3.columnHeaders.Add(msColumn_Klemme);
            msGrid3.columnHeaders.Add(msColumn_Typ);
            msGrid3.columnHeaders.Add(msColumn_Name);
            msGrid3.columnHeaders.Add(msColumn_Wert);
            msGrid3.columnHeaders.Add(msColumn_Einheit);
            msGrid3.columnHeaders.Add(msColumn_Kommentar);
            msGrid3.columnHeaders.Add(msColumn_Status);
            msGrid3.columnHeaders.Add(msColumn_Hand);
            msGrid3.columnHeaders.Add(msColumn_Quelle);

            CGridTextCell cell = null;
            InfoPM pmInfo = new InfoPM();

            outputs.Clear();
            CGridRow rowSelect = null;
            foreach (XML_EA ea in m_Geraet.EaListe) {

                if (!ea.IsOutput) {
                    continue;
                }
                CGridRow row = new CGridRow();

                // Parsed as a signed number, then padded to two digits like the input grid.
                int iKanalNummer = GpConvert.ToInt(ea.Kanalnummer);
                row.text = iKanalNummer.ToString("00");
                row.tag = ea;

                cell = new CGridTextCell(ea.FixName);

                if (ea.FB != 0) {
                    if (ea.Check.Length == 0)
                        cell.icon = ImageLib.GProIcon("link");
                    else
                        cell.icon = ImageLib.GProIcon("link_check");
                }
                else {
                    if (ea.Check.Length > 0)
                        cell.icon = ImageLib.GProIcon("16_check");
                    else
                        cell.icon = ImageLib.GProIcon("leer");
                }
                row.cells.Add(cell);

                XML_Klemme klemme = ea.GetKlemme();
                string strNr = klemme.m_strNr;
                cell = new CGridTextCell(strNr);
                row.cells.Add(cell);

                string strTyp = LangUtils.TranslateCond(ea.Kanaltyp.StrTyp);
                cell = new CGridTextCell(strTyp);
                row.cells.Add(cell);

                cell = new CGridTextCell(ea.Eigenname);
                row.cells.Add(cell);
                CGridTextCell msI_Wert = new CGridTextCell("");
                row.cells.Add(msI_Wert);

                cell = new CGridTextCell(LangUtils.TranslateCond(ea.Messbereich.Dimension));
                row.cells.Add(cell);

                string strKommentar = LangUtils.TranslateCond(ea.Kommentar);
                CGridTextCell msI_Kom = new CGridTextCell(strKommentar);
                row.cells.Add(msI_Kom);

                CGridTextCell msI_Status = new CGridTextCell("");
                row.cells.Add(msI_Status);

                CGridTextCell msI_Hand = new CGridTextCell("");
                row.cells.Add(msI_Hand);


                CGridTextCell msI_Verknuepft = new CGridTextCell("");
                if (ea.FB != 0) {
                    IoInfo fb = pmInfo.FindIoByID(ea.FB) as IoInfo;
                    if (fb != null)
                        msI_Verknuepft.Value = fb.Pfad + "\\" + fb.Name;
                    else
                        msI_Verknuepft.Value = "####";
                }
                row.cells.Add(msI_Verknuepft);

                msGrid3.rows.Add(row);

                MsGridUtils.Selectable(msGrid3, false);


                if (select && m_SelEa != null) {
                    if (ea.PIO == m_SelEa.PIO) rowSelect = row;
                }

                // The online entry links the value, status and hand cells of this row; SetHandCell
                // later finds the entry by the hand cell's row.
                if (bOnline) {
                    eaVal val = new eaVal(ea);

                    val.value_cell = msI_Wert;
                    val.status_cell = msI_Status;
                    val.hand_cell = msI_Hand;

                    outputs.Add(val);
                }

            }

            msGrid3.optimizeColumnWidths();
            msGrid3.extendLastColumn();
            msGrid3.endUpdate();

            if (outputs.Count > 0) ReadIO(outputs);

            if (rowSelect != null) msGrid3.selectedRow = rowSelect;
        }

        /// <summary>
        /// Raised by the general grid only; any selection change there enables Apply.
        /// </summary>
        private void msGrid_selectionChanged(object sender, EventArgs e) {
            m_ctrlApplyButton.Enabled = true;
        }

        /// <summary>
        /// Only central devices react. Toggling BACnetDevice finds or creates the device's BACnet
        /// object, makes the user resolve id or name conflicts, writes its id into BACnetID and
        /// shows or hides the BACnet tab. Changing Schnittstelle3 swaps the Modbus tabs. Cancelling
        /// a dialog sets e.Cancel so the checkbox change is rejected.
        /// </summary>
        private void msGrid_cellValueChanged(object sender, CancelEventArgs e) {
            if (m_Geraet.IsZentralgeraet) {
                CGridCell cell = (CGridCell)sender;
                string pname = MsGridUtils.GetStrTag(cell);

                if (pname != null && pname != "") {
                    SaProperty prop = m_pList.Find(pname);
                    if (prop != null && prop.Name == "BACnetDevice") {
                        SaProperty prop_ID = m_pList.Find("BACnetID");
                        bool bBacNetEnabled = ((CGridCheckBoxCell)cell).Value;
                        if (bBacNetEnabled) {
                            Anlage proj = Daten.CurrentProjekt;

                            // A new BACnet object needs a device id and name from the user;
                            // without confirmation the tick is rejected and nothing is created.
                            CSaGPItemBACnetObject oItem = proj.BACnet.GetBACnetObjFromGrafProID(m_Geraet.IdGeraet);
                            if (oItem == null) {
                                FormChangeBACnetDeviceData frmChange = new FormChangeBACnetDeviceData("", 0, proj.Name);
                                if (frmChange.ShowDialog() != DialogResult.OK) {
                                    e.Cancel = true;
                                    return;
                                }
                                oItem = proj.BACnet.CreateNewBACnetObj(m_Geraet.IdGeraet, 0, frmChange.DeviceID, frmChange.ObjectName, "", "", "");
                                b_BACnetDataChanged = true;
                            }
                            else {
                                // Each check returns non-zero when another object already uses the
                                // device id or the object name; the user must then enter new
                                // values or the tick is rejected.
                                uint uiCheckOtherId = proj.BACnet.CheckValidDeviceID(oItem.IdDevice, oItem.IdBACnet);
                                uint uiCheckOtherName = proj.BACnet.CheckValidObjectName(oItem.ObjectName, oItem.IdBACnet);
                                if (uiCheckOtherId != 0 || uiCheckOtherName != 0) {
                                    StringBuilder strInfo = new StringBuilder();
                                    strInfo.AppendLine(LangUtils.TranslateMsgBoxText("GrafPro.ActivateBACnetDevice_ErrTxt1"));
                                    strInfo.AppendLine();

                                    if (uiCheckOtherId != 0)
                                        strInfo.AppendLine(" * " + LangUtils.Translate("GrafPro.ActivateBACnetDevice_ErrTxt3"));
                                    if (uiCheckOtherName != 0)
                                        strInfo.AppendLine(" * " + LangUtils.Translate("GrafPro.ActivateBACnetDevice_ErrTxt4"));

                                    strInfo.AppendLine();
                                    strInfo.AppendLine(LangUtils.TranslateMsgBoxText("GrafPro.ActivateBACnetDevice_ErrTxt5"));

                                    MessageBox.Show(strInfo.ToString(), LangUtils.Translate("GrafPro.FullTitle"));

                                    FormChangeBACnetDeviceData frmChange = new FormChangeBACnetDeviceData(oItem.ObjectName, oItem.IdDevice, proj.Name);
                                    frmChange.BACnetID = oItem.IdBACnet;
                                    if (frmChange.ShowDialog() != DialogResult.OK) {
                                        e.Cancel = true;
                                        return;
                                    }
                                    oItem.ObjectName = frmChange.ObjectName;
                                    oItem.IdDevice = frmChange.DeviceID;
                                }

                            }
                            // BACnetID holds the object's id as hex text; only a differing value
                            // is written, and a write marks BACnet data as changed.
                            string strBacNetID = GpConvert.ToHex(oItem.IdBACnet);
                            string strOldId = prop_ID.GetItemString("Wert");
                            if (strOldId != strBacNetID) {
                                prop_ID.SetItemValue("Wert", strBacNetID);
                                b_BACnetDataChanged = true;
                            }

                            // Later OK or Apply writes this copy into the project; until then the
                            // project object is not changed here except for the new id and name on
                            // a conflict.
                            m_oWorkingCopyBACnetDevice = oItem.CreateWorkingCopy();
                        }
                        else {
                            // Unticking drops the working copy and sets BACnetID to "0" when it
                            // was non-zero.
                            m_oWorkingCopyBACnetDevice = null;
                            if (prop_ID.GetItemUInt("Wert") != 0) {
                                prop_ID.SetItemValue("Wert", "0");
                                b_BACnetDataChanged = true;
                            }
                        }

                        // Eintrag für BACnet in Tab-Seiten
                        if (m_tabPageBacnet != null) {
                            // Keeps the BACnet tab in step with the checkbox: removed when
                            // unticked, added when ticked and missing.
                            int iIndexPage = tabControl1.TabPages.IndexOf(m_tabPageBacnet);
                            if (iIndexPage >= 0) {
                                if (!bBacNetEnabled)
                                    tabControl1.TabPages.RemoveAt(iIndexPage);
                            }
                            else {
                                if (bBacNetEnabled) tabControl1.TabPages.Add(m_tabPageBacnet);
                            }
                        }
                    }


                    // The mode text decides the Modbus tab. Master and TCP client show the classic
                    // tab; slave shows it only while the CPU has no Modbus devices; "aktiv" shows
                    // the extended tab; any other mode removes both. A slave choice with Modbus
                    // devices changes no tab and is rejected in msGrid1_endCellEdit.
                    if (prop != null && prop.Name == "Schnittstelle3") {
                        int nModbusGeraete = HwInfo.GetModbusGeraete(m_Cpu.uID).Count;

                        if (cell is CGridComboBoxCell) {
                            CGridComboBoxCell cb = (CGridComboBoxCell)cell;
                            if (cb.Value.Contains("Modbus RTU Master") || 
                                cb.Value.Contains("Modbus TCP Client")
                                ) {
                                if (!tabControl1.TabPages.Contains(tabPage4)) {
                                    if (tabControl1.TabPages.Contains(tabPage_ModbusEx))
                                        tabControl1.TabPages.Remove(tabPage_ModbusEx);
                                    tabControl1.TabPages.Add(tabPage4);
                                    tabControl1.SelectedTab = tabPage4;
                                }
                            } else if (cb.Value.Contains("Modbus RTU Slave") && nModbusGeraete == 0) {
                                if (!tabControl1.TabPages.Contains(tabPage4)) {
                                    if (tabControl1.TabPages.Contains(tabPage_ModbusEx))
                                        tabControl1.TabPages.Remove(tabPage_ModbusEx);
                                    tabControl1.TabPages.Add(tabPage4);
                                    tabControl1.SelectedTab = tabPage4;
                                }
                            } else if (cb.Value.Contains("aktiv")) {
                                if (!tabControl1.TabPages.Contains(tabPage_ModbusEx)) {
                                    if (tabControl1.TabPages.Contains(tabPage4))
                                        tabControl1.TabPages.Remove(tabPage4);
                                    tabControl1.TabPages.Add(tabPage_ModbusEx);
                                    tabControl1.SelectedTab = tabPage_ModbusEx;
                                }
                            } else if (!cb.Value.Contains("Modbus RTU Slave")) {
                                if (tabControl1.TabPages.Contains(tabPage4))
                                    tabControl1.TabPages.Remove(tabPage4);
                                if (tabControl1.TabPages.Contains(tabPage_ModbusEx))
                                    tabControl1.TabPages.Remove(tabPage_ModbusEx);
                            }
                        }

                        // When the interface is shown as a checkbox instead of a list, ticking
                        // adds and selects the classic Modbus tab and unticking removes it.
                        if (cell is CGridCheckBoxCell) {
                            CGridCheckBoxCell cb = (CGridCheckBoxCell)cell;
                            if (cb.Value) {
                                tabControl1.TabPages.Add(tabPage4);
                                tabControl1.SelectedTab = tabPage4;
                            }
                            else {
                                if (tabControl1.TabPages.Contains(tabPage4))
                                    tabControl1.TabPages.Remove(tabPage4);
                            }
                        }


                    }
                }
            }


            // Any accepted value change enables Apply.
            m_ctrlApplyButton.Enabled = true;
        }



        /// <summary>
        /// Double-clicking an input or output row opens the channel dialog for it; the event
        /// arguments are taken as mouse arguments to find the row under the cursor.
        /// </summary>
        private void msGrid_DoubleClick(object sender, System.EventArgs e) {

            GetCurrRowCell(sender, (MouseEventArgs)e);

            if (currRow != null)
                IoEdit(currGrid, currRow);
        }

        /// <summary>
        /// Inline editing of input and output cells is replaced by the channel dialog; the inline
        /// edit is always cancelled.
        /// </summary>
        private void msGrid_beginCellEdit(object sender, CancelEventArgs e) {
            IoEdit(msGrid2, (CGridCell)sender);
            e.Cancel = true;
        }
        /// <summary>
        /// The cell is remembered for msGrid1_endCellEdit. An IP address is edited in its own
        /// dialog instead of inline, and the inline edit is cancelled; only for a central device is
        /// the new address written into the working list.
        /// </summary>
        private void msGrid1_beginCellEdit(object sender, CancelEventArgs e) {
            m_Grid1EditAktiv = true;

            CGridCell cell = (CGridCell)sender;
            currCell = cell;
            string pname = MsGridUtils.GetStrTag(cell);
            if (pname == "IpAdr") {
                string strIpAdr = ((CGridTextBoxCell)cell).Value;
                FormIpAdr frm = new FormIpAdr(strIpAdr);
                frm.ShowDialog();
                if (frm.Modified) {
                    string strNewAdr = frm.IpAdresse;
                    ((CGridTextBoxCell)cell).Value = strNewAdr;
                    cell.backColor = strNewAdr == "0.0.0.0" ? System.Drawing.Color.Red : System.Drawing.SystemColors.Window;

                    if (m_Geraet is XML_Zentralgeraet) {
                        m_pList.SetValue("IpAdr", strNewAdr);

                        b_modified = b_SymModified = true;
                    }
                }
                Func.CHECK_DISPOSE(frm, MethodInfo.GetCurrentMethod());
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A cancelled edit leaves Apply reflecting b_modified. Otherwise the cell comes from the
        /// sender, or from currCell when the sender is null, and its tag gives the property name;
        /// cells without one are ignored.
        /// </summary>
        private void msGrid1_endCellEdit(object sender, CancelEventArgs e) {

            m_Grid1EditAktiv = false;

            if (e.Cancel) {
                m_ctrlApplyButton.Enabled = b_modified;
            }
            else {
                CGridCell cell = currCell;
                if (sender != null)
                    cell = (CGridCell)sender;

                string pname = MsGridUtils.GetStrTag(cell);
                if (pname == null || pname == "")
                    return;

                if (m_Geraet.IsZentralgeraet) {
                    if (pname != null && pname != "") {
                        SaProperty prop = m_pList.Find(pname);
                        // Ticking BACnetDevice moves straight to the BACnet tab, which
                        // msGrid_cellValueChanged has just added.
                        if (prop != null && prop.Name == "BACnetDevice") {
                            if (m_tabPageBacnet != null) {
                                bool bBacNetEnabled = ((CGridCheckBoxCell)cell).Value;
                                if (bBacNetEnabled) {
                                    tabControl1.SelectedTab = m_tabPageBacnet;
                                }
                            }
                        }
                        
                        // A new interface mode is turned into m_uiModbusState, accepting either
                        // the label or the raw code. Slave mode is refused while the CPU has
                        // Modbus devices: the old value is restored, the grid rebuilt and the
                        // method returns before anything is written. The Modbus grid is refreshed
                        // when it is visible.
                        if (prop != null && prop.Name == "Schnittstelle3") {
                            string oldMode = prop.Wert;
                            string newMode = MsGridUtils.GetValue(cell);

                            if (oldMode != newMode) {
                                int nModbusGeraete = HwInfo.GetModbusGeraete(m_Cpu.uID).Count;

                                switch (newMode) {
                                    case "-":
                                    case "0": { m_uiModbusState = 0u; break; }

                                    case "Modbus RTU Master":
                                    case "1": { m_uiModbusState = 1u; break; }

                                    case "Modbus TCP Client":
                                    case "3": { m_uiModbusState = 3u; break; }

                                    case "Modbus RTU Slave":
                                    case "2":
                                        {
                                            if (nModbusGeraete == 0) m_uiModbusState = 2u;
                                            else {
                                                MessageBox.Show(LangUtils.Translate("Modbus.SlaveNotAllowed"), LangUtils.TranslateCond("$RS485"));
                                                MsGridUtils.SetValue(cell, oldMode);
                                                UpdateMsGrid1();
                                                return;
                                            }
                                            break;
                                        }
                                    case "aktiv":
                                    case "256": { m_uiModbusState = 256u; break; }
                                }
                                if (tabControl1.SelectedTab == tabPage4) UpdateMsGrid4();
                            }
                        }
                    }
                }


                // Generic write-back for every property; IP4 values are skipped because
                // msGrid1_beginCellEdit already stored the address.
                SaZahlenwert zh_neu = new SaZahlenwert(m_pList.Find(pname));
                if (zh_neu == null) return;

                if (zh_neu.Typ == "IP4") {
                    return;
                }

                string alt = m_pList.GetValue(pname);
                if (alt == null) return;

                String neu;
                neu = MsGridUtils.GetValue(cell);

                // Only a changed value is formatted and written. A non-empty Status after
                // formatting is shown to the user, but the formatted value is still stored. For
                // Schnittstelle3 the list receives the database form from ModbusStateDbString,
                // while the cell keeps the label.
                if (neu != alt) {
                    string w = GpFormat.Format(neu, zh_neu);
                    string wert = w;

                    if (zh_neu.Status != "") {
                        MessageBox.Show(zh_neu.Status, "Eingabeüberlauf");
                    }

                    if (zh_neu.Name == "Schnittstelle3") {
                        wert = m_Cpu.ModbusStateDbString(w);
                    }

                    m_pList.SetValue(pname, wert);
                    MsGridUtils.SetValue(cell, w);

                    b_modified = b_SymModified = true;

                }
            }
        }

        /// <summary>
        /// Saves through Apply, then sets the step direction and closes through OK, so the caller
        /// can open the next device; PageDown triggers this through FormEdit66xx_KeyUp.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e) {
            btnApply_Click(sender, null);

            m_StepTo = 1;
            m_ctrlOKButton_Click(sender, null);
        }

        private void btnPrev_Click(object sender, EventArgs e) {
            btnApply_Click(sender, null);

            m_StepTo = -1;
            m_ctrlOKButton_Click(sender, null);
        }


        /// <summary>
        /// With KeyPreview on, the form sees PageDown and PageUp before the child controls; each
        /// key triggers next or previous only while that button is visible and enabled.
        /// </summary>
        private void FormEdit66xx_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.PageDown) {
                if (btnNext.Enabled && btnNext.Visible) {
                    btnNext.Focus();
                    btnNext.PerformClick();
                }
            }

            if (e.KeyCode == Keys.PageUp) {
                if (btnPrev.Enabled && btnPrev.Visible) {
                    btnPrev.Focus();
                    btnPrev.PerformClick();
                }
            }
        }


        /// <summary>
        /// The row comes from the Y position and the cell from the screen position; a sender that
        /// is not a grid clears all three fields. When a cell is hit, the grid's single selection
        /// index is reset to -1.
        /// </summary>
        private void GetCurrRowCell(object sender, MouseEventArgs e) {

            if (sender is CMSGrid) {
                currGrid = (CMSGrid)sender;
                int iRow = currGrid.getRowAt(e.Y);
                if (iRow >= 0) currRow = currGrid.rows[iRow];
                else currRow = null;
                currCell = currGrid.getCellAtScreen(e.X, e.Y);
            }
            else {
                currGrid = null;
                currRow = null;
                currCell = null;
            }

            if (currCell != null) {
                currGrid.selectedRowIndex = -1;
            }
        }

        /// <summary>
        /// The grid's selected index is saved and restored around the edit, because the channel
        /// dialog rebuilds the grid.
        /// </summary>
        private void IoEdit(CMSGrid myGrid, CGridCell cell) {
            int r = myGrid.selectedRowIndex;
            CGridRow row = cell.parentRow;
            IoEdit(myGrid, row);
            myGrid.selectedRowIndex = r;
        }

        /// <summary>
        /// The first cell holds the channel's fixed name, which IoEdit uses to look up the channel
        /// in the device.
        /// </summary>
        private void IoEdit(CMSGrid myGrid, CGridRow row) {
            CGridCell cell = row.cells[0];
            string strName = MsGridUtils.GetValue(cell);

            IoEdit(myGrid, strName);
        }

        /// <summary>
        /// Opens FormEditEa in a loop so the user can step through channels; the flags are ORed
        /// into this form's flags and the grid is rebuilt after each dialog. A positive StepTo
        /// moves to the next channel, a negative one to the previous; the loop ends on 0 or when no
        /// neighbour exists.
        /// </summary>
        private void IoEdit(CMSGrid myGrid, string strName) {

            if (strName == null) return;
            if (strName == "") return;

            XML_EA ea = m_Geraet.FindEA(strName);
            if (ea == null) return;

            while (true) {
                FormEditEa f = new FormEditEa(ea);

                f.Knoten = m_Knoten;
                f.StepEnabled = true;
                f.ShowDialog();

                b_modified |= f.Modified;
                b_SymModified |= f.SymModified;

                Int32 GotoStep = f.StepTo;
                f.Dispose();

                if (myGrid == msGrid2) UpdateMsGrid2(false);
                if (myGrid == msGrid3) UpdateMsGrid3(false);

                if (GotoStep > 0) ea = m_Geraet.FindNextEA(strName);
                else if (GotoStep < 0) ea = m_Geraet.FindPrevEA(strName);
                else break;

                if (ea != null) strName = ea.FixName;
                else break;
            }

        }

        /// <summary>
        /// With zero or one selected row, the row under the cursor wins when it is tagged with a
        /// channel. Otherwise every selected row's channel is returned in selection order, and rows
        /// without a tag are skipped. Needs currGrid to be set.
        /// </summary>
        List<XML_EA> GetSelectedEAs() {
            List<XML_EA> eaList = new List<XML_EA>();

            if (currGrid.selectedRowIndexes.Count <= 1) {
                if (currRow != null && currRow.tag is XML_EA) {
                    eaList.Add((XML_EA)currRow.tag);
                    return eaList;
                }
            }


            foreach (int selectedRowIndex in currGrid.selectedRowIndexes) {
                CGridRow selRow = currGrid.rows[selectedRowIndex];
                XML_EA ea = (XML_EA)selRow.tag;
                if (ea == null) {
                    continue;
                }
                eaList.Add(ea);
            }

            return eaList;
        }

        /// <summary>
        /// Compares the tab titles exactly as shown, so it matches translated titles only.
        /// </summary>
        private bool FindTab(TabPageCollection tabs, string tabName) {
            foreach (TabPage page in tabs) {
                if (page.Title == tabName) return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the online output entry whose hand cell lies in the given row and opens the analog
        /// or binary hand-value dialog for it; without online output entries nothing happens.
        /// </summary>
        private void SetHandCell(CGridRow row) {

            foreach (eaVal val in outputs) {
                if (val.hand_cell.parentRow == row) {
                    bool bModified;

                    if (val.m_ea.IsAnalog) {
                        bModified = SetAVal(val);
                    }
                    else {
                        bModified = SetBVal(val);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the analog hand-value dialog for the channel's standard datapoint and disposes it;
        /// the result is true whatever the user does.
        /// </summary>
        private bool SetAVal(eaVal val) {
            FormAHand f = new FormAHand(val.stdID, true);
            f.Text = LangUtils.Translate("Dlg_Set_ZH_AA") + val.m_ea.FixName;
            f.ShowDialog();

            Func.CHECK_DISPOSE(f, MethodInfo.GetCurrentMethod());

            return true;
        }

        /// <summary>
        /// Same as SetAVal for binary outputs; the dialog's value is read but not used further
        /// here.
        /// </summary>
        private bool SetBVal(eaVal val) {
            FormBHand f = new FormBHand(val.stdID, true);
            f.Text = LangUtils.Translate("Dlg_Set_ZH_BA") + val.m_ea.FixName;
            f.ShowDialog();
            int value = f.Value;

            Func.CHECK_DISPOSE(f, MethodInfo.GetCurrentMethod());

            return true;
        }

        /// <summary>
        /// The context menu is built on every right-click, so its entries always reflect the
        /// current selection and online state. The previous one is disposed.
        /// </summary>
        private void msGrid_MouseClick(object sender, MouseEventArgs e) {
            // Only the right button opens the menu; the row and cell under the cursor are taken
            // first, so the enable checks below see the clicked row.
            if (e.Button != MouseButtons.Right) return;

            GetCurrRowCell(sender, e);

            if (m_ContextMenu != null) m_ContextMenu.Dispose();
            ContextMenuStrip contextMenu = m_ContextMenu = new ContextMenuStrip();

            ToolStripMenuItem mItemEA_Edit_Command = new ToolStripMenuItem(LangUtils.Translate("DLG_TITLE_EA_Eigenschaften_aendern"), ImageLib.GetInstanceImage("16_document_gear.png"), new System.EventHandler(Edit_Command));
            ToolStripMenuItem mItemEA_ListAdd_Command = new ToolStripMenuItem(LangUtils.Translate("Liste.Dpkt_hinzu"), ImageLib.GetInstanceImage("16_scroll_add.png"), new System.EventHandler(ListAdd_Command));
            ToolStripMenuItem mItemEA_ListAddAll_Command = new ToolStripMenuItem(LangUtils.Translate("Liste.alle_Dpkt_hinzu"), ImageLib.GetInstanceImage("16_table_add.png"), new System.EventHandler(ListAdd_All_Command));
            ToolStripMenuItem mItemEA_Hand_Command = new ToolStripMenuItem(LangUtils.Translate("Handwert_set"), ImageLib.GetInstanceImage("16_gear"), new System.EventHandler(Hand_Command));

            ToolStripSeparator trennerHwUndPlan = new ToolStripSeparator();
            ToolStripMenuItem mItemTo_Plan = new ToolStripMenuItem(LangUtils.Translate("GeheZu_PlanPM"), ImageLib.GetInstanceImage("24_cubes_pfeil.bmp"), new System.EventHandler(SelectPlan));

            ToolStripSeparator trennerPlanUndCut = new ToolStripSeparator();

            ToolStripSeparator trenner0 = new ToolStripSeparator();

            ToolStripMenuItem mItemEA_Cut = new ToolStripMenuItem(LangUtils.Translate("EAKanal_Ausschneiden"), ImageLib.GetInstanceImage("16_cut.png"), new System.EventHandler(CutDpkt));
            ToolStripMenuItem mItemEA_Paste = new ToolStripMenuItem(LangUtils.Translate("EAKanal_Einfuegen"), ImageLib.GetInstanceImage("16_paste.png"), new System.EventHandler(PasteDpkt));

            ToolStripSeparator trennerCopyPaste1 = new ToolStripSeparator();
            ToolStripMenuItem mItemEA_CopyScratch = new ToolStripMenuItem(LangUtils.Translate("EAKanal_InZwischenablage"), ImageLib.GetInstanceImage("16_copy.png"), new System.EventHandler(CopyScratch));
            ToolStripMenuItem mItemEA_PasteScratch = new ToolStripMenuItem(LangUtils.Translate("EAKanal_AusZwischenablage"), ImageLib.GetInstanceImage("16_paste.png"), new System.EventHandler(PasteScratch));
            ToolStripMenuItem mItemEA_DeleteScratch = new ToolStripMenuItem(LangUtils.Translate("EAKanal_LoescheZwischenablage"), ImageLib.GetInstanceImage("16_cut.png"), new System.EventHandler(DeleteScratch));

            ToolStripSeparator trennerDpkt = new ToolStripSeparator();

            ToolStripMenuItem mItemEA_Delete = new ToolStripMenuItem(LangUtils.Translate("EAKanal_Loeschen"), ImageLib.GetInstanceImage("16_delete2.png"), new System.EventHandler(DelDpkt));

            ToolStripSeparator trenner2 = new ToolStripSeparator();

            ToolStripMenuItem mItemCheckSet = new ToolStripMenuItem(LangUtils.Translate("$CheckSet"), ImageLib.GetInstanceImage("16_check2.png"), new System.EventHandler(CheckSet));
            ToolStripMenuItem mItemCheckReset = new ToolStripMenuItem(LangUtils.Translate("$CheckReset"), ImageLib.GetInstanceImage("16_check2_delete.png"), new System.EventHandler(CheckReset));

            // Edit, list and hand entries start hidden and are shown below depending on selection
            // and mode.
            mItemEA_Edit_Command.Visible = mItemEA_ListAdd_Command.Visible = mItemEA_ListAddAll_Command.Visible = mItemEA_Hand_Command.Visible = false;

            // Jumping to the plan needs a linked channel whose IO object belongs to a plan.
            mItemTo_Plan.Enabled = GetSelectedPlanID() != 0;

            // With nothing selected, the row under the cursor is selected so the menu acts on it.
            if (currGrid.selectedRowIndexes.Count < 1) {

                if (currRow != null) {
                    int iRowIndex = MsGridUtils.GetRowIndex(currGrid, currRow);
                    currGrid.selectedRowIndex = iRowIndex;
                }
            }

            // A single selected row allows the edit entry, and while online in the output grid
            // also the hand entry; with any other count the check entries are disabled.
            if (((CMSGrid)sender).selectedRowIndexes.Count == 1) {
                mItemEA_Edit_Command.Visible = true;

                if (Globals.OnlineBetrieb) {
                    if ((CMSGrid)sender == msGrid3) mItemEA_Hand_Command.Visible = true;
                }
            } else {
                mItemCheckReset.Enabled = mItemCheckSet.Enabled = false;
            }

            // A device with IO address 0 cannot take hand values.
            if (GpConvert.ToUInt(m_Geraet.io_addr) == 0) mItemEA_Hand_Command.Enabled = false;
            


            if (((CMSGrid)sender).selectedRowIndexes.Count >= 1) {
                mItemEA_ListAdd_Command.Visible = true;
            }
            mItemEA_ListAddAll_Command.Visible = true;

            // Delete uses the same rule as cut: offline, and no selected channel bound to BACnet.
            mItemEA_Cut.Enabled = CutDpkt_enabled();
            mItemEA_Paste.Enabled = PasteDpkt_enabled();
            mItemEA_PasteScratch.Enabled = PasteScratchEnabled();
            mItemEA_DeleteScratch.Enabled = DeleteScratchEnabled();
            mItemEA_Delete.Enabled = CutDpkt_enabled();

            contextMenu.Items.AddRange(new ToolStripItem[] {
                                            mItemEA_Edit_Command, 
                                            trennerHwUndPlan, 
                                            mItemTo_Plan, 
                                            trennerPlanUndCut, 
                                            mItemEA_ListAdd_Command, 
                                            mItemEA_ListAddAll_Command, 
                                            mItemEA_Hand_Command,
                                            trenner0, 
                                            mItemEA_Cut, 
                                            mItemEA_Paste,
                                            trennerCopyPaste1,
                                            mItemEA_CopyScratch,
                                            mItemEA_PasteScratch,
                                            mItemEA_DeleteScratch,
                                            trennerDpkt, 
                                            mItemEA_Delete, 
                                            trenner2, 
                                            mItemCheckSet,
                                            mItemCheckReset
                                        });
            // The menu appears 2 pixels below and right of the click point.
            Point screenPoint = ((Control)sender).PointToScreen(new Point(e.X + 2, e.Y + 2));
            contextMenu.Show(screenPoint);


        }

        /// <summary>
        /// Edits the channel of the remembered cell, or the grid's selected row when no cell was
        /// hit.
        /// </summary>
        public void Edit_Command(object sender, EventArgs e) {
            if (currGrid != null && currCell != null)
                IoEdit(currGrid, currCell);
            else if (currGrid.selectedRow != null) IoEdit(currGrid, currGrid.selectedRow);
        }

        /// <summary>
        /// Adds the PIO of each selected channel to the global datapoint id list, creating the list
        /// if needed, marks the device as modified and sends CPU110.
        /// </summary>
        public void ListAdd_Command(object sender, EventArgs e) {
            List<XML_EA> eas = GetSelectedEAs();

            if (eas.Count == 0) return;

            if (Globals.Dpkt_ID_Liste == null)
                Globals.Dpkt_ID_Liste = new IXRIRIO.E33_Utils.IdListe();
            IdListe liste = (IdListe)Globals.Dpkt_ID_Liste;
            foreach (XML_EA ea in eas) {
                liste.Add(ea.PIO);
            }

            b_modified = true;

            HwMsgUtils.SendMessage(EventHint.CPU110);
        }

        /// <summary>
        /// Adds every input channel when the input grid is current, or every output channel when
        /// the output grid is; with another grid nothing is added, but the flag and message still
        /// follow.
        /// </summary>
        private void ListAdd_All_Command(object sender, EventArgs e) {
            if (Globals.Dpkt_ID_Liste == null)
                Globals.Dpkt_ID_Liste = new IXRIRIO.E33_Utils.IdListe();
            IdListe liste = (IdListe)Globals.Dpkt_ID_Liste;

            if (currGrid == msGrid2) {
                foreach (XML_EA ea in m_Geraet.EaListe) {
                    if (!ea.IsOutput) {
                        liste.Add(ea.PIO);
                    }
                }
            }

            if (currGrid == msGrid3) {
                foreach (XML_EA ea in m_Geraet.EaListe) {
                    if (ea.IsOutput) {
                        liste.Add(ea.PIO);
                    }
                }
            }


            b_modified = true;

            HwMsgUtils.SendMessage(EventHint.CPU110);
        }

        /// <summary>
        /// Closes the current plan view synchronously, asks for the plan and datapoint of the
        /// linked IO object asynchronously, and closes this dialog.
        /// </summary>
        private void SelectPlan(object sender, EventArgs e) {

            IoInfo ioInfo = GetIoInfo();
            if (ioInfo == null) return;

            int idPlan = ioInfo.PlanID;
            int idDpkt = ioInfo.ID;

            if (idPlan == 0) return;

            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1001, null));

            Globals.GrafProMessenger.RaiseAsyncNotify(this, new SaPlugInEventArgs(EventHint.HWC117, Globals.AnlageName, idPlan, idDpkt));

            Close();
        }

        /// <summary>
        /// Cutting is blocked online and when any selected channel is bound to a BACnet object.
        /// </summary>
        private bool CutDpkt_enabled() {
            if (Globals.OnlineBetrieb) return false;

            List<XML_EA> eas = GetSelectedEAs();
            foreach (XML_EA ea in eas) {
                if (ea.BACnetID > 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only remembers the selection; nothing is changed until PasteDpkt moves it.
        /// </summary>
        private void CutDpkt(object sender, EventArgs e) {
            Globals.CopyListe = GetSelectedEAs();
        }

        /// <summary>
        /// Pasting is offline only and needs a cut list that matches the current selection one to
        /// one.
        /// </summary>
        private bool PasteDpkt_enabled() {
            if (Globals.OnlineBetrieb) return false;

            List<XML_EA> eas = GetSelectedEAs();

            if (!(Globals.CopyListe is List<XML_EA>)) return false;
            List<XML_EA> ea_list = Globals.CopyListe as List<XML_EA>;

            return CheckIfCompatible(eas, ea_list, true);
        }

        /// <summary>
        /// A target fits when it is not linked, is not the source itself, lies in the same AS when
        /// checkParent is set, and has the same direction. For an input the source's type value
        /// must be in the target's type list; for an output both must be analog or both binary.
        /// </summary>
        bool CheckIfCompatible(XML_EA DestEa, XML_EA CopyEa, bool checkParent) {
            if (DestEa.FB != 0) return false;

            if (CopyEa.Id == DestEa.Id) return false;
            if (checkParent) {
                if (CopyEa.Parent != null)
                    if (CopyEa.Parent.IdAS != DestEa.Parent.IdAS) return false;
            }

            if ((CopyEa.IsOutput) != (DestEa.IsOutput)) return false;

            if (!CopyEa.IsOutput) {
                string wert = CopyEa.Kanaltyp.Wert;
                List<string> l = DestEa.Kanaltyp.Property.GetItemList("Typlist");
                if (l != null) {
                    foreach (string s in l) {
                        if (s == wert) return true;
                    }
                }

                return false;
            }
            else {
                if ((CopyEa.IsAnalog) != (DestEa.IsAnalog)) return false;
            }

            return true;
        }

        /// <summary>
        /// Lists of different length never match; otherwise pairs are checked by position.
        /// </summary>
        bool CheckIfCompatible(List<XML_EA> DestEaList, List<XML_EA> CopyEaList, bool checkParent) {
            if (DestEaList.Count != CopyEaList.Count) return false;

            for (int i = 0; i < DestEaList.Count; i++) {
                if (!CheckIfCompatible(DestEaList[i], CopyEaList[i], checkParent)) return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the cut channels onto the selected ones. The user is warned when a target already
        /// has its own name, with No as default. Sources are copied first because each source is
        /// reset before its copy is pasted, except when it is itself a target; both ends are saved,
        /// the cut list is cleared and the configuration stored.
        /// </summary>
        void PasteDpkt(object sender, EventArgs e) {
            if (!(Globals.CopyListe is List<XML_EA>)) return;

            List<XML_EA> ea_list = Globals.CopyListe as List<XML_EA>;
            List<XML_EA> destEaList = GetSelectedEAs();

            bool bStrWarn = false;
            foreach (XML_EA dl in destEaList) {
                if (dl.Eigenname != "") bStrWarn = true;
            }

            if (bStrWarn) {
                string strQ = LangUtils.Translate("EAKanal_EinfuegenWarnung");
                string strT = LangUtils.Translate("EAKanal_Einfuegen");
                DialogResult result = MessageBox.Show(strQ, strT, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No) return;
            }


            List<XML_EA> copyEa_list = new List<XML_EA>();
            int i;

            // source (copy) aufbereiten
            for (i = 0; i < ea_list.Count; i++) {
                XML_EA ea_copy = new XML_EA(ea_list[i]);
                copyEa_list.Add(ea_copy);
            }

            // destination anpassen
            Anlage pjt = Daten.CurrentProjekt;

            for (i = 0; i < ea_list.Count; i++) {
                XML_EA ea_dest = ea_list[i];
                XML_EA destEa = destEaList[i];
                XML_EA source = copyEa_list[i];

                if (!IsInListe(ea_dest, destEaList)) {
                    ea_dest.Reset();
                }

                destEa.Paste(source, true);

                if (pjt != null) {
                    pjt.HwCfg.SaveSingleEA(ea_dest);
                    pjt.HwCfg.SaveSingleEA(destEa);
                }
            }

            Globals.CopyListe = null;

            if (currGrid == msGrid2) UpdateMsGrid2(false);
            else if (currGrid == msGrid3) UpdateMsGrid3(false);

            if (pjt != null) {
                pjt.HwCfg.store();
            }

            SaHwTabUtils.ClearEaTable();
        }

        /// <summary>
        /// Matches by channel id, not by reference.
        /// </summary>
        bool IsInListe(XML_EA a_ea, List<XML_EA> a_Liste) {
            foreach (XML_EA ea in a_Liste) {
                if (a_ea.Id == ea.Id) return true;
            }

            return false;
        }

        /// <summary>
        /// Resets exactly one selected channel; any other selection count does nothing.
        /// </summary>
        private void DelDpkt(object sender, EventArgs e) {
            List<XML_EA> eas = GetSelectedEAs();
            if (eas.Count != 1) return;

            eas[0].Reset();


            if (currGrid == msGrid2) UpdateMsGrid2(false);
            else if (currGrid == msGrid3) UpdateMsGrid3(false);

            Anlage proj = Daten.CurrentProjekt;
            if (proj != null) {
                proj.HwCfg.SaveSingleEA(eas[0]);
                proj.HwCfg.store();
            }

            SaHwTabUtils.ClearEaTable();
        }

        /// <summary>
        /// Stamps the one selected channel with the translated OK text and the current date as
        /// day.month.year without leading zeros, then saves and stores.
        /// </summary>
        private void CheckSet(object sender, EventArgs e) {
            List<XML_EA> eas = GetSelectedEAs();
            if (eas.Count != 1) return;

            eas[0].Check = LangUtils.Translate("GrafPro.BtnOK") + ", " +
                                DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year;

            if (currGrid == msGrid2) UpdateMsGrid2(false);
            else if (currGrid == msGrid3) UpdateMsGrid3(false);

            Anlage proj = Daten.CurrentProjekt;
            if (proj != null) {
                proj.HwCfg.SaveSingleEA(eas[0]);
                proj.HwCfg.store();
            }

            SaHwTabUtils.ClearEaTable();
        }

        /// <summary>
        /// Clears the check text of the one selected channel and saves it.
        /// </summary>
        private void CheckReset(object sender, EventArgs e) {
            List<XML_EA> eas = GetSelectedEAs();
            if (eas.Count != 1) return;

            eas[0].Check = "";

            if (currGrid == msGrid2) UpdateMsGrid2(false);
            else if (currGrid == msGrid3) UpdateMsGrid3(false);

            Anlage proj = Daten.CurrentProjekt;
            if (proj != null) {
                proj.HwCfg.SaveSingleEA(eas[0]);
                proj.HwCfg.store();
            }

            SaHwTabUtils.ClearEaTable();
        }


        private bool CopyScratchEnabled() {
            return !bOnline;
        }

        /// <summary>
        /// Stores independent copies of the selected channels in the shared clipboard, so later
        /// edits to the device do not change them.
        /// </summary>
        private void CopyScratch(object sender, EventArgs e) {
            List<XML_EA> eaList = GetSelectedEAs();
            if (eaList.Count < 1) return;

            foreach (XML_EA ea in eaList) {
                XML_EA toCopyEa = new XML_EA(ea);
                bool b = EA_Zwischenablage.AddEA(toCopyEa);
            }
        }

        /// <summary>
        /// Needs offline mode, a non-empty clipboard, exactly one target and at least one
        /// compatible entry; the AS of the entries is not checked here.
        /// </summary>
        bool PasteScratchEnabled() {
            if (bOnline) return false;
            if (EA_Zwischenablage == null) return false;
            if (EA_Zwischenablage.Count == 0) return false;

            List<XML_EA> eaList = GetSelectedEAs();
            if (eaList.Count != 1)
                return false;   // solange es noch keine Aggregat-Ein/Ausgänge gibt


            XML_EA destEa = eaList[0];
            List<XML_EA> pasteList = new List<XML_EA>();

            foreach (XML_EA item in EA_Zwischenablage.EA_List) {
                if (CheckIfCompatible(destEa, item, false))
                    pasteList.Add(item);
            }

            if (pasteList.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// The user picks one compatible clipboard entry for the single target. A non-empty name
        /// gets a unique prefix: "X" is tried as "C_X", then "CC_X", and so on up to five tries. If
        /// all are taken, the entry is removed from the clipboard and nothing is pasted.
        /// </summary>
        private void PasteScratch(object sender, EventArgs e) {
            List<XML_EA> eaList = GetSelectedEAs();
            if (eaList.Count != 1) return;

            // solange es keine Aggregat-Ein/Ausgänge gibt
            XML_EA destEa = eaList[0];
            XML_EAList compatiblePasteList = new XML_EAList();
            foreach (XML_EA item in EA_Zwischenablage.EA_List) {
                if (CheckIfCompatible(destEa, item, false))
                    compatiblePasteList.Add(item);
            }

            FormEAClipboard frmClipboard = new FormEAClipboard(compatiblePasteList, destEa);
            DialogResult dr = frmClipboard.ShowDialog();

            if (dr != DialogResult.OK) return;

            XML_EA pasteEa = frmClipboard.SelectedEA;
            if (pasteEa == null) return;


            bool bStrWarn = false;
            if (destEa.Eigenname != "") bStrWarn = true;
            if (bStrWarn) {
                string strQ = LangUtils.Translate("EAKanal_EinfuegenWarnung");
                string strT = LangUtils.Translate("EAKanal_Einfuegen");
                DialogResult result = MessageBox.Show(strQ, strT, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No) return;
            }

            string strNewName = pasteEa.Eigenname;
            if (strNewName != "") {
                uint id = 0;

                for (int ii = 0; ii < 5; ii++) {
                    strNewName = (ii == 0 ? "C_" + strNewName : "C" + strNewName);
                    // A return of 0 means the name is free in the project.
                    id = Daten.CurrentProjekt.FindUniqueName(strNewName, Anlage.NameScope.A);
                    if (id == 0) break;
                }

                if (id != 0) {
                    String strError1 = LangUtils.Translate("EAKanal_Prefix zu komplex");
                    String strError2 = LangUtils.Translate("EAKanal_Namenskollision");
                    MessageBox.Show(strError1, strError2,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    EA_Zwischenablage.Remove(pasteEa);
                    return;
                }
            }


            // Pasted without the source reset, then renamed; the entry leaves the clipboard so it
            // is not pasted twice.
            destEa.Paste(pasteEa, false);
            destEa.Eigenname = strNewName;
            EA_Zwischenablage.Remove(pasteEa);  // zwischenablage index ungültig 

            if (currGrid == msGrid2) UpdateMsGrid2(false);
            else if (currGrid == msGrid3) UpdateMsGrid3(false);

            Anlage proj = Daten.CurrentProjekt;
            if (proj != null) {
                proj.HwCfg.SaveSingleEA(destEa);
                proj.HwCfg.store();
            }

            SaHwTabUtils.ClearEaTable();
        }

        /// <summary>
        /// The clipboard can be cleared only offline and when it holds entries.
        /// </summary>
        private bool DeleteScratchEnabled() {
            if (bOnline) return false;
            if (EA_Zwischenablage == null) return false;
            if (EA_Zwischenablage.Count == 0) return false;

            return true;
        }
        /// <summary>
        /// Asks with the number of entries, No being the default, before emptying the shared
        /// clipboard.
        /// </summary>
        private void DeleteScratch(object sender, EventArgs e) {
            String strQ = LangUtils.Translate("EAKanal_LoeschenFrage", EA_Zwischenablage.Count.ToString());
            String strT = LangUtils.Translate("EAKanal_LoescheZwischenablage");

            DialogResult result = MessageBox.Show(strQ,
                                                  strT,
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (result == DialogResult.No) return;

            EA_Zwischenablage.Clear();
        }

        /// <summary>
        /// Returns 0 when the clicked row has no resolvable linked IO object.
        /// </summary>
        private int GetSelectedPlanID() {
            IoInfo ioInfo = GetIoInfo();
            if (ioInfo == null) return 0;

            return ioInfo.PlanID;
        }

        /// <summary>
        /// Works only on input and output rows: the source column at index 9 must be non-empty, the
        /// row tag a channel and the channel linked; the linked IO object is then looked up by its
        /// id.
        /// </summary>
        private IoInfo GetIoInfo() {
            if (currCell == null) return null;
            CGridRow row = currCell.parentRow;
            if (row == null) return null;
            if (((CGridTextCell)row.cells[9]).Value == "") return null;
            if (!(row.tag is XML_EA)) return null;

            XML_EA ea = (XML_EA)row.tag;
            if (ea.FB == 0)
                return null;

            InfoPM pmInfo = new InfoPM();

            return pmInfo.FindIoByID(ea.FB) as IoInfo;
        }

        /// <summary>
        /// Re-reads the clicked row, returns when nothing is selected, and otherwise opens the
        /// hand-value dialog for the grid's selected row.
        /// </summary>
        public void Hand_Command(object sender, EventArgs e) {
            if (currRow != null) {
                int iRowIndex = MsGridUtils.GetRowIndex(currGrid, currRow);
                if (iRowIndex >= 0) {
                    currRow = currGrid.rows[iRowIndex];
                }
            }

            if (currGrid.selectedRowIndexes.Count == 0) return;
            currRow = currGrid.rows[currGrid.selectedRowIndex];
            SetHandCell(currRow);
        }

        #region SpsKomm
        /// <summary>
        /// Online, one access manager is created and reused; offline, an existing one is released
        /// and bOnline cleared.
        /// </summary>
        private void KommInit() {
            if (Globals.OnlineBetrieb) {
                if (m_mgr == null)
                    m_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessDpManager(this);
                bOnline = true;
            }
            else {
                if (m_mgr != null)
                    CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
                m_mgr = null;
                bOnline = false;
            }
        }

        /// <summary>
        /// After releasing the access manager the UI thread sleeps for the configured time before
        /// closing continues.
        /// </summary>
        private void KommClose() {
            if (m_mCli != null)
                m_mCli.Terminate();
            m_mCli = null;

            if (m_mgr != null)
                CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
            m_mgr = null;

            System.Threading.Thread.Sleep(Registry.Daten.WaitAfterDeleteAccessManager);
        }

        /// <summary>
        /// Subscribes the standard, calculated and hand datapoints of each entry, plus the raw
        /// counter for counter channels; values arrive later through DpManagerNotify and ShowIO.
        /// Does nothing offline.
        /// </summary>
        private void ReadIO(List<eaVal> IOListe) {
            if (!bOnline) return;

            IdListe liste = new IdListe();
            foreach (eaVal val in IOListe) {
                liste.Add(val.stdID);
                liste.Add(val.calcID);
                liste.Add(val.zwhID);
                if (val.m_ea.IsCounter)
                    liste.Add(val.rawcntID);
            }

            if (m_mgr != null)
                m_mgr.AdviseDP(liste);

            if (m_CpuStatus != null)
                m_CpuStatus.CheckStatus();

        }

        /// <summary>
        /// For each entry the status cell is reset, then the standard, hand and raw counter
        /// datapoints are read. Communication or module errors colour the status red, a
        /// disconnected station yellow. The value and error text come from ExtValue; binary values
        /// show Text1 or Text0, analog values go through the measuring range format, and outputs
        /// also get their hand value. Any exception is logged and stops the loop.
        /// </summary>
        private void ShowIO(List<eaVal> IOListe, string strResponse) {
            if (m_mgr == null) return;

            if (m_CpuStatus != null)
                m_CpuStatus.CheckStatus();


            string wert = default(string);
            string strError = "";
            try {
                foreach (eaVal val in IOListe) {
                    uint stdID = val.stdID;
                    uint zwhID = val.zwhID;
                    uint rawcntID = val.rawcntID;
                    CGridCell hand_cell = val.hand_cell;
                    CGridCell status_cell = val.status_cell;

                    status_cell.backColor = val.value_cell.backColor;
                    MsGridUtils.SetValue(status_cell, " ");

                    var dp = new IXRIRIO.GrafPro.Datenpunkte.CpsDpkt(m_mgr.ReadDP(stdID));

                    IXRIRIO.GrafPro.Datenpunkte.CpsDpkt zwh = null;
                    IXRIRIO.GrafPro.Datenpunkte.CpsDpkt zwhRaw = null;

                    zwh = new IXRIRIO.GrafPro.Datenpunkte.CpsDpkt(m_mgr.ReadDP(zwhID));
                    zwhRaw = new IXRIRIO.GrafPro.Datenpunkte.CpsDpkt(m_mgr.ReadDP(rawcntID));

                    bool defect = false;
                    if (dp.Status_Komm_Fehler || dp.Status_Modul_Fehler)
                        val.status_cell.backColor = Color.Red;
                    else if (m_CpuStatus != null && m_CpuStatus.m_AsStatus == HwStationStatus.CAsStatus.HmiAsStatusDisconnected)
                        val.status_cell.backColor = Color.Yellow;
                    else
                        val.status_cell.backColor = val.value_cell.backColor;

                    long iOnExt = 0;
                    defect = dp.ExtValue(ref iOnExt, ref wert, ref strError);

                    // When ExtValue returns true for an analog channel, its text is formatted
                    // through the channel's measuring range.
                    if (defect && val.m_ea.IsAnalog) {
                        SaZahlenwert zAna = new SaZahlenwert(val.m_ea.Messbereich);
                        zAna.Wert = wert;
                        wert = GpFormat.Format(wert, zAna);
                    }

                    if (m_CpuStatus != null && m_CpuStatus.m_AsStatus == HwStationStatus.CAsStatus.HmiAsStatusDisconnected) {
                        MsGridUtils.SetValue(val.status_cell, LangUtils.Translate("status.AS_IP_ERROR"));
                    } else
                        MsGridUtils.SetValue(val.status_cell, strError);

                    // When ExtValue returns false, a named hand datapoint takes over the status
                    // text and colour, and its value is shown in brackets when its own ExtValue
                    // returns true; without one the value is written and the entry is finished.
                    if (!defect) {
                        if (zwh != null && zwh.Name != "") {
                            // wenn Dpkt defekt ist und QTemp, dann zwh-Wert anzeigen!
                            iOnExt = 0;
                            defect = zwh.ExtValue(ref iOnExt, ref wert, ref strError);

                            if (defect) {
                                wert = "[" + zwh.sValue + "]";
                            }
                            MsGridUtils.SetValue(val.status_cell, strError);

                            if (zwh.Status_Komm_Fehler || zwh.Status_Modul_Fehler)
                                val.status_cell.backColor = Color.Red;
                            else if (m_CpuStatus != null && m_CpuStatus.m_AsStatus == HwStationStatus.CAsStatus.HmiAsStatusDisconnected)
                                val.status_cell.backColor = Color.Yellow;
                            else
                                val.status_cell.backColor = val.value_cell.backColor;
                        } else {
                            MsGridUtils.SetValue(val.value_cell, wert);
                            continue;
                        }
                    }
                    if (dp.Name != "") {
                        DateTime timestamp = dp.TimeStamp;
                        String strTime = dp.sTime;

                        // Binary channels show the translated Text1 for value 1 and Text0 for any
                        // other value.
                        if (val.m_ea.IsBinary) {
                            if (dp.iValue == 1) wert = val.m_ea.m_PropList["Text1"].Wert;
                            else wert = val.m_ea.m_PropList["Text0"].Wert;

                            wert = LangUtils.TranslateCond(wert);
                        }
                        else {
                            if (wert == "") {
                                SaZahlenwert zAna = new SaZahlenwert(val.m_ea.Messbereich);
                                zAna.Wert = wert;
                                wert = GpFormat.Format(wert, zAna);
                            }
                        }
                        MsGridUtils.SetValue(val.value_cell, wert);
                    }

                    // Output hand values are shown the same way: "1" maps to Text1, anything else
                    // to Text0, analog values go through the range format.
                    if (val.m_ea.IsOutput) {
                        wert = zwh.sValue;
                        if (val.m_ea.IsBinary) {
                            if (wert == "1") wert = val.m_ea.m_PropList["Text1"].Wert;
                            else wert = val.m_ea.m_PropList["Text0"].Wert;
                            wert = LangUtils.TranslateCond(wert);
                        }
                        else {
                            SaZahlenwert zAna = new SaZahlenwert(val.m_ea.Messbereich);
                            zAna.Wert = wert;
                            wert = GpFormat.Format(wert, zAna);
                        }
                        MsGridUtils.SetValue(hand_cell, wert);
                    }
                }
            } catch(Exception ex) {
                GPException e = GPException.CastException(ex, "Eigenschaftendialog <InfoObjekte>");
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), e);
            }
        }
        #endregion

        #region IMessengerNotify Members
        /// <summary>
        /// Returns uint.MaxValue without a client and 0 for hints the client does not handle. When
        /// asked to and called off the UI thread, the call is repeated on it through Invoke and 0
        /// is returned; otherwise the client processes the hint and its result is returned.
        /// </summary>
        public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired) {
            if (m_mCli == null) return uint.MaxValue;

            try {
                if (m_mCli.CanProcessEventHint(args.Hint) <= 0) return 0;

                if (bUseInvokeRequired && this.InvokeRequired) {
                    this.Invoke(new GpMessengerClient.MessengerNotifyDelegate(ClientMessengerNotify),
                                                                                new object[] { source, args, bUseInvokeRequired });
                }
                else {
                    return m_mCli.ProcessEventHint(args.Hint, source, args);
                }
            } catch (Exception ex) { throw ex; }

            return 0;
        }

        /// <summary>
        /// The attribute names the event hint this handler belongs to; it refreshes the station
        /// status and returns 1.
        /// </summary>
        [Description("IXRIRIO.E33_Utils.GrafPro.EventHint.HardwareModell_Geraet_StatusChanged")]
        protected uint HardwareModell_Geraet_StatusChanged(object source, SaPlugInEventArgs args) {

            if (m_CpuStatus != null)
                m_CpuStatus.CheckStatus();
            return 1;
        }
        #endregion

        #region IDpManagerNotify
        /// <summary>
        /// Runs for every station's datapoint update but acts only for this CPU's station; inputs
        /// win when both lists hold entries. Errors are logged, and the timing is traced either
        /// way.
        /// </summary>
        public void DpManagerNotify(UInt32 uiStation) {
            IXRIRIO.E33_Utils.Timer.StopwatchEx sw = new IXRIRIO.E33_Utils.Timer.StopwatchEx(uiStation.ToString(), Registry.Daten.TraceFlagsAktualisierung, 3);
            sw.StartWatch("DpManagerNotify");

            try {
                if (uiStation != m_Cpu.Station) {
                    return;
                }

                if (inputs.Count > 0)
                    ShowIO(inputs, "");
                else if (outputs.Count > 0)
                    ShowIO(outputs, "");
            } catch(Exception ex) {
                String strErrLogText = ex.Message + " Trace: " + ex.StackTrace;
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrLogText);
            }

            sw.StopWatch("DpManagerNotify");
            sw.TraceAllWatchingResults("FormEdit66xx.DpManagerNotify [" + uiStation.ToString() + "]", true, IXRIRIO.E33_Utils.Trace.GProTraceTimer);
        }
        #endregion

        /// <summary>
        /// Lets the BACnet plugin page enable Apply after its own edits.
        /// </summary>
        public void EnableApplyButton() {
            m_ctrlApplyButton.Enabled = true;
        }

        public bool ApplyButtonUpdate() {
            return false;
        }


        /// <summary>
        /// Liste der BACnet-Object, die für die Verknüpfung <=> Zuordnung genutzt werden können.
        /// </summary>
        /// <returns></returns>
        public List<IItemBACnetObject> ListBACnetObject() {

            // Returns every BACnet object of the current project, or null without a project.
            Anlage proj = Daten.CurrentProjekt;
            if (proj != null) {
                return proj.BACnet.GetListAllBACnetObjects();
            }

            return null;
        }

        /// <summary>
        /// Editieren den gewünschten BACnet-Items
        /// </summary>
        /// <param name="uiIdDP">GrafPro-ID des gewünschte BACnet-Object</param>
        public bool EditBACnetObject(uint uiIdDP) {
            // Only ids in the "BAC" group are edited. The plugin dialog edits a working copy, and
            // only the Yes result copies it back, stores the project, sends PMC1600 and returns
            // true.
            Anlage proj = Daten.CurrentProjekt;
            if (proj != null) {
                string strBAC = IdMgr.GetKennerGroupFromID(uiIdDP);
                if (strBAC == "BAC") {
                    CSaGPItemBACnetObject oBACnetItem = proj.BACnet.GetBACnetObject(uiIdDP);
                    if (oBACnetItem != null) {
                        SaBACnetGrafProContainer oContainer = new SaBACnetGrafProContainer(oBACnetItem.CreateWorkingCopy());
                        IFfrmTypBacnet itfBACnet = SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as IFfrmTypBacnet;
                        Form frmTyp = itfBACnet.FrmModalDialogBacnetTyp(oContainer);
                        if (frmTyp != null) {
                            frmTyp.StartPosition = FormStartPosition.CenterScreen;
                            DialogResult dr = frmTyp.ShowDialog();
                            if (dr == DialogResult.Yes) {
                                CSaGPItemBACnetObject oEditItem = oContainer.WorkingCopy as CSaGPItemBACnetObject;
                                oBACnetItem.UpdateWithWorkingCopy(oEditItem);
                                Daten.CurrentProjekt.store("EditBACnetObject");
                                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1600, null));
                                return true;
                            }
                        }
                        else MessageBoxSa.Show("Editierdialog für BACnet-Objekt nicht verfügbar !");
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Erzeugt für eine GrafPro-ID einer Eigenschaft ein neues BACnet-Object, das entsprechnde verknüpft wird !
        /// </summary>
        public IItemBACnetObject CreateNewBACnetObject(InterfaceType typ, bool bShowEditDialog) {
            // Needs the device's working copy; the new object takes its device id and last
            // station. With the dialog, Yes stores the edited data; any other result re-reads the
            // object from the project by its id, which may give null. PMC1600 is sent only for a
            // non-null result.
            Anlage oProj = Daten.CurrentProjekt;
            if (oProj != null) {
                CSaGPItemBACnetObject oItemDevice = m_oWorkingCopyBACnetDevice;
                if (oItemDevice != null) {
                    CSaGPItemBACnetObject oItem = oProj.BACnet.CreateNewBACnetObj(typ);
                    if (oItem != null) {
                        oItem.IdDevice = oItemDevice.IdDevice;
                        oItem.LastUsingInStation = oItemDevice.LastUsingInStation;
                        if (bShowEditDialog) {
                            SaBACnetGrafProContainer oContainer = new SaBACnetGrafProContainer(oItem.CreateWorkingCopy());
                            IFfrmTypBacnet itfBACnet = SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as IFfrmTypBacnet;
                            Form frmTyp = itfBACnet.FrmModalDialogBacnetTyp(oContainer);
                            if (frmTyp != null) {
                                frmTyp.StartPosition = FormStartPosition.CenterScreen;
                                DialogResult dr = frmTyp.ShowDialog();
                                if (dr == DialogResult.Yes) {
                                    CSaGPItemBACnetObject oEditItem = oContainer.WorkingCopy as CSaGPItemBACnetObject;
                                    oItem.UpdateWithWorkingCopy(oEditItem);
                                    Daten.CurrentProjekt.store("EditBACnetObject");
                                }
                                else {
                                    oItem = oProj.BACnet[oItem.IdBACnet];
                                }
                            }
                            else MessageBox.Show("Editierdialog nicht verfügbar !");

                        }
                        if (oItem != null) Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PMC1600, null));

                        return oItem;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Writes the object into the project and flags BACnet data as changed when that succeeds,
        /// so Cancel still notifies listeners.
        /// </summary>
        public bool SaveBACnetObject(IItemBACnetObject obj) {
            Anlage oProj = Daten.CurrentProjekt;
            if (oProj != null) {
                bool bRes = oProj.BACnet.SetBACnetObject(obj as CSaGPItemBACnetObject, true);
                if (bRes) b_BACnetDataChanged = true;
                return bRes;

            }
            return false;
        }

        /// <summary>
        /// Maps the BACnet id to its PDF help file name and opens it through the file-name
        /// overload.
        /// </summary>
        public void ShowHelp(uint uiBACnetID) {
            ShowHelp(BACnetObjectHelpFile.GetFileNamePDF(uiBACnetID));
        }

        /// <summary>
        /// Hands the conversion to the main application form with the "BACNET" category.
        /// </summary>
        public bool MakePDFfromCSVfile(string strCSVfilename, CSVTyp typ) {
            return ((IAppFormFunc)Globals.AppForm).MakePDFfromCSVfile("BACNET", strCSVfilename, typ);
        }

        public string GetBACnetScheduleString(string strEffectivePeriod, string strWeeklySchedule, string strExceptionSchedule, string strScheduleDefault) {
            try {
                TimePgmComparer utils = new TimePgmComparer();
                
                // Each comparison is against an empty schedule pattern, so each flag is true when
                // that part holds entries; both empty, or any exception, give the translated
                // "none" text.
                bool bEqWeekly = !utils.IsEqual_WeeklySchedule(strWeeklySchedule, "((),(),(),(),(),(),())||W");
                bool bEqException = !utils.IsEqual_ExceptionSchedule(strExceptionSchedule, "()||W");

                string strSchedule = (bEqWeekly ? " " + LangUtils.Translate("DlgEditSchedule.State_WP") + " " : "");
                strSchedule += (bEqException ? " " + LangUtils.Translate("DlgEditSchedule.State_A") + " " : "");
                return (strSchedule.Trim().Length > 0 ? strSchedule : LangUtils.Translate("DlgEditSchedule.State_Kein"));
            }
            catch (Exception ) {
            }

            return LangUtils.Translate("DlgEditSchedule.State_Kein");
        }

        public string GetBACnetCalendarString(string strDateList) {
            // Zero dates give the translated "none" text instead of "0".
            uint uiNumbers = ScheduleInfo.CountItemDateList(strDateList);
            return uiNumbers > 0 ? uiNumbers.ToString() : LangUtils.Translate("DlgEditSchedule.State_Keine");
        }

        public bool EditBACnetSchedule(uint uiScheduleID, ref string strEffectivePeriod, ref string strWeeklySchedule, ref string strExceptionSchedule, ref string strScheduleDefault, System.Collections.Hashtable tabCalendarName, System.Collections.Hashtable tabCalendarDateList, string strName, string strDescription) {

            string strCalendarName = "";
            // Edits the schedule through the main application form; the calendar name it returns
            // is not passed back.
            return ((IAppFormFunc)Globals.AppForm).EditBACnetZpgmObject(uiScheduleID,
                                                                        strName,
                                                                        strDescription,
                                                                        ref strEffectivePeriod, 
                                                                        ref strWeeklySchedule, 
                                                                        ref strExceptionSchedule, 
                                                                        ref strScheduleDefault, 
                                                                        ref strCalendarName, 
                                                                        tabCalendarName, 
                                                                        tabCalendarDateList);
        }

        public bool EditBACnetCalendar(uint uiCalendarID, ref string strDateList, string strName, string strDescription) {
            // The date list is cleared before editing; the schedule strings are only placeholders
            // for the shared edit call and are discarded.
            strDateList = "";
            string strEffectivePeriod = "";
            string strWeeklySchedule = "";
            string strExceptionSchedule = "";
            string strScheduleDefault = "";
            
            return ((IAppFormFunc)Globals.AppForm).EditBACnetZpgmObject(uiCalendarID, 
                                                                        strName, 
                                                                        strDescription,
                                                                        ref strEffectivePeriod,
                                                                        ref strWeeklySchedule,
                                                                        ref strExceptionSchedule, 
                                                                        ref strScheduleDefault,
                                                                        ref strDateList, 
                                                                        null, 
                                                                        null);
        }

        /// <summary>
        /// Reports the program's online state to the BACnet plugin.
        /// </summary>
        public bool OnlineBetrieb {
            get {
                return Globals.OnlineBetrieb;
            }
        }

        public Color ColCfgErr {
            get {
                return Registry.Daten.ColCfgErr;
            }
        }

        public InterfaceType Typ {
            get {
                return InterfaceType.MBS_DEVICE;
            }
        }

        /// <summary>
        /// Every member below reads or writes the device's BACnet working copy and goes through
        /// Func.CHECK when there is none, error 20414.
        /// </summary>
        public uint IdBACnet {
            get {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "get IdBACnet fails (BACnetObj referenced null)");
                return oItem.IdBACnet;
            }
        }

        public uint IdDevice {
            get {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "get IdDevice fails (BACnetObj referenced null)");
                return oItem.IdDevice;
            }
            set {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "set IdDevice fails (BACnetObj referenced null)");
                oItem.IdDevice = value;
            }
        }

        public string ObjectName {
            get {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "get ObjectName fails (BACnetObj referenced null)");
                return oItem.ObjectName;
            }
            set {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "set ObjectName fails (BACnetObj referenced null)");
                oItem.ObjectName = value;
            }
        }

        public string ObjectDescription {
            get {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "get ObjectDescription fails (BACnetObj referenced null)");
                return oItem.ObjectDescription;
            }
            set {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "set ObjectDescription fails (BACnetObj referenced null)");
                oItem.ObjectDescription = value;
            }
        }

        public bool Commandable {
            get {
                CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
                Func.CHECK(oItem == null, 20414, "get Commandable fails (BACnetObj referenced null)");
                return oItem.IsCommandable;
            }
        }

        public bool GetBACnetObjectInitProperties(out string strValue, string strNameProperty) {
            CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
            Func.CHECK(oItem == null, 20414, "get GetBACnetObjectInitProperties fails (BACnetObj referenced null)");
            return oItem.GetBACnetObjectInitProperties(out strValue, strNameProperty);
        }

        public bool GetObjectProperties(out string strVal, string strName) {
            CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
            Func.CHECK(oItem == null, 20414, "GetObjectProperties fails (BACnetObj referenced null)");
            return oItem.GetObjectProperties(out strVal, strName);
        }

        public string GetObjectProperties(string strName) {
            string strVal;
            GetObjectProperties(out strVal, strName);
            // An empty PtpProperties value is replaced with a default that sets BAC_ENABLED to 0.
            if (strName == "PtpProperties") {
                if (strVal.Trim().Length == 0)
                    strVal = "BAC_ENABLED=0\r";
            }
            return strVal;
        }

        public void SetObjectProperties(string strName, string strValue) {
            CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
            Func.CHECK(oItem == null, 20414, "GetObjectProperties fails (BACnetObj referenced null)");

            oItem.SetObjectProperties(strName, strValue);
        }

        public void RemoveObjectProperties(string strName) {
            CSaGPItemBACnetObject oItem = m_oWorkingCopyBACnetDevice;
            Func.CHECK(oItem == null, 20414, "RemoveObjectProperties fails (BACnetObj referenced null)");

            oItem.RemoveObjectProperties(strName);
        }

        /// <summary>
        /// Looks up a parameter by its id; both outputs stay empty and the result is false when
        /// there is no project or the id is not a parameter.
        /// </summary>
        public bool GetParaInfo(out string strPresentValue, out string strOrgName, uint idGPro) {
            strPresentValue = "";
            strOrgName = "";

            Anlage oProj = Daten.CurrentProjekt;
            if (oProj != null) {
                CSaGPItemParameter oItem = oProj.FbCfg.DP(idGPro) as CSaGPItemParameter;
                if (oItem != null) {
                    strOrgName = oItem.Name;
                    strPresentValue = oItem.Wert;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns each row of the dimension template table into an item with its id, translated text
        /// and specification; returns null without a project.
        /// </summary>
        public List<ItemTabDimensionVorlage> CreateTabDimensionVorlage() {
            List<ItemTabDimensionVorlage> lstDimension = null;
            Anlage oProj = Daten.CurrentProjekt;
            if (oProj != null) {
                lstDimension = new List<ItemTabDimensionVorlage>();
                TurboDataTableGP tab = (TurboDataTableGP)(oProj.DataSetProjekt.getTable("TabDimensionVorlage"));
                for(int n = 0; n < tab.rowCount; n++) {
                    uint uiIdTemplate = tab.getItemUInt("ID", n);
                    string strValue = tab.getItem("Text", n);
                    string strSpecification = tab.getItem("Specification", n);
                    lstDimension.Add(new ItemTabDimensionVorlage(uiIdTemplate, LangUtils.TranslateCond(strValue), strSpecification));
                } 
            }
            return lstDimension;
        }

        /// <summary>
        /// An LTE BACnet modem uses the same id for in and out; every other modem type uses
        /// separate ids.
        /// </summary>
        public uint InConnectionID {
            get {
                ModemTyp cType = ConnectionTyp;
                if (cType == ModemTyp.LTE_BACNET)
                    return 0x70001005;
                else
                    return 0x70001002;
            }
        }

        public uint OutConnectionID {
            get {
                ModemTyp cType = ConnectionTyp;
                if (cType == ModemTyp.LTE_BACNET)
                    return 0x70001005;
                else
                    return 0x70001003;
            }
        }

        /// <summary>
        /// Asks the hardware info for the modem type of this CPU, falling back to USB before a CPU
        /// is known.
        /// </summary>
        public ModemTyp ConnectionTyp {
            get {
                if (m_Cpu != null) {
                    return HwInfo.GetBACnetModemTyp((uint)m_Cpu.ID);
                }
                return ModemTyp.USB;
            }
        }
    }
}
