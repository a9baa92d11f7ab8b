/*
 * Exercises the Modbus register table and the two Modbus dialogs against the sample project that
 * TestProjekt.Open loads before each test. The dialogs are driven the way a user would drive them:
 * a grid cell's value is set and then the form's own end-edit, mouse or command handler is invoked
 * through FormDriver. Results are read back by reloading the project file, so only what the code
 * actually saved is checked. Host records the hints that go out through the messenger, and the
 * global datapoint list is reset around the test that uses it. The online test polls the grids
 * while pumping messages until live values appear or a time limit passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using Xunit;

namespace GProHwForms.Tests
{
    /// <summary>The sample's Modbus devices: 13 (holdings 40001 linked to plan object 0x05000003, 40002, coil 1) and 15 (Romutec, slot 1 AE2 at 100).</summary>
    public class ModbusTests
    {
        /// <summary>The host: records the hints the dialogs send through the messenger.</summary>
        internal class Host : IMessengerNotify, IDisposable
        {
            /// <summary>
            /// Written from the messenger notify callback and read by Find while a test polls, so
            /// both sides take a lock on this list.
            /// </summary>
            public readonly List<SaPlugInEventArgs> Hints = new List<SaPlugInEventArgs>();
            private readonly GpMessengerClient m_Client;

            public Host()
            {
                // Registers this host as a messenger client; hints are recorded only from here
                // until Dispose terminates the client, which is why the tests wrap their work in a
                // using block.
                m_Client = Globals.GrafProMessenger.CreateClient(this);
            }

            public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
            {
                lock (Hints) Hints.Add(args);
                // Always returns 0 after recording; the host never rejects or handles a hint.
                return 0;
            }

            public SaPlugInEventArgs Find(EventHint hint)
            {
                // Returns the earliest recorded hint of that kind, or null when none came, which
                // the tests use to assert that a hint was not sent.
                lock (Hints) return Hints.FirstOrDefault(h => h.Hint == hint);
            }

            public void Dispose()
            {
                m_Client.Terminate();
            }
        }

        internal static XML_ModbusGeraet Geraet(uint id)
        {
            // The tests call this repeatedly and rely on getting the same instance back: one test
            // asserts identity with Assert.Same, and another changes the device and then opens a
            // new dialog on it.
            return SaHwTabUtils.GetModbusGeraet(id);
        }

        /// <summary>The register table and properties as the project file holds them now.</summary>
        private static Anlage Gespeichert(Anlage a)
        {
            // Reloading from the path shows only what was written to disk, so unsaved in-memory
            // changes do not count.
            return Anlage.Load(a.Pfad);
        }

        private static string Prop(Anlage a, uint id, string name)
        {
            // First throws when no device has this ID, so a wrong ID fails the test at this point.
            return a.AlleGeraete().First(g => g.IdGeraet == id).m_PropListStd.GetValue(name);
        }

        private static uint[] Register(Anlage a, uint id)
        {
            // Sorted ascending so the tests can compare against fixed arrays whatever order the
            // file keeps.
            return a.ModbusReg.Where(d => d.IDGeraet == id).Select(d => d.Register).OrderBy(r => r).ToArray();
        }

        private static CGridCell PropCell(Form dlg, string name)
        {
            // Property rows are identified by the string tag on their first cell, not by row
            // position.
            return FormDriver.Find<CMSGrid>(dlg, "msGrid1").rows.Select(r => r.cells[0]).First(c => MsGridUtils.GetStrTag(c) == name);
        }

        private static void Edit(Form dlg, string name, string wert)
        {
            CGridCell cell = PropCell(dlg, name);
            MsGridUtils.SetValue(cell, wert);
            // Calling the form's end-edit handler runs the same validation and storing path that
            // finishing a cell edit would run; setting the value alone only changes the cell.
            FormDriver.Call(dlg, "msGrid1_endCellEdit", cell, new CancelEventArgs());
        }

        internal static CGridRow Row(Form dlg, string grid, uint reg)
        {
            // Each register grid row carries its ModbusDpkt in the row tag, which is how a row is
            // matched to a register.
            return FormDriver.Find<CMSGrid>(dlg, grid).rows.First(r => ((ModbusDpkt)r.tag).Register == reg);
        }

        private static CGridCheckBoxCell Tick(Form dlg, string grid, uint reg, bool on)
        {
            // The tick box is the first cell of the row. The cell is returned so the caller can
            // see whether the dialog reset its value.
            CGridCheckBoxCell cb = (CGridCheckBoxCell)Row(dlg, grid, reg).cells[0];
            cb.Value = on;
            FormDriver.Call(dlg, grid + "_endCellEdit", cb, new CancelEventArgs());
            return cb;
        }

        /// <summary>A mouse event on row i of the grid (as the user's click would give).</summary>
        internal static MouseEventArgs At(CMSGrid grid, int i, MouseButtons button = MouseButtons.Left)
        {
            // Clicks 10 pixels past the row headers, vertically in the middle of row i. With a
            // header height of 20 and a row height of 18, row 2 gives 20 + 36 + 9 = 65.
            return new MouseEventArgs(button, 1, grid.rowHeadersWidth + 10, grid.columnHeaderHeight + grid.rowHeight * i + grid.rowHeight / 2, 0);
        }

        #region Register table
        [Fact]
        public void RegisterTableTakesTemplateRegistersOnceWithNewIdsAndKeepsThemInTheFile()
        {
            Anlage a = TestProjekt.Open();
            XML_ModbusGeraet dev = Geraet(13);

            Assert.True(SaHwTabUtils.AddModbusReg(dev, 40003));
            // Adding the same register twice is refused, and so is 40099; register 10 is accepted
            // and becomes a coil.
            Assert.False(SaHwTabUtils.AddModbusReg(dev, 40003));
            Assert.False(SaHwTabUtils.AddModbusReg(dev, 40099));
            Assert.True(SaHwTabUtils.AddModbusReg(dev, 10));
            ModbusDpkt holding = SaHwTabUtils.GetModbusDpkt(dev, 40003);
            ModbusDpkt coil = SaHwTabUtils.GetModbusDpkt(dev, 10);
            // The new holding receives this ID and copies the template's comment.
            Assert.Equal(0x4D000065u, holding.ID);
            Assert.Equal("MBB", IdMgr.GetKennerGroupFromID(coil.ID));
            // Lookup by ID alone returns the same object as lookup by device and register.
            Assert.Same(coil, SaHwTabUtils.GetModbusDpkt(coil.ID));
            Assert.IsType<ModbusCoil>(coil);
            Assert.Equal("Sole", holding.Kommentar);

            SaHwTabUtils.ClearModbusReg(0x4D000032);
            Assert.Null(SaHwTabUtils.GetModbusDpkt(0x4D000032));
            // Nothing reaches the file before SaveModbus, so the reload below sees the additions
            // and the cleared point only because of this call.
            a.HwCfg.SaveModbus();

            Anlage neu = Gespeichert(a);
            // 40002 is missing after the clear, while device 15's register 101 keeps its comment
            // and module type.
            Assert.Equal(new uint[] { 1, 10, 40001, 40003 }, Register(neu, 13));
            Assert.Equal(coil.ID, neu.ModbusReg.First(d => d.Register == 10).ID);
            Assert.Equal("Zuluft", neu.ModbusReg.First(d => d.Register == 101).Kommentar);
            Assert.Equal("AE2", neu.ModbusReg.First(d => d.Register == 101).ModulTyp);
            // The plan's Modbus object list still holds its single entry.
            Assert.Equal(0x4D000031u, neu.FbCfg.AdminObj.ModbusObjekte.Single().DpktID);
        }

        [Fact]
        public void PointsAreLinkedToThePlanObjectUsingThemOrTheirList()
        {
            Anlage a = TestProjekt.Open();
            XML_ModbusGeraet dev = Geraet(13);
            ModbusHoldingList holdings = SaHwTabUtils.ModbusHoldingListe(dev);
            Assert.Equal(0x05000003u, holdings[40001].IDLink);
            Assert.Equal(0u, holdings[40002].IDLink);

            // Upper32 carries the datapoint ID and Lower32 is 1 for the linked object; an unlinked
            // object gives a value that is not greater than 0.
            uiUnion id = HwInfo.Modbus_GetDpktID(0x05000003);
            Assert.True(id > 0);
            Assert.Equal(0x4D000031u, id.Upper32);
            Assert.Equal(1u, id.Lower32);
            Assert.False(HwInfo.Modbus_GetDpktID(0x05000004) > 0);

            // a list object from 40002 on, two registers long, covers 40002 and 40003
            SaHwTabUtils.AddModbusReg(dev, 40003);
            ItemModbusObject liste = new ItemModbusObject();
            liste.IdAdmin = 0x05000004;
            liste.DpktID = 0x4D000032;
            liste.Len = 2;
            a.FbCfg.AdminObj.ModbusObjekte.Add(liste);
            // CheckFb recomputes links from the plan objects: starting at 40002 with Len 2, the
            // list covers 40002 and 40003, so 40002 is now linked to the list object.
            holdings = HwInfo.CheckFb(holdings, null);
            Assert.Equal(0x05000004u, holdings[40002].IDLink);
            Assert.Equal(new uint[] { 40001, 40002, 40003 }, HwInfo.GetLinkedHoldingList(dev, null).Keys);
            // Device 13 has a coil at register 1, but none of its coils is linked, so the linked
            // coil list is empty.
            Assert.Empty(HwInfo.GetLinkedCoilList(dev, null));
        }
        #endregion

        #region FormEditModbus
        [Fact]
        public void PropertiesAreCheckedAndOkStoresThemCancelDoesNot()
        {
            Anlage a = TestProjekt.Open();
            using (Host host = new Host())
            {
                FormEditModbus dlg = new FormEditModbus(Geraet(13));
                dlg.Show();
                // the station number is one of the addresses the CPU's other Modbus devices leave free
                List<string> frei = ((CGridComboBoxCell)PropCell(dlg, "StationsNr")).items;
                Assert.Contains("5", frei);
                Assert.Contains("7", frei);
                Assert.DoesNotContain("6", frei);
                Edit(dlg, "Timeout", "1500.6");
                FormDriver.Find<Button>(dlg, "m_ctrlCancelButton").PerformClick();
                // Cancel discards the edited timeout: the file keeps 1000 and no Modified hint is
                // sent.
                Assert.Equal("1000", Prop(Gespeichert(a), 13, "Timeout"));
                Assert.Null(host.Find(EventHint.Modified));

                dlg = new FormEditModbus(Geraet(13));
                dlg.Show();
                // AnswerMessageBoxes runs the edit, answers each message box that appears with OK
                // and returns their texts. The only text expected is the maximum-exceeded message
                // naming 9999 and the limit 5000.
                List<string> texte = FormDriver.AnswerMessageBoxes(() => Edit(dlg, "Timeout", "9999"), DialogResult.OK);
                Assert.Equal(new[] { LangUtils.Translate("SaZahlenwert.Maximum", "9999", "5000") }, texte);
                Edit(dlg, "Timeout", "1500.6");
                // The fraction is rounded: 1500.6 becomes 1501.
                Assert.Equal("1501", MsGridUtils.GetValue(PropCell(dlg, "Timeout")));
                Edit(dlg, "Baudrate", "38400");
                Edit(dlg, "StationsNr", "7");
                // the check register turns from a holding into a coil: it gets a coil datapoint ID
                Edit(dlg, "CheckDP", "1");
                FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();

                Anlage neu = Gespeichert(a);
                Assert.Equal("1501", Prop(neu, 13, "Timeout"));
                // The file holds "2" for the chosen 38400, not the text shown in the grid.
                Assert.Equal("2", Prop(neu, 13, "Baudrate"));
                Assert.Equal("7", Prop(neu, 13, "StationsNr"));
                Assert.Equal("1", Prop(neu, 13, "CheckDP"));
                Assert.Equal("MBB", IdMgr.GetKennerGroupFromID(GpConvert.ToUInt(Prop(neu, 13, "CheckDpID"))));
                // A change of station number is announced with the device itself as the hint's
                // data.
                Assert.Same(Geraet(13), host.Find(EventHint.reloadHW_Modb_StationNo).Daten);
                Assert.NotNull(host.Find(EventHint.Modified));

                // without its station the device gets no station number list, but all its other properties
                Geraet(13).IdAS = 99;
                dlg = new FormEditModbus(Geraet(13));
                dlg.Show();
                Assert.Equal(new[] { "Bezeichnung", "Kommentar", "Baudrate", "Timeout", "CheckDP" },
                    FormDriver.Find<CMSGrid>(dlg, "msGrid1").rows.Select(r => MsGridUtils.GetStrTag(r.cells[0])));
                dlg.Close();
            }
        }

        [Fact]
        public void TickedRegistersBecomeDatapointsOnApplyLinkedOnesStay()
        {
            Anlage a = TestProjekt.Open();
            FormEditModbus dlg = new FormEditModbus(Geraet(13));
            dlg.Show();
            Tick(dlg, "msGrid2", 40003, true);
            // Unticking 40001, which a plan object links, is undone: the box stays ticked.
            Assert.True(Tick(dlg, "msGrid2", 40001, false).Value);

            FormDriver.Find<RadioButton>(dlg, "radioButton2").Checked = true;
            // After the switch the holding grid lists the newly ticked 40003 as well as 40001 and
            // 40002.
            Assert.Equal(new uint[] { 40001, 40002, 40003 }, FormDriver.Find<CMSGrid>(dlg, "msGrid2").rows.Select(r => ((ModbusDpkt)r.tag).Register));

            // "remove all" on the holdings, "add all" on the coils (the commands act on the grid clicked last)
            CMSGrid grid2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
            // The right click must come first: it makes this grid current, and the list commands
            // then act on it.
            FormDriver.Call(dlg, "GetCurrRowCell", grid2, At(grid2, 0, MouseButtons.Right));
            dlg.ListRemoveAll_Command(null, EventArgs.Empty);
            CMSGrid grid3 = FormDriver.Find<CMSGrid>(dlg, "msGrid3");
            FormDriver.Call(dlg, "GetCurrRowCell", grid3, At(grid3, 0, MouseButtons.Right));
            FormDriver.Call(dlg, "ListAdd_All_Command", null, EventArgs.Empty);

            FormDriver.Find<Button>(dlg, "m_ctrlApplyButton").PerformClick();
            dlg.Close();
            // Remove all kept the linked 40001 and add all brought in coils 2 and 10. None of this
            // is stored until Apply.
            Assert.Equal(new uint[] { 1, 2, 10, 40001 }, Register(Gespeichert(a), 13));
        }

        [Fact]
        public void RomutecCardTypeReplacesTheSlotsPoints()
        {
            Anlage a = TestProjekt.Open();
            FormEditModbus dlg = new FormEditModbus(Geraet(15));
            dlg.Show();
            Edit(dlg, "Steckplatz1", "leer");
            // Slot 1 is emptied and slot 2 receives a DE4 card.
            Edit(dlg, "Steckplatz2", "DE4");

            // the binary tab now lists the card's points, whose comments can be edited
            Crownwood.DotNetMagic.Controls.TabControl tabs = FormDriver.Find<Crownwood.DotNetMagic.Controls.TabControl>(dlg, "tabControl1");
            tabs.SelectedTab = tabs.TabPages[2];
            // The comment is the row's only text box cell; it is edited and stored through the
            // grid's end-edit handler.
            CGridTextBoxCell kommentar = Row(dlg, "msGrid3", 201).cells.OfType<CGridTextBoxCell>().Single();
            kommentar.Value = "Filter";
            FormDriver.Call(dlg, "msGrid3_endCellEdit", kommentar, new CancelEventArgs());
            FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();

            Anlage neu = Gespeichert(a);
            // The AE2 point at 101 is gone, replaced by the DE4 card's four points 200 to 203,
            // each in the same ID group that coils receive.
            Assert.Equal(new uint[] { 200, 201, 202, 203 }, Register(neu, 15));
            Assert.All(neu.ModbusReg.Where(d => d.IDGeraet == 15), d => Assert.Equal("MBB", IdMgr.GetKennerGroupFromID(d.ID)));
            Assert.Equal("Filter", neu.ModbusReg.First(d => d.Register == 201).Kommentar);
            XML_ModbusGeraet gespeichert = (XML_ModbusGeraet)neu.AlleGeraete().First(g => g.IdGeraet == 15);
            Assert.Equal("DE4", gespeichert.m_Typen.GetValue("Steckplatz2"));
            // After saving, the device's list parameters are empty.
            Assert.Null(gespeichert.m_ListenParameter);

            // a template without coils of its own still shows the card's binary points
            Geraet(15).st_Coils.Clear();
            dlg = new FormEditModbus(Geraet(15));
            dlg.Show();
            Assert.Equal(new uint[] { 200, 201, 202, 203 }, FormDriver.Find<CMSGrid>(dlg, "msGrid3").rows.Select(r => ((ModbusDpkt)r.tag).Register));
            dlg.Close();
        }

        [Fact]
        public void LinkedPointGoesToTheDatapointListAndToItsPlan()
        {
            TestProjekt.Open();
            // Cleared so the assertion sees only this test's entry, and cleared again at the end
            // so later tests do not inherit it.
            Globals.Dpkt_ID_Liste = null;
            using (Host host = new Host())
            {
                FormEditModbus dlg = new FormEditModbus(Geraet(13));
                dlg.Show();
                CMSGrid grid2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
                FormDriver.Call(dlg, "GetCurrRowCell", grid2, At(grid2, 0, MouseButtons.Right));
                // Adds the point in row 0 of the holding grid to the global datapoint list and
                // announces the link with an AddHwLink hint.
                dlg.DpktListAdd_Command(null, EventArgs.Empty);
                Assert.Equal(new uint[] { 0x4D000031 }, (IdListe)Globals.Dpkt_ID_Liste);
                Assert.NotNull(host.Find(EventHint.AddHwLink));

                FormDriver.Call(dlg, "SelectPlan", null, EventArgs.Empty);
                // PlanAnzeigen is recorded right after SelectPlan returns, while SelectPlan
                // arrives later, so the loop below waits up to 5 seconds for it.
                Assert.NotNull(host.Find(EventHint.PlanAnzeigen));
                Stopwatch sw = Stopwatch.StartNew();
                while (host.Find(EventHint.SelectPlan) == null && sw.ElapsedMilliseconds < 5000) Thread.Sleep(20);
                SaPlugInEventArgs plan = host.Find(EventHint.SelectPlan);
                Assert.Equal("Musteranlage", plan.Daten);
                Assert.Equal(4, plan.PlanID);
                Assert.Equal(0x05000003, plan.ID);
                // The dialog hides itself once the plan is selected.
                Assert.False(dlg.Visible);
            }
            Globals.Dpkt_ID_Liste = null;
        }
        #endregion

        #region FormSelectModbus
        [Fact]
        public void PicksADatapointOfTheRightKindAndAddsItToTheTable()
        {
            Anlage a = TestProjekt.Open();
            // an object that only reads: the assigned point is preselected, write-only registers are not offered
            FormSelectModbus dlg = new FormSelectModbus(0x05000003, 11, "ANALOG_VALUE");
            dlg.Show();
            CMSGrid grid2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
            // The point already linked to this object is preselected.
            Assert.Equal(40001u, ((ModbusDpkt)grid2.selectedRow.tag).Register);
            FormDriver.Find<RadioButton>(dlg, "radioButton1").Checked = true;
            // After the switch the holding grid shows 40001, 40002, 40003 and 40010.
            Assert.Equal(new uint[] { 40001, 40002, 40003, 40010 }, grid2.rows.Select(r => ((ModbusDpkt)r.tag).Register));

            // Row 2 of this list is 40003; OK ends with DialogResult.Yes and the chosen point's ID
            // with Lower32 1.
            FormDriver.Call(dlg, "msGrid2_MouseDown", grid2, At(grid2, 2));
            FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();
            Assert.Equal(DialogResult.Yes, dlg.DialogResult);
            uiUnion id = dlg.ModbusDpktID;
            Assert.Equal(0x4D000065u, id.Upper32);
            Assert.Equal(1u, id.Lower32);
            // Picking the register adds it to the table and writes it to the file with the ID the
            // dialog returned.
            Assert.Equal(0x4D000065u, Gespeichert(a).ModbusReg.First(d => d.Register == 40003).ID);

            // another object is offered neither 40001, which the first one uses, nor holdings for a binary type
            dlg = new FormSelectModbus(0x05000004, 11, "BINARY_VALUE");
            dlg.Show();
            CMSGrid grid1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1");
            FormDriver.Call(dlg, "msGrid1_MouseDown", grid1, At(grid1, 0));
            // For a binary type only coil 1 is offered.
            Assert.Equal(new uint[] { 1 }, FormDriver.Find<CMSGrid>(dlg, "msGrid2").rows.Select(r => ((ModbusDpkt)r.tag).Register));
            dlg.Close();
            dlg = new FormSelectModbus(0x05000004, 11, "ANALOG_VALUE");
            dlg.Show();
            FormDriver.Call(dlg, "msGrid1_MouseDown", grid1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1"), At(grid1, 0));
            // For an analog type 40001 is left out because the first object uses it.
            Assert.Equal(new uint[] { 40002, 40003 }, FormDriver.Find<CMSGrid>(dlg, "msGrid2").rows.Select(r => ((ModbusDpkt)r.tag).Register));
            dlg.Close();
        }

        [Fact]
        public void PicksARegisterListForListTypes()
        {
            Anlage a = TestProjekt.Open();
            FormSelectModbus dlg = new FormSelectModbus(0x05000004, 11, "ANALOG_LIST");
            dlg.Show();
            CMSGrid grid1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1");
            CMSGrid grid2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
            FormDriver.Call(dlg, "msGrid1_MouseDown", grid1, At(grid1, 0));
            FormDriver.Call(dlg, "msGrid2_MouseDown", grid2, At(grid2, 0));
            FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();

            Assert.Equal(DialogResult.Yes, dlg.DialogResult);
            uiUnion id = dlg.ModbusDpktID;
            Assert.Equal(0x4D000031u, id.Upper32);
            // For a list type Lower32 is 3, and the reloaded table now contains 40003 next to the
            // existing registers.
            Assert.Equal(3u, id.Lower32);
            Assert.Equal(new uint[] { 1, 40001, 40002, 40003 }, Register(Gespeichert(a), 13));

            // picking another device drops the list chosen on the first one
            dlg = new FormSelectModbus(0x05000004, 11, "ANALOG_LIST");
            dlg.Show();
            grid1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1");
            grid2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
            FormDriver.Call(dlg, "msGrid1_MouseDown", grid1, At(grid1, 0));
            FormDriver.Call(dlg, "msGrid2_MouseDown", grid2, At(grid2, 0));
            // Selecting another device row after choosing a list drops that choice, so the double
            // click does not end with Yes.
            FormDriver.Call(dlg, "msGrid1_MouseDown", grid1, At(grid1, 1));
            FormDriver.Call(dlg, "msGrid2_DoubleClick", grid2, EventArgs.Empty);
            Assert.NotEqual(DialogResult.Yes, dlg.DialogResult);
        }
        #endregion
    }

    /// <summary>FormEditModbus online against the controller stand-in.</summary>
    public class ModbusOnlineTests : IClassFixture<ControllerFixture>
    {
        [Fact]
        public void SelectedPointsShowLiveValues()
        {
            TestProjekt.Open();
            // Both flags are cleared in finally so later tests run offline even when an assertion
            // fails.
            Globals.Online = Globals.OnlineBetrieb = true;
            Globals.AppForm = new Form();
            try
            {
                FormEditModbus dlg = new FormEditModbus(ModbusTests.Geraet(13));
                dlg.Show();
                Func<string> wert = () => ((CGridTextCell)ModbusTests.Row(dlg, "msGrid2", 40001).cells[2]).Value;
                Func<string> coil = () => ((CGridTextCell)ModbusTests.Row(dlg, "msGrid3", 1).cells[2]).Value;
                Stopwatch sw = Stopwatch.StartNew();
                // DoEvents lets the form process pending messages while the test waits; the loop
                // ends when both the holding and the coil show their values or after 10 seconds.
                while ((wert() != "45.3" || coil() != "Ein") && sw.ElapsedMilliseconds < 10000)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.Equal("45.3", wert());
                Assert.Equal("Ein", coil());
                dlg.Close();
            }
            finally
            {
                Globals.Online = Globals.OnlineBetrieb = false;
            }
        }
    }
}
