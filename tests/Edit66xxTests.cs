/*
 * Drives the device dialog FormEdit66xx on a test project, through its controls and, where needed,
 * its private members. The tests cover the channel grids and the channel dialog, the channel
 * context menu, the general tab with addresses, IP and Modbus mode, BACnet activation, the Modbus
 * and BACnet tabs, and the OK, Apply, Cancel and step buttons. The helpers in the Driving region
 * open a dialog for a device ID, switch tabs, find a property row by its tag, turn a grid cell
 * into mouse coordinates and type into the grid's in-place editor. Modal runs an action while a
 * timer answers each new window, so that modal dialogs opened by the code can be driven and their
 * texts collected. Empfaenger records the hints the dialog sends through the messenger, and a
 * second class runs the dialog online against a connected controller on station 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IPAddressControlLib;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using SaInterface;
using Xunit;
using CTabControl = Crownwood.DotNetMagic.Controls.TabControl;
using CTabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace GProHwForms.Tests
{
    /// <summary>The jobs of the device dialog FormEdit66xx, driven through its controls.</summary>
    public class Edit66xxTests
    {
        #region Driving
        /// <summary>
        /// Looks the device up by IdGeraet in the current project, and First throws if none
        /// matches. StepEnabled is set before showing, which the step test relies on when it clicks
        /// btnNext.
        /// </summary>
        private static FormEdit66xx Oeffnen(uint idGeraet)
        {
            XML_Geraet geraet = Daten.CurrentProjekt.AlleGeraete().First(g => g.IdGeraet == idGeraet);
            FormEdit66xx dlg = new FormEdit66xx(geraet);
            dlg.StepEnabled = true;
            dlg.Show();
            return dlg;
        }

        private static CMSGrid Tab(FormEdit66xx dlg, string page, string grid)
        {
            // The tab page is a private field of the dialog, read by reflection, and it is
            // selected before its grid is looked up.
            FormDriver.Find<CTabControl>(dlg, "tabControl1").SelectedTab = (CTabPage)FormDriver.Field(dlg, page);
            return FormDriver.Find<CMSGrid>(dlg, grid);
        }

        /// <summary>The value cell of the property row, or null.</summary>
        private static CGridCell Zelle(CMSGrid grid, string name)
        {
            foreach (CGridRow row in grid.rows)
            {
                // The property name is the string tag of the row's first cell, and that same first
                // cell is returned as the value cell. A name not in the grid, such as a row hidden
                // for the current Modbus mode, gives null.
                if (MsGridUtils.GetStrTag(row.cells[0]) == name) return row.cells[0];
            }
            return null;
        }

        private static MouseEventArgs Maus(CMSGrid grid, CGridCell cell, MouseButtons button)
        {
            // x starts at 1 plus the row header width plus 4, then adds the width of every column
            // to the left; y is the middle of row r below the column header. For example, column 3
            // with row headers 20 wide and columns 50 wide each gives x = 1 + 20 + 4 + 150 = 175.
            int r = grid.rows.IndexOf(cell.parentRow), c = cell.parentRow.cells.IndexOf(cell);
            int x = 1 + grid.rowHeadersWidth + 4;
            for (int i = 0; i < c; i++) x += grid.columnHeaders[i].width;
            return new MouseEventArgs(button, 1, x, 1 + grid.columnHeaderHeight + r * grid.rowHeight + grid.rowHeight / 2, 0);
        }

        internal static void Klick(CMSGrid grid, CGridCell cell, MouseButtons button = MouseButtons.Left)
        {
            MouseEventArgs e = Maus(grid, cell, button);
            // Both events are raised, MouseDown first, in the order a real click produces them.
            FormDriver.Call(grid, "OnMouseDown", e);
            FormDriver.Call(grid, "OnMouseClick", e);
        }

        /// <summary>Types or picks the text in the cell's in-place editor and ends it with Enter.</summary>
        private static void Eingabe(CMSGrid grid, CGridCell cell, string text)
        {
            Klick(grid, cell);
            // The click must have opened exactly one TextBox or ComboBox inside the grid, or
            // Single throws; the Enter key then commits the edit.
            Control editor = grid.Controls.Cast<Control>().Single(c => c is TextBox || c is ComboBox);
            editor.Text = text;
            FormDriver.Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        }

        /// <summary>
        /// Runs the action; every window it opens (message boxes too) goes to antwort. Returns
        /// their texts: a message box's message, else the title.
        /// </summary>
        internal static List<string> Modal(Action action, Action<Form> antwort)
        {
            // Windows already open before the action are excluded, and each handled window is
            // added here too, so each one is answered only once.
            List<Form> vorher = Application.OpenForms.Cast<Form>().ToList();
            List<string> texte = new List<string>();
            Exception fehler = null;
            // A WinForms timer ticks from the UI thread's message loop, which keeps running while
            // a modal dialog or message box is shown inside action, so each tick can find the
            // window that has just opened.
            Timer timer = new Timer { Interval = 20 };
            timer.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Visible && !vorher.Contains(o));
                if (f == null) return;
                vorher.Add(f);
                // A window of type MessageBoxForm keeps its message in the private field
                // msgbox_text; any other window reports its title.
                texte.Add(f.GetType().Name == "MessageBoxForm" ? (string)FormDriver.Field(f, "msgbox_text") : f.Text);
                // later, so that a window the answer opens is seen by the next tick
                f.BeginInvoke(new Action(() =>
                {
                    // An exception from the answer is kept and the window is cancelled, so action
                    // can return; the exception is rethrown afterwards.
                    try { antwort(f); }
                    catch (Exception ex) { fehler = ex; f.DialogResult = DialogResult.Cancel; }
                }));
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            if (fehler != null) throw fehler;
            return texte;
        }

        private static void Ok(Form f)
        {
            f.DialogResult = DialogResult.OK;
        }

        private static void Klick(Control root, string button)
        {
            FormDriver.Find<Button>(root, button).PerformClick();
        }

        /// <summary>Collects the hints the dialog sends to the other views.</summary>
        private class Empfaenger : IMessengerNotify
        {
            /// <summary>
            /// Notifications may arrive on another thread, so adds and reads lock the list; Liste
            /// returns a snapshot of the hints alone.
            /// </summary>
            public readonly List<SaPlugInEventArgs> Hints = new List<SaPlugInEventArgs>();

            public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
            {
                lock (Hints) Hints.Add(args);
                return 0;
            }

            public List<EventHint> Liste
            {
                get { lock (Hints) return Hints.Select(h => h.Hint).ToList(); }
            }
        }
        #endregion

        [Fact]
        public void ChannelGridsListTheChannelsAndStepThroughThemInTheChannelDialog()
        {
            TestProjekt.Open();
            FormEdit66xx dlg = Oeffnen(11);
            CMSGrid eingaenge = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
            Assert.Equal(3, eingaenge.rows.Count);
            // Compares the first seven cells of the first input row; column 9 holds the backslash
            // path of the linked object.
            Assert.Equal(new[] { "E1", "E1", "$KT_PT1000".TranslateCond(), "Aussentemperatur", "", "°C", "Nordseite" }, eingaenge.rows[0].cells.Cast<CGridCell>().Take(7).Select(MsGridUtils.GetValue).ToArray());
            Assert.Equal("Heizung\\Heizkreis 1\\AT_Fuehler", MsGridUtils.GetValue(eingaenge.rows[0].cells[9]));

            CMSGrid ausgaenge = Tab(dlg, "tabPage3", "msGrid3");
            // A1, > to A2, > to A3, then closed
            List<string> kanaele = new List<string>();
            // Double-clicking the first output opens the channel dialog modally. Each answer
            // records the shown channel name and presses next twice, so the same dialog shows A2
            // and A3 before cancel closes it.
            Modal(() => FormDriver.Call(ausgaenge, "OnDoubleClick", Maus(ausgaenge, ausgaenge.rows[0].cells[3], MouseButtons.Left)), f =>
            {
                kanaele.Add(FormDriver.Find<Label>(f, "valKanalname").Text);
                Klick(f, kanaele.Count < 3 ? "btnNext" : "m_ctrlCancelButton");
            });
            Assert.Equal(new[] { "A1", "A2", "A3" }, kanaele.ToArray());
            dlg.Close();
        }

        /// <summary>Right-clicks the channel's row (as the menu needs) and runs the menu command.</summary>
        private static void Menue(FormEdit66xx dlg, CMSGrid grid, string fixName, string befehl)
        {
            // The row's tag is its XML_EA channel, matched by FixName.
            CGridRow row = grid.rows.Cast<CGridRow>().First(r => ((XML_EA)r.tag).FixName == fixName);
            Klick(grid, row.cells[3], MouseButtons.Right);
            // The command handler is private and is invoked by name with a null sender.
            FormDriver.Call(dlg, befehl, null, EventArgs.Empty);
        }

        [Fact]
        public void ChannelMenuMovesCopiesDeletesChecksAndCollectsChannels()
        {
            Anlage anlage = TestProjekt.Open();
            Empfaenger empf = new Empfaenger();
            GpMessengerClient client = Globals.GrafProMessenger.CreateClient(empf);
            XML_Geraet cpu = (XML_Geraet)HwInfo.FindCpuByAsId(1).Geraet;
            // Reads the channel from the CPU model each time it is called, so every check sees the
            // state left by the last command.
            Func<string, XML_EA> ea = name => cpu.FindEA(name);
            FormEdit66xx dlg = Oeffnen(11);
            CMSGrid grid = Tab(dlg, "tabPage3", "msGrid3");
            try
            {
                Menue(dlg, grid, "A1", "CheckSet");
                // CheckSet stamps the channel with the translated OK text followed by a comma, and
                // the value reaches the configuration file at once.
                Assert.StartsWith(LangUtils.Translate("GrafPro.BtnOK") + ", ", ea("A1").Check);
                Assert.Contains("Check=\"" + ea("A1").Check + "\"", File.ReadAllText(anlage.HwCfg.Datei));
                Menue(dlg, grid, "A1", "CheckReset");
                Assert.Equal("", ea("A1").Check);

                // copy to the clipboard and paste from it (which takes it off the clipboard): the
                // name gets the prefix C_, then CC_
                Menue(dlg, grid, "A2", "CopyScratch");
                Action<Form> auswahl = f =>
                {
                    // Any other window, such as a question before pasting, is answered Yes; in the
                    // clipboard window the first entry is selected and confirmed.
                    if (!(f is FormEAClipboard)) { f.DialogResult = DialogResult.Yes; return; }
                    CMSGrid liste = FormDriver.Find<CMSGrid>(f, "msGrid");
                    Klick(liste, liste.rows[0].cells[0]);
                    Klick(f, "m_ctrlOKButton");
                };
                Modal(() => Menue(dlg, grid, "A3", "PasteScratch"), auswahl);
                Assert.Equal("C_Heizungspumpe", ea("A3").Eigenname);
                // The pasted copy takes only the name, and FB stays 0.
                Assert.Equal((uint)0, ea("A3").FB);
                Menue(dlg, grid, "A2", "CopyScratch");
                List<string> texte = Modal(() => Menue(dlg, grid, "A3", "PasteScratch"), auswahl);
                // Pasting onto a channel that already has a name shows this warning as the second
                // window.
                Assert.Equal(LangUtils.Translate("EAKanal_EinfuegenWarnung"), texte[1]);
                Assert.Equal("CC_Heizungspumpe", ea("A3").Eigenname);

                Menue(dlg, grid, "A3", "DelDpkt");
                Assert.Equal("", ea("A3").Eigenname);

                // cut and paste moves name and link; an analog target does not fit a binary channel
                Menue(dlg, grid, "A2", "CutDpkt");
                Klick(grid, grid.rows[0].cells[3], MouseButtons.Right);
                // PasteDpkt_enabled is a private query, called after a right click has picked the
                // target: row 0 is refused and row 2 accepted.
                Assert.False((bool)FormDriver.Call(dlg, "PasteDpkt_enabled"));
                Klick(grid, grid.rows[2].cells[3], MouseButtons.Right);
                Assert.True((bool)FormDriver.Call(dlg, "PasteDpkt_enabled"));
                FormDriver.Call(dlg, "PasteDpkt", null, EventArgs.Empty);
                Assert.Equal("Heizungspumpe", ea("A3").Eigenname);
                Assert.Equal((uint)0x05000002, ea("A3").FB);
                Assert.Equal("", ea("A2").Eigenname);
                Assert.Equal((uint)0, ea("A2").FB);
                Assert.Contains("Heizung\\Heizkreis 1\\HK_Pumpe", MsGridUtils.GetValue(grid.rows[2].cells[9]));

                // Cleared so that the list commands start from an empty list.
                Globals.Dpkt_ID_Liste = null;
                Menue(dlg, grid, "A1", "ListAdd_Command");
                Assert.Equal(new uint[] { 0x01010101 }, ((IdListe)Globals.Dpkt_ID_Liste).ToArray());
                Menue(dlg, grid, "A1", "ListAdd_All_Command");
                Assert.Equal(4, ((IdListe)Globals.Dpkt_ID_Liste).Count);
                // Each of the two list commands sends one CPU110 hint.
                Assert.Equal(new[] { EventHint.CPU110, EventHint.CPU110 }, empf.Liste.ToArray());
                // Cleared so that only the hints of the plan jump are compared below.
                empf.Hints.Clear();

                // go to the plan of the linked function block; the dialog closes
                Menue(dlg, grid, "A3", "SelectPlan");
                // HWC117 may arrive later from another thread, so this polls up to 100 times at 20
                // ms, about two seconds.
                for (int i = 0; i < 100 && !empf.Liste.Contains(EventHint.HWC117); i++) System.Threading.Thread.Sleep(20);
                SaPlugInEventArgs plan = empf.Hints.Last();
                Assert.Equal(new[] { EventHint.PMC1001, EventHint.HWC117 }, empf.Liste.ToArray());
                Assert.Equal(anlage.Name, plan.Daten);
                Assert.Equal(3, plan.PlanID);
                // The hint carries the project name, plan 3 and the function block ID that the cut
                // and paste gave A3.
                Assert.Equal(0x05000002, plan.ID);
                Assert.False(dlg.Visible);
            }
            finally
            {
                client.Terminate();
            }
        }

        [Fact]
        public void ModbusModeTextsMapToCodes()
        {
            SaProperty prop = new SaProperty("Schnittstelle3");
            // Six codes yield five texts, none of them for code 4.
            prop.Werteliste = new List<string> { "0", "1", "2", "3", "4", "256" };
            Assert.Equal(new[] { "-", "Modbus RTU Master", "Modbus RTU Slave", "Modbus TCP Client", "aktiv" }, FormEdit66xx.CreateWerteListeFrom(prop));
        }

        [Fact]
        public void GeneralTabTakesAddressesIpAndModbusMode()
        {
            Anlage anlage = TestProjekt.Open();
            FormEdit66xx io = Oeffnen(12);
            Assert.Contains(LangUtils.Translate("$Automationsstation") + "_01", io.Text);
            // Device 12 is an I/O device of the first station; its logical address box offers
            // MaxIoAdr entries and shows 2.
            CGridComboBoxCell logAdr = (CGridComboBoxCell)Zelle(Tab(io, "tabPage1", "msGrid1"), "LogAdr");
            Assert.Equal("2", logAdr.Value);
            Assert.Equal(Automationsstationen.MaxIoAdr, logAdr.items.Count);
            io.Close();

            FormEdit66xx dlg = Oeffnen(11);
            CTabControl tabs = FormDriver.Find<CTabControl>(dlg, "tabControl1");
            CTabPage modbus = (CTabPage)FormDriver.Field(dlg, "tabPage4"), modbusEx = (CTabPage)FormDriver.Field(dlg, "tabPage_ModbusEx");
            CMSGrid grid = Tab(dlg, "tabPage1", "msGrid1");
            // The CPU's station box offers one entry fewer than MaxStation.
            Assert.Equal(Automationsstationen.MaxStation - 1, ((CGridComboBoxCell)Zelle(grid, "Station")).items.Count);

            Modal(() => Klick(grid, Zelle(grid, "IpAdr")), f =>
            {
                IPAddressControl ip = FormDriver.Find<IPAddressControl>(f, "ipAddressControl1");
                string[] teile = "127.0.0.5".Split('.');
                int i = 0;
                foreach (Control feld in ip.Controls) if (feld is TextBox) feld.Text = teile[i++];
                Klick(f, "btnOK");
            });
            Assert.Equal("127.0.0.5", MsGridUtils.GetValue(Zelle(grid, "IpAdr")));

            // Picking a Modbus text commits it and selects the classic Modbus tab; the extended
            // tab is removed, and TCP client hides the BaudRate row.
            Eingabe(grid, Zelle(grid, "Schnittstelle3"), "Modbus TCP Client");
            Assert.Same(modbus, tabs.SelectedTab);
            Assert.False(tabs.TabPages.Contains(modbusEx));
            Assert.Null(Zelle(FormDriver.Find<CMSGrid>(dlg, "msGrid4"), "BaudRate"));

            // slave mode is refused while the CPU has a Modbus device (13); the mode and its tab stay
            grid = Tab(dlg, "tabPage1", "msGrid1");
            // The refusal box is answered with Ok, and it must be the only window that opens.
            List<string> texte = Modal(() => Eingabe(grid, Zelle(grid, "Schnittstelle3"), "Modbus RTU Slave"), Ok);
            Assert.Equal(LangUtils.Translate("Modbus.SlaveNotAllowed"), texte.Single());
            Assert.Equal("Modbus TCP Client", MsGridUtils.GetValue(Zelle(grid, "Schnittstelle3")));
            Assert.True(tabs.TabPages.Contains(modbus));

            // Apply stores the mode as code 3, not as its text.
            Klick(dlg, "m_ctrlApplyButton");
            CpuInfo cpu = HwInfo.FindCpuByAsId(1);
            Assert.Equal("127.0.0.5", cpu.IpAdr);
            Assert.Equal((uint)3, cpu.ModbusStateUI);
            Assert.Contains("Name=\"Schnittstelle3\" Wert=\"3\"", File.ReadAllText(anlage.HwCfg.Datei));
            dlg.Close();
        }

        [Fact]
        public void ActivatingTheBacnetDeviceRefusesAClash()
        {
            Anlage anlage = TestProjekt.Open();
            // A second device object already holding device ID 1001 is added so that activation
            // will clash.
            anlage.BACnet.Objekte.Add(new CSaGPItemBACnetObject { IdBACnet = 0x42000009, IdDevice = 1001, IdGeraet = 99, ObjectName = "AS02", Typ = InterfaceType.MBS_DEVICE });
            FormEdit66xx dlg = Oeffnen(11);
            CTabControl tabs = FormDriver.Find<CTabControl>(dlg, "tabControl1");
            CTabPage bacnet = (CTabPage)FormDriver.Field(dlg, "m_tabPageBacnet");
            SaPropertyList pList = (SaPropertyList)FormDriver.Field(dlg, "m_pList");
            CMSGrid grid = Tab(dlg, "tabPage1", "msGrid1");
            Assert.True(tabs.TabPages.Contains(bacnet));

            // The first click turns the flag off: the BACnet tab disappears and BACnetID becomes
            // 0.
            Klick(grid, Zelle(grid, "BACnetDevice"));
            Assert.False(tabs.TabPages.Contains(bacnet));
            Assert.Equal("0", pList.GetValue("BACnetID"));

            // the device ID 1001 is AS02's too: the clash is shown and the data dialog opens; cancelled, the flag stays off
            List<Form> fenster = new List<Form>();
            // Every window is cancelled; the first is the clash message and the second is the data
            // dialog.
            List<string> texte = Modal(() => Klick(grid, Zelle(grid, "BACnetDevice")), f => { fenster.Add(f); f.DialogResult = DialogResult.Cancel; });
            Assert.Contains(LangUtils.Translate("GrafPro.ActivateBACnetDevice_ErrTxt3"), texte[0]);
            Assert.IsType<FormChangeBACnetDeviceData>(fenster[1]);
            Assert.False(((CGridCheckBoxCell)Zelle(grid, "BACnetDevice")).Value);

            // a free device ID with the object's own name is taken
            Modal(() => Klick(grid, Zelle(grid, "BACnetDevice")), f =>
            {
                if (!(f is FormChangeBACnetDeviceData)) { Ok(f); return; }
                FormDriver.Find<TextBox>(f, "tBox_DeviceID").Text = "1002";
                Klick(f, "m_ctrlApplyButton");
                // If the dialog is still shown after Apply, the answer cancels it.
                if (f.Visible) f.DialogResult = DialogResult.Cancel;
            });
            Assert.True(((CGridCheckBoxCell)Zelle(grid, "BACnetDevice")).Value);
            Assert.Equal((uint)1002, anlage.BACnet.GetBACnetObject(0x42000001).IdDevice);
            // BACnetID is stored as a hex string.
            Assert.Equal("0x42000001", pList.GetValue("BACnetID"));
            Assert.Same(bacnet, tabs.SelectedTab);
            dlg.Close();
        }

        [Fact]
        public void ModbusTabHidesRowsPerModeAndChecksRanges()
        {
            Anlage anlage = TestProjekt.Open();
            XML_Geraet cpu = (XML_Geraet)HwInfo.FindCpuByAsId(1).Geraet;
            // Mode 3 is set in the model before opening, so the grid is built for TCP client, with
            // no SlaveAdr or BaudRate row but with PollDelay.
            cpu.m_PropListStd.SetValue("Schnittstelle3", "3");
            FormEdit66xx dlg = Oeffnen(11);
            CMSGrid grid = Tab(dlg, "tabPage4", "msGrid4");
            Assert.Null(Zelle(grid, "SlaveAdr"));
            Assert.Null(Zelle(grid, "BaudRate"));
            Assert.NotNull(Zelle(grid, "PollDelay"));

            // Entering 50 is refused with a message that names 100, and the cell keeps 1000.
            List<string> texte = Modal(() => Eingabe(grid, Zelle(grid, "RecvTimeout"), "50"), Ok);
            Assert.Contains("100", texte.Single());
            Assert.Equal("1000", MsGridUtils.GetValue(Zelle(grid, "RecvTimeout")));
            Eingabe(grid, Zelle(grid, "RecvTimeout"), "2000");
            // OK copies the Modbus values to the CPU and writes them to the configuration file.
            Klick(dlg, "m_ctrlOKButton");
            Assert.Equal("2000", cpu.m_PListModbus.GetValue("RecvTimeout"));
            Assert.Contains("Name=\"RecvTimeout\" Wert=\"2000\"", File.ReadAllText(anlage.HwCfg.Datei));

            // Mode 2, RTU slave, brings in SlaveAdr and hides PollDelay.
            cpu.m_PropListStd.SetValue("Schnittstelle3", "2");
            dlg = Oeffnen(11);
            grid = Tab(dlg, "tabPage4", "msGrid4");
            Assert.NotNull(Zelle(grid, "SlaveAdr"));
            Assert.Null(Zelle(grid, "PollDelay"));
            dlg.Close();

            // the extended configuration of station 2's CPU (16) is edited in its own tab; OK stores it
            XML_Geraet cpu2 = (XML_Geraet)HwInfo.FindCpuByAsId(2).Geraet;
            dlg = Oeffnen(16);
            FormDriver.Find<CTabControl>(dlg, "tabControl1").SelectedTab = (CTabPage)FormDriver.Field(dlg, "tabPage_ModbusEx");
            GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx ctrl = (GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx)FormDriver.Field(dlg, "ctrlEditModbusEx");
            Assert.Equal(ModbusExtension.Betriebsart.Master, ((ModbusExtension)ctrl.ModbusExtension).Modus);
            ((ModbusExtension)ctrl.ModbusExtension).SlaveAdr = 9;
            // After the value is set, the PropertyGrid's change handler is invoked by hand; it
            // enables Apply, while the CPU's extension keeps 1 until OK.
            FormDriver.Call(ctrl.Controls.OfType<PropertyGrid>().Single(), "OnPropertyValueChanged", new PropertyValueChangedEventArgs(null, 1u));
            Assert.True(FormDriver.Find<Button>(dlg, "m_ctrlApplyButton").Enabled);
            Assert.Equal((uint)1, cpu2.m_oModbusExt.SlaveAdr);
            Klick(dlg, "m_ctrlOKButton");
            Assert.Equal((uint)9, cpu2.m_oModbusExt.SlaveAdr);
            Assert.Contains("<ModbusExtension Modus=\"Master\" SlaveAdr=\"9\"", File.ReadAllText(anlage.HwCfg.Datei));

            // a classic mode picked there shows the Modbus tab; its grid (16 has no classic list) is shown, not left mid-update
            dlg = Oeffnen(16);
            grid = Tab(dlg, "tabPage1", "msGrid1");
            Eingabe(grid, Zelle(grid, "Schnittstelle3"), "Modbus RTU Master");
            Assert.Same(FormDriver.Field(dlg, "tabPage4"), FormDriver.Find<CTabControl>(dlg, "tabControl1").SelectedTab);
            // m_Updating is a private field of the grid, read by reflection.
            Assert.False((bool)FormDriver.Field(FormDriver.Find<CMSGrid>(dlg, "msGrid4"), "m_Updating"));
            dlg.Close();
        }

        [Fact]
        public void BacnetTabListsEditsCreatesAndSavesObjects()
        {
            Anlage anlage = TestProjekt.Open();
            FormEdit66xx dlg = Oeffnen(11);
            CTabPage bacnet = (CTabPage)FormDriver.Field(dlg, "m_tabPageBacnet");
            FormDriver.Find<CTabControl>(dlg, "tabControl1").SelectedTab = bacnet;
            // The help button is visible while the BACnet tab is selected.
            Assert.True(FormDriver.Find<Button>(dlg, "btnHelp").Visible);
            ListView liste = FormDriver.Find<ListView>(bacnet, "lvObjekte");
            // Finds the list row whose third column holds the given name.
            Func<string, ListViewItem> zeile = name => liste.Items.Cast<ListViewItem>().First(i => i.SubItems[2].Text == name);
            Assert.Equal(4, liste.Items.Count);
            // Column 4 holds the translated state for Heizzeiten and the number 3 for Feiertage.
            Assert.Equal(LangUtils.Translate("DlgEditSchedule.State_WP"), zeile("Heizzeiten").SubItems[4].Text.Trim());
            Assert.Equal("3", zeile("Feiertage").SubItems[4].Text);

            zeile("Aussentemperatur").Selected = true;
            // An edit made through btnBearbeiten reaches the project and the file at once, unlike
            // the device's own name below.
            Modal(() => Klick(bacnet, "btnBearbeiten"), f =>
            {
                FormDriver.Find<TextBox>(f, "tbName").Text = "AT Nord";
                Klick(f, "btnOK");
            });
            Assert.Equal("AT Nord", anlage.BACnet.GetBACnetObject(0x42000002).ObjectName);
            Assert.Contains("ObjectName=\"AT Nord\"", File.ReadAllText(anlage.HwCfg.Datei));

            // A new object confirmed unchanged is an analog input on device 1001 and adds a fifth
            // row.
            Modal(() => Klick(bacnet, "btnNeu"), f => Klick(f, "btnOK"));
            CSaGPItemBACnetObject neu = anlage.BACnet.Objekte.Last();
            Assert.Equal(InterfaceType.MBS_ANALOG_INPUT, neu.Typ);
            Assert.Equal((uint)1001, neu.IdDevice);
            Assert.Equal(5, liste.Items.Count);

            // the device's own name goes to the dialog's working copy and reaches the project with OK
            zeile("AS01").Selected = true;
            FormDriver.Find<TextBox>(bacnet, "tbName").Text = "AS01 Nord";
            Klick(bacnet, "btnSpeichern");
            // btnSpeichern puts the name only into the working copy: the project keeps AS01, and
            // Apply becomes enabled.
            Assert.Equal("AS01", anlage.BACnet.GetBACnetObject(0x42000001).ObjectName);
            Assert.True(FormDriver.Find<Button>(dlg, "m_ctrlApplyButton").Enabled);

            // The dialog itself implements IBACnetGrafPro, so the host calls go straight to it.
            IBACnetGrafPro host = dlg;
            string wert, orgName;
            // GetParaInfo finds parameter 0x05000101 together with its name and value.
            Assert.True(host.GetParaInfo(out wert, out orgName, 0x05000101));
            Assert.Equal("HK1_Sollwert = 21.0", orgName + " = " + wert);
            Assert.Equal("degrees-Celsius", host.CreateTabDimensionVorlage().Single(d => d.Text == "°C").Specification);

            // No help is found for 0x05000001, so a single message box answers; a PDF file must
            // still exist for 0x42000001.
            List<string> texte = Modal(() => host.ShowHelp(0x05000001), Ok);
            Assert.Equal(LangUtils.Translate("Hilfe.NichtGefunden", ""), texte.Single());
            Assert.True(File.Exists(BACnetObjectHelpFile.GetFileNamePDF(0x42000001)));

            Klick(dlg, "m_ctrlOKButton");
            Assert.Equal("AS01 Nord", anlage.BACnet.GetBACnetObject(0x42000001).ObjectName);
            Assert.Contains("ObjectName=\"AS01 Nord\"", File.ReadAllText(anlage.HwCfg.Datei));
            // The dialog also implements IBACnetDeviceObject.
            Assert.Equal((uint)1001, ((IBACnetDeviceObject)dlg).IdDevice);
        }

        [Fact]
        public void OkApplyCancelAndStepStoreTheDeviceAndSendTheHints()
        {
            Anlage anlage = TestProjekt.Open();
            Empfaenger empf = new Empfaenger();
            GpMessengerClient client = Globals.GrafProMessenger.CreateClient(empf);
            try
            {
                XML_Geraet cpu = (XML_Geraet)HwInfo.FindCpuByAsId(1).Geraet;
                FormEdit66xx dlg = Oeffnen(11);
                CMSGrid grid = Tab(dlg, "tabPage1", "msGrid1");
                // Cancel discards the edited comment and sends no hints.
                Eingabe(grid, Zelle(grid, "Kommentar"), "verworfen");
                Klick(dlg, "m_ctrlCancelButton");
                Assert.Equal("Zentrale", cpu.Kommentar);
                Assert.Empty(empf.Liste);

                dlg = Oeffnen(11);
                grid = Tab(dlg, "tabPage1", "msGrid1");
                // Clicking the KommSperre check box cell toggles it on.
                Klick(grid, Zelle(grid, "KommSperre"));
                Klick(dlg, "m_ctrlApplyButton");
                Assert.Equal("1", cpu.m_PropListStd.GetValue("KommSperre"));
                Assert.Contains("Name=\"KommSperre\" Wert=\"1\"", File.ReadAllText(anlage.HwCfg.Datei));
                // Apply sends three hints in this order; the second carries a Hashtable holding
                // one change event that names the property and its new value 1.
                Assert.Equal(new[] { EventHint.ECC1392, EventHint.PMC1610, EventHint.PMC1600 }, empf.Liste.ToArray());
                SaObjChangeEvent ev = (SaObjChangeEvent)((System.Collections.Hashtable)empf.Hints[1].Daten).Values.Cast<object>().Single();
                Assert.Equal("KommSperre", ev.Name);
                Assert.Equal((uint)1, ev.NewValue);
                // After applying, Apply stays disabled until the next change.
                Assert.False(FormDriver.Find<Button>(dlg, "m_ctrlApplyButton").Enabled);

                empf.Hints.Clear();
                Eingabe(grid, Zelle(grid, "Kommentar"), "Zentrale Nord");
                Klick(dlg, "m_ctrlOKButton");
                Assert.Equal("Zentrale Nord", cpu.Kommentar);
                // OK sends HWC1504 where Apply sent PMC1610.
                Assert.Equal(new[] { EventHint.ECC1392, EventHint.PMC1600, EventHint.HWC1504 }, empf.Liste.ToArray());

                // > applies, then closes asking the host for the next device
                dlg = Oeffnen(11);
                grid = Tab(dlg, "tabPage1", "msGrid1");
                Eingabe(grid, Zelle(grid, "Einbauort"), "Dach");
                Klick(dlg, "btnNext");
                // btnNext leaves StepTo at 1 for the host, hides the dialog and applies the edit.
                Assert.Equal(1, dlg.StepTo);
                Assert.False(dlg.Visible);
                Assert.Equal("Dach", cpu.m_PropListStd.GetValue("Einbauort"));
            }
            finally
            {
                client.Terminate();
            }
        }
    }

    /// <summary>The device dialog online, against the controller stand-in (station 1).</summary>
    public class Edit66xxOnlineTests : IClassFixture<ControllerFixture>
    {
        /// <summary>
        /// Pumps the message loop for up to 500 rounds of 20 ms, about ten seconds, then asserts
        /// the condition once more so that a timeout fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 500 && !cond(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(cond());
        }

        [Fact]
        public void ShowsLiveValuesAndOpensTheManualValueDialogs()
        {
            TestProjekt.Open();
            // An application form and both online flags are set before connecting; the flags are
            // reset in finally so that later tests run offline.
            Globals.AppForm = new Form();
            Globals.Online = Globals.OnlineBetrieb = true;
            try
            {
                Assert.True(CpuConnectionManager.ModulConnectionManager.Connect(1));
                FormEdit66xx dlg = new FormEdit66xx(Daten.CurrentProjekt.AlleGeraete().First(g => g.IdGeraet == 11));
                dlg.Show();
                Assert.EndsWith(LangUtils.Translate("GrafPro.CaptionTextOnline"), dlg.Text);
                CMSGrid eingaenge = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
                // Live values arrive asynchronously, so the first input is waited for; the other
                // two rows must then read Ein and 1234.
                WaitFor(() => MsGridUtils.GetValue(eingaenge.rows[0].cells[4]) == "21.5");
                Assert.Equal("Ein", MsGridUtils.GetValue(eingaenge.rows[1].cells[4]));
                Assert.Equal("1234", MsGridUtils.GetValue(eingaenge.rows[2].cells[4]));

                FormDriver.Find<CTabControl>(dlg, "tabControl1").SelectedTab = (CTabPage)FormDriver.Field(dlg, "tabPage3");
                CMSGrid ausgaenge = FormDriver.Find<CMSGrid>(dlg, "msGrid3");
                WaitFor(() => MsGridUtils.GetValue(ausgaenge.rows[0].cells[8]) == "0.0");
                Assert.Equal("Aus", MsGridUtils.GetValue(ausgaenge.rows[1].cells[4]));

                List<string> titel = new List<string>();
                foreach (int zeile in new[] { 0, 1 })
                {
                    Edit66xxTests.Klick(ausgaenge, ausgaenge.rows[zeile].cells[3], MouseButtons.Right);
                    // For each output row, a right click picks the row and Hand_Command opens the
                    // manual value dialog, which is closed at once; its title tells analog A1 from
                    // binary A2.
                    titel.AddRange(Edit66xxTests.Modal(() => dlg.Hand_Command(null, EventArgs.Empty), f => f.Close()));
                }
                Assert.Equal(new[] { LangUtils.Translate("Dlg_Set_ZH_AA") + "A1", LangUtils.Translate("Dlg_Set_ZH_BA") + "A2" }, titel.ToArray());
                dlg.Close();

                // the I/O device's input reports a communication fault
                dlg = new FormEdit66xx(Daten.CurrentProjekt.AlleGeraete().First(g => g.IdGeraet == 12));
                dlg.Show();
                CGridCell status = FormDriver.Find<CMSGrid>(dlg, "msGrid2").rows[0].cells[7];
                WaitFor(() => MsGridUtils.GetValue(status) == LangUtils.Translate("Dpkt.Komm_Fehler"));
                // Besides the fault text, the status cell must turn red.
                Assert.Equal(Color.Red, status.backColor);
                dlg.Close();
            }
            finally
            {
                Globals.Online = Globals.OnlineBetrieb = false;
            }
        }
    }
}
