/*
 * Compares the modules configured in the project for one CPU station with the modules that CPU
 * reports, and lets the user assign hardware addresses and module numbers and switch a module's
 * wink on or off. Load reads the station's project devices into GeraeteInfos, opens an access
 * manager and sends the first requests. akt_timer then polls every 250 ms: CheckReceive collects
 * replies, Parse rebuilds ModulInfos, CheckList colours both lists, and grids 1 and 2 are rebuilt.
 * Each request is tracked by its transaction number (TN) in m_tabTN, and the m_uiTN fields tell
 * which pending request a reply answers. Drag and drop, the Delete key and the context menus write
 * addresses into the project through Modify and send SET_MODULE_NR commands, while SetzeWinken
 * sends one wink change at a time and waits for its confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using Dg = IXRIRIO.E33_Utils.GrafPro.Daten;
using GpConvert = IXRIRIO.E33_Utils.GpConvert;

using LangUtils = IXRIRIO.E33_Utils.GrafPro.LangUtils;
using MsGridUtils = IXRIRIO.E33_Utils.GrafPro.MsGridUtils;
using Reg = IXRIRIO.E33_Utils.GrafPro.Registry;
using SaAnlage = IXRIRIO.E33_Utils.GrafPro.SaAnlage;
using GProTraceMsg = IXRIRIO.E33_Utils.Trace.GProTraceMsg;

// *******************************************************************************************************
//
namespace IXRIRIO.GrafPro.HwForms
{
    // ***************************************************************************************************
    //
    public class FormModulAdr : Form
    {
        #region Data

        /// <summary>
        /// Sequence number written into every 0x84000000 command. It starts at the tick count
        /// rather than at zero and is incremented before each command is built, so the current
        /// value is always the number of the latest command. CheckReceive accepts a wink
        /// confirmation only when it carries this value.
        /// </summary>
        private int                     lfdnr                 = Environment.TickCount;
        /// <summary>
        /// The CPU whose modules are shown. It stays null only with the parameterless constructor,
        /// which leaves CpuStation at 0.
        /// </summary>
        private CpuInfo                 m_Cpu                 = null;
        /// <summary>
        /// Station number passed to every SendCmd. While it is 0, Load returns before loading
        /// devices or opening communication.
        /// </summary>
        private uint                    CpuStation            = 0;
        /// <summary>
        /// Plant name from the last type 8 reply. SetModuleNr sends nothing while it is null, empty
        /// or "0".
        /// </summary>
        private String                  m_strAnlage           = null;
        /// <summary>
        /// Logical address of the grid 1 row to preselect on the first fill. The CpuInfo
        /// constructor uses the station number, the device constructor uses the device's logical
        /// address, and the parameterless one keeps -1.
        /// </summary>
        private int                     GeraetLogAdr          =-1;
        /// <summary>
        /// TN of the last WINK_ON or WINK_OFF command. Its type 0 reply starts the confirmation
        /// polling. Like the other TN fields it starts at 0xFFFFFFFF, and SendCommand stores 0 when
        /// a send fails.
        /// </summary>
        private ulong                   m_uiTNWinkReq         = 0xFFFFFFFF;
        /// <summary>
        /// TN whose type 1 reply is handled as a wink status answer: UpdateWinkState runs instead
        /// of a full grid rebuild.
        /// </summary>
        private ulong                   m_uiTNWinkStat        = 0xFFFFFFFF;
        /// <summary>
        /// TN of the latest PDP response query (section 0x82000000). CheckReceive looks in its
        /// reply for the confirmation of the pending wink command.
        /// </summary>
        private ulong                   m_uiTNWinkStatNewSolution = 0xFFFFFFFF;
        /// <summary>
        /// Remaining retries of the PDP response query. It is set to 20 when polling starts and is
        /// -1 while no confirmation is awaited.
        /// </summary>
        private int                     m_iTimeoutNewSolution = -1;
        private ulong                   m_uiTNReq             = 0xFFFFFFFF;
        /// <summary>
        /// TN of the module list request sent by Refresh(true). Its type 1 reply leads to a full
        /// re-evaluation and redraw.
        /// </summary>
        private ulong                   m_uiTNInfo            = 0xFFFFFFFF;
        /// <summary>
        /// TN of the plant name request (type 8, section 0x01000000).
        /// </summary>
        private ulong                   m_uiTNSymSec          = 0xFFFFFFFF;
        /// <summary>
        /// TN of the type 7 status request sent once by Load. Its reply is consumed without action.
        /// </summary>
        private ulong                   m_ioTNStatus          = 0xFFFFFFFF;
        /// <summary>
        /// All project devices of the station, as returned by HwInfo.FindGeraeteListe.
        /// </summary>
        private List<XML_Geraet>        GeraeteListe          = null;
        /// <summary>
        /// Projected modules shown in grid 1. LoadGeraeteInfos admits only the central and IO
        /// devices that RefreshGrid1 draws, so entry i is row i of grid 1. The Delete key and the
        /// context menu index this list by the focused row.
        /// </summary>
        private ModulStatusList         GeraeteInfos          = null;
        /// <summary>
        /// Modules reported by the CPU. Parse refills the list on every module list reply. Entry i
        /// is row i of grid 2, and every access locks the list.
        /// </summary>
        private ModulInfoList           ModulInfos            = null;
        /// <summary>
        /// Plant data taken from the 0x01000000 section of a module list reply. It stays null until
        /// such a reply arrives.
        /// </summary>
        private SaAnlage                m_Anlage              = null;
        /// <summary>
        /// Set by Modify. When set, FormClosing stores the whole hardware configuration, and
        /// ModulAdrChanged reports it.
        /// </summary>
        private bool                    b_Modified            = false;
        /// <summary>
        /// True until DefineCpu finds the CPU address and number in agreement. While it is true,
        /// RefreshGrid1 preselects a row and RefreshGrid2 runs DefineCpu.
        /// </summary>
        private bool                    bFirst                = true;
        /// <summary>
        /// Mouse press position in grid 2 at which a drag may start. 0,0 means no drag is armed.
        /// </summary>
        private int                     MousePosX             = 0;
        private int                     MousePosY             = 0;
        /// <summary>
        /// I/O address text of the grid 2 row under the last left press. It is the drag payload and
        /// is cleared by MouseUp.
        /// </summary>
        private String                  src_io_addr           = "";
        /// <summary>
        /// Type text of that row. DragOver requires it to contain the type of the target row.
        /// </summary>
        private String                  src_typ               = "";
        /// <summary>
        /// Connection manager created by KommInit and released in FormClosing. While it is null,
        /// SendCommand returns 0 and CheckReceive does nothing.
        /// </summary>
        private AccessHandleCmdManager  m_mgr                 = null;
        /// <summary>
        /// Pending requests keyed by TN. SendCommand adds them, and CheckReceive removes each one
        /// once its reply is ready.
        /// </summary>
        private Hashtable               m_tabTN               = new Hashtable();
        /// <summary>
        /// Last visible line of grid 1, saved before a drop or a delete so that RefreshGrid1 can
        /// restore the scroll position. Values of 0 or less are ignored.
        /// </summary>
        private int                     lastLineGrid1         = -1;
        private int                     lastLineGrid2         = -1;
        /// <summary>
        /// Starts true, becomes false with the first error-free reply, and becomes true again with
        /// any reply that carries error text.
        /// </summary>
        public  bool                    KommError             = true;
        /// <summary>
        /// True while a wink command or its confirmation is outstanding. SetzeWinken sends nothing
        /// while it is set.
        /// </summary>
        private bool                    WinkCmdAktiv          = false;
        private bool                    WinkStatus            = false;
        /// <summary>The last grid context menu; the next right click releases it.</summary>
        private ContextMenuStrip        m_ContextMenu         = null;

        #endregion



        #region CtorDectorInit

        /*--------------------------------------------------------------------------
         * Constructor
         *--------------------------------------------------------------------------
         */
        public FormModulAdr()
        {
            // Without a CPU, CpuStation stays 0, so Load returns at once and no communication is
            // started.
            Initialize();
        }
        
        public FormModulAdr ( CpuInfo cpu )
        {
            m_Cpu     = cpu;
            CpuStation= cpu.Station;
            // The grid 1 row whose logical address equals the station number is preselected on the
            // first fill.
            GeraetLogAdr = (int)m_Cpu.Station;
            Initialize();
        }

        public FormModulAdr(XML_Geraet geraet)
        {
            CpuInfo cpu = HwInfo.FindCpuByAsId(geraet.IdAS);
            m_Cpu        = cpu;
            CpuStation   = cpu.Station;
            // Preselects the grid 1 row that has this device's logical address.
            GeraetLogAdr = GpConvert.ToInt(geraet.LogAdr);
            Initialize();
        }

        /*--------------------------------------------------------------------------
         * Initialize
         *--------------------------------------------------------------------------
         */
        private void Initialize ( )
        {
            // InitializeComponentDPI must run after InitializeComponent, because it moves controls
            // that InitializeComponent creates.
            InitializeComponent();
            InitializeComponentDPI();

            // Load later appends the CPU's IP address to this title.
            Text            = LangUtils.Translate("DLG_TITLE_Moduladressierung") + " - AS " + CpuStation;
            btnClose.Text   = LangUtils.TranslateCond("$btnSchliessen");
            btnRefresh.Text = LangUtils.TranslateCond("$btnAktualisieren");
            btnWinkAus.Text = LangUtils.TranslateCond("$btnWinkenAus");
            lblGrid1.Text   = LangUtils.Translate("Adr_ProjModul");
            lblGrid2.Text   = LangUtils.Translate("Adr_AngModul");
            lbKommError.Text= LangUtils.Translate("Komm_Ausfall");
            // The translated text receives the interval in seconds as its argument.
            radioButton1.Text= LangUtils.Translate("Adr_Intervall_Sek","5");
            radioButton2.Text= LangUtils.Translate("Adr_Intervall_Sek", "30");
            radioButton3.Text= LangUtils.Translate("Adr_nicht_aktualisieren");
        }
        #endregion


        #region DPI

        // adjust labels, buttons etx. for High DPI screens
        private void InitializeComponentDPI()
        {
            int horDPI, vertDPI;
            // Only when the scaling can be read and either axis is above 96 DPI are the listed
            // controls moved to fixed positions. At 96 DPI the designer layout is kept.
            if (SystemSettings.GetSystemDPIScaling(out horDPI, out vertDPI))
            {
                if ((horDPI > 96) || (vertDPI > 96))
                {
                    lblGrid1.Location = new Point(12,5);
                    lblGrid2.Location = new Point(320, 5);

                    lblGelesen.Location = new Point(109, 556);
                    btnWinkAus.Location = new Point(555, 583);
                    btnWinkAus.Size = new Size(112, 31);
                    btnRefresh.Location = new Point(677, 583);
                    btnRefresh.Size = new Size(112, 31);
                }
            }
        }
        #endregion


        /*--------------------------------------------------------------------------
         * 
         *--------------------------------------------------------------------------
         */

        private void FormModulAdr_Load(object sender, EventArgs e)
        {
            // Runs the whole start sequence while holding a lock on the form. The order is:
            // project devices, communication, the first requests, then the grids, and finally the
            // module list request.
            lock (this)
            {
                // With no station, the form stays empty: no device list, no manager, and no
                // requests.
                if ( CpuStation == 0 ) return;

                GeraeteListe = HwInfo.FindGeraeteListe(CpuStation);
                ModulInfos   = new ModulInfoList();
                GeraeteInfos = new ModulStatusList();
                LoadGeraeteInfos();
                // LoadGeraeteInfos gives the CPU the number "0" so that it sorts to the top.
                GeraeteInfos.SortLogAdr();

                // The manager must exist before the sends below. Without it they return 0 and
                // nothing is tracked.
                KommInit();
                m_ioTNStatus  = SendCommand("", 7);
                // The type 8 request for section 0x01000000 asks for the plant name. Its reply
                // sets m_strAnlage, which SetModuleNr requires.
                m_uiTNSymSec  = SendCommand(GpConvert.ToSection("0x01000000"), 8);
                // Blocks the UI thread for one second. Replies are read only by akt_timer ticks,
                // and those cannot run until Load returns.
                Thread.Sleep(1000);

                Text          += " IP: " + m_Cpu.IpAdr;

                FillGrid1();
                // FillGrid2 only creates the columns. Grid 2 gets its rows when the module list
                // reply is handled.
                FillGrid2();
                FillGrid3();
                RefreshGrid3();
                // Periodic refresh starts off, to match the "do not refresh" radio button. With
                // timer1 off, RefreshGrid2 leaves the number cells and checkboxes editable.
                timer1.Enabled = false;

                // Sends the first module list request. Its reply fills grid 2 and colours both
                // grids.
                Init();
            }
        }
        /*--------------------------------------------------------------------------
         *--------------------------------------------------------------------------
         */

        private void FormModulAdr_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Releasing the manager and clearing the field turns any later SendCommand or
            // CheckReceive into a no-op.
            CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
            m_mgr = null;
            Thread.Sleep(Reg.Daten.WaitAfterDeleteAccessManager);

            Anlage anlage = Dg.CurrentProjekt;
            // Modify has already saved each changed device. This stores the full configuration
            // once more when anything changed.
            if (b_Modified ) anlage.HwCfg.store();
        }


        #region KOMMUNIKATION


        /*-------------------------------------------------------------------------
         * Init Kommunikation
         *-------------------------------------------------------------------------
         */
        private bool KommInit()
        {
            // Load ignores the result. A null manager leaves the form without communication, and
            // every SendCommand then returns 0.
            m_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(this);
            return m_mgr != null;
        }
        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */
        private ulong Send_PDP_RESPONSE_Kommando()
        {
            // The query consists of the 0x82000000 section header only and is sent as type 0.
            // CheckReceive reads each module's last request from its reply. The method returns the
            // TN, or 0 when the send failed.
            StrList cmd    = new StrList();
            cmd.Trenner    = "\n";
            cmd.Add(GpConvert.ToSection("0x82000000"));
            return SendCommand(cmd.ToString());       
        }
        
        
        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */
        private void CheckReceive ( )
        {
            // Reads the reply of each pending request once it is ready and dispatches on the
            // reply's data type. Error replies are logged and shown through lbKommError.
            if (m_mgr == null) return;
            String strAnlage = "";
            // A snapshot is taken because ready entries are removed from m_tabTN inside the loop,
            // which a live Hashtable enumeration would not allow.
            List<TNdata> lTNdata = CreateListTNdata();
            if (m_uiTNSymSec != 0 )
            {
                m_uiTNSymSec = 0;
            }
            foreach (TNdata td in lTNdata)
            {
                TcpProtData tpd=null;
                CpuConnectionManager.ReadDataState ret = m_mgr.ReadData(ref tpd, td.TN);
                // Entries that are not ready stay in m_tabTN and are polled again on the next
                // tick.
                if (ret == CpuConnectionManager.ReadDataState.DATA_STATUS_IS_READY)
                {
                    // Any ready reply resets the orange colour that Refresh(true) gave the button.
                    btnRefresh.BackColor = SystemColors.Control;

                    // The TN is dropped before the reply is checked, so an empty or failed reply
                    // is not polled again.
                    m_tabTN.Remove(td.TN);
                    if (tpd.ErrorText.Length <= 0)
                    {
                        // check local variable to avoid NullReferenceException
                        uint dataSize = 0;

                        // A reply without a header is skipped. Its TN is already removed.
                        if (tpd.RecTkata != null)
                            dataSize = tpd.RecTkata.nData;
                        else
                            continue;

                        SaPropertyList pList = null;
                        lbKommError.Visible = false;
                        KommError = false;
                        
                        // A reply without data leaves pList null. Case 1 and case 8 check for
                        // null, and the confirmation loop treats null as an empty list.
                        if (dataSize!= 0)
                        {       // Daten interpretieren
                            String strRec = GpConvert.FromByteArray(tpd.Data);
                            pList = new SaPropertyList(strRec, "\n");
                        }

                        // 0 marks replies to plain commands (SendCommand's default type), 1 a
                        // module list, 7 the status request, and 8 the plant name.
                        switch (tpd.RecTkata.TypData)
                        {
                            case 0:
                            {
                                // A reply to a wink command does not confirm it. The first
                                // disabled checkbox marks the row whose change is still open, and
                                // the polling of the PDP response section for its confirmation
                                // starts with 20 retries.
                                if      (td.TN == m_uiTNWinkReq)
                                {
                                    // A grid 2 rebuilt meanwhile holds no pending row, and nothing
                                    // is left to confirm.
                                    WinkCmdAktiv = false;
                                    foreach ( CGridRow row in msGrid2.rows )
                                    {
                                        CGridCell cell = row.cells[3];
                                        // The first row without a checkbox in column 3 ends
                                        // CheckReceive for this tick.
                                        if (!(cell is CGridCheckBoxCell)) return;
                                        CGridCheckBoxCell cb = (CGridCheckBoxCell)cell;
                                        // Enabled checkboxes have no open change and are passed
                                        // over.
                                        if ( cb.enabled )
                                            continue;
                                        else
                                        {
                                            String id = (String)cb.tag;
                                            m_iTimeoutNewSolution = 20;
                                            m_uiTNWinkStatNewSolution = Send_PDP_RESPONSE_Kommando();
                                            WinkCmdAktiv = true;
                                            break;
                                        }
                                    }
                                }
                                else if ( td.TN == m_uiTNWinkStatNewSolution )
                                {
                                    // The reply lists every module's last request, so the whole
                                    // reply counts as one try: it confirms the command or not. One
                                    // without data confirms nothing.
                                    bool found = false;
                                    foreach ( SaProperty prop in pList ?? new SaPropertyList() )
                                    {
                                        uint   id      = prop.GetItemUInt("io_addr");
                                        String strWink = prop.GetItemString("req");
                                        String strLfdNr= prop.GetItemString("lfdnr");
                                        // Any request other than WINK_OFF counts as on.
                                        bool   wink    = strWink.Contains("WINK_OFF") ? false : true;
                                        int    LfdNr   = GpConvert.ToInt(strLfdNr);

                                        // Only an entry carrying the lfdnr of the latest
                                        // command confirms it. Entries echoing an older
                                        // command, of this or another module, tell nothing.
                                        if ( LfdNr != lfdnr )
                                            continue;

                                        // Rows are matched by comparing the numeric values of the
                                        // addresses, not their text.
                                        foreach ( CGridRow row in msGrid2.rows )
                                        {
                                            if (row.cells[3] is CGridCheckBoxCell )
                                            {
                                                CGridCheckBoxCell cb = (CGridCheckBoxCell)row.cells[3];
                                                String io_addr       = (String)cb.tag;

                                                if ( GpConvert.ToUInt(io_addr) != id )
                                                    continue;

                                                found = true;

                                                // Re-enabling the checkbox marks the change as
                                                // confirmed. Clearing the flag lets SetzeWinken send
                                                // the next open row on a later tick.
                                                cb.enabled = true;
                                                WinkCmdAktiv = false;
                                                m_iTimeoutNewSolution = -1;
                                            }
                                        }
                                    }
                                    // A reply with no confirmation, or with one whose io_addr
                                    // matches no row in grid 2, uses up an attempt.
                                    if ( !found ) // kein Antwort auf WINK Kommando, erneut senden
                                    {
                                        // For example, polling starts at 20. Each unconfirmed
                                        // reply counts down 19, 18, … 0 and sends a new query, so
                                        // 20 repeats follow the first query. The 21st unconfirmed
                                        // reply gives up.
                                        m_iTimeoutNewSolution--;
                                        if ( m_iTimeoutNewSolution >= 0 )
                                        {
                                            // Blocks the UI thread for half a second before each
                                            // repeated query.
                                            Thread.Sleep(500);
                                            m_uiTNWinkStatNewSolution = Send_PDP_RESPONSE_Kommando();
                                        }
                                        else      // nach 20 Versuchen aufgeben   
                                        {
                                            // The checkbox stays disabled after giving up.
                                            // SetzeWinken therefore sends the same row's wink
                                            // command again on a later tick.
                                            WinkCmdAktiv = false;
                                            m_iTimeoutNewSolution = -1;
                                            GProTraceMsg.Debug.Send("FormModulAdr::CheckReceive: WINK Timeout 1");
                                        }
                                    }
                                }    

                                break;
                            }
                            case 1:
                            {
                                if ( pList != null )
                                {
                                    // Parse rebuilds ModulInfos for every module list, including
                                    // the wink status reply, but only the other branch redraws the
                                    // grids.
                                    Parse(pList);

                                    if      ( td.TN == m_uiTNWinkStat )
                                    {
                                        // A status reply only enables checkboxes whose reported
                                        // state matches. The grids are not rebuilt, so open
                                        // changes stay visible.
                                        UpdateWinkState(pList);
                                        WinkCmdAktiv = false;
                                    }
                                    else
                                    {
                                        // Sorting, then classifying, then redrawing. The grids
                                        // take their colours from the statuses that CheckList has
                                        // just set.
                                        SortModules();
                                        CheckList(   );
                                        RefreshGrid1();
                                        RefreshGrid2();
                                        // Restores the cursor after the wait cursor that
                                        // SetModuleNr sets.
                                        Cursor.Current = Cursors.Default;
                                        ShowAnlagenInfo();
                                    }
                                }
                                break;
                            }
                            // Status replies of types 7 and 9 need no action. Removing their TN
                            // above is all they cause.
                            case 7:
                            {
                                break;
                            }
                            case 8:
                            {
                                // m_strAnlage stays "" when the reply has no data or no 0x01000000
                                // section. SetModuleNr then refuses to address modules.
                                SaProperty prop = ( pList != null ) ? pList.Find("0x01000000") : null;
                                if ( prop != null )
                                    strAnlage = prop.GetItemString("NAME");
                                m_strAnlage = strAnlage;   // fuer Moduladressierung merken
                                break;
                            }
                            case 9:
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The TN is already removed, so the failed request is not repeated here.
                        // Clearing WinkCmdAktiv lets SetzeWinken send the open wink row again on
                        // the next tick.
                        IXRIRIO.E33_Utils.EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, tpd.ErrorText);
                        lbKommError.Visible = true;
                        KommError           = true;
                        WinkCmdAktiv = false;
                    }  
                }
            }    
        }
        #endregion

        #region Funktionen


        /// <summary>
        /// Lets the caller find out after closing whether any device address was changed.
        /// </summary>
        public bool ModulAdrChanged
        {
            get {return b_Modified; }
        }


        /// <summary>
        /// Builds the grid 1 model from the project: central and IO devices only, each with its
        /// status reset to "0" (uncoloured).
        /// </summary>
        private void LoadGeraeteInfos()
        {
            foreach ( XML_Geraet geraet in GeraeteListe )
            {
                if (!geraet.IsZentralgeraet && !geraet.IsIoGeraet)
                    continue;

                ModulStatus MI       = new ModulStatus();
                MI.Name              = geraet.Name;
                MI.nr                = geraet.LogAdr;
                // The CPU gets the number "0" whatever its logical address, so SortLogAdr places
                // it first. RefreshGrid1 still shows its logical address.
                if (geraet.IsZentralgeraet)
                    MI.nr = "0"; // force cpu to top

                MI.geraet            = geraet;
                MI.type              = geraet.Name;
                // A device without an Io_Adr property counts as address "0".
                SaProperty prop      = geraet.m_PropListStd["Io_Adr"];
                if ( prop != null )
                    MI.io_addr       = prop.Wert;
                else
                    MI.io_addr       = "0";

                // A numeric address of 0, for example "0x00000000", is displayed as " --- ".
                if ( GpConvert.ToInt(MI.io_addr) == 0 )
                        MI.io_addr = " --- ";
                MI.strStatus    = "0";
                GeraeteInfos.Add(MI);
            }
        }


