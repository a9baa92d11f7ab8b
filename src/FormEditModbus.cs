/*
 * Edits one Modbus device in a three-tab dialog: general properties in msGrid1, holding registers
 * (analog points) in msGrid2 and coils (binary points) in msGrid3. Offline, the user ticks
 * template holdings and coils into the working lists tmp_HoldingList and tmp_CoilList; OK or Apply
 * then runs SyncDpktListen, which compares them with the snapshot GlobListe, and Modified, which
 * writes the edited property copies back into the device and saves the hardware configuration. For
 * Romutec devices the card types in m_pTypen drive the point list: changing a card rebuilds
 * TempListe through SelectRomutecCard, and SyncDpktListen reconciles TempListe with GlobListe.
 * Online, the grids show only the selected points, each is subscribed through an access manager,
 * and DpManagerNotify refreshes their value and status cells. The required order is constructor
 * (which runs Init), then Load, which picks the grid builders, and finally the closing handlers,
 * which release the access manager and the messenger client.
 */
#region Using directives

using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using Crownwood.DotNetMagic.Controls;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.FileSys;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Resource;
using IXRIRIO.E33_Utils.Timer;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datenpunkte;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using IXRIRIO.ResourceManager;

#endregion

namespace IXRIRIO.GrafPro.HwForms
{
	/// <summary>
	/// Summary description for FormEditModbus.
	/// </summary>
	public class FormEditModbus :Form, IMessengerNotify, IDpManagerNotify
	{
        #region mspace_wnd
        private Button m_ctrlApplyButton;
        private Button m_ctrlOKButton;
        /// <summary>
        /// msGrid1 holds the general properties, msGrid2 the holding registers and msGrid3 the
        /// coils; the context menu and the selection logic tell the grids apart by reference.
        /// </summary>
        private CMSGrid msGrid1;
        private CMSGrid msGrid2;
        private CMSGrid msGrid3;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage1;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage2;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage3;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl1;
        private Button m_ctrlCancelButton;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        /// <summary>
        /// One-shot timer (its interval is set to 200 ms in InitializeComponent) that rebuilds both
        /// point grids after a point was added or removed while only selected points are shown.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private Label lbComment;
        #endregion

        #region Spalten-Enums
        /// <summary>
        /// Cell indexes of the online holding grid built by UpdateMsGrid2On, in the order its cells
        /// are added after the row header; UpdateHoldingData uses them to find the value and status
        /// cells.
        /// </summary>
        enum spalten_ana_on
        {
            Bezeichnung = 0,
            Kommentar = 1,
            Wert = 2,
            Einheit = 3,
            Status = 4
        }
        /// <summary>
        /// Cell indexes of the online coil grid built by UpdateMsGrid3On, which has no unit column,
        /// so the status cell sits at index 3 instead of 4.
        /// </summary>
        enum spalten_bin_on
        {
            Bezeichnung = 0,
            Kommentar = 1,
            Wert = 2,
            Status = 3
        }
        #endregion

        #region private members

        /// <summary>
        /// Set through the DocName property; it must be set before Load so that PresetControls can
        /// put the derived node text into the caption.
        /// </summary>
        string				m_DocName = "";
		/// <summary>
		/// Derived from m_DocName by the DocName setter, with every backslash replaced by " / ".
		/// </summary>
		string				m_Knoten = "";
		/// <summary>
		/// The device being edited; property values reach it only in Modified, and points reach it
		/// through SyncDpktListen.
		/// </summary>
		private XML_ModbusGeraet m_Modbus = null;
		/// <summary>
		/// Set by edits and by SyncDpktListen when it changes the register table; the OK button
		/// saves only when it is true.
		/// </summary>
		bool                b_modified = false;
		/// <summary>
		/// Working property list built from the device's standard properties; grid edits land here
		/// and Modified copies the values back by property name.
		/// </summary>
		SaPropertyList      m_pList = null;
        /// <summary>
        /// Working list of Romutec card types; it stays empty when the device has no type list, so
        /// Modified then copies nothing back.
        /// </summary>
        SaPropertyList      m_pTypen = null;
        // MB Karten:
        ModbusDpktRegList   GlobListe = null;
        /// <summary>
        /// GlobListe and TempListe come from two separate calls of the same register-list builder
        /// in Init: GlobListe stays as the reference, TempListe is changed by card edits and
        /// comment edits and is compared against GlobListe in SyncDpktListen.
        /// </summary>
        ModbusDpktRegList   TempListe = null;

		/// <summary>
		/// All holdings the device template offers; the offline grid lists one row per entry and
		/// marks those that are also in tmp_HoldingList.
		/// </summary>
		private ModbusHoldingList m_Xml_Holdings = null;
		private ModbusCoilList    m_Xml_Coils    = null;
		/// <summary>
		/// Holdings currently chosen as data points, keyed by register number; ticking, unticking
		/// and the context-menu commands add or remove entries here.
		/// </summary>
		ModbusHoldingList         tmp_HoldingList = null;
		ModbusCoilList            tmp_CoilList    = null;

        /// <summary>
        /// Grid, row and cell under the last right-click, set by GetCurrRowCell and read by the
        /// context-menu commands and by GetLinkID and GetDpktID.
        /// </summary>
        CMSGrid currGrid = null;
        // The last context menu of the holding and coil grids, disposed when the next one is made.
        ContextMenuStrip m_ContextMenu = null;
        CGridRow currRow = null;
        CGridCell currCell = null;

        bool    b_H_SelectChanged = true;
        bool    b_C_SelectChanged = true;

        /// <summary>
        /// True lists every template point; false lists only the selected ones, which is why
        /// removing a point then triggers a rebuild through timer1.
        /// </summary>
        bool    b_ShowAll = true;
        /// <summary>
        /// a_new and b_new mark the holding and coil grids as stale; tabControl1_SelectionChanged
        /// rebuilds a stale grid when its tab is shown and clears the flag.
        /// </summary>
        bool    a_new = false;
        bool    b_new = false;

        /// <summary>
        /// Taken from Globals in Load; used to issue IDs for CheckDP changes and for new Romutec
        /// points.
        /// </summary>
        IdMgr   myIdMgr = null;

        /// <summary>
        /// Set only by the ModInfo constructor; when present, Load opens the matching tab and shows
        /// only the selected points.
        /// </summary>
        private ModInfo m_modInfo = null;
        /// <summary>
        /// Register to select once its row exists; every grid builder or updater that selects the
        /// row resets it to 0 so later rebuilds leave the user's selection alone.
        /// </summary>
        private uint selReg = 0;
        /// <summary>
        /// Row whose register equals selReg; it may belong to either point grid, so the selecting
        /// code checks its parent grid first.
        /// </summary>
        private CGridRow selRow = null;

        /// <summary>
        /// Created in Load before any grid is filled, because every builder calls its FindIoByID to
        /// turn a link ID into the path shown in the last column.
        /// </summary>
        InfoPM     InfoPm = null;
		
		/// <summary>
		/// Modbus objects keyed by link ID; DpktListAdd_Command and SelectPlan act only on link IDs
		/// found here.
		/// </summary>
		Hashtable admin_ht = null;
		#endregion

		#region Datenstruktur: AccessHandleDpManager
        /// <summary>
        /// Created in Load when online or for Romutec devices; the online grids subscribe each
        /// point ID through it and FormClosing deletes it.
        /// </summary>
        AccessHandleDpManager m_mgr = null;
		#endregion
 
		#region Messenger
		/// <summary>
		/// Messenger client created by AddNotify in online mode and terminated by RemoveNotify when
		/// the form closes.
		/// </summary>
		private GpMessengerClient m_mCli = null;
		#endregion

        /// <summary>
        /// Station number of the central device, read in Init; it is shown in the caption, passed
        /// to AdviseSig, and compared in DpManagerNotify to ignore other stations.
        /// </summary>
        uint m_uiCpuStation = 0;

        /// <summary>
        /// Read from the central device in Init; when false, ShowPropList hides the "Zuordnung"
        /// property.
        /// </summary>
        bool m_bSupportModbusZuordnung = false;

		#region Constructor, Destructor
        /// <summary>
		/// Konstruktor
		/// </summary>
		public FormEditModbus(XML_ModbusGeraet mod)
		{
			// The device is stored before Init because Init reads its CPU ID, property lists,
			// templates and register lists.
			m_Modbus = mod;
            Init();
		}

        /// <summary>
        /// Opens the dialog on one register: Load uses the ModInfo to choose the analog or binary
        /// tab, and selReg makes the builders select and scroll to the row with that register.
        /// </summary>
        public FormEditModbus(ModInfo modInfo)
        {
            m_modInfo = modInfo;
            selReg = modInfo.Register;
            m_Modbus = modInfo.XML_ModbusGeraet;

            Init();
        }

        /// <summary>
        /// InitializeComponent must run first so the language manager and the tab titles find their
        /// controls. The central device is looked up by the Modbus device's CPU ID; if it is not a
        /// central device, station number 0 and no "Zuordnung" support remain.
        /// </summary>
        private void Init()
        {
           //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            ResourceManager.CLanguageResourceManager manager = LangUtils.Manager;
            manager.initForm(this);

            tabPage1.Title = LangUtils.TranslateCond(tabPage1.Title);
            tabPage2.Title = LangUtils.TranslateCond(tabPage2.Title);
            tabPage3.Title = LangUtils.TranslateCond(tabPage3.Title);

            XML_Geraet zentral = SaHwTabUtils.FindXmlGeraet(m_Modbus.CpuID);
            if (zentral is XML_Zentralgeraet)
            {
                m_uiCpuStation = ((XML_Zentralgeraet)zentral).StationUInt;
                m_bSupportModbusZuordnung = ((XML_Zentralgeraet)zentral).SupportCpuModbusZuordnung;
            }

            // Taken once per dialog, so link IDs created after the dialog opened are not found by
            // the context-menu commands.
            admin_ht = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
            GlobListe = SaHwTabUtils.ModbusDpktRegListe(m_Modbus);
            TempListe = SaHwTabUtils.ModbusDpktRegListe(m_Modbus);

            // The working property lists are built from the device's lists here, and edits reach
            // the device only through Modified.
            m_pList = new SaPropertyList(m_Modbus.m_PropListStd);
            if (m_Modbus.m_Typen != null)
                m_pTypen = new SaPropertyList(m_Modbus.m_Typen);
            else
                m_pTypen = new SaPropertyList();

            // The template collections are referenced directly from the device, while the working
            // selection lists are built by separate SaHwTabUtils calls.
            m_Xml_Holdings = m_Modbus.st_Holdings;
            tmp_HoldingList = SaHwTabUtils.ModbusHoldingListe(m_Modbus);

            m_Xml_Coils = m_Modbus.st_Coils;
            tmp_CoilList = SaHwTabUtils.ModbusCoilListe(m_Modbus);
        }