// ---------------------------------------- GRID 1 ---------------------------------------------------
// Projektierten Module 

        private void FillGrid1()
        {
            // Creates the three fixed-width columns (type, logical address, HW address) and fills
            // them from GeraeteInfos.
            MsGridUtils.Clear(msGrid1);               // Grid 1
            MsGridUtils.SetDefault(msGrid1);
            MsGridUtils.Alternate(msGrid1, false);
            msGrid1.Text = LangUtils.TranslateCond("");

            CGridColumnHeader colHeader1 = new CGridColumnHeader(LangUtils.Translate("Adr_Typ"));
            CGridColumnHeader colHeader2 = new CGridColumnHeader(LangUtils.Translate("Adr_LogAdr"));
            CGridColumnHeader colHeader3 = new CGridColumnHeader(LangUtils.Translate("Adr_HWAdr"));

            colHeader1.width = 60;
            colHeader1.resizeable = false;
            colHeader2.width = 60;
            colHeader2.resizeable = false;
            colHeader3.width = 130;
            colHeader3.resizeable = false;
            msGrid1.columnHeaders.Add(colHeader1);
            msGrid1.columnHeaders.Add(colHeader2);
            msGrid1.columnHeaders.Add(colHeader3);

            // The rows are filled before OptimizeDataColumns, so the column sizing sees the data.
            RefreshGrid1();
            msGrid1.rowHeadersWidth = 20;

            MsGridUtils.OptimizeDataColumns(msGrid1);

        }
        /*---------------------------------------------------------------------------
         * 
         *---------------------------------------------------------------------------
         */
        private void RefreshGrid1()
        {
            // Rebuilds every row from GeraeteInfos. The row colour comes from the status set by
            // CheckList: "1" green, "-1" red, "2" yellow, "0" uncoloured.
            MsGridUtils.ClearData(msGrid1);

            CGridRow    cr = null;
            CGridRow    crSel = null;

            foreach (ModulStatus gi in GeraeteInfos)
            {
                String Typ, LogAdr;
                CGridTextCell cell_1, cell_2, cell_3;

                if (gi.geraet == null)
                    continue;
                if (gi.geraet.IsZentralgeraet)
                {
                    Typ = gi.geraet.Name;
                    LogAdr = gi.geraet.LogAdr;
                }
                else if (gi.geraet.IsIoGeraet)
                {
                    Typ = gi.geraet.Name;
                    LogAdr = gi.geraet.LogAdr;
                }
                else
                {
                    continue;
                }


                SaProperty prop = new SaProperty(LogAdr);
                prop.SetItemString("Typ", Typ);

                cell_1 = new CGridTextCell(Typ);
                // The device object rides on the first cell so that handlers can reach it from the
                // row.
                cell_1.tag = gi.geraet;
                cell_1.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                cell_2 = new CGridTextCell(LogAdr);
                cell_2.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                Color clr = Color.Empty;
                String val = "";
                // A CPU whose channel count is 0 or below has no HW address of its own. It shows
                // "n/a" and is always green.
                if (gi.geraet is XML_Zentralgeraet         && 
                    GpConvert.ToInt(((XML_Zentralgeraet)gi.geraet).Kanaele) <= 0)
                {
                    val = "n/a";
                    clr = MsGridUtils.CELL_COLOR_ReadOnly;
                }
                else
                {
                    // A device without Io_Adr has no address, as in LoadGeraeteInfos.
                    SaProperty ioAdr = gi.geraet.m_PropListStd["Io_Adr"];
                    val = ( ioAdr != null ) ? ioAdr.Wert : "0x00000000";
                    // For example, Io_Adr "0x00000000" or a missing property both show " --- ".
                    // Any other text is shown as stored.
                    if ( val == "0x00000000" ) val = " --- ";
                }
                cell_3 = new CGridTextCell(val);
                if ( clr != Color.Empty )
                    cell_3.backColor = clr;

                cr = new CGridRow();

                cr.cells.Add(cell_1);
                cr.cells.Add(cell_2);
                cr.cells.Add(cell_3);

                if (gi.geraet is XML_Zentralgeraet &&
                    GpConvert.ToInt(((XML_Zentralgeraet)gi.geraet).Kanaele) <= 0)
                    cr.backColor = Color.LightGreen;
                else
                {
                    switch ( gi.strStatus )
                    {
                            case "1":   cr.backColor = Color.LightGreen;      break;
                            case "0":                                         break;
                            case "-1":  cr.backColor = Color.Red;             break;
                            case "2":   cr.backColor = Color.Yellow;          break;
                    }
                }
                msGrid1.rows.Add(cr);
                // The preselection happens only on the first fill, when GeraetLogAdr matches the
                // logical address of the row.
                if ( bFirst )
                {
                    if ( GeraetLogAdr == GpConvert.ToInt(LogAdr) )
                    crSel = cr;
                }
            }
            if ( crSel != null )
                msGrid1.selectedRow = crSel;
            
            // Restores the scroll position saved before a drop or delete. Near the end it moves
            // one line further: with 20 rows, a saved 17 is greater than 16 and becomes 18, while
            // a saved 16 stays.
            if ( lastLineGrid1 > 0 )
            {
                if ( lastLineGrid1 > msGrid1.rows.Count-4 )
                    lastLineGrid1++;
                MsGridUtils.SetLastVisibleLine(msGrid1, lastLineGrid1);
            }

        }