        /// <summary>
        /// The radio buttons start disabled so that setting radioButton2.Checked below does not run
        /// radioButton_CheckedChanged past its early return; b_ShowAll is set to false directly
        /// instead.
        /// </summary>
        private void FormEditModbus_Load(object sender, EventArgs e)
        {
            b_ShowAll = true;
            InfoPm = new InfoPM();

            radioButton1.Enabled = false;
            radioButton2.Enabled = false;
            lbComment.Visible = false;

            // Builds the caption from m_Knoten, so DocName has to be assigned before the form
            // loads.
            PresetControls();

            myIdMgr = Globals.IdMgr as IdMgr;

            if (m_modInfo != null)
            {
                if(m_modInfo.IsAnalog)
                {
                    tabControl1.SelectedTab = tabPage2;
                }
                else
                {
                    tabControl1.SelectedTab = tabPage3;
                }

                b_ShowAll = false;
                
                radioButton2.Checked = true;
            }
            else
            {
                tabControl1.SelectedTab = tabPage2;
            }

            // For online operation or a Romutec device, the working lists are passed through
            // HwInfo.CheckFb and an access manager is created once.
            if (Globals.OnlineBetrieb || m_Modbus.IsRomutec)
            {
                tmp_HoldingList = HwInfo.CheckFb(tmp_HoldingList, null);
                tmp_CoilList = HwInfo.CheckFb(tmp_CoilList, null);

                if (m_mgr == null)
                    m_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessDpManager(this);

                radioButton1.Enabled = false;
                radioButton2.Enabled = false;
            }

            // Offline, the full grid builders run and honour b_ShowAll. Online, the builders list
            // only the selected points and the messenger client is registered. A missing template
            // collection leaves its grid untouched in either mode.
            UpdateMsGrid1();
            if (!Globals.OnlineBetrieb)
            {
                if (m_Xml_Holdings != null)
                    UpdateMsGrid2(b_ShowAll);
                if (m_Xml_Coils != null)
                    UpdateMsGrid3(b_ShowAll);
            }
            else
            {
                if (m_Xml_Holdings != null)
                {
                    UpdateMsGrid2On();
                }

                if (m_Xml_Coils != null)
                {
                    UpdateMsGrid3On();
                }

                AddNotify();
            }

            // Only offline non-Romutec devices get working radio buttons; in every other case both
            // stay disabled, so radioButton_CheckedChanged always returns at once.
            if (!Globals.OnlineBetrieb)
            {
                if (!m_Modbus.IsRomutec)
                {
                    radioButton1.Enabled = true;
                    radioButton2.Enabled = true;
                }
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
		/// Property Modbus setzen
		/// </summary>
		public XML_ModbusGeraet Modbus
		{
			// Only replaces the reference. The lists and grids built in Init and Load keep the
			// data of the device given to the constructor.
			set
			{	m_Modbus = value;			}
		}

        /// <summary>
        /// Property Doc Name (mit Zweig) setzen, 
        /// abgeleitet wird der Knoten aus (Doc + " / " + Zweig)
        /// </summary>
		public string DocName
		{
			get
			{ return m_DocName; }
			// Example: "Plant\Floor1" becomes "Plant / Floor1". The derived node text shows up
			// only if the value is set before Load calls PresetControls.
			set
			{	m_DocName = value;
                m_Knoten = m_DocName.Replace(@"\", " / ");
			}
		}
		#endregion

        #region Functions

        /// <summary>
        /// The caption is built from the designer text, station number, device name, station
        /// address, comment and node. The station is formatted with two digits, so station 5 shows
        /// as "_05". A comment that is empty or starts with "-" is left out, and so is an empty
        /// node.
        /// </summary>
        private void PresetControls()
        {
            Text = Text + "   " + LangUtils.Translate("$Automationsstation") + "_" + m_uiCpuStation.ToString("D2") + "   ";
            Text = Text + m_Modbus.Bezeichnung + " "
                        + LangUtils.Translate("Modbus.StationsAdr") + m_Modbus.LogAdr;

            if (m_Modbus.Kommentar.Length > 0 && !m_Modbus.Kommentar.StartsWith("-"))
            {
                Text = Text + "   [" + m_Modbus.Kommentar + "] ";
            }

            if (m_Knoten.Length > 0)
            {
                Text = Text + "   [" + m_Knoten + "] ";
            }

            if (Globals.OnlineBetrieb)
                Text += " " + LangUtils.Manager["GrafPro.CaptionTextOnline"];
            
            tabPage1.Title = LangUtils.Translate("DLG_SUBTITLE_Allgemein");
            // Apply starts disabled and is enabled by the edit handlers and list commands.
            m_ctrlApplyButton.Enabled = false;

            radioButton1.Text = LangUtils.Translate("DLG_TEXT_MODBUS_alle_Dpkt");
            radioButton2.Text = LangUtils.Translate("DLG_TEXT_MODBUS_ausgewaehlte_Dpkt");

            lbComment.Text = LangUtils.Translate("MOD_DLG_Info_Kommentar");
        }

        #region UpdateMsGrid1
        /// <summary>
        /// Builds the general grid with one value column, showing the standard properties first and
        /// then the Romutec card types, each row labelled by its property.
        /// </summary>
        private void UpdateMsGrid1()
		{
			msGrid1.beginUpdate();
			MsGridUtils.Clear(msGrid1);
			MsGridUtils.SetDefault(msGrid1);
            MsGridUtils.Alternate(msGrid1, false);

			msGrid1.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");
            CGridColumnHeader c0 = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Wert"));
			c0.minWidth = 150;
			msGrid1.columnHeaders.Add(c0);

			ShowPropList(m_pList);
            ShowPropList(m_pTypen);

            msGrid1.rowHeadersWidth = 160;
            msGrid1.columnHeaders[0].minWidth = 100;
            msGrid1.columnHeaders[0].maxWidth = 300;

            MsGridUtils.OptimizeDataColumns(msGrid1);

			msGrid1.endUpdate();
		}

		/// <summary>
		/// Properties are shown only if all the tests pass: Pos equals "1", the DispCondition
		/// global flag (if any) is set, and "Zuordnung" only with device support. Online, a
		/// property marked ChangeCondition "Offline" becomes read-only.
		/// </summary>
		private void ShowPropList(SaPropertyList pList)
		{
            if (pList == null)
                return;

            foreach (SaProperty prop in pList)
			{
                SaZahlenwert pZahl = new SaZahlenwert(prop);
                if (pZahl.Pos != 1.ToString())
				{
					continue;
				}

                string cond = prop.GetItemString("DispCondition");
                if (cond != "")
                {
                    if (!Globals.GlobalFlag(cond))
                        continue;
                }

                if (prop.Name == "Zuordnung")
                {
                    if (!m_bSupportModbusZuordnung)
                    {
                        continue;
                    }
                }

                if (Globals.Online)
                {
                    if (prop.GetItemString("ChangeCondition") == "Offline")
                        pZahl.bChange = false;
                }

                CGridCell cell;

                // The station number is turned into a drop-down of the free Modbus addresses of
                // the device's automation station. It is hidden when the device has no station ID
                // (0) or the station is not found.
                if (pZahl.Name == "StationsNr")
                {
                    uint id = m_Modbus.IdAS;
                    if (id == 0)
                        continue;

                    Automationsstation as1 = Automationsstationen.FindAs(id);
                    if (as1 == null)
                        continue;

                    List<int> ints = as1.GetFreeModbusAdresses(m_Modbus);

                    pZahl.Typ = "List";
                    List<string> items = new List<string>();
                    foreach (int i in ints)
                        items.Add(i.ToString());
                    pZahl.Werteliste = items;

                    cell = MsGridUtils.AddCell(msGrid1, pZahl);

                    // A station number of "0" is flagged in red; msGrid1_endCellEdit resets the
                    // colour once a new value is entered.
                    cell.backColor = (pZahl.Wert == "0") ? Color.Red : SystemColors.Window;
                }
                else
                    cell = MsGridUtils.AddCell(msGrid1, pZahl);
            }
		}
		#endregion

        #region Show MsGrid2

        /// <summary>
        /// The offline holding grid takes its columns from the device's analog field definitions,
        /// skipping "HoldingNr" and any field with Pos at or below 0, and uses Breite as the
        /// minimum width when it is positive.
        /// </summary>
        private void UpdateMsGrid2(bool show_all)
        {
            msGrid2.beginUpdate();
            MsGridUtils.Clear(msGrid2);
            MsGridUtils.SetDefault(msGrid2);

            this.msGrid2.Text = LangUtils.TranslateCond("$modHR-Nummer");

            CGridColumnHeader colHeader;
            foreach (SaProperty prop in m_Modbus.m_AnaFields)
            {
                if (prop.Name == "HoldingNr")
                    continue;

                if (prop.GetItemInt("Pos") <= 0)
                    continue;

                string name = LangUtils.TranslateCond(prop.Bezeichnung);
                colHeader = new CGridColumnHeader(name);

                int breite = prop.GetItemInt("Breite");
                if (breite > 0)
                    colHeader.minWidth = breite;

                msGrid2.columnHeaders.Add(colHeader);
            }

            //Suche nach allen HoldingList - Einträgen
            if (m_Modbus.IsRomutec)
            {
                ShowGrid2Romutec();
            }
            else
            {
                CGridRow row = null;
                ModbusHolding dpktNew = null;

                // Each template holding becomes one row. If its register is in tmp_HoldingList,
                // the row tag is a copy of the selected point, so its ID and link stay with the
                // row, and the box is ticked. Otherwise the row is skipped unless show_all is set.
                foreach (ModbusHolding dpkt in m_Xml_Holdings.Values)
                {
                    try
                    {
                        dpktNew = new ModbusHolding(dpkt);
                        dpktNew.IDGeraet = m_Modbus.IdGeraet;

                        uint idLink = 0;
                        string sel = "0";

                        if (tmp_HoldingList.ContainsKey(dpktNew.Register))
                        {
                            ModbusDpkt d = tmp_HoldingList[dpktNew.Register];
                            idLink = d.IDLink;
                            dpktNew = new ModbusHolding(d);
                            sel = "1";
                        }
                        else
                        {
                            if (!show_all)
                            {
                                continue;
                            }
                        }

                        string vn = dpktNew.Prefix + dpktNew.Name;
                        row = MsGridUtils.AddRow(msGrid2, vn);
                        row.tag = dpktNew;

                        // The match uses the template's register, and the last matching row in
                        // either grid wins, so selRow may end up in msGrid3.
                        if (dpkt.Register == selReg)
                            selRow = row;

                        if (idLink != 0)
                        {
                            row.icon = ImageLib.GProIcon("link");
                            sel = "1";
                        }
                        else
                            row.icon = ImageLib.GProIcon("leer");
                        row.iconAlignment = LeftRightAlignment.Right;

                        // Spalten mit der HoldingList abgleichen
                        foreach (SaProperty prop in m_Modbus.m_AnaFields)
                        {
                            if (prop.Name == "HoldingNr")
                                continue;

                            // The Auswahl checkbox is added before the Pos test, and "Link" never
                            // gets a cell. AddHolding, getHolding and RemoveHolding expect the
                            // checkbox at cell 0, so Auswahl has to be the first field they see.
                            if (prop.Name == "Auswahl")
                            {
                                MsGridUtils.AddCheckBoxCell(row, sel);
                            }
                            else if (prop.Name == "Link")
                            {
                                continue;
                            }
                            else
                            {
                                if (prop.GetItemInt("Pos") <= 0)
                                    continue;

                                // Column text comes from the template's XML properties, using the
                                // field's "Wert" item as the key, not from the selected copy
                                // stored in the tag.
                                string s = dpkt.Xml_Prop.GetItemString(prop.GetItemString("Wert"));
                                MsGridUtils.AddCell(row, s);
                            }
                        }

                        // Plan + Anlage Spalte

                        string anlage = "";
                        // The path column is always the last cell; GetLinkID and GetDpktID treat
                        // an empty last cell as "not linked".
                        if (idLink != 0)
                        {
                            SaObjectInfo oi = InfoPm.FindIoByID(idLink);
                            if (oi != null)
                                anlage = oi.Pfad;
                        }

                        MsGridUtils.AddCell(row, anlage);
                    }
                    catch (SystemException ex)
                    {
                        // An exception ends only the current entry; the loop continues with the
                        // next template holding.
                        string s = ex.Message;
                    }
                }
            }

            msGrid2.rowHeadersWidth = 80;
            MsGridUtils.OptimizeDataColumns(msGrid2);
            msGrid2.endUpdate();

            // The row is selected only when it belongs to this grid. selReg is then set to 0, so a
            // later rebuild does not jump back to it.
            if (selReg > 0)
            {
                if (selRow != null)
                {
                    if (selRow.parentGrid == msGrid2)
                    {
                        msGrid2.selectedRow = selRow;
                        selReg = 0;
                        MsGridUtils.SetLastVisibleLine(msGrid2, selRow);
                    }
                }
            }
        }

        /// <summary>
        /// Romutec holdings come straight from TempListe (binary entries are skipped). Every row is
        /// selected with a read-only, disabled checkbox. The row tag is the TempListe entry itself,
        /// so comment edits change the list that SyncDpktListen compares.
        /// </summary>
        private void ShowGrid2Romutec()
        {
            CGridRow row = null;

            foreach (ModbusDpkt dpkt in TempListe.Values)
            {
                try
                {
                    if (dpkt.IsBinary)
                        continue;

                    string sel = "1";
                    string vn = dpkt.Prefix + dpkt.RegisterString;

                    row = MsGridUtils.AddRow(msGrid2, vn);
                    row.tag = dpkt;

                    if (dpkt.Register == selReg)
                        selRow = row;

                    uint idLink = dpkt.IDLink;
                    if (idLink != 0)
                    {
                        row.icon = ImageLib.GProIcon("link");
                    }
                    else
                        row.icon = ImageLib.GProIcon("leer");
                    row.iconAlignment = LeftRightAlignment.Right;

                    CGridCell cell = null;
                    string s;
                    foreach (SaProperty prop in m_Modbus.m_AnaFields)
                    {
                        if (prop.Name == "HoldingNr")
                            continue;

                        if (prop.GetItemInt("Pos") <= 0)
                            continue;

                        if (prop.Name == "Auswahl")
                        {
                            cell = MsGridUtils.AddCheckBoxCell(row, sel);
                            cell.readOnly = true;
                            cell.enabled = false;
                        }
                        else if (prop.Name == "Link")
                        {
                            continue;
                        }
                        else
                        {
                            // Bezeichnung comes from the point itself. Kommentar prefers
                            // KommentarEx when it is not empty and otherwise falls back to the
                            // template value, like every other field.
                            if (prop.Name == "Bezeichnung")
                            {
                                s = dpkt.Bezeichnung;
                            }
                            else if (prop.Name == "Kommentar")
                            {
                                if(dpkt.KommentarEx != "")
                                    s = dpkt.KommentarEx;
                                else
                                    s = dpkt.Xml_Prop.GetItemString(prop.GetItemString("Wert"));
                            }
                            else
                                s = dpkt.Xml_Prop.GetItemString(prop.GetItemString("Wert"));

                            // Fields with bChange set become editable text boxes with the edit
                            // background colour; msGrid2_endCellEdit writes their value into the
                            // point's Kommentar.
                            if (prop.bChange)
                            {
                                CGridTextBoxCell cell2 = MsGridUtils.AddTextBoxCell(row, s);
                                cell2.backColor = MsGridUtils.CELL_COLOR_Background;
                            }
                            else
                                MsGridUtils.AddCell(row, s);
                        }
                    }

                    // Plan + Anlage Spalte

                    string anlage = "";
                    if (idLink != 0)
                    {
                        SaObjectInfo oi = InfoPm.FindIoByID(idLink);
                        if (oi != null)
                            anlage = oi.Pfad;
                    }

                    MsGridUtils.AddCell(row, anlage);
                }
                catch (SystemException ex)
                {
                    string s = ex.Message;
                }
            }
        }

        /// <summary>
        /// Works like UpdateMsGrid2 for coils, with the binary field definitions and "Coil-Nr"
        /// skipped. It has no per-entry exception handling.
        /// </summary>
        private void UpdateMsGrid3(bool show_all)
        {
            msGrid3.beginUpdate();
            MsGridUtils.Clear(msGrid3);
            MsGridUtils.SetDefault(msGrid3);

            this.msGrid3.Text = LangUtils.TranslateCond("$modCoil-Nummer");

            // A Romutec device lists the points of its register table, with or without template coils.
            if (m_Xml_Coils.Count <= 0 && !m_Modbus.IsRomutec)
            {
                msGrid3.endUpdate();
                return;
            }

            foreach (SaProperty prop in m_Modbus.m_BinFields)
            {
                if (prop.Name == "Coil-Nr")
                    continue;

                if (prop.GetItemInt("Pos") <= 0)
                    continue;

                string name = LangUtils.TranslateCond(prop.Bezeichnung);
                CGridColumnHeader colHeader = new CGridColumnHeader(name);

                int breite = prop.GetItemInt("Breite");
                if (breite > 0)
                    colHeader.minWidth = breite;

                msGrid3.columnHeaders.Add(colHeader);
            }

            if (m_Modbus.IsRomutec)
            {
                ShowGrid3Romutec();
            }
            else
            {
                CGridRow row = null;
                ModbusCoil dpktNew = null;

                // A template coil whose register is in tmp_CoilList shows a copy of the selected
                // point and a ticked box; any other coil appears only when show_all is set.
                foreach (ModbusCoil dpkt in m_Xml_Coils.Values)
                {
                    dpktNew = new ModbusCoil(dpkt);

                    uint idLink = 0;
                    string sel = "0";

                    if (tmp_CoilList.ContainsKey(dpktNew.Register))
                    {
                        ModbusDpkt d = tmp_CoilList[dpktNew.Register];
                        idLink = d.IDLink;
                        sel = "1";
                        dpktNew = new ModbusCoil(d);
                    }
                    else
                    {
                        if (!show_all)
                        {
                            continue;
                        }
                    }

                    string vn = dpktNew.Prefix + dpktNew.Name;
                    row = MsGridUtils.AddRow(msGrid3, vn);
                    row.tag = dpktNew;

                    if (dpkt.Register == selReg)
                        selRow = row;

                    if (idLink != 0)
                    {
                        row.icon = ImageLib.GProIcon("link");
                        sel = "1";
                    }
                    else
                        row.icon = ImageLib.GProIcon("leer");
                    row.iconAlignment = LeftRightAlignment.Right;

                    foreach (SaProperty prop in m_Modbus.m_BinFields)
                    {
                        if (prop.Name == "Coil-Nr")
                            continue;

                        if (prop.GetItemInt("Pos") <= 0)
                            continue;

                        // The Auswahl checkbox has to come out as cell 0, because AddCoil, getCoil
                        // and RemoveCoil read the checkbox there.
                        if (prop.Name == "Auswahl")
                        {
                            MsGridUtils.AddCheckBoxCell(row, sel);
                        }
                        else if (prop.Name == "Link")
                        {
                            continue;
                        }
                        else
                        {
                            string s = dpkt.Xml_Prop.GetItemString(prop.GetItemString("Wert"));
                            MsGridUtils.AddCell(row, s);
                        }
                    }

                    // Plan + Anlage Spalte

                    string anlage = "";
                    if (idLink != 0)
                    {
                        SaObjectInfo oi = InfoPm.FindIoByID(idLink);
                        if (oi != null)
                            anlage = oi.Pfad;
                    }

                    MsGridUtils.AddCell(row, anlage);
                }
            }

            msGrid3.rowHeadersWidth = 80;
            MsGridUtils.OptimizeDataColumns(msGrid3);
            msGrid3.endUpdate();

            // Selects the preselected register only if its row landed in this grid, then sets
            // selReg to 0.
            if (selReg > 0)
            {
                if (selRow != null)
                {
                    if (selRow.parentGrid == msGrid3)
                    {
                        msGrid3.selectedRow = selRow;
                        selReg = 0;
                        MsGridUtils.SetLastVisibleLine(msGrid3, selRow);
                    }
                }
            }
        }

        /// <summary>
        /// Romutec coils come from TempListe with analog entries skipped. Rows are always ticked
        /// and cannot be changed, and the row tag is the list entry itself.
        /// </summary>
        private void ShowGrid3Romutec()
        {
            CGridRow row = null;

            string sel = "1";

            foreach (ModbusDpkt dpkt in TempListe.Values)
            {
                try
                {
                    if (dpkt.IsAnalog)
                        continue;

                    string vn = dpkt.Prefix + dpkt.RegisterString;

                    row = MsGridUtils.AddRow(msGrid3, vn);
                    row.tag = dpkt;

                    if (dpkt.Register == selReg)
                        selRow = row;

                    uint idLink = dpkt.IDLink;
                    if (idLink != 0)
                    {
                        row.icon = ImageLib.GProIcon("link");
                    }
                    else
                        row.icon = ImageLib.GProIcon("leer");
                    row.iconAlignment = LeftRightAlignment.Right;


                    CGridCell cell = null;
                    string s;
                    foreach (SaProperty prop in m_Modbus.m_BinFields)
                    {
                        if (prop.Name == "Coil-Nr")
                            continue;

                        if (prop.GetItemInt("Pos") <= 0)
                            continue;

                        if (prop.Name == "Auswahl")
                        {
                            cell = MsGridUtils.AddCheckBoxCell(row, sel);
                            cell.readOnly = true;
                            cell.enabled = false;
                        }
                        else if (prop.Name == "Link")
                        {
                            continue;
                        }
                        else
                        {
                            // Same cell rules as ShowGrid2Romutec: the point's own name,
                            // KommentarEx before the template comment, and text boxes for fields
                            // with bChange set.
                            if (prop.Name == "Bezeichnung")
                            {
                                s = dpkt.Bezeichnung;
                            }
                            else if (prop.Name == "Kommentar")
                            {
                                if(dpkt.KommentarEx != "")
                                    s = dpkt.KommentarEx;
                                else
                                    s = dpkt.Xml_Prop.GetItemString(prop.GetItemString("Wert"));
                            }
                            else
                                s = dpkt.Xml_Prop.GetItemString(prop.GetItemString("Wert"));

                            if (prop.bChange)
                            {
                                CGridTextBoxCell cell2 = MsGridUtils.AddTextBoxCell(row, s);
                                cell2.backColor = MsGridUtils.CELL_COLOR_Background;
                            }
                            else
                                MsGridUtils.AddCell(row, s);
                        }
                    }

                    // Plan + Anlage Spalte

                    string anlage = "";
                    if (idLink != 0)
                    {
                        SaObjectInfo oi = InfoPm.FindIoByID(idLink);
                        if (oi != null)
                            anlage = oi.Pfad;
                    }

                    MsGridUtils.AddCell(row, anlage);
                }
                catch (SystemException ex)
                {
                    string s = ex.Message;
                }
            }
        }

        /// <summary>
        /// The online holding grid has a fixed set of columns matching spalten_ana_on plus the path
        /// column, and lists only the selected points. Value and status start as placeholders that
        /// UpdateHoldingData overwrites.
        /// </summary>
        private void UpdateMsGrid2On()
        {
            msGrid2.beginUpdate();
            MsGridUtils.Clear(msGrid2);
            MsGridUtils.SetDefault(msGrid2);

            msGrid2.Text = LangUtils.TranslateCond("$modHR-Nummer");
            CGridColumnHeader cbz = new CGridColumnHeader(LangUtils.TranslateCond("$modBezeichnung"));
            msGrid2.columnHeaders.Add(cbz);

            CGridColumnHeader ckom = new CGridColumnHeader(LangUtils.TranslateCond("$modKommentar"));
            msGrid2.columnHeaders.Add(ckom);

            CGridColumnHeader cwe = new CGridColumnHeader(LangUtils.TranslateCond("$modWert"));
            msGrid2.columnHeaders.Add(cwe);

            CGridColumnHeader cein = new CGridColumnHeader(LangUtils.TranslateCond("$modEinheit"));
            msGrid2.columnHeaders.Add(cein);

            CGridColumnHeader cst = new CGridColumnHeader(LangUtils.TranslateCond("$modStatus"));
            msGrid2.columnHeaders.Add(cst);

            CGridColumnHeader cli = new CGridColumnHeader(LangUtils.TranslateCond("$modLink"));
            msGrid2.columnHeaders.Add(cli);

            try
            {
                ModbusHoldingList holdings = HwInfo.GetLinkedHoldingList(m_Modbus, null);
                
                CGridRow row = null;
                // Each point is subscribed by its ID on the CPU station when an access manager
                // exists; the return value of AdviseSig is not evaluated.
                foreach (ModbusHolding dpkt in tmp_HoldingList.Values)
                {
                    row = MsGridUtils.AddRow(msGrid2, dpkt.Register.ToString());
                    row.tag = dpkt;

                    row.icon = ImageLib.GProIcon("link");
                    row.iconAlignment = LeftRightAlignment.Right;

                    MsGridUtils.AddCell(row, dpkt.Bezeichnung);

                    MsGridUtils.AddCell(row, dpkt.Kommentar);
                    MsGridUtils.AddCell(row, " ***                      .");
                    MsGridUtils.AddCell(row, dpkt.Einheit);
                    MsGridUtils.AddCell(row, ".                         .");

                    string anlage = "";
                    uint idLink = dpkt.IDLink;
                    if (idLink != 0)
                    {
                        SaObjectInfo oi = InfoPm.FindIoByID(idLink);
                        if (oi != null)
                            anlage = oi.Pfad;
                    }

                    MsGridUtils.AddCell(row, anlage);

                    if (m_mgr != null)
                    {
                        bool SubOk = false;
                        SubOk = m_mgr.AdviseSig(dpkt.ID, m_uiCpuStation);
                    }

                    // Online, the selection is applied later in UpdateHoldingData, which selects
                    // selRow on the first refresh.
                    if (dpkt.Register == selReg)
                        selRow = row;
                }
            }
            catch (SystemException ex)
            {
                string s = ex.Message;
            }

            msGrid2.rowHeadersWidth = 80;
            MsGridUtils.OptimizeDataColumns(msGrid2);
            msGrid2.endUpdate();
        }

        /// <summary>
        /// Refreshes the online holding grid. For each row tagged with a holding, it reads the
        /// current data point; rows for which ReadDP returns null keep their old cells.
        /// </summary>
        private void UpdateHoldingData()
        {
            foreach (CGridRow row in msGrid2.rows)
            {
                if (!(row.tag is ModbusHolding))
                    continue;

                ModbusHolding dpkt = (ModbusHolding)row.tag;
                SaProperty pr = m_mgr.ReadDP(dpkt.ID);
                if (pr != null)
                {
                    CpsDpkt cpsDpkt = new CpsDpkt(pr);

                    CGridCell cellWert = row.cells[(int)spalten_ana_on.Wert];
                    CGridTextCell cellStatus = (CGridTextCell)row.cells[(int)spalten_ana_on.Status];
                    long AnZBits = 0;
                    string value = null, status = null;

                    // The value is formatted with the point's decimal places only when ExtValue
                    // succeeds; otherwise the raw value string is shown. The status text is copied
                    // in either case.
                    bool ok = cpsDpkt.ExtValue(ref AnZBits, ref value, ref status);

                    SaZahlenwert zahl = new SaZahlenwert(value, 
                        GpConvert.ToUInt(dpkt.NkStelle));

                    if (cellWert is CGridTextCell)
                    {
                        string s = value;
                        if (ok)
                            s = GpFormat.Format(value, zahl);

                        (cellWert as CGridTextCell).Value = s;
                    }
                    else if (cellWert is CGridTextBoxCell)
                    {
                        string s = value;
                        if (ok)
                            s = GpFormat.Format(value, zahl);

                        (cellWert as CGridTextBoxCell).Value = s;
                    }

                    cellStatus.Value = status;
                }
            }

            // Selection and scrolling happen on the first refresh after the grid is built, after
            // which selReg is set to 0.
            if (selReg > 0)
            {
                if (selRow != null)
                {
                    if (selRow.parentGrid == msGrid2)
                    {
                        msGrid2.selectedRow = selRow;
                        MsGridUtils.SetLastVisibleLine(msGrid2, selRow);
                        selReg = 0;
                    }
                }
            }
        }
        #endregion

        #region Show MsGrid3

        /// <summary>
        /// Online coil grid with columns in spalten_bin_on order plus the path column; only
        /// selected coils are listed and each one is subscribed for refresh.
        /// </summary>
        private void UpdateMsGrid3On()
        {
            msGrid3.beginUpdate();
            MsGridUtils.Clear(msGrid3);
            MsGridUtils.SetDefault(msGrid3);
            msGrid3.Text = LangUtils.TranslateCond("$modCoil-Nummer");
            CGridColumnHeader cbz = new CGridColumnHeader(LangUtils.TranslateCond("$modBezeichnung"));
            msGrid3.columnHeaders.Add(cbz);
            CGridColumnHeader cko = new CGridColumnHeader(LangUtils.TranslateCond("$modKommentar"));
            msGrid3.columnHeaders.Add(cko);
            CGridColumnHeader cwe = new CGridColumnHeader(LangUtils.TranslateCond("$modWert"));
            msGrid3.columnHeaders.Add(cwe);
            CGridColumnHeader cst = new CGridColumnHeader(LangUtils.TranslateCond("$modStatus"));
            msGrid3.columnHeaders.Add(cst);
            CGridColumnHeader cli = new CGridColumnHeader(LangUtils.TranslateCond("$modLink"));
            msGrid3.columnHeaders.Add(cli);

            try
            {
                ModbusCoilList coils = HwInfo.GetLinkedCoilList(m_Modbus, null);

                CGridRow row = null;
                foreach (ModbusCoil dpkt in tmp_CoilList.Values)
                {
                    row = MsGridUtils.AddRow(msGrid3, dpkt.Register.ToString());
                    row.tag = dpkt;

                    row.icon = ImageLib.GProIcon("link");
                    row.iconAlignment = LeftRightAlignment.Right;

                    MsGridUtils.AddCell(row, dpkt.Bezeichnung);
                    MsGridUtils.AddCell(row, dpkt.Kommentar);
                    MsGridUtils.AddCell(row, " ***                      .");
                    MsGridUtils.AddCell(row, ".                         .");
                    string anlage = "";
                    uint idLink = dpkt.IDLink;
                    if (idLink != 0)
                    {
                        SaObjectInfo oi = InfoPm.FindIoByID(idLink);
                        if (oi != null)
                            anlage = oi.Pfad;
                    }

                    MsGridUtils.AddCell(row, anlage);

                    if (m_mgr != null)
                    {
                        bool SubOk = false;
                        SubOk = m_mgr.AdviseSig(dpkt.ID, m_uiCpuStation);
                    }

                    if (dpkt.Register == selReg)
                        selRow = row;
                }
            }
            catch (SystemException ex)
            {
                string s = ex.Message;
            }

            msGrid3.rowHeadersWidth = 80;
            MsGridUtils.OptimizeDataColumns(msGrid3);
            msGrid3.endUpdate();
        }

        /// <summary>
        /// Refreshes coil rows from the access manager. A successful read maps the value 1 to Text1
        /// and every other number to Text0. The result goes through TranslateCond, so text keys are
        /// localised, and a failed read shows the raw value.
        /// </summary>
        private void UpdateCoilData()
        {
            foreach (CGridRow row in msGrid3.rows)
            {
                if (!(row.tag is ModbusCoil))
                    continue;

                ModbusCoil dpkt = (ModbusCoil)row.tag;                
                SaProperty pr = m_mgr.ReadDP(dpkt.ID);
                if (pr != null)
                {
                    CpsDpkt cpsDpkt = new CpsDpkt(pr);

                    CGridCell cellWert = row.cells[(int)spalten_bin_on.Wert];

                    long AnZBits = 0;
                    string value = null, status = null;

                    bool ok = cpsDpkt.ExtValue(ref AnZBits, ref value, ref status);

                    if (ok)
                    {
                        int v = GpConvert.ToInt(value);
                        if (v == 1)
                            value = dpkt.Text1;
                        else
                            value = dpkt.Text0;
                    }

                    string wert = LangUtils.TranslateCond(value);

                    if (cellWert is CGridTextCell)
                    {
                        (cellWert as CGridTextCell).Value = wert;
                    }
                    else if (cellWert is CGridTextBoxCell)
                    {
                        (cellWert as CGridTextBoxCell).Value = wert;
                    }

                    CGridTextCell cellStatus = (CGridTextCell)row.cells[(int)spalten_bin_on.Status];
                    cellStatus.Value = status;
                }
            }

            if (selReg > 0)
            {
                if (selRow != null)
                {
                    if (selRow.parentGrid == msGrid3)
                    {
                        msGrid3.selectedRow = selRow;
                        MsGridUtils.SetLastVisibleLine(msGrid3, selRow);
                        selReg = 0;
                    }
                }
            }
        }

        #endregion

        private void msGrid1_beginCellEdit(object sender, CancelEventArgs e)
		{
		}

        /// <summary>
        /// A cancelled edit restores the Apply button to the b_modified state. The cell's string
        /// tag holds the property name; cells without one are ignored.
        /// </summary>
        private void msGrid1_endCellEdit(object sender, CancelEventArgs e)
        {
            if (e.Cancel == true)
            {
                m_ctrlApplyButton.Enabled = b_modified;
                return;
            }

            CGridCell cell = (CGridCell)sender;
            string key = MsGridUtils.GetStrTag(cell);
            if (key == null || key == "") return;

            // A Romutec card type edit first rebuilds the card's points in TempListe, then stores
            // the new type. SelectRomutecCard sets b_modified.
            SaProperty p = m_pTypen.Find(key);
            if (p != null)
            {
                string strOld = m_pTypen.GetValue(key);
                if (strOld == null) return;

                string strNew = MsGridUtils.GetValue(cell);
                if (strNew == strOld) return;

                SaZahlenwert zahl = new SaZahlenwert(p);
                if (zahl == null) return;

                SelectRomutecCard(zahl, strNew, strOld);
                m_pTypen.SetValue(key, strNew);
                m_ctrlApplyButton.Enabled = true;
            }
            else
            {
                p = m_pList.Find(key);
                if (p == null)
                    p = m_pTypen.Find(key);

                if (p == null)
                    return;

                SaZahlenwert pZahl = new SaZahlenwert(p);
                if (pZahl == null)
                    return;

                // IP4 values are not taken over by this handler.
                if(pZahl.Typ == "IP4")
                {
                    return;
                }
                else if (pZahl.Typ == "Enum")
                {
                    string prevalue = pZahl.Wert;
                    if (prevalue == null)
                        return;

                    string wert = MsGridUtils.GetValue(cell);
                    pZahl.Wert = wert;

                    string s = pZahl.ToString();

                    SaWerteliste wl = new SaWerteliste(pZahl);

                    string val = wl.TextToValue(s);
                    if (val != prevalue)
                    {
                        m_pList.SetValue(key, val);
                        b_modified = true;
                        m_ctrlApplyButton.Enabled = true;
                    }
                }
                else
                {
                    string prevalue = m_pList.GetValue(key);
                    if (prevalue == null) return;

                    string wert = MsGridUtils.GetValue(cell);
                    if (wert != prevalue)
                    {
                        // The input is formatted according to the property definition. A non-empty
                        // Status after formatting is shown in a message box, but the formatted
                        // value is still stored and written back into the cell.
                        string value = GpFormat.Format(wert, pZahl);

                        if (pZahl.Status != "")
                        {
                            MessageBox.Show(pZahl.Status, "Eingabeüberlauf");
                        }

                        if (pZahl.Name == "StationsNr")
                        {
                            cell.backColor = SystemColors.Window;
                        }

                        // When CheckDP moves from an analog to a binary register or back, a new ID
                        // of the matching kind is issued and stored in hex as CheckDpID. Moves
                        // within the same kind keep the existing ID.
                        if (key == "CheckDP")
                        {
                            uint oldv = GpConvert.ToUInt(prevalue);
                            uint newv = GpConvert.ToUInt(wert);

                            if(m_Modbus.IsAnalogReg(oldv) && m_Modbus.IsBinaryReg(newv) ||
                                m_Modbus.IsBinaryReg(oldv) && m_Modbus.IsAnalogReg(newv))
                            {
                                uint id = 0;
                                if (m_Modbus.IsAnalogReg(newv))
                                    id = myIdMgr.GetId(IDKenner.ModuleModbusAnalog);
                                else
                                    id = myIdMgr.GetId(IDKenner.ModuleModbusBinaer);

                                m_pList.SetValue("CheckDpID", GpConvert.ToHex(id));
                                b_modified = true;
                            }
                        }

                        m_pList.SetValue(key, value);
                        MsGridUtils.SetValue(cell, value);
                        b_modified = true;
                        m_ctrlApplyButton.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ticking adds the row's point to tmp_HoldingList under its register. Unticking a linked
        /// point (IDLink not 0) sets the box back; otherwise the point is removed and, when only
        /// selected points are shown, the timer rebuilds the grid after this handler has returned.
        /// Ticking does not set b_modified; SyncDpktListen does so on OK if the register table
        /// changes.
        /// </summary>
        private void msGrid2_endCellEdit(object sender, CancelEventArgs e)
        {
            if (sender is CGridCheckBoxCell)
            {
                CGridCheckBoxCell cb = (CGridCheckBoxCell)sender;
                CGridRow row = cb.parentRow;

                ModbusHolding holding = (ModbusHolding)row.tag;
                if (cb.Value)
                {
                    tmp_HoldingList.Add(holding.Register, holding);
                    m_ctrlApplyButton.Enabled = true;
                }
                else
                {
                    if (holding.IDLink != 0)
                        cb.Value = true;
                    else
                    {
                        tmp_HoldingList.Remove(holding.Register);
                        m_ctrlApplyButton.Enabled = true;

                        if (!b_ShowAll)
                        {
                            timer1.Enabled = true;
                        }
                    }
                }
            }
            else if (sender is CGridTextBoxCell)
            {
                // Text boxes exist only in the Romutec grids, whose row tags are TempListe
                // entries. The comment is stored there and later compared in SyncDpktListen; Apply
                // is not enabled by this edit.
                CGridTextBoxCell cb = (CGridTextBoxCell)sender;
                CGridRow row = cb.parentRow;

                ModbusDpkt dpkt = (ModbusDpkt)row.tag;
                dpkt.Kommentar = cb.Value;

                b_modified = true;
            }
        }

        /// <summary>
        /// Same rules as msGrid2_endCellEdit, applied to tmp_CoilList and coil rows.
        /// </summary>
        private void msGrid3_endCellEdit(object sender, CancelEventArgs e)
        {
            if (sender is CGridCheckBoxCell)
            {
                CGridCheckBoxCell cb = (CGridCheckBoxCell)sender;
                CGridRow row = cb.parentRow;

                ModbusCoil coil = (ModbusCoil)row.tag;
                if (cb.Value)
                {
                    tmp_CoilList.Add(coil.Register, coil);
                    m_ctrlApplyButton.Enabled = true;
                }
                else
                {
                    if (coil.IDLink != 0)
                        cb.Value = true;
                    else
                    {
                        tmp_CoilList.Remove(coil.Register);
                        m_ctrlApplyButton.Enabled = true;

                        if (!b_ShowAll)
                        {
                            timer1.Enabled = true;
                        }
                    }
                }
            }
            else if (sender is CGridTextBoxCell)
            {
                CGridTextBoxCell cb = (CGridTextBoxCell)sender;
                CGridRow row = cb.parentRow;

                ModbusDpkt dpkt = (ModbusDpkt)row.tag;
                dpkt.Kommentar = cb.Value;

                b_modified = true;
            }
        }
		#endregion

        #region Button - Commands
        /// <summary>
        /// Online, the dialog only closes. Offline, the register table is synchronised first, and
        /// Modified runs only when that or an earlier edit set b_modified.
        /// </summary>
        private void m_ctrlOKButton_Click(object sender, EventArgs e)
		{
            if (Globals.OnlineBetrieb)
            {
                Close();
            }
            else
            {
                SyncDpktListen();

                if (b_modified)
                    Modified();

                Close();
            }
		}

        /// <summary>
        /// Apply always synchronises and saves, whatever b_modified says, then disables itself
        /// until the next edit.
        /// </summary>
        private void m_ctrlApplyButton_Click(object sender, EventArgs e)
		{
            SyncDpktListen();
			Modified();
            m_ctrlApplyButton.Enabled = false;
		}

        private void m_ctrlCancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region FormClose
        /// <summary>
        /// The access manager is deleted before the messenger client is removed, and the thread
        /// then waits for the configured time after the deletion.
        /// </summary>
        private void FormEditModbus_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_mgr != null)
            {
                CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
                m_mgr = null;
                System.Threading.Thread.Sleep(Registry.Daten.WaitAfterDeleteAccessManager);
            }

            RemoveNotify();
        }
        #endregion

        #region FormClosed

        /// <summary>
        /// Online, the main application form is briefly made topmost while this form is hidden and
        /// passed to CHECK_DISPOSE; any exception there is ignored and the main form's topmost flag
        /// is reset.
        /// </summary>
        private void FormEditModbus_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (Globals.OnlineBetrieb)
            {
                ((Form)Globals.AppForm).TopMost = true;
                try
                {
                    Visible = false;
                    Func.CHECK_DISPOSE(this, MethodBase.GetCurrentMethod());
                }
                catch (System.Exception)
                {
                }
                ((Form)Globals.AppForm).TopMost = false;
            }
        }
        #endregion

        /// <summary>
        /// Romutec: a GlobListe entry is kept when TempListe has the same register with the same
        /// module type, and only its comment is copied over. In every other case its register entry
        /// is cleared by ID. For example, if register 10 changes its type, the old point is cleared
        /// here and the new one is added in the next loop.
        /// </summary>
        private void SyncDpktListen()
        {
            //Vergleich die geänderten ModbusDpkt
            if (m_Modbus.IsRomutec)
            {
                foreach (ModbusDpkt d in GlobListe.Values)
                {
                    if (TempListe.ContainsKey(d.Register))
                    {
                        ModbusDpkt d1 = TempListe[d.Register];
                        if (d1.ModulTyp == d.ModulTyp)
                        {
                            if (d1.Kommentar == d.Kommentar)
                                continue;

                            d.Kommentar = d1.Kommentar;
                            b_modified = true;
                            continue;
                        }
                    }
                    SaHwTabUtils.ClearModbusReg(d.ID);
                    b_modified = true;
                }

                // TempListe entries without a same-type counterpart in GlobListe are added only if
                // they have no ID yet and an ID manager exists; the ID kind follows IsAnalog. The
                // block list is rebuilt afterwards in either case.
                foreach (ModbusDpkt d in TempListe.Values)
                {
                    if (GlobListe.ContainsKey(d.Register))
                    {
                        ModbusDpkt d1 = GlobListe[d.Register];
                        if (d1.ModulTyp == d.ModulTyp)
                            continue;
                    }

                    if (d.ID == 0 && myIdMgr != null)
                    {
                        if (d.IsAnalog)
                            d.ID = myIdMgr.GetId(IDKenner.ModuleModbusAnalog);
                        else
                            d.ID = myIdMgr.GetId(IDKenner.ModuleModbusBinaer);

                        SaHwTabUtils.AddModbusReg(d);
                        b_modified = true;
                    }
                }

                SaRomutecDpkt.MakeBlockList(m_Modbus);
            }
            else
            {
                IdMgr idMgr = Globals.IdMgr as IdMgr;

                //suche zuerst die ids für die Holding die nicht mehr in der Liste sind
                //und mach diese ungültig

                List<ModbusDpkt> dropped = new List<ModbusDpkt>();
                // Non-Romutec: a GlobListe register is dropped only if it is in neither working
                // list. The dropped points are collected first and cleared after the loop.
                foreach (ModbusDpkt dpkt in GlobListe.Values)
                {
                    if (!tmp_HoldingList.ContainsKey(dpkt.Register) &&
                        !tmp_CoilList.ContainsKey(dpkt.Register))
                        dropped.Add(dpkt);
                }

                foreach (ModbusDpkt dpkt in dropped)
                {
                    SaHwTabUtils.ClearModbusReg(dpkt.ID);
                    b_modified = true;
                }

                // Every selected holding is tied to this device. A point without an ID gets a new
                // analog ID when an ID manager exists, and b_modified is set only if AddModbusReg
                // reports success.
                foreach (KeyValuePair<uint, ModbusHolding> kv in tmp_HoldingList)
                {
                    ModbusHolding dpkt = kv.Value;

                    dpkt.IDGeraet = m_Modbus.IdGeraet;

                    //neue Datenpunkte bekommen eine ID
                    if (dpkt.ID == 0)
                    {
                        if (idMgr != null)
                        {
                            dpkt.ID = idMgr.GetId(IDKenner.ModuleModbusAnalog);
                            dpkt.m_Modbus = m_Modbus;
                        }

                        if (SaHwTabUtils.AddModbusReg(dpkt))
                            b_modified = true;
                    }
                }

                // Coils follow the same rule as the holdings above, with binary IDs.
                foreach (KeyValuePair<uint, ModbusCoil> kv in tmp_CoilList)
                {
                    ModbusCoil dpkt = kv.Value;

                    dpkt.IDGeraet = m_Modbus.IdGeraet;

                    //neue Datenpunkte bekommen eine ID
                    if (dpkt.ID == 0)
                    {
                        if (idMgr != null)
                        {
                            dpkt.ID = idMgr.GetId(IDKenner.ModuleModbusBinaer);
                            dpkt.m_Modbus = m_Modbus;
                        }

                        if (SaHwTabUtils.AddModbusReg(dpkt))
                            b_modified = true;
                    }
                }
            }
        }

        /// <summary>
        /// Geänderte Eigenschaften übernehmen und die Hardwarekonfiguration speichern
        /// </summary>
        private void Modified()
        {
            // Values are copied back by name into the device's lists, each under a lock on the
            // target property, and names missing on the device are skipped. as_id stays -1 unless
            // StationsNr changed; for example "3" to "4" gives 4 and triggers the station-number
            // reload notification. The configuration is then saved and stored, and offline a
            // general Modified notification is raised.
            int as_id = -1;

            foreach (SaProperty pIn in m_pList)
            {
                SaProperty pOut = m_Modbus.m_PropListStd[pIn.Name];
                if (pOut == null)
                    continue;

                lock (pOut)
                {
                    if (pIn.Name == "StationsNr")
                    {
                        if(pOut.Wert != pIn.Wert)
                            as_id = GpConvert.ToInt(pIn.Wert);
                    }

                    pOut.Wert = pIn.Wert;
                }
            }

            foreach (SaProperty pIn in m_pTypen)
            {
                SaProperty pOut = m_Modbus.m_Typen[pIn.Name];
                if (pOut == null)
                    continue;

                lock (pOut)
                {
                    pOut.Wert = pIn.Wert;
                }
            }

            Anlage prj = Daten.CurrentProjekt;

            prj.Modified = true;

            prj.HwCfg.SaveSingleHwCfg(m_Modbus);
            prj.HwCfg.SaveModbus();

            if (as_id >= 0)
            {
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.reloadHW_Modb_StationNo, m_Modbus));
            }

            prj.HwCfg.store();

            if (!Globals.Online)
            {
                Globals.GrafProMessenger.RaiseSyncNotify(this,
                    new SaPlugInEventArgs(EventHint.Modified, (string)null));
            }
        }

        #region IMessengerNotify

        /// <summary>
        /// Calls arriving on another thread are passed to the UI thread with Invoke and the same
        /// arguments. AddFB and DelFB are accepted without action, and the method always returns 0.
        /// </summary>
        public uint ClientMessengerNotify(
            object source,
            SaPlugInEventArgs args,
            bool bUseInvokeRequired
            )
        {
            if (bUseInvokeRequired && this.InvokeRequired)
                this.Invoke(new GpMessengerClient.MessengerNotifyDelegate(ClientMessengerNotify), 
                    new object[] {source, args, bUseInvokeRequired});
            else
            {
                switch (args.Hint)
                {
                    case EventHint.AddFB:
                        break;
                    case EventHint.DelFB:
                        break;
                }
            }

            return 0;
        }

        #endregion

        #region Alle Dpkt aktualisieren IDpManagerNotify

        /// <summary>
        /// Ignores notifications for other stations. For this station it refreshes the holding grid
        /// and then the coil grid, and logs any exception with its stack trace. The return for
        /// another station happens inside the try, so the stop and trace calls after it run only
        /// for this station.
        /// </summary>
        public void DpManagerNotify(uint uiStation)
        {
            StopwatchEx sw = new StopwatchEx(uiStation.ToString(),
                Registry.Daten.TraceFlagsAktualisierung,3);

            sw.StartWatch("DpManagerNotify");

            try
            {
                if (uiStation != m_uiCpuStation)
                    return;

                UpdateHoldingData();
                UpdateCoilData();
            }
            catch (System.Exception ex)
            {
                string mystr = ex.Message + " Trace: " + ex.StackTrace;
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, mystr);
            }

            sw.StopWatch("DpManagerNotify");

            sw.TraceAllWatchingResults(
                "FormEditModbus.DpManagerNotify [" + uiStation.ToString() + "]", 
                true, 
                IXRIRIO.E33_Utils.Trace.GProTraceTimer);
        }
        #endregion

        #region Add / Remove Notify

        /// <summary>
        /// Creates the messenger client at most once; RemoveNotify terminates it and clears the
        /// field, so a later AddNotify could create a new one.
        /// </summary>
        private void AddNotify()
        {
            if (m_mCli == null)
            {
                m_mCli = Globals.GrafProMessenger.CreateClient(this);
            }
        }

        private void RemoveNotify()
        {
            if (m_mCli != null)
            {
                m_mCli.Terminate();
                m_mCli = null;
            }
        }
        #endregion

        /// <summary>
        /// The radio buttons are hidden on the general tab. On the point tabs the comment hint
        /// appears only for Romutec devices. A grid flagged as stale is rebuilt with the current
        /// filter when its tab is shown.
        /// </summary>
        private void tabControl1_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
        {
            if (tabControl1.SelectedTab == tabPage1)
            {
                radioButton1.Visible = radioButton2.Visible = false;
                lbComment.Visible = false;
            }
            else
            {
                radioButton1.Visible = radioButton2.Visible = true;

                if(m_Modbus != null)
                    if(m_Modbus.IsRomutec)
                        lbComment.Visible = true;
            }

            if (tabControl1.SelectedTab == tabPage2)
            {
                if (a_new)
                {
                    UpdateMsGrid2(b_ShowAll);
                    a_new = false;
                }
            }
            else if (tabControl1.SelectedTab == tabPage3)
            {
                if (b_new)
                {
                    UpdateMsGrid3(b_ShowAll);
                    b_new = false;
                }
            }
        }

        /// <summary>
        /// Returns at once while either radio button is disabled, which covers online mode, Romutec
        /// devices and the setup in Load. Both buttons share this handler, and each run reads the
        /// filter from radioButton1.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton1.Enabled == false)
                return;

            if (radioButton2.Enabled == false)
                return;

            b_ShowAll = radioButton1.Checked;

            // Only the visible grid is rebuilt now; both stale flags are set so the other tab is
            // rebuilt when it is shown next.
            if(tabControl1.SelectedTab == tabPage2)
            {
                UpdateMsGrid2(b_ShowAll);
                a_new = true;
                b_new = true;
            }
            else if (tabControl1.SelectedTab == tabPage3)
            {
                UpdateMsGrid3(b_ShowAll);
                b_new = true;
                a_new = true;
            }
        }