// ---------------------------------------- GRID 2 ---------------------------------------------------
// Angeschlossene Module

        private void FillGrid2()
        {
            // Creates the columns only. Rows are added by RefreshGrid2. The order type, number,
            // address, wink is fixed, because the handlers read cells[1], cells[2] and cells[3] by
            // index.
            MsGridUtils.Clear(msGrid2);               // Grid 2
            MsGridUtils.SetDefault(msGrid2);
            MsGridUtils.Alternate(msGrid2, false);
            msGrid2.Text = LangUtils.TranslateCond("");

            CGridColumnHeader colHeader1 = new CGridColumnHeader(LangUtils.Translate("Adr_Typ"));
            CGridColumnHeader colHeader2 = new CGridColumnHeader(LangUtils.Translate("Adr_LogAdr"));
            CGridColumnHeader colHeader3 = new CGridColumnHeader(LangUtils.Translate("Adr_HWAdr"));
            CGridColumnHeader colHeader4 = new CGridColumnHeader(LangUtils.TranslateCond("Wink"));
            CGridColumnHeader colHeader5 = new CGridColumnHeader(LangUtils.TranslateCond("SW-Version"));
            CGridColumnHeader colHeader6 = new CGridColumnHeader(LangUtils.TranslateCond("HW-Version"));

            colHeader1.width = 60;
            colHeader1.resizeable = false;
            colHeader2.width = 60;
            colHeader2.resizeable = false;
            colHeader3.width = 100;
            colHeader3.resizeable = false;
            colHeader4.width = 40;
            colHeader4.resizeable = false;
            colHeader5.width = 200;
            colHeader5.resizeable = false;
            colHeader6.width = 175;
            colHeader6.resizeable = false;

            msGrid2.columnHeaders.Add(colHeader1);
            msGrid2.columnHeaders.Add(colHeader2);
            msGrid2.columnHeaders.Add(colHeader3);
            msGrid2.columnHeaders.Add(colHeader4);
            // The SW and HW version columns exist only while checkXL is checked. The designer
            // checks it and hides it.
            if (checkXL.Checked)
            {
                msGrid2.columnHeaders.Add(colHeader5);
                msGrid2.columnHeaders.Add(colHeader6);
            }
        }
        /*-------------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------------
         */
        private void RefreshGrid2()
        {
            // Rebuilds grid 2 from ModulInfos under the same lock that Parse takes.
            MsGridUtils.ClearData(msGrid2);
            lock (ModulInfos)
            {
                foreach ( ModulInfo mi in ModulInfos )
                {
                    CGridRow cr      = new CGridRow();
                    String io_addr = mi.io_addr;
                    String type    = mi.type;

                    CGridTextCell gridCell = new CGridTextCell(type);
                    gridCell.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
                    cr.cells.Add(gridCell);

                    String val = " --- ";
                    // A module without a number (iNum below 0) shows " --- ".
                    if ( mi.iNum >=  0 )
                    val = mi.nr;
                    gridCell = new CGridTextCell(val);
                    // While periodic refresh runs, the number cell and the checkbox are shown
                    // read-only and disabled, matching Grid2_Enable(false).
                    if (timer1.Enabled)
                    {
                        gridCell.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
                    }
                    cr.cells.Add(gridCell);

                    gridCell = new CGridTextCell(io_addr);
                    gridCell.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
                    cr.cells.Add(gridCell);

                    CGridCheckBoxCell cb = new CGridCheckBoxCell();
                    cb.directClick = true;
                    cb.Value       = mi.bWink;
                    // The address in the tag identifies the row for wink commands and for matching
                    // their confirmations.
                    cb.tag         = mi.io_addr;
                    if (timer1.Enabled)
                    {
                        cb.enabled = false;
                        cb.backColor  = MsGridUtils.CELL_COLOR_ReadOnly;
                    }
                    switch ( mi.strStatus )
                    {
                            case "1":   cr.backColor = Color.LightGreen;      break;
                            case "0":                                         break;
                            case "-1":  cr.backColor = Color.Red;             break;
                            case "2":   cr.backColor = Color.Yellow;          break;
                    }

                    cr.cells.Add(cb);

                    if (checkXL.Checked)
                    {
                        String sw    = mi.sw;
                        gridCell     = new CGridTextCell(sw);
                        gridCell.backColor  = MsGridUtils.CELL_COLOR_ReadOnly;
                        cr.cells.Add(gridCell);

                        String hw    = mi.hw;
                        gridCell     = new CGridTextCell(hw);
                        gridCell.backColor  = MsGridUtils.CELL_COLOR_ReadOnly;
                        cr.cells.Add(gridCell);
                    }

                    msGrid2.rows.Add(cr);

                }
            }
            msGrid2.rowHeadersWidth = 20;

            MsGridUtils.OptimizeDataColumns(msGrid2);
            // During the start phase, each grid 2 rebuild re-checks the CPU until DefineCpu clears
            // bFirst.
            if ( bFirst) DefineCpu();
        }