        /// <summary>
        /// The timer disables itself first, so each start gives exactly one rebuild of both point
        /// grids.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            UpdateMsGrid2(b_ShowAll);
            UpdateMsGrid3(b_ShowAll);
        }

        #region Contextmenue

        /// <summary>
        /// Right-click only. The menu is rebuilt on each click; list commands are disabled online,
        /// "add selected" is disabled while only selected points are shown, and the add-point and
        /// go-to-plan items need a linked row. For Romutec devices the list commands and one
        /// separator are hidden.
        /// </summary>
        private void msGrid_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            GetCurrRowCell(sender, e);

            if (currGrid == null)
                return;

            if (currGrid.rows.Count == 0)
                return;

            if (m_ContextMenu != null)
                m_ContextMenu.Dispose();
            ContextMenuStrip ctm = m_ContextMenu = new ContextMenuStrip();

            ToolStripMenuItem m1 = new ToolStripMenuItem(LangUtils.Translate("Liste.ModbusDpkt_hinzu"),
                ImageLib.GetInstanceImage("16_scroll_add.png"), new EventHandler(ListAdd_Command));

            ToolStripMenuItem m2 = new ToolStripMenuItem(LangUtils.Translate("Liste.alle_ModbusDpkt_hinzu"),
                ImageLib.GetInstanceImage("16_table_add.png"), new EventHandler(ListAdd_All_Command));