// ---------------------------------------- GRID 3 ---------------------------------------------------
// Kommentar Farbgebung

        private void FillGrid3()
        {
            // Builds the colour legend. Its rows are fixed texts and do not depend on CPU data.
            MsGridUtils.Clear(msGrid3);                          // Grid 3
            msGrid3.BackColor = System.Drawing.SystemColors.Control;
            msGrid3.alternateRowBackColor =
            msGrid3.rowBackColor          = System.Drawing.SystemColors.Control;
            msGrid3.Text = LangUtils.TranslateCond("");

            CGridColumnHeader cH1 = new CGridColumnHeader( LangUtils.Translate("ADR_Legende_grau"));
            cH1.minWidth   = 30;
            msGrid3.columnHeaders.Add(cH1);

            RefreshGrid3();
            msGrid3.rowHeadersWidth = 20;

            msGrid3.columnHeaders[0].minWidth = 100;
            msGrid3.columnHeaders[0].maxWidth = 350;
            MsGridUtils.OptimizeDataColumns(msGrid3);
        }
        /*----------------------------------------------------------------------------
         * 
         *----------------------------------------------------------------------------
         */
        private void RefreshGrid3()
        {
            MsGridUtils.ClearData(msGrid3);

            CGridTextCell     gridCell;
            CGridRow          gridRow=null;
            gridCell         = new CGridTextCell( LangUtils.Translate("ADR_Legende_gruen"));
            gridRow          = new CGridRow();
            gridRow.cells.Add(gridCell);
            gridRow.backColor= Color.LightGreen;
            msGrid3.rows.Add(gridRow);

            gridCell         = new CGridTextCell( LangUtils.Translate("ADR_Legende_rot"));
            gridRow          = new CGridRow();
            gridRow.cells.Add(gridCell);
            gridRow.backColor= Color.Red;
            msGrid3.rows.Add(gridRow);

            gridCell         = new CGridTextCell( LangUtils.Translate("ADR_Legende_gelb"));
            gridRow          = new CGridRow();
            gridRow.cells.Add(gridCell);
            gridRow.backColor= Color.Yellow;
            msGrid3.rows.Add(gridRow);
        }
        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */
        private void Init ( )
        {
            // Called once from Load to request the first module list and the plant name.
            Refresh(true);
        }

        /// <summary>
        /// With true, sends the module list (type 1) and plant name (type 8) requests and colours
        /// the refresh button orange until a reply is ready. With false, only re-evaluates and
        /// redraws the data already held, without sending anything.
        /// </summary>
        private void Refresh ( bool action )
        {
            if ( action )
            {
                m_uiTNInfo     = SendCommand("", 1);          // request
                m_uiTNSymSec   = SendCommand(GpConvert.ToSection("0x01000000"), 8);
                btnRefresh.BackColor = Color.Orange;
            }
            else
            {
                CheckList();
                RefreshGrid1();
                RefreshGrid2();
            }
        }


        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */

        private void Parse ( SaPropertyList pList )
        {
            // The operator unit and plant sections are removed first so that they do not become
            // module entries. The plant section is kept as m_Anlage.
            SaProperty p = pList.Find("Operator unit");             // Operator unit entfernen
            if (p != null) pList.Remove(p);

            p            = pList.Find("0x01000000");                // Anlageinfo entfernen
            if ( p != null )
            {
                m_Anlage = new SaAnlage(p);
                pList.Remove(p);
            }
            // Keeps only sections whose name agrees with 0x82000000 in the six top bits, which is
            // the range 0x80000000 to 0x83FFFFFF. For example, 0x82000005 XOR 0x82000000 is
            // 0x00000005, which masks to 0 and is kept. 0x84000000 gives 0x06000000, which masks
            // to 0x04000000 and is removed.
            UInt32 pdp_response_section = GpConvert.ToUInt("0x82000000");
            UInt32 pdp_response_mask    = 0xFC000000;
            SaPropertyList pListRemove  = new SaPropertyList();
            foreach(SaProperty prop in pList)
            {
                UInt32 n32     = GpConvert.ToUInt(prop.Name);
                UInt32 n32and  = ( n32 ^ pdp_response_section) & pdp_response_mask;
                if ( n32and != 0 )
                {
                    pListRemove.Add(prop);
                }
            }
            // Removal is done in a second pass because the first pass is still enumerating pList.
            foreach ( SaProperty prop in pListRemove )
            {
                pList.Remove(prop);
            }

            lock (ModulInfos)
            {
                // The old list is discarded, so a module missing from this reply disappears from
                // grid 2. The order follows the reply until SortModules runs.
                ModulInfos.Clear();
                foreach ( SaProperty prop in pList )
                {
                    ModulStatus MI = new ModulStatus(prop);
                    ModulInfos.Add(MI);
                }
            }
        }
        /*-----------------------------------------------------------------------------
         * 
         *------------------------------------------------------------------------------
         */
        private void DefineCpu()
        {
            // search for CPU Modul
            foreach ( ModulStatus gi in GeraeteInfos )
            {
                // Aligns the CPU module with the project. A reported module of the same device
                // type whose address differs has its address copied into the project. If the
                // address already matches but the number is not 0, the number 0 is sent.
                if ( gi.geraet.IsZentralgeraet )
                {
                    lock (ModulInfos)
                    {
                        // copy to be able to call modify
                        ModulInfoList copy = new ModulInfoList();
                        foreach ( ModulInfo mi in ModulInfos ) copy.Add(mi);
                        foreach ( ModulInfo modInfo in copy )
                        {
                            String type = modInfo.type;
                            if ( type != gi.geraet.Geraetetyp ) continue;

                            String newHw  = modInfo.io_addr;
                            String oldHw  = gi.io_addr;
                            if ( newHw != oldHw )
                            {
                                // Both the cached address and the project property take the
                                // address reported by the CPU.
                                gi.io_addr                 = newHw;
                                gi.geraet.m_PropListStd["Io_Adr"].Wert = newHw;
                                // Refresh(false) reaches DefineCpu again through RefreshGrid2
                                // while bFirst is still true. The nested lock on ModulInfos is
                                // re-entrant on the same thread.
                                Refresh(false);
                                Modify(gi.geraet);
                                String Titel = LangUtils.Translate("DLG_TITLE_Moduladressierung");
                                String Key   = LangUtils.Translate("Adr_Cpu_adressieren",newHw);
                                // Refresh(false) ran DefineCpu again through RefreshGrid2, with the
                                // new address, and that call did the rest.
                                return;
                            }
                            // The CPU must carry number 0. SetModuleNr sends it and requests a new
                            // list, and bFirst stays true so the check repeats on the next reply.
                            if ( modInfo.iNum != 0 )
                            {
                                SetModuleNr(newHw, 0);
                                return;
                            }
                        }
                    }
                }
            }
            // Reached only when no CPU needed a change, including when no reported module has the
            // CPU's type. This ends the start phase.
            bFirst = false;
        }

        /*------------------------------------------------------------------------------
         * 
         *------------------------------------------------------------------------------
         */
        private void ShowAnlagenInfo ( )
        {
            // Nothing is shown until a module list reply has supplied a plant section.
            if ( m_Anlage == null ) return;

            lblGelesen.Text      = LangUtils.Translate("S_D_onlineWert");
            lbAnlage.Text        = LangUtils.Translate("S_D_Anlage");
            lblAnlage1.Text      = m_Anlage.AnlagenName;
            lbProjekt.Text       = LangUtils.Translate("S_D_ProjektDatum");
            lblProjekt1.Text     = m_Anlage.ProjektDatum;
            lbStation.Text       = LangUtils.Translate("S_D_Station");
            lblStation1.Text     = m_Anlage.Station;
        }

        #endregion

        #region Komponenten

        /*--------------------------------------------------------------------------------
         * 
         *--------------------------------------------------------------------------------
         */
        private void btn_HwReset_Click(object sender, EventArgs e)
        {
            CGridRow    row  = msGrid1.selectedRow;
            CGridCell   cell1 = row.cells[0];
            CGridCell   cell2 = row.cells[2];
            String      val  = "0x00000000";

            XML_Geraet geraet = (XML_Geraet)cell1.tag;
            geraet.m_PropListStd["Io_Adr"].Wert = val;
            MsGridUtils.SetValue(cell2, val);

            Modify(geraet);
        }

        private void btn_NrReset_Click(object sender, EventArgs e)
        {
            CGridRow  row  = msGrid2.selectedRow;
            CGridCell cell = row.cells[0];
            String valid = MsGridUtils.GetValue(cell);
            SetModuleNr(valid, -1);
        }

        // WINKEN einschalten
        private void wink_ein ( String strID )
        {
            StrList cmd           = new StrList();
            // The counter is incremented before it is written into the command, so CheckReceive's
            // comparison against lfdnr matches this command. The section header, the key lines and
            // the closing "[]" form the request. A failed send stores TN 0.
            lfdnr++;
            cmd.Trenner     = "\n";
            cmd.Add(GpConvert.ToSection("0x84000000"));
            cmd.Add("io_addr="+strID);
            cmd.Add("req=WINK_ON");
            cmd.Add("lfdnr="+lfdnr);
            cmd.Add("[]");
            m_uiTNWinkReq = SendCommand( cmd.ToString());          // request
        }

        // WINKEN ausschalten
        private void wink_aus ( String strID )
        {
            StrList cmd           = new StrList();
            // Same layout as wink_ein with WINK_OFF. The TN replaces the one of any earlier wink
            // command.
            lfdnr++;
            cmd.Trenner     = "\n";
            cmd.Add(GpConvert.ToSection("0x84000000"));
            cmd.Add("io_addr="+strID);
            cmd.Add("req=WINK_OFF");
            cmd.Add("lfdnr="+lfdnr);
            cmd.Add("[]");
            m_uiTNWinkReq= SendCommand( cmd.ToString());
        }
        // WINK Request
        private void wink_req ( String strID )
        {
            StrList cmd           = new StrList();
            lfdnr++;
            cmd.Trenner     = "\n";
            cmd.Add(GpConvert.ToSection("0x84000000"));
            cmd.Add("io_addr="+strID);
            cmd.Add("req=WINK_OFF");
            cmd.Add("lfdnr="+lfdnr);
            cmd.Add("[]");
            m_uiTNWinkStat= SendCommand( cmd.ToString());
        }
  
        /*-------------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------------
         */
        private void SetModuleNr( String strID, int nr )
        {
            // A null m_strAnlage, before any name reply, counts as unknown too.
            if ( String.IsNullOrEmpty(m_strAnlage) || m_strAnlage == "0" ) return; // wenn Anlage unbekannt nicht adressieren

            // The wait cursor is reset when the next module list reply is handled.
            Cursor.Current = Cursors.WaitCursor;
            StrList cmd           = new StrList();
            lfdnr++;
            cmd.Trenner     = "\n";
            cmd.Add(GpConvert.ToSection("0x84000000"));
            cmd.Add("io_addr="+strID);
            // The number -1 clears the module's number (the delete paths), and 0 is used for the
            // CPU. For example, a drop of "0x00000012" on the row with logical address 5 sends
            // io_addr=0x00000012, nr=5, req=SET_MODULE_NR and the new lfdnr.
            cmd.Add("nr="     +nr);
            cmd.Add("req=SET_MODULE_NR");
            cmd.Add("lfdnr="+lfdnr);
            cmd.Add("[]");
            String strCmd = cmd.ToString();
            // The TN is only stored. The reply is consumed as a type 0 reply with no further
            // action.
            m_uiTNReq     = SendCommand( strCmd);          // request
          
            // Blocks the UI thread for three seconds before the new module list is requested.
            Thread.Sleep(3000);
            Refresh(true);
        }
        /*-----------------------------------------------------------------------------
         * 
         *-----------------------------------------------------------------------------
         */
        private ulong SendCommand ( String strCommand    )
        {
            // Plain commands go out as data type 0, which CheckReceive handles in case 0.
            return SendCommand ( strCommand, 0 );    
        }
        /*----------------------------------------------------------------------------
         * 
         *----------------------------------------------------------------------------
         */
        private ulong SendCommand ( String strCommand, UInt32 uiTypData    )
        {
            byte[] data = GpConvert.ToByteArr(strCommand);

            // Without a manager, 0 is returned and nothing is tracked. Callers treat 0 as "not
            // sent".
            if ( m_mgr == null )
                return 0;
            TNdata td   = m_mgr.SendCmd( CpuStation,0, uiTypData, data);
                             
            // Only a send without error text is tracked and returns its TN. akt_timer is switched
            // on here and is not switched off anywhere in this form, so polling continues until
            // the form closes.
            if ( td.ERROR.Length <= 0 )
            {
                m_tabTN.Add(td.TN, td );
                akt_timer.Enabled = true;
                return td.TN;
            }
          return 0;
        }

        /*----------------------------------------------------------------------------
         * 
         *----------------------------------------------------------------------------
         */
        private void SortModules()
        {
            lock (ModulInfos)
            {
                // Runs under the ModulInfos lock so that it cannot interleave with Parse or a grid
                // rebuild.
                ModulInfos.Sort(new CompareModulInfo());
            }
        }

        /*----------------------------------------------------------------------------
         * Geraetedaten haben sich im Projekt geaendert
         *----------------------------------------------------------------------------
         */
        private void Modify ( XML_Geraet geraet )
        {
            // Saves the single changed device at once and marks the project as modified.
            // FormClosing later stores the whole configuration because b_Modified is set.
            b_Modified    = true;
            Anlage anlage = Dg.CurrentProjekt;
            anlage.Modified = true;
            anlage.HwCfg.SaveSingleHwCfg(geraet);
        }



        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Clears the hidden text box and requests fresh data from the CPU.
            richTextBox1.Text = "";
            Refresh(true);
        }

        private void richTextBox1_DoubleClick(object sender, EventArgs e)
        {
            richTextBox1.Clear();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Fires at the 5 s or 30 s interval chosen by the radio buttons, but only while one of
            // those is selected.
            Refresh(true);
        }

        private void checkXL_CheckedChanged(object sender, EventArgs e)
        {
            richTextBox1.Text = "";
            // Refresh with no argument is the form's own repaint, not Refresh(bool), so no request
            // is sent.
            Refresh(      );
        }

        private void msGrid2_cellValueChanged(object sender, CancelEventArgs e)
        {
            // The grid passes the changed cell as the sender. Only checkbox cells take part.
            if (!(sender is CGridCheckBoxCell)) return;
            CGridCheckBoxCell gcb = (CGridCheckBoxCell)sender;
            // A disabled checkbox marks its row's wink change as open. SetzeWinken sends it on a
            // later tick, and the confirmation enables it again.
            gcb.enabled           = false;
        }

        private void btnWinkAus_Click(object sender, EventArgs e)
        {
            // Turns every checked wink off and marks it as open. SetzeWinken then sends one
            // WINK_OFF at a time, each after the previous one is confirmed or given up.
            foreach ( CGridRow row in msGrid2.rows )
            {
                CGridCell cell = row.cells[3];
                // The first row without a checkbox in column 3 ends the loop.
                if (!(cell is CGridCheckBoxCell)) return;
                CGridCheckBoxCell cb = (CGridCheckBoxCell)cell;
                if ( cb.Value )
                {
                    cb.Value     = false;
                    cb.enabled   = false;
                }
            }
        }
        private void SetzeWinken()
        {
            // Runs after CheckReceive on every akt_timer tick and sends at most one command per
            // tick. For example, with two open rows, the first is sent and WinkCmdAktiv is set.
            // After its confirmation the flag clears, and a later tick sends the second row.
            if ( WinkCmdAktiv ) return;

            foreach ( CGridRow row in msGrid2.rows )
            {
                CGridCell cell = row.cells[3];
                if (!(cell is CGridCheckBoxCell)) return;
                CGridCheckBoxCell cb = (CGridCheckBoxCell)cell;
                if ( cb.enabled )
                    continue;
                String id = (String)cb.tag;
                // The checkbox value decides the direction: checked sends WINK_ON, unchecked sends
                // WINK_OFF.
                if ( cb.Value )
                    wink_ein(id);
                else
                    wink_aus(id);
                // A command that could not be sent awaits no reply; the next tick sends it again.
                WinkCmdAktiv = ( m_uiTNWinkReq != 0 );
                break;
            }
        }
 
        private void WinkStatusReq()
        {
            m_uiTNWinkStat = SendCommand("", 1);
        }

        private void UpdateWinkState( SaPropertyList pList )
        {
            // For each reported module, enables the checkbox of the row with the same numeric
            // address when the reported wink state equals the checkbox value. Rows that still
            // differ stay open.
            foreach ( SaProperty prop in pList )
            {
                uint   id   = prop.GetItemUInt("io_addr");
                String wink = prop.GetItemString("wink");
                bool   bNewWinkState = GpConvert.ToBool(wink);

                foreach ( CGridRow row in msGrid2.rows )
                {
                    if (row.cells[3] is CGridCheckBoxCell )
                    {
                        CGridCheckBoxCell cb = (CGridCheckBoxCell)row.cells[3];
                        String io_addr       = (String)cb.tag;

                        if ( GpConvert.ToUInt(io_addr) != id )
                            continue;
                        if ( cb.Value == bNewWinkState )
                            cb.enabled = true;
                    }
                }
            }
         }
         
        #endregion Komponenten

        #region Grid Zuordnung


        // Projektierte Module                       Angeschlossene Module
        // per drag and drop                          alle losen Module



        /*--------------------------------------------------------------------------------
         * Grid-2 MouseDown
         *--------------------------------------------------------------------------------
         */
        private void msGrid2_MouseDown(object sender, MouseEventArgs e)
        {

            // Any button other than the left one disarms a drag.
            if (e.Button != MouseButtons.Left)
            {
                MousePosX  = MousePosY  = 0;
                src_io_addr= "";
                return;
            }
            MousePosX = e.X;
            MousePosY = e.Y;
            
            // some sort of dragndrop things
            CGridCell cell     = msGrid2.getCellAtScreen(e.X, e.Y);
            // A press on the checkbox column arms no source row. src_io_addr keeps the value that
            // MouseUp cleared.
            if (!(cell is CGridTextCell)) return;
            CGridRow  row      = cell.parentRow;
            src_typ            = ((CGridTextCell)row.cells[0]).Value;
            src_io_addr        = ((CGridTextCell)row.cells[2]).Value;
           
        }
        /*--------------------------------------------------------------------------------
         * Wird ausgeloest wenn der Cursor auf dem Grid bewegt wird.
         *--------------------------------------------------------------------------------
         */
        private void msGrid2_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Real addresses pass this check, for example "0x00000012" with 10 characters. The
            // placeholder " --- " with 5 characters does not, so unaddressed modules cannot be
            // dragged.
            if (src_io_addr.Length < 8       ) return;

            if (MousePosX == 0 && MousePosY == 0) return;
            // A drag starts only after the pointer has moved away from the pressed position. The
            // payload is the address string, which DragDrop reads back as a String.
            if (e.X != MousePosX  ||  e.Y != MousePosY)
            {
                CGridCell cell        = msGrid2.getCellAtScreen         (MousePosX, MousePosY);
                if (cell              == null      ) return;

                MousePosX = e.X;
                MousePosY = e.Y;
                DragDropEffects effect= DoDragDrop( src_io_addr, DragDropEffects.All );
            }
        }


        private void msGrid2_MouseUp(object sender, MouseEventArgs e)
        {
            MousePosX = MousePosY = 0;
            src_io_addr= "";
        }


                        // drag and drop from grid 2 to grid 1
        private void msGrid1_DragDrop(object sender, DragEventArgs e)
        {
            // Drag coordinates are screen based and must be converted before the cell lookup.
            Point p                  = msGrid1.PointToClient( new Point(e.X,e.Y) );
            CGridCell cell           = msGrid1.getCellAtScreen(p.X, p.Y);
            if ( cell == null) return;
            
            String io_addr           = e.Data.GetData(typeof(String)).ToString();
            CGridRow row             = cell.parentRow;
            // Saved so that RefreshGrid1 scrolls back to where the user dropped.
            lastLineGrid1            = MsGridUtils.GetLastVisibleLine(msGrid1);
            String  nr_test          = ((CGridTextCell)row.cells[1]).Value;

            // Every projected module whose logical address text equals the target row's takes the
            // dropped address into the project. For each one, the logical address is also sent as
            // the module number, and SetModuleNr blocks for three seconds per match.
            foreach ( ModulStatus gi in GeraeteInfos )
            {
                if (gi.nr == nr_test)
                {
                    gi.io_addr = io_addr;
                    gi.geraet.m_PropListStd["Io_Adr"].Wert = io_addr;
                    SetModuleNr( io_addr, GpConvert.ToInt(nr_test) );
                    Modify(gi.geraet);
                }
            }
            // Re-colours and redraws from local data. The module list that SetModuleNr requested
            // updates grid 2 again when its reply arrives.
            CheckList(   );
            RefreshGrid1();
            RefreshGrid2();
        }


        private void msGrid1_DragEnter(object sender, DragEventArgs e)
        {
            int n=0;
            if (e.Effect == DragDropEffects.None ) return;
            n++;
        }

        /*-----------------------------------------------------------------------
         * passiert wenn ein DragDrop ueber das Grid-1 bewegt wird.
         *-----------------------------------------------------------------------
         */
        private void msGrid1_DragOver(object sender, DragEventArgs e)             // Drop overGrid1
        {
            // Allows a move only onto a row whose type is contained in the dragged module's type,
            // whose HW address is numerically 0, and when no projected module already holds the
            // dragged address. For example, a source type "XY-8" may land on a row of type "XY".
            if (!(sender is CMSGrid)) return;

            Point p       = msGrid1.PointToClient(new Point(e.X, e.Y));
            CGridCell cell= msGrid1.getCellAtScreen(p.X, p.Y); 
            if (cell ==null)
            {
                e.Effect  = DragDropEffects.None;
                return;
            }
            CGridRow row  = cell.parentRow;
            CGridTextCell textCell = (CGridTextCell)row.cells[0];
           
            
            // Eintrag schon vorhanden?
            bool bAlreadyUsed = false;
            foreach ( ModulInfo gi in GeraeteInfos )
            {
                // The comparison is on the exact address text, as stored in GeraeteInfos.
                if ( gi.io_addr == src_io_addr )
                {
                    bAlreadyUsed = true;
                    break;
                }            
            }



            String typ      = ((CGridTextCell)row.cells[0]).Value;
            uint   io_addr  = GpConvert.ToUInt(((CGridTextCell)row.cells[2]).Value);

            if (src_typ.Contains(typ)      && 
                io_addr         == 0       &&
                !bAlreadyUsed)

                e.Effect = DragDropEffects.Move;
            else
            {
                e.Effect = DragDropEffects.None;
            }
            return;
        }
        /*-----------------------------------------------------------------------
         * passiert wenn DragDrop vom Grid-1 in uns hinausfaehrt.
         *-----------------------------------------------------------------------
         */
        private void msGrid1_DragLeave(object sender, EventArgs e)
        {
        }
        /*-----------------------------------------------------------------------
         * Grid-1 KeyDown
         * Zugeordneten IO-ADR im Projekt loeschen
         *-----------------------------------------------------------------------
         */
        private void msGrid1_KeyDown ( object sender, KeyEventArgs e )          // spalte IO-ADR loeschen
        {
            // Delete on the HW address column clears that projected module's address in the
            // project. The CPU without channels has no address and is excluded.
            if ( e.KeyCode != Keys.Delete ) return;
            
            Point ptFocusedCell = ((CMSGrid)sender).focusedCellPosition;
            if ( ptFocusedCell.X != 2 )    return;     // nur die IO-Adr loeschen

            // The focused row index is used directly as the GeraeteInfos index, which relies on
            // grid 1 and the list having the same order.
            ModulStatus gi = GeraeteInfos[ptFocusedCell.Y];
            if ( gi != null )
            {
                if (gi.geraet is XML_Zentralgeraet &&
                    GpConvert.ToInt(((XML_Zentralgeraet)gi.geraet).Kanaele) <= 0)
                    return;

                lastLineGrid1        = MsGridUtils.GetLastVisibleLine(msGrid1);
                DeleteCfg_IoAdr(ptFocusedCell.Y);
            }
        }



        /*-------------------------------------------------------------------------
         * Grid-2 KeyDown
         * LogAdr im Modul loeschen
         *-------------------------------------------------------------------------
         */
        private void msGrid2_KeyDown(object sender, KeyEventArgs e)             // Spalte LogAdr loeschen
        {
            // Delete on the number column of grid 2 sends -1 as the module number for that row's
            // module.
            if ( e.KeyCode != Keys.Delete ) return;

            Point ptFocusedCell = ((CMSGrid)sender).focusedCellPosition;
            if ( ptFocusedCell.X != 1 )    return;           // nur Zeile LogAdr im Modul
            
            DeleteLogAdr(ptFocusedCell.Y);
        }
        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */
        private void DeleteLogAdr ( int row )
        {
            // Reads the row's address under the lock. SetModuleNr runs while the lock is still
            // held, including its three second wait and the new request.
            lock (ModulInfos)
            {
                ModulInfo modInfo   = ModulInfos[row];
                String io_addr      = modInfo.io_addr;
                SetModuleNr(io_addr, -1);
            }
        }

        /*--------------------------------------------------------------------------
         * 
         *--------------------------------------------------------------------------
         */
        private void CheckList()
        {
            // Pass one colours each projected module by looking up its address among the reported
            // modules. Pass two marks as red the reported modules that have a number but no
            // projected counterpart with the same number. For example, projected 0x12 with number
            // 5 against reported 0x12 with number 3 turns both red; if the reported number is -1,
            // only the projected one turns red.
            int projNr = 0;
            int nr = 0;

            uint io = 0;
            uint io2 = 0;

            foreach ( ModulInfo gi in GeraeteInfos )
            {
                projNr = gi.iNum;
                io= gi.io_addr_UI;    // io-addresse im grid
                // A module without a HW address is uncoloured.
                if ( io == 0 )
                    gi.strStatus = "0"; 
                else 
                {
                    lock (ModulInfos)
                    {
                        ModulInfo md = ModulInfos.FindHw(io);
                        if ( md == null )
                        {
                            // The projected address is not among the reported modules, so the row
                            // turns yellow.
                            gi.strStatus = "2";
                            continue;
                        }
                        nr = md.iNum;
                        if ( nr == projNr )
                        {
                            gi.strStatus = "1";
                            md.strStatus = "1";
                        }
                        else 
                        {
                            gi.strStatus = "-1";
                            if ( nr != -1)
                                md.strStatus = "-1";
                            else
                                md.strStatus = "0";
                        }
                    }
                }
            }
            // suche Module die nicht projektiert sind
            lock (ModulInfos)
            {
                foreach ( ModulInfo md in ModulInfos )
                {
                    nr = md.iNum;
                    // Modules without a number are never marked in this pass.
                    if ( nr < 0 )
                        continue;
                    io2= md.io_addr_UI;
                    ModulInfo gi = GeraeteInfos.FindHw(io2);
                    if ( gi != null)
                    {
                        if ( gi.iNum  == md.iNum ) continue;
                    }
                    md.strStatus = "-1";
                }
            }
        }





        /*--------------------------------------------------------------------------
         *--------------------------------------------------------------------------
         */

        private void checkRefresh_CheckedChanged(object sender, EventArgs e)
        {
        }


        /*-------------------------------------------------------------------------
         * Intervall 5 s
         *-------------------------------------------------------------------------
         */
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // Makes grid 2 read-only, restarts timer1 at 5 s and requests data at once. Switching
            // the timer off first makes the new interval count from now.
            Grid2_Enable(false);
            timer1.Enabled = false;
            timer1.Interval = 5000;
            timer1.Enabled = true;
            Refresh(true);
        }
        /*-------------------------------------------------------------------------
         * Intervall 30 s
         *-------------------------------------------------------------------------
         */
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            Grid2_Enable(false);
            timer1.Enabled = false;
            timer1.Interval = 30000;
            timer1.Enabled = true;
            Refresh(true);
        }
        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            // Stops periodic refresh and makes the number cells and checkboxes of grid 2 editable
            // again.
            timer1.Enabled = false;
            Grid2_Enable(true);
        }
        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */
        private void Grid2_Enable ( bool enable )
        {
            // Recolours and enables or disables column 1 and the checkbox of every grid 2 row. The
            // casts rely on RefreshGrid2 always placing a text cell at index 1 and a checkbox at
            // index 3.
            Color cl    = enable ? MsGridUtils.ROW_COLOR_Background : MsGridUtils.CELL_COLOR_ReadOnly;
            for ( int row = 0; row < msGrid2.rows.Count; row++ )
            {
                CGridTextCell cell = (CGridTextCell)msGrid2.rows[row].cells[1];
                cell.backColor = cl;
                CGridCheckBoxCell c3 = (CGridCheckBoxCell)msGrid2.rows[row].cells[3];
                c3.backColor = cl;
                c3.enabled = enable;
                c3.directClick = true;
            }
        }
        /*-------------------------------------------------------------------------
         * 
         *-------------------------------------------------------------------------
         */
        private void akt_timer_Tick(object sender, EventArgs e)
        {
            // Replies are read first, so a confirmation that clears WinkCmdAktiv lets SetzeWinken
            // send the next open row in the same tick.
            CheckReceive(      );
            SetzeWinken       (      );
        }

        /*------------------------------------------------------------------------
         * 
         *------------------------------------------------------------------------
         */
        private List<TNdata> CreateListTNdata()
        {
            // Copies the pending TNdata values into a list so that CheckReceive can remove entries
            // from m_tabTN while it iterates. Values that are not TNdata are skipped.
            List <TNdata> lTNdata   = new List<TNdata>();
            System.Collections.IDictionaryEnumerator entries = m_tabTN.GetEnumerator();
            while ( entries.MoveNext())
            {
                if (entries.Value == null || !(entries.Value is TNdata)) continue;
                lTNdata.Add((TNdata)entries.Value);
            }
            return lTNdata;
        }

        private void msGrid1_MouseClick(object sender, MouseEventArgs e)
        {
            if (!(e.Button == MouseButtons.Right)) return;
            int    row = -1, cell = -1;
            int ret = MsGridUtils.GetRowCellIndex(((CMSGrid)sender), e, ref row, ref cell);
            // The menu opens only when GetRowCellIndex returns 2 and the click is on the HW
            // address column.
            if (ret != 2 ) return;
            if ( cell != 2 ) return;

            Point ptFocusedCell= msGrid1.focusedCellPosition;
            // The entry is taken from the focused row, which relies on row i of grid 1 being entry
            // i of GeraeteInfos.
            ModulStatus gi    = GeraeteInfos[ptFocusedCell.Y];
            if ( gi != null )
            {
                if (gi.geraet is XML_Zentralgeraet &&
                    GpConvert.ToInt(((XML_Zentralgeraet)gi.geraet).Kanaele) <= 0)
                    return;

                if ( m_ContextMenu != null ) m_ContextMenu.Dispose();
                ContextMenuStrip cms = m_ContextMenu = new ContextMenuStrip();
                ToolStripMenuItem cme1 = new ToolStripMenuItem(LangUtils.Translate("ModulHwAdrClr"), null, new EventHandler(RemoveHwAdr));
                cms.Items.Add(cme1);
                // The click is grid relative, so it is converted to screen coordinates and the
                // menu opens 2 pixels to the lower right of it.
                Point p = ((Control)sender).PointToScreen(new Point(e.X + 2, e.Y + 2));
                cms.Show(p);
            }
        }