            ToolStripMenuItem m7 = new ToolStripMenuItem(LangUtils.Translate("Liste.ModbusDpkt_weg"),
                ImageLib.GetInstanceImage("16_scroll_delete.png"), new EventHandler(ListRemove_Command));

            ToolStripMenuItem m8 = new ToolStripMenuItem(LangUtils.Translate("Liste.alle_ModbusDpkt_weg"),
                ImageLib.GetInstanceImage("16_table_delete.png"), new EventHandler(ListRemoveAll_Command));
            ToolStripSeparator s8 = new ToolStripSeparator();

            ToolStripMenuItem m5 = new ToolStripMenuItem(LangUtils.Translate("Liste.Dpkt_hinzu"),
                ImageLib.GetInstanceImage("16_scroll_add.png"), new EventHandler(DpktListAdd_Command));

            ToolStripSeparator s6 = new ToolStripSeparator();

            ToolStripMenuItem m6 = new ToolStripMenuItem(LangUtils.Translate("GeheZu_PlanPM"),
               ImageLib.GetInstanceImage("24_cubes_pfeil.bmp"), new EventHandler(SelectPlan));           

            if (Globals.OnlineBetrieb)
            {
                m1.Enabled = m2.Enabled = m7.Enabled = m8.Enabled = false;
            }