// remove HW-Adr
        private void RemoveHwAdr ( object Sender, EventArgs e )          // spalte IO-ADR loeschen
        {
            // Acts on the focused cell, and only when that cell is in the HW address column.
            Point ptFocusedCell = msGrid1.focusedCellPosition;
            if ( ptFocusedCell.X != 2 )    return;     // nur die IO-Adr loeschen

            DeleteCfg_IoAdr(ptFocusedCell.Y);
        }
/*-------------------------------------------------------------------------------
 * 
 *-------------------------------------------------------------------------------
 */
        private void msGrid2_MouseClick(object sender, MouseEventArgs e)
        {
            if (!(e.Button == MouseButtons.Right)) return;

            if ( m_ContextMenu != null ) m_ContextMenu.Dispose();
            ContextMenuStrip    cms = m_ContextMenu = new ContextMenuStrip();
            ToolStripMenuItem   cme = new ToolStripMenuItem(LangUtils.Translate("ModulNummerClr"), null, new EventHandler(RemoveLogAdr));
            Point p = ((CMSGrid)sender).focusedCellPosition;
            
            // The menu opens only when the focused cell is in the number column.
            if ( p.X != 1 ) return;

            cms.Items.Add(cme);
            // The click is grid relative, so the grid's position within the form is added before
            // converting to screen coordinates.
            p      = this.PointToScreen(new Point(e.X+2+msGrid2.Left, e.Y+2+msGrid2.Top));
            cms.Show(p);
        }


    // ReadAdr-Context-Menu
        private void RemoveLogAdr ( object sender, EventArgs e )          // spalte LogAdr loeschen
        {
            // Acts on the focused row of grid 2, and only when the focus is in the number column.
            Point ptFocusedCell = msGrid2.focusedCellPosition;
            if ( ptFocusedCell.X != 1 )      return;
            int row = ptFocusedCell.Y;
            if (row >= 0 )
                DeleteLogAdr(row);
        }

        /*---------------------------------------------------------------------------
         * 
         *---------------------------------------------------------------------------
         */
        private void DeleteCfg_IoAdr ( int index )
        {
            // Sets the project address and the cached address to zero, saves the device, and
            // recolours without contacting the CPU. An out-of-range index or a missing Io_Adr
            // property raises exceptions derived from SystemException, which end in the message
            // box.
            try
            {
                ModulStatus gi = GeraeteInfos[index];
                gi.geraet.m_PropListStd["Io_Adr"].Wert = "0x00000000";
                gi.io_addr = "0x00000000";
                Modify(gi.geraet);
                
                Refresh(false);
            }
            catch ( System.SystemException )
            {
                MessageBox.Show("Fehler beim Löschen");
            }
        }


        #endregion Grid Zuordnung




        /*------------------------------------------------------------------------
         * Clean-up any resources being used.
         *-------------------------------------------------------------------------
         */
        protected override void Dispose( bool disposing )
        {
            // Disposing components also disposes both timers, which InitializeComponent created in
            // that container, so polling stops with the form.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        /*-------------------------------------------------------------------------
         * Required designer variable.
         *-------------------------------------------------------------------------
         */
        private System.ComponentModel.IContainer components = null;

        private IXRIRIO.MSGrid.CMSGrid msGrid2;
        private System.Windows.Forms.RichTextBox richTextBox1;
        /// <summary>
        /// Periodic refresh timer. The designer interval of 800 ms is replaced by 5000 or 30000
        /// when a radio button selects it.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private IXRIRIO.MSGrid.CMSGrid msGrid1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lbKommError;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.CheckBox checkXL;
        private System.Windows.Forms.Label lblGrid1;
        private System.Windows.Forms.Label lblGrid2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.Label lbAnlage;
        /// <summary>
        /// Reply polling timer that ticks every 250 ms. SendCommand enables it with the first
        /// successful send.
        /// </summary>
        private System.Windows.Forms.Timer akt_timer;
        private System.Windows.Forms.Label lbProjekt;
        private System.Windows.Forms.Label lbStation;
        private IXRIRIO.MSGrid.CMSGrid msGrid3;
        private System.Windows.Forms.Label lblAnlage1;
        private System.Windows.Forms.Label lblProjekt1;
        private System.Windows.Forms.Label lblStation1;
        private System.Windows.Forms.Label lblGelesen;
        private System.Windows.Forms.Button btnWinkAus;

        #region Windows Form Designer generated code
        /*--------------------------------------------------------------------------------
         * Required method for Designer support - do not modify
         * the contents of this method with the code editor.
         *--------------------------------------------------------------------------------
         */
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList5 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState2 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList6 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList7 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList8 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList9 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState3 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList10 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList11 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList12 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormModulAdr));
            this.msGrid2 = new IXRIRIO.MSGrid.CMSGrid();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.msGrid1 = new IXRIRIO.MSGrid.CMSGrid();
            this.btnClose = new System.Windows.Forms.Button();
            this.lbKommError = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.checkXL = new System.Windows.Forms.CheckBox();
            this.lblGrid1 = new System.Windows.Forms.Label();
            this.lblGrid2 = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.lbAnlage = new System.Windows.Forms.Label();
            this.akt_timer = new System.Windows.Forms.Timer(this.components);
            this.lbProjekt = new System.Windows.Forms.Label();
            this.lbStation = new System.Windows.Forms.Label();
            this.msGrid3 = new IXRIRIO.MSGrid.CMSGrid();
            this.lblAnlage1 = new System.Windows.Forms.Label();
            this.lblProjekt1 = new System.Windows.Forms.Label();
            this.lblStation1 = new System.Windows.Forms.Label();
            this.lblGelesen = new System.Windows.Forms.Label();
            this.btnWinkAus = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // msGrid2
            // 
            this.msGrid2.AllowDrop = true;
            this.msGrid2.alternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.msGrid2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.msGrid2.columnHeaderHeight = 22;
            this.msGrid2.columnHeaders = cNotifyList1;
            this.msGrid2.drawBorder = true;
            this.msGrid2.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid2.gridState = cmsGridState1;
            this.msGrid2.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid2.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid2.Location = new System.Drawing.Point(320, 33);
            this.msGrid2.multiselect = false;
            this.msGrid2.Name = "msGrid2";
            this.msGrid2.rowBackColor = System.Drawing.Color.LightYellow;
            this.msGrid2.rowHeadersWidth = 30;
            this.msGrid2.rowHeight = 22;
            this.msGrid2.rows = cNotifyList2;
            this.msGrid2.selectedRow = null;
            this.msGrid2.selectedRowIndex = -1;
            this.msGrid2.selectedRowIndexes = cNotifyList3;
            this.msGrid2.selectedRows = cNotifyList4;
            this.msGrid2.Size = new System.Drawing.Size(680, 509);
            this.msGrid2.TabIndex = 1;
            this.msGrid2.Text = "cmsGrid2";
            this.msGrid2.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid2.toolTip = null;
            this.msGrid2.toolTipText = "";
            this.msGrid2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.msGrid2_MouseMove);
            this.msGrid2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid2_MouseClick);
            this.msGrid2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.msGrid2_MouseDown);
            this.msGrid2.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.msGrid2_cellValueChanged);
            this.msGrid2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.msGrid2_MouseUp);
            this.msGrid2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.msGrid2_KeyDown);
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(664, 440);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(100, 37);
            this.richTextBox1.TabIndex = 2;
            this.richTextBox1.Text = "";
            this.richTextBox1.Visible = false;
            this.richTextBox1.DoubleClick += new System.EventHandler(this.richTextBox1_DoubleClick);
            // 
            // timer1
            // 
            this.timer1.Interval = 800;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // msGrid1
            // 
            this.msGrid1.AllowDrop = true;
            this.msGrid1.alternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.msGrid1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.msGrid1.columnHeaderHeight = 22;
            this.msGrid1.columnHeaders = cNotifyList5;
            this.msGrid1.drawBorder = true;
            this.msGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid1.gridState = cmsGridState2;
            this.msGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid1.Location = new System.Drawing.Point(12, 33);
            this.msGrid1.multiselect = false;
            this.msGrid1.Name = "msGrid1";
            this.msGrid1.rowBackColor = System.Drawing.Color.LightYellow;
            this.msGrid1.rowHeadersWidth = 30;
            this.msGrid1.rowHeight = 22;
            this.msGrid1.rows = cNotifyList6;
            this.msGrid1.selectedRow = null;
            this.msGrid1.selectedRowIndex = -1;
            this.msGrid1.selectedRowIndexes = cNotifyList7;
            this.msGrid1.selectedRows = cNotifyList8;
            this.msGrid1.Size = new System.Drawing.Size(295, 509);
            this.msGrid1.TabIndex = 0;
            this.msGrid1.Text = "msGrid1";
            this.msGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid1.toolTip = null;
            this.msGrid1.toolTipText = "";
            this.msGrid1.DragOver += new System.Windows.Forms.DragEventHandler(this.msGrid1_DragOver);
            this.msGrid1.DragDrop += new System.Windows.Forms.DragEventHandler(this.msGrid1_DragDrop);
            this.msGrid1.DragLeave += new System.EventHandler(this.msGrid1_DragLeave);
            this.msGrid1.DragEnter += new System.Windows.Forms.DragEventHandler(this.msGrid1_DragEnter);
            this.msGrid1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid1_MouseClick);
            this.msGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.msGrid1_KeyDown);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(888, 583);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(112, 31);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "$btnSchliessen";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lbKommError
            // 
            this.lbKommError.BackColor = System.Drawing.Color.Red;
            this.lbKommError.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbKommError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbKommError.ForeColor = System.Drawing.Color.Cornsilk;
            this.lbKommError.Location = new System.Drawing.Point(787, 5);
            this.lbKommError.Name = "lbKommError";
            this.lbKommError.Size = new System.Drawing.Size(213, 23);
            this.lbKommError.TabIndex = 17;
            this.lbKommError.Text = "Kommunikationsausfall";
            this.lbKommError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbKommError.Visible = false;
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackColor = System.Drawing.SystemColors.Control;
            this.btnRefresh.Location = new System.Drawing.Point(637, 583);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(112, 31);
            this.btnRefresh.TabIndex = 3;
            this.btnRefresh.Text = "$btnAktualisieren";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // checkXL
            // 
            this.checkXL.AutoSize = true;
            this.checkXL.Checked = true;
            this.checkXL.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkXL.Location = new System.Drawing.Point(829, 440);
            this.checkXL.Name = "checkXL";
            this.checkXL.Size = new System.Drawing.Size(145, 17);
            this.checkXL.TabIndex = 21;
            this.checkXL.Text = "$erweiterte Informationen";
            this.checkXL.UseVisualStyleBackColor = true;
            this.checkXL.Visible = false;
            this.checkXL.CheckedChanged += new System.EventHandler(this.checkXL_CheckedChanged);
            // 
            // lblGrid1
            // 
            this.lblGrid1.AutoSize = true;
            this.lblGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGrid1.Location = new System.Drawing.Point(12, 13);
            this.lblGrid1.Name = "lblGrid1";
            this.lblGrid1.Size = new System.Drawing.Size(100, 15);
            this.lblGrid1.TabIndex = 22;
            this.lblGrid1.Text = "Projektierte Module";
            // 
            // lblGrid2
            // 
            this.lblGrid2.AutoSize = true;
            this.lblGrid2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGrid2.Location = new System.Drawing.Point(320, 13);
            this.lblGrid2.Name = "lblGrid2";
            this.lblGrid2.Size = new System.Drawing.Size(125, 15);
            this.lblGrid2.TabIndex = 23;
            this.lblGrid2.Text = "Angeschlossene Module";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(758, 581);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(79, 17);
            this.radioButton1.TabIndex = 5;
            this.radioButton1.Text = "Intervall 5 s";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.Visible = false;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(758, 599);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(85, 17);
            this.radioButton2.TabIndex = 6;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Intervall 30 s";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.Visible = false;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Checked = true;
            this.radioButton3.Location = new System.Drawing.Point(758, 618);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(110, 17);
            this.radioButton3.TabIndex = 7;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "nicht aktualisieren";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.Visible = false;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // lbAnlage
            // 
            this.lbAnlage.AutoSize = true;
            this.lbAnlage.Location = new System.Drawing.Point(9, 583);
            this.lbAnlage.Name = "lbAnlage";
            this.lbAnlage.Size = new System.Drawing.Size(49, 13);
            this.lbAnlage.TabIndex = 27;
            this.lbAnlage.Text = "Anlage: -";
            // 
            // akt_timer
            // 
            this.akt_timer.Interval = 250;
            this.akt_timer.Tick += new System.EventHandler(this.akt_timer_Tick);
            // 
            // lbProjekt
            // 
            this.lbProjekt.AutoSize = true;
            this.lbProjekt.Location = new System.Drawing.Point(9, 601);
            this.lbProjekt.Name = "lbProjekt";
            this.lbProjekt.Size = new System.Drawing.Size(49, 13);
            this.lbProjekt.TabIndex = 29;
            this.lbProjekt.Text = "Projekt: -";
            // 
            // lbStation
            // 
            this.lbStation.AutoSize = true;
            this.lbStation.Location = new System.Drawing.Point(9, 620);
            this.lbStation.Name = "lbStation";
            this.lbStation.Size = new System.Drawing.Size(49, 13);
            this.lbStation.TabIndex = 30;
            this.lbStation.Text = "Station: -";
            // 
            // msGrid3
            // 
            this.msGrid3.alternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.msGrid3.BackColor = System.Drawing.SystemColors.Control;
            this.msGrid3.columnHeaderHeight = 22;
            this.msGrid3.columnHeaders = cNotifyList9;
            this.msGrid3.drawBorder = false;
            this.msGrid3.Enabled = false;
            this.msGrid3.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid3.gridState = cmsGridState3;
            this.msGrid3.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid3.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid3.Location = new System.Drawing.Point(320, 554);
            this.msGrid3.multiselect = false;
            this.msGrid3.Name = "msGrid3";
            this.msGrid3.rowBackColor = System.Drawing.SystemColors.Control;
            this.msGrid3.rowHeadersWidth = 30;
            this.msGrid3.rowHeight = 22;
            this.msGrid3.rows = cNotifyList10;
            this.msGrid3.selectedRow = null;
            this.msGrid3.selectedRowIndex = -1;
            this.msGrid3.selectedRowIndexes = cNotifyList11;
            this.msGrid3.selectedRows = cNotifyList12;
            this.msGrid3.Size = new System.Drawing.Size(269, 92);
            this.msGrid3.TabIndex = 31;
            this.msGrid3.Text = "cmsGrid1";
            this.msGrid3.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid3.toolTip = null;
            this.msGrid3.toolTipText = "";
            // 
            // lblAnlage1
            // 
            this.lblAnlage1.AutoSize = true;
            this.lblAnlage1.Location = new System.Drawing.Point(109, 583);
            this.lblAnlage1.Name = "lblAnlage1";
            this.lblAnlage1.Size = new System.Drawing.Size(55, 13);
            this.lblAnlage1.TabIndex = 32;
            this.lblAnlage1.Text = "AnlageTxt";
            // 
            // lblProjekt1
            // 
            this.lblProjekt1.AutoSize = true;
            this.lblProjekt1.Location = new System.Drawing.Point(109, 601);
            this.lblProjekt1.Name = "lblProjekt1";
            this.lblProjekt1.Size = new System.Drawing.Size(55, 13);
            this.lblProjekt1.TabIndex = 33;
            this.lblProjekt1.Text = "Projektdat";
            // 
            // lblStation1
            // 
            this.lblStation1.AutoSize = true;
            this.lblStation1.Location = new System.Drawing.Point(109, 620);
            this.lblStation1.Name = "lblStation1";
            this.lblStation1.Size = new System.Drawing.Size(51, 13);
            this.lblStation1.TabIndex = 34;
            this.lblStation1.Text = "StationNr";
            // 
            // lblGelesen
            // 
            this.lblGelesen.AutoSize = true;
            this.lblGelesen.Location = new System.Drawing.Point(109, 566);
            this.lblGelesen.Name = "lblGelesen";
            this.lblGelesen.Size = new System.Drawing.Size(15, 13);
            this.lblGelesen.TabIndex = 35;
            this.lblGelesen.Text = "G";
            // 
            // btnWinkAus
            // 
            this.btnWinkAus.BackColor = System.Drawing.SystemColors.Control;
            this.btnWinkAus.Location = new System.Drawing.Point(515, 583);
            this.btnWinkAus.Name = "btnWinkAus";
            this.btnWinkAus.Size = new System.Drawing.Size(112, 31);
            this.btnWinkAus.TabIndex = 2;
            this.btnWinkAus.Text = "$btnWinkenAus";
            this.btnWinkAus.UseVisualStyleBackColor = false;
            this.btnWinkAus.Click += new System.EventHandler(this.btnWinkAus_Click);
            // 
            // FormModulAdr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1010, 652);
            this.Controls.Add(this.btnWinkAus);
            this.Controls.Add(this.lblGelesen);
            this.Controls.Add(this.lblStation1);
            this.Controls.Add(this.lblProjekt1);
            this.Controls.Add(this.lblAnlage1);
            this.Controls.Add(this.msGrid3);
            this.Controls.Add(this.lbStation);
            this.Controls.Add(this.lbProjekt);
            this.Controls.Add(this.lbAnlage);
            this.Controls.Add(this.radioButton3);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.lblGrid2);
            this.Controls.Add(this.lblGrid1);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.lbKommError);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.msGrid1);
            this.Controls.Add(this.msGrid2);
            this.Controls.Add(this.checkXL);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormModulAdr";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormModulAdr";
            this.Load += new System.EventHandler(this.FormModulAdr_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormModulAdr_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