            m1.Visible = m2.Visible = m7.Visible = m8.Visible = true;

            if (GetLinkID() == 0)
                m5.Enabled = false;

            m6.Enabled = GetLinkID() != 0;

            if (!b_ShowAll)
                m1.Enabled = false;

            // GetCurrRowCell sets selectedRowIndex to -1 when the click hits a cell. If the grid
            // then reports no selected rows, the clicked row is selected so the commands have a
            // target.
            if (currGrid.selectedRowIndexes.Count < 1)
            {
                if (currRow != null)
                {
                    currGrid.selectedRowIndex = MsGridUtils.GetRowIndex(currGrid, currRow);
                }
            }

            // With more than one selected row, "add all" and "remove all" are disabled.
            if (((CMSGrid)sender).selectedRowIndexes.Count > 1)
            {
                m2.Enabled = m8.Enabled = false;
            }

            if (m_Modbus.IsRomutec)
            {
                m1.Visible = m2.Visible = m7.Visible = m8.Visible = s6.Visible = false;
            }

            ctm.Items.AddRange(new ToolStripItem[] { m6, s6, m1, m2, m7, m8, s8, m5 });
            Point pt = ((Control)sender).PointToScreen(new Point(e.X + 2, e.Y + 2));
            ctm.Show(pt);
        }

        /// <summary>
        /// Adds each selected row through AddHolding or AddCoil, which skip rows already ticked;
        /// with the selected-only filter the grid is rebuilt by the timer.
        /// </summary>
        public void ListAdd_Command(object sender, EventArgs e)
        {
            if (currGrid == null)
                return;

            foreach (int i in currGrid.selectedRowIndexes)
            {
                if (currGrid == msGrid2)
                    AddHolding(i);
                else if (currGrid == msGrid3)
                    AddCoil(i);
            }

            if (!b_ShowAll)
            {
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Adds a copy of every template entry whose register is not yet selected; the timer always
        /// rebuilds both grids so the checkboxes match the lists.
        /// </summary>
        private void ListAdd_All_Command(object sender, EventArgs e)
        {
            if (currGrid == msGrid2)
            {
                foreach (ModbusHolding dpkt in m_Xml_Holdings.Values)
                {
                    if (tmp_HoldingList.ContainsKey(dpkt.Register))
                        continue;

                    ModbusHolding dpktNew = new ModbusHolding(dpkt);
                    tmp_HoldingList.Add(dpktNew.Register, dpktNew);
                }
            }
            if (currGrid == msGrid3)
            {
                foreach (ModbusCoil dpkt in m_Xml_Coils.Values)
                {
                    if (tmp_CoilList.ContainsKey(dpkt.Register))
                        continue;

                    ModbusCoil dpktNew = new ModbusCoil(dpkt);
                    tmp_CoilList.Add(dpktNew.Register, dpktNew);
                }
            }
            timer1.Enabled = true;
        }

        /// <summary>
        /// Removes each selected row that is ticked and not linked from the working list of its
        /// grid.
        /// </summary>
        public void ListRemove_Command(object sender, EventArgs e)
        {
            if (currGrid == msGrid2)
            {
                foreach (int i in currGrid.selectedRowIndexes)
                {
                    RemoveHolding(i);
                }
            }
            if (currGrid == msGrid3)
            {
                foreach (int i in currGrid.selectedRowIndexes)
                {
                    RemoveCoil(i);
                }
            }

            if (!b_ShowAll)
            {
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Walks every row index of the clicked grid; RemoveHolding and RemoveCoil skip unticked
        /// rows and linked points.
        /// </summary>
        public void ListRemoveAll_Command(object sender, EventArgs e)
        {
            if (currGrid == null)
                return;

            for (int i = 0; i < currGrid.rows.Count; i++)
            {
                if (currGrid == msGrid2)
                    RemoveHolding(i);
                else if (currGrid == msGrid3)
                    RemoveCoil(i);
            }
            if (!b_ShowAll)
            {
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Needs a point ID, a link and a matching entry in admin_ht. The point ID is added to the
        /// global ID list, which is created on first use, and an AddHwLink message is sent.
        /// </summary>
        public void DpktListAdd_Command(object sender, EventArgs e)
        {
            uint dpktId = GetDpktID();
            if (dpktId == 0)
                return;

            uint link = GetLinkID();
            if (link == 0)
                return;

            if (!admin_ht.ContainsKey(link))
                return;

            ItemModbusObject admin = (ItemModbusObject)admin_ht[link];

            if (Globals.Dpkt_ID_Liste == null)
            {
                Globals.Dpkt_ID_Liste = new IdListe();
            }

            IdListe idListe = (IdListe)Globals.Dpkt_ID_Liste;
            idListe.Add(dpktId);

            b_modified = true;

            HwMsgUtils.SendMessage(EventHint.AddHwLink);
        }

        /// <summary>
        /// Takes the plan index and admin ID from the link's admin entry. It raises a synchronous
        /// request to show the plan view, then an asynchronous plan selection, and closes the
        /// dialog.
        /// </summary>
        private void SelectPlan(object sender, EventArgs e)
        {
            uint id = GetLinkID();
            if (id == 0)
                return;

            if (!admin_ht.ContainsKey(id))
                return;

            ItemModbusObject admin = (ItemModbusObject)admin_ht[id];

            int PlanIndex = (int)admin.IdPlan;

            int newPMVariante = (int)admin.IdAdmin;

            Globals.GrafProMessenger.RaiseSyncNotify(this,
                new SaPlugInEventArgs(EventHint.PlanAnzeigen, (string)null));

            Globals.GrafProMessenger.RaiseAsyncNotify(this,
                new SaPlugInEventArgs(EventHint.SelectPlan,
                Globals.AnlageName,
                PlanIndex,
                newPMVariante)
                );

            Close();
        }

        /// <summary>
        /// Uses the clicked row, or the parent row of the clicked cell. It returns 0 when the last
        /// cell (the path column) is empty or the tag is not a Modbus point; otherwise it returns
        /// the point's link ID.
        /// </summary>
        private uint GetLinkID()
        {
            if (currRow == null && currCell == null)
                return 0;

            CGridRow row = currRow;
            if (row == null)
                row = currCell.parentRow;

            if (row == null)
                return 0;

            int idx = row.cells.Count - 1;

            if (((CGridTextCell)row.cells[idx]).Value == "")
                return 0;

            if (!(row.tag is ModbusDpkt))
                return 0;

            ModbusDpkt dpkt = (ModbusDpkt)row.tag;
            return dpkt.IDLink;
        }

        /// <summary>
        /// Same row lookup and tests as GetLinkID, but returns the point's own ID.
        /// </summary>
        private uint GetDpktID()
        {
            if (currRow == null && currCell == null)
                return 0;

            CGridRow row = currRow;
            if (row == null)
                row = currCell.parentRow;

            if (row == null)
                return 0;

            int idx = row.cells.Count - 1;

            if (((CGridTextCell)row.cells[idx]).Value == "")
                return 0;

            if (!(row.tag is ModbusDpkt))
                return 0;

            ModbusDpkt dpkt = (ModbusDpkt)row.tag;
            return dpkt.ID;
        }
        
        /// <summary>
        /// Records the grid, row and cell under a click. When the sender is not a grid, all three
        /// are cleared and msGrid_MouseClick stops.
        /// </summary>
        private void GetCurrRowCell(object sender, MouseEventArgs e)
        {
            if (sender is CMSGrid)
            {
                currGrid = (CMSGrid)sender;
                int currRowIdx = currGrid.getRowAt(e.Y);
                if (currRowIdx >= 0)
                    currRow = currGrid.rows[currRowIdx];
                else
                    currRow = null;

                currCell = currGrid.getCellAtScreen(e.X, e.Y);
            }
            else
            {
                currGrid = null;
                currRow = null;
                currCell = null;
            }

            if (currCell != null)
            {
                currGrid.selectedRowIndex = -1;
            }
        }

        /// <summary>
        /// Ticks the row and adds its holding only when getHolding finds an unticked checkbox in
        /// cell 0 and a holding tag.
        /// </summary>
        private void AddHolding(int index)
        {
            CGridRow row = currGrid.rows[index];
            ModbusHolding holding = getHolding(index);
            if (holding != null)
            {
                tmp_HoldingList.Add(holding.Register, holding);
                ((CGridCheckBoxCell)row.cells[0]).Value = true;
            }
        }

        /// <summary>
        /// Returns null for rows whose first cell is not a checkbox, is already ticked, or whose
        /// tag is not a holding.
        /// </summary>
        private ModbusHolding getHolding(int index)
        {
            CGridRow row = currGrid.rows[index];
            if (row.cells[0] is CGridCheckBoxCell)
            {
                if (((CGridCheckBoxCell)row.cells[0]).Value == false)
                {
                    if (row.tag is ModbusHolding)
                    {
                        return (ModbusHolding)row.tag;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Coil counterpart of AddHolding, with the same cell-0 checkbox rule.
        /// </summary>
        private void AddCoil(int index)
        {
            CGridRow row = currGrid.rows[index];
            ModbusCoil coil = getCoil(index);
            if (coil != null)
            {
                tmp_CoilList.Add(coil.Register, coil);
                ((CGridCheckBoxCell)row.cells[0]).Value = true;
            }
        }

        private ModbusCoil getCoil(int index)
        {
            CGridRow row = currGrid.rows[index];
            if (row.cells[0] is CGridCheckBoxCell)
            {
                if (((CGridCheckBoxCell)row.cells[0]).Value == false)
                {
                    if (row.tag is ModbusCoil)
                    {
                        return (ModbusCoil)row.tag;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Only ticked rows holding an unlinked holding are unticked and removed; linked points
        /// stay selected.
        /// </summary>
        private void RemoveHolding(int index)
        {
            CGridRow row = currGrid.rows[index];
            if (row.cells[0] is CGridCheckBoxCell)
            {
                if (((CGridCheckBoxCell)row.cells[0]).Value == true)
                {
                    if (row.tag is ModbusHolding)
                    {
                        ModbusHolding holding = (ModbusHolding)row.tag;
                        if (holding.IDLink != 0)
                            return;

                        tmp_HoldingList.Remove(holding.Register);
                        ((CGridCheckBoxCell)row.cells[0]).Value = false;
                    }
                }
            }
        }

        /// <summary>
        /// Coil counterpart of RemoveHolding; linked coils stay selected.
        /// </summary>
        private void RemoveCoil(int index)
        {
            CGridRow row = currGrid.rows[index];
            if (row.cells[0] is CGridCheckBoxCell)
            {
                if (((CGridCheckBoxCell)row.cells[0]).Value == true)
                {
                    if (row.tag is ModbusCoil)
                    {
                        ModbusCoil coil = (ModbusCoil)row.tag;
                        if (coil.IDLink != 0)
                            return;

                        tmp_CoilList.Remove(coil.Register);
                        ((CGridCheckBoxCell)row.cells[0]).Value = false;
                    }
                }
            }
        }

        #endregion

        #region Romutec
        /// <summary>
        /// The card's base address comes from the type property's "Adr" item. The card's old points
        /// are removed from TempListe by the property name, the points for the new type are built
        /// and added by register, and both grids are marked stale so they are rebuilt when shown.
        /// </summary>
        private void SelectRomutecCard(SaZahlenwert zahl, string strNew, string strOld)
        {
            if (strNew == strOld)
                return;

            b_modified = true;

            SaProperty pTyp = m_pTypen.Find(zahl.Name);
            if (pTyp == null)
                return;

            RomutecModul modul = new RomutecModul(pTyp);
            uint adr = pTyp.GetItemUInt("Adr");

            SaRomutecDpkt.RemoveDpkt(TempListe, pTyp.Name);

            XML_ModbusGeraet templ = m_Modbus.GetModbusTemplate();

            ModbusDpktRegList cardDpkts = SaRomutecDpkt.MakeDpktRegList(m_Modbus, adr, modul, strNew);

            foreach (ModbusDpkt d in cardDpkts.Values)
                TempListe.Add(d.Register, d);

            a_new = true;
            b_new = true;
        }
        #endregion

        private void msGrid3_beginCellEdit(object sender,
	        System.ComponentModel.CancelEventArgs e)
	    {
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and connects their event handlers: cell edits for all three grids,
        /// right-clicks for the two point grids, the tab change, both radio buttons, the timer, and
        /// the form's load and close events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditModbus));
            CNotifyList<CGridColumnHeader> cNotifyList1 = new CNotifyList<CGridColumnHeader>();
            CMSGridState cmsGridState1 = new CMSGridState();
            CNotifyList<CGridRow> cNotifyList2 = new CNotifyList<CGridRow>();
            CNotifyList<int> cNotifyList3 = new CNotifyList<int>();
            CNotifyList<CGridRow> cNotifyList4 = new CNotifyList<CGridRow>();
            CNotifyList<CGridColumnHeader> cNotifyList5 = new CNotifyList<CGridColumnHeader>();
            CMSGridState cmsGridState2 = new CMSGridState();
            CNotifyList<CGridRow> cNotifyList6 = new CNotifyList<CGridRow>();
            CNotifyList<int> cNotifyList7 = new CNotifyList<int>();
            CNotifyList<CGridRow> cNotifyList8 = new CNotifyList<CGridRow>();
            CNotifyList<CGridColumnHeader> cNotifyList9 = new CNotifyList<CGridColumnHeader>();
            CMSGridState cmsGridState3 = new CMSGridState();
            CNotifyList<CGridRow> cNotifyList10 = new CNotifyList<CGridRow>();
            CNotifyList<int> cNotifyList11 = new CNotifyList<int>();
            CNotifyList<CGridRow> cNotifyList12 = new CNotifyList<CGridRow>();
            this.m_ctrlApplyButton = new System.Windows.Forms.Button();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.tabPage1 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.msGrid1 = new CMSGrid();
            this.tabControl1 = new Crownwood.DotNetMagic.Controls.TabControl();
            this.tabPage2 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.msGrid2 = new CMSGrid();
            this.tabPage3 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.msGrid3 = new CMSGrid();
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lbComment = new System.Windows.Forms.Label();
            this.tabPage1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ctrlApplyButton
            // 
            this.m_ctrlApplyButton.AccessibleName = "btnApply";
            this.m_ctrlApplyButton.Location = new System.Drawing.Point(1170, 633);
            this.m_ctrlApplyButton.Name = "m_ctrlApplyButton";
            this.m_ctrlApplyButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlApplyButton.TabIndex = 3;
            this.m_ctrlApplyButton.Text = "Übernehmen";
            this.m_ctrlApplyButton.Click += new System.EventHandler(this.m_ctrlApplyButton_Click);
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.AccessibleName = "btnOK1";
            this.m_ctrlOKButton.Location = new System.Drawing.Point(972, 633);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.msGrid1);
            this.tabPage1.Image = ((System.Drawing.Image)(resources.GetObject("tabPage1.Image")));
            this.tabPage1.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Location = new System.Drawing.Point(1, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage1.Selected = false;
            this.tabPage1.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Size = new System.Drawing.Size(1240, 573);
            this.tabPage1.TabIndex = 4;
            this.tabPage1.Title = "$modAllgemeines";
            this.tabPage1.ToolTip = "Page";
            // 
            // msGrid1
            // 
            this.msGrid1.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid1.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid1.columnHeaderHeight = 20;
            this.msGrid1.columnHeaders = cNotifyList1;
            this.msGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msGrid1.drawBorder = true;
            this.msGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid1.gridState = cmsGridState1;
            this.msGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid1.Location = new System.Drawing.Point(0, 0);
            this.msGrid1.multiselect = false;
            this.msGrid1.Name = "msGrid1";
            this.msGrid1.rowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid1.rowHeadersWidth = 30;
            this.msGrid1.rowHeight = 24;
            this.msGrid1.rows = cNotifyList2;
            this.msGrid1.selectedRow = null;
            this.msGrid1.selectedRowIndex = -1;
            this.msGrid1.selectedRowIndexes = cNotifyList3;
            this.msGrid1.selectedRows = cNotifyList4;
            this.msGrid1.Size = new System.Drawing.Size(1240, 573);
            this.msGrid1.TabIndex = 9;
            this.msGrid1.Text = "Bezeichnung";
            this.msGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid1.toolTip = null;
            this.msGrid1.toolTipText = "";
            this.msGrid1.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid1_endCellEdit);
            this.msGrid1.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid1_beginCellEdit);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.tabControl1.IDE2005HeaderBorder = true;
            this.tabControl1.Location = new System.Drawing.Point(16, 16);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.OfficeDockSides = false;
            this.tabControl1.OfficeHeaderBorder = true;
            this.tabControl1.OfficeStyle = (Crownwood.DotNetMagic.Controls.OfficeStyle)3;
            this.tabControl1.SelectedIndex = 2;
            this.tabControl1.ShowArrows = false;
            this.tabControl1.ShowClose = false;
            this.tabControl1.ShowDropSelect = false;
            this.tabControl1.Size = new System.Drawing.Size(1242, 598);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tabPage1,
            this.tabPage2,
            this.tabPage3});
            this.tabControl1.TextTips = true;
            this.tabControl1.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl1_SelectionChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.msGrid2);
            this.tabPage2.Image = ((System.Drawing.Image)(resources.GetObject("tabPage2.Image")));
            this.tabPage2.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Location = new System.Drawing.Point(1, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage2.Selected = false;
            this.tabPage2.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Size = new System.Drawing.Size(1240, 573);
            this.tabPage2.TabIndex = 5;
            this.tabPage2.Title = "$modAnalogwerte";
            this.tabPage2.ToolTip = "Page";
            // 
            // msGrid2
            // 
            this.msGrid2.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid2.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid2.columnHeaderHeight = 20;
            this.msGrid2.columnHeaders = cNotifyList5;
            this.msGrid2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msGrid2.drawBorder = true;
            this.msGrid2.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid2.gridState = cmsGridState2;
            this.msGrid2.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid2.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid2.Location = new System.Drawing.Point(0, 0);
            this.msGrid2.multiselect = true;
            this.msGrid2.Name = "msGrid2";
            this.msGrid2.rowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid2.rowHeadersWidth = 30;
            this.msGrid2.rowHeight = 24;
            this.msGrid2.rows = cNotifyList6;
            this.msGrid2.selectedRow = null;
            this.msGrid2.selectedRowIndex = -1;
            this.msGrid2.selectedRowIndexes = cNotifyList7;
            this.msGrid2.selectedRows = cNotifyList8;
            this.msGrid2.Size = new System.Drawing.Size(1240, 573);
            this.msGrid2.TabIndex = 10;
            this.msGrid2.Text = "Bezeichnung";
            this.msGrid2.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid2.toolTip = null;
            this.msGrid2.toolTipText = "";
            this.msGrid2.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid2_endCellEdit);
            this.msGrid2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseClick);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.msGrid3);
            this.tabPage3.Image = ((System.Drawing.Image)(resources.GetObject("tabPage3.Image")));
            this.tabPage3.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage3.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage3.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage3.Location = new System.Drawing.Point(1, 24);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage3.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage3.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage3.Size = new System.Drawing.Size(1240, 573);
            this.tabPage3.TabIndex = 6;
            this.tabPage3.Title = "$modBinaerwerte";
            this.tabPage3.ToolTip = "Page";
            // 
            // msGrid3
            // 
            this.msGrid3.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid3.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid3.columnHeaderHeight = 20;
            this.msGrid3.columnHeaders = cNotifyList9;
            this.msGrid3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msGrid3.drawBorder = true;
            this.msGrid3.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid3.gridState = cmsGridState3;
            this.msGrid3.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid3.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid3.Location = new System.Drawing.Point(0, 0);
            this.msGrid3.multiselect = true;
            this.msGrid3.Name = "msGrid3";
            this.msGrid3.rowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid3.rowHeadersWidth = 30;
            this.msGrid3.rowHeight = 24;
            this.msGrid3.rows = cNotifyList10;
            this.msGrid3.selectedRow = null;
            this.msGrid3.selectedRowIndex = -1;
            this.msGrid3.selectedRowIndexes = cNotifyList11;
            this.msGrid3.selectedRows = cNotifyList12;
            this.msGrid3.Size = new System.Drawing.Size(1240, 573);
            this.msGrid3.TabIndex = 0;
            this.msGrid3.Text = "Bezeichnung";
            this.msGrid3.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid3.toolTip = null;
            this.msGrid3.toolTipText = "";
            this.msGrid3.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid3_endCellEdit);
            this.msGrid3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseClick);
            this.msGrid3.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid3_beginCellEdit);
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(1071, 633);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlCancelButton.TabIndex = 2;
            this.m_ctrlCancelButton.Text = "Abbrechen";
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(17, 629);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(85, 17);
            this.radioButton1.TabIndex = 4;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "radioButton1";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.Visible = false;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(17, 645);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(85, 17);
            this.radioButton2.TabIndex = 5;
            this.radioButton2.Text = "radioButton2";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.Visible = false;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // timer1
            // 
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lbComment
            // 
            this.lbComment.AutoSize = true;
            this.lbComment.Location = new System.Drawing.Point(569, 633);
            this.lbComment.Name = "lbComment";
            this.lbComment.Size = new System.Drawing.Size(187, 13);
            this.lbComment.TabIndex = 24;
            this.lbComment.Text = "Kommentar im Offline Betrieb änderbar";
            // 
            // FormEditModbus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1270, 668);
            this.Controls.Add(this.lbComment);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.m_ctrlApplyButton);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditModbus";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormEditModbus";
            this.Load += new System.EventHandler(this.FormEditModbus_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormEditModbus_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEditModbus_FormClosing);
            this.tabPage1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
	}
}
