/*
 * Tests the hardware communication dialogs HwKommunikation, FormModulAdr and FrmDetailStatus on
 * the sample project, and the symbol-table converters of CreateSymTab. Komm holds the shared
 * helpers: Pump polls a condition while pumping messages, CellPoint finds a pixel inside a grid
 * cell, Cell reads a cell's text, and Ask sends a raw command to station 1 so the tests can read
 * or change controller state without any dialog. Each test opens TestProjekt first and sets the
 * Globals online flags before constructing a dialog. Within one test, controller and project
 * changes carry over from step to step, so the order of the steps matters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.FormUtils;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using SaPluginInterface;
using Xunit;

namespace GProHwForms.Tests
{
    /// <summary>Waits for the dialogs' timers and replies, and clicks grid cells.</summary>
    internal static class Komm
    {
        public static void Pump(Func<bool> cond)
        {
            // The same polling as HandTests.WaitFor, but with a 20-second limit.
            Stopwatch sw = Stopwatch.StartNew();
            while (!cond() && sw.ElapsedMilliseconds < 20000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The condition is evaluated once more here, so a condition that becomes true just
            // after the deadline still passes.
            Assert.True(cond());
        }

        /// <summary>A client point of the grid that lies in the cell.</summary>
        public static Point CellPoint(CMSGrid grid, int row, int col)
        {
            // Scans the grid's client area in 4-pixel steps and returns the first point that hits
            // the cell object, compared by reference. A cell narrower than 4 pixels or scrolled
            // out of view raises the exception.
            CGridCell cell = grid.rows[row].cells[col];
            for (int y = 0; y < grid.Height; y += 4)
            {
                for (int x = 0; x < grid.Width; x += 4)
                {
                    if (grid.getCellAtScreen(x, y) == cell) return new Point(x, y);
                }
            }
            throw new ArgumentException("cell not visible");
        }

        public static string Cell(CMSGrid grid, int row, int col)
        {
            return MsGridUtils.GetValue(grid.rows[row].cells[col]);
        }

        /// <summary>Sends a command to station 1 and waits for its reply.</summary>
        public static string Ask(uint typ, string text)
        {
            // Each call creates its own access manager, sends to station 1 with the given typ,
            // polls until ReadData is no longer Pending, and deletes the manager before decoding
            // the reply bytes.
            AccessHandleCmdManager mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(null);
            TNdata tn = mgr.SendCmd(1, 0, typ, GpConvert.ToByteArr(text));
            TcpProtData data = null;
            Pump(() => mgr.ReadData(ref data, tn.TN) != CpuConnectionManager.ReadDataState.Pending);
            CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(mgr);
            return GpConvert.FromByteArray(data.Data);
        }
    }

    public class HwKommunikationTests : IClassFixture<ControllerFixture>
    {
        private class Host : Form, IProjektDaten
        {
            /// <summary>
            /// Globals.AppForm must implement IProjektDaten for the FTP upload. This host resolves
            /// a logical address to its CPU's IP address through HwInfo.
            /// </summary>
            public string GetIpAdrFromLogAdr(uint logAdr)
            {
                return HwInfo.FindCpuByAdr(logAdr).IpAdr;
            }
        }

        /// <summary>Clicks the button and waits until the reply re-enabled the buttons.</summary>
        private static string Press(HwKommunikation dlg, string button)
        {
            // btnSend being enabled again marks the reply as received. The whole text box is
            // returned, not only the last reply.
            FormDriver.Find<Button>(dlg, button).PerformClick();
            Komm.Pump(() => FormDriver.Find<Button>(dlg, "btnSend").Enabled);
            return FormDriver.Find<RichTextBox>(dlg, "richTextBox1").Text;
        }

        [Fact]
        public void EachButtonShowsTheControllersAnswerAndFactorySettingsUploadTheDefaultTable()
        {
            TestProjekt.Open();
            using (HwKommunikation dlg = new HwKommunikation(1))
            {
                dlg.Show();
                RichTextBox text = FormDriver.Find<RichTextBox>(dlg, "richTextBox1");
                // On Show, the dialog asks for the TYPE on its own; the fixture controller reports
                // type 6610.
                Komm.Pump(() => text.Text.Contains("req=TYPE"));
                Assert.Contains("type=6610", text.Text);

                Assert.Contains("[]", Press(dlg, "btnHWRequest"));
                Assert.Contains("io_addr=0x00030000", Press(dlg, "btnModulInfo"));
                Assert.Contains("NAME=Musteranlage", Press(dlg, "btnAnlageInfo"));
                Assert.Contains("kernel=4.19.94", Press(dlg, "btn_KK_6610INF"));
                Assert.Contains("anlage=geladen", Press(dlg, "btn_KK_STATUS"));
                Assert.Contains("hat keine Moduladresse", Press(dlg, "btnRConfErr"));
                Assert.Contains("[0x01010102]\nName=Heizungspumpe", Press(dlg, "btn_Rd_Symtab"));
                Assert.Contains("[0x00100002]\nName=Regler1.Istwert", Press(dlg, "btn_Rd_dyn_Symtab"));

                // typed text with the chosen TypData; an unknown command comes back as error text
                FormDriver.Find<TextBox>(dlg, "textBox1").Text = "[0x01000000]";
                // Index 5 of the list selects the TypData that the typed section is sent with.
                // Index 0 is used for the unknown command below.
                FormDriver.Find<ListBox>(dlg, "listBox1").SelectedIndex = 5;
                Assert.Contains("STATION=1", Press(dlg, "btnSend"));
                FormDriver.Find<TextBox>(dlg, "textBox1").Text = "hallo";
                FormDriver.Find<ListBox>(dlg, "listBox1").SelectedIndex = 0;
                Assert.StartsWith("ERROR\nunbekanntes Kommando: hallo", Press(dlg, "btnSend"));

                // Set before the upload so the FTP step can look up the station's address through
                // Host.
                Globals.AppForm = new Host();
                WaitForFtp();
                // The confirmation question is answered Yes. The test checks that exactly one
                // message box appears and that it shows the translated DefSymtab_Frage text.
                List<string> boxes = FormDriver.AnswerMessageBoxes(() => FormDriver.Find<Button>(dlg, "btnWriteDefSymTab").PerformClick(), DialogResult.Yes);
                Assert.Equal(new[] { LangUtils.Translate("DefSymtab_Frage") }, boxes);
                Assert.Contains("USER gpro", text.Text);
                // The log masks the password. 226 and 221 are the standard FTP replies for a
                // finished transfer and a closing session.
                Assert.Contains("PASS *****", text.Text);
                Assert.DoesNotContain("PASS gpro", text.Text);
                Assert.Contains("226 ", text.Text);
                Assert.Contains("221 ", text.Text);
                // After the default table is uploaded, the plant info reports the factory settings
                // and the symbol table holds no names.
                Assert.Contains("NAME=Werkseinstellungen", Press(dlg, "btnAnlageInfo"));
                Assert.DoesNotContain("Name=", Press(dlg, "btn_Rd_Symtab"));
                dlg.Close();
            }
        }

        [Fact]
        public void ControllerThatDoesNotAnswerShowsTimeout()
        {
            TestProjekt.Open();
            TcpListener silent = new TcpListener(IPAddress.Parse("127.0.0.4"), Registry.Daten.CpuPort);
            silent.Start();
            XML_Zentralgeraet cpu = new XML_Zentralgeraet();
            cpu.m_PropListStd.SetValue("Station", "4");
            cpu.m_PropListStd.SetValue("IpAdr", "127.0.0.4");
            Automationsstation station = new Automationsstation();
            station.Geraete.Add(cpu);
            ((Automationsstationen)Globals.AS_Liste).Add(station);
            int timeout = Registry.Daten.CpuTimeout;
            // The timeout is lowered to 300 ms to keep the test short. The finally block restores
            // it and stops the listener.
            Registry.Daten.CpuTimeout = 300;
            try
            {
                using (HwKommunikation dlg = new HwKommunikation(4))
                {
                    dlg.Show();
                    RichTextBox text = FormDriver.Find<RichTextBox>(dlg, "richTextBox1");
                    // The automatic TYPE request on Show must end in the timeout text, and so must
                    // a later button press.
                    Komm.Pump(() => text.Text == "TIMEOUT ... ");
                    Assert.Equal("TIMEOUT ... ", Press(dlg, "btn_KK_STATUS"));
                    dlg.Close();
                }
            }
            finally
            {
                Registry.Daten.CpuTimeout = timeout;
                silent.Stop();
            }
        }

        /// <summary>The stand-in starts its FTP server beside itself; it may still be starting.</summary>
        private static void WaitForFtp()
        {
            // Polls by opening a TCP connection to the FTP port. A SocketException means the port
            // is not listening yet.
            Komm.Pump(delegate
            {
                try
                {
                    using (TcpClient c = new TcpClient("127.0.0.1", Registry.Daten.FtpPort)) return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
        }
    }

    public class FormModulAdrTests : IClassFixture<ControllerFixture>
    {
        private static string IoAdrInFile(Anlage anlage)
        {
            // Reads device 12's Io_Adr from the saved HwCfg file, which proves that the change was
            // written to the project file and not only to the grid.
            XmlDocument doc = new XmlDocument();
            doc.Load(anlage.HwCfg.Datei);
            return doc.SelectSingleNode("//Geraet[@IdGeraet='12']/Property[@Name='Io_Adr']/@Wert").Value;
        }

        /// <summary>No request of the dialog is waiting for its reply.</summary>
        private static bool Idle(FormModulAdr dlg)
        {
            // m_tabTN is the dialog's private table of transaction numbers still waiting for a
            // reply, read through reflection.
            return ((System.Collections.Hashtable)FormDriver.Field(dlg, "m_tabTN")).Count == 0;
        }

        [Fact]
        public void ModulesAreComparedAssignedClearedAndBlink()
        {
            Anlage anlage = TestProjekt.Open();
            // Both flags are set so the dialog talks to the controller.
            Globals.Online = Globals.OnlineBetrieb = true;
            using (FormModulAdr dlg = new FormModulAdr(HwInfo.FindCpuByAdr(1)))
            {
                dlg.Show();
                CMSGrid g1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1");
                CMSGrid g2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
                // Three rows in the module grid mean the controller's module list has arrived.
                Komm.Pump(() => g2.rows.Count == 3);
                // Row 0 is the CPU module. Row 1 is green in both grids because project and module
                // agree. The module in row 2 has no number ("---") and no colour.
                Assert.Equal(new[] { "6610", "1", "0x00010000" }, new[] { Komm.Cell(g1, 0, 0), Komm.Cell(g1, 0, 1), Komm.Cell(g1, 0, 2) });
                Assert.Equal(Color.LightGreen, g1.rows[1].backColor);
                Assert.Equal(new[] { "6620", "2", "0x00020000" }, new[] { Komm.Cell(g2, 1, 0), Komm.Cell(g2, 1, 1), Komm.Cell(g2, 1, 2) });
                Assert.Equal(Color.LightGreen, g2.rows[1].backColor);
                Assert.Equal("---", Komm.Cell(g2, 2, 1));
                Assert.Equal(Color.Empty, g2.rows[2].backColor);

                // Del on the HW address of the I/O device clears it in the project only
                g1.focusedCellPosition = new Point(2, 1);
                // The focused Point is (column, row), here the HW address of row 1. Clearing it
                // changes the project file only, so the module row turns red as a mismatch.
                FormDriver.Call(g1, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal("0x00000000", IoAdrInFile(anlage));
                Assert.Equal("---", Komm.Cell(g1, 1, 2));
                Assert.Equal(Color.Red, g2.rows[1].backColor);

                // Del on a module number clears it in the module
                g2.focusedCellPosition = new Point(1, 1);
                // Clearing the module number goes to the controller, so the test waits for the
                // reply to refresh the grid.
                FormDriver.Call(g2, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Komm.Pump(() => Komm.Cell(g2, 1, 1) == "---");

                // dragging the module onto the project device: address in the project, number in the module
                Point src = Komm.CellPoint(g2, 1, 0);
                // Mouse-down on the module cell starts the drag. The drag event takes screen
                // coordinates, hence PointToScreen on the target cell.
                FormDriver.Call(g2, "OnMouseDown", FormDriver.LeftClick(src.X, src.Y));
                Point dst = g1.PointToScreen(Komm.CellPoint(g1, 1, 0));
                DragEventArgs drag = new DragEventArgs(new DataObject("0x00020000"), 0, dst.X, dst.Y, DragDropEffects.All, DragDropEffects.None);
                FormDriver.Call(g1, "OnDragOver", drag);
                // Move is the effect the target must accept before the drop is raised.
                Assert.Equal(DragDropEffects.Move, drag.Effect);
                FormDriver.Call(g1, "OnDragDrop", drag);
                // The drop writes the module's address into the project file and number 2 into the
                // module. Both rows turn green again once the replies arrive.
                Komm.Pump(() => Komm.Cell(g2, 1, 1) == "2");
                Assert.Equal("0x00020000", IoAdrInFile(anlage));
                Komm.Pump(() => g1.rows[1].backColor == Color.LightGreen && g2.rows[1].backColor == Color.LightGreen);

                // blinking on, confirmed by the module, then all off; the other module's entry in
                // the confirming reply costs no try, so no poll runs out into a timeout
                StringWriter trace = new StringWriter();
                // A trace listener records the dialog's trace output to prove that no WINK poll
                // timed out.
                TextWriterTraceListener listener = new TextWriterTraceListener(trace);
                System.Diagnostics.Trace.Listeners.Add(listener);
                Point cb = Komm.CellPoint(g2, 2, 3);
                // Clicking the row 2 checkbox in column 3 starts blinking. The cell stays disabled
                // until the module confirms, and Idle then shows that no request is still pending.
                FormDriver.Call(g2, "OnMouseDown", FormDriver.LeftClick(cb.X, cb.Y));
                FormDriver.Call(g2, "OnMouseClick", FormDriver.LeftClick(cb.X, cb.Y));
                Assert.False(g2.rows[2].cells[3].enabled);
                Komm.Pump(() => g2.rows[2].cells[3].enabled && Idle(dlg));
                System.Diagnostics.Trace.Listeners.Remove(listener);
                Assert.DoesNotContain("WINK Timeout", trace.ToString());
                // Ask with an empty text reads the controller status, which must now report
                // wink=1.
                Assert.Contains("wink=1", Komm.Ask(1, ""));
                FormDriver.Find<Button>(dlg, "btnWinkAus").PerformClick();
                // btnWinkAus turns blinking off. The same enabled-and-idle wait applies before the
                // controller is checked.
                Komm.Pump(() => g2.rows[2].cells[3].enabled && Idle(dlg));
                Assert.DoesNotContain("wink=1", Komm.Ask(1, ""));

                // refresh reads the module list again; the menu clears the number of the first module too
                FormDriver.Find<Button>(dlg, "btnRefresh").PerformClick();
                // The refresh button is coloured while the list is being read and returns to
                // SystemColors.Control when it is done.
                Komm.Pump(() => FormDriver.Find<Button>(dlg, "btnRefresh").BackColor == SystemColors.Control);
                // Column 1 of row 0 is the first module's number. The menu handler RemoveLogAdr is
                // called directly by name.
                g2.focusedCellPosition = new Point(1, 0);
                FormDriver.Call(dlg, "RemoveLogAdr", null, EventArgs.Empty);
                Komm.Pump(() => Komm.Cell(g2, 0, 1) == "---");
                dlg.Close();
                // Set after the earlier changes to project and module addresses.
                Assert.True(dlg.ModulAdrChanged);
            }

            // a project device without Io_Adr shows no HW address
            XML_Geraet io = SaHwTabUtils.FindXmlGeraet(12);
            io.m_PropListStd.Remove(io.m_PropListStd["Io_Adr"]);
            using (FormModulAdr dlg = new FormModulAdr(HwInfo.FindCpuByAdr(1)))
            {
                dlg.Show();
                CMSGrid g1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1");
                // Waits for both the module list and all replies, so the grid is final before it
                // is checked.
                Komm.Pump(() => FormDriver.Find<CMSGrid>(dlg, "msGrid2").rows.Count == 3 && Idle(dlg));
                Assert.Equal("---", Komm.Cell(g1, 1, 2));
            }
        }
    }

    public class FrmDetailStatusTests : IClassFixture<ControllerFixture>
    {
        private static CGridRow Row(CMSGrid grid, string key)
        {
            // Rows are matched by their translated caption. An unknown key raises an exception
            // instead of returning null.
            foreach (CGridRow row in grid.rows)
            {
                if (row.text == LangUtils.Translate(key)) return row;
            }
            throw new ArgumentException("no row " + key);
        }

        private static string Verdict(CMSGrid grid, string key)
        {
            // Column 2 holds the comparison verdict and column 0 the value.
            return MsGridUtils.GetValue(Row(grid, key).cells[2]);
        }

        [Fact]
        public void OnlineAgainstConfiguredRefreshedWhenTheStationChanges()
        {
            TestProjekt.Open();
            Globals.Online = Globals.OnlineBetrieb = true;
            using (FrmDetailStatus dlg = new FrmDetailStatus(HwInfo.FindCpuByAdr(1)))
            {
                dlg.Show();
                CMSGrid grid = FormDriver.Find<CMSGrid>(dlg, "cmsGrid");
                // Every compared property agrees with the project, so each verdict is OK.
                foreach (string key in new[] { "S_D_Anlage", "S_D_Station", "S_D_HWAdr", "S_D_ModAdr", "S_D_CRC" }) Assert.Equal("OK", Verdict(grid, key));
                Assert.NotEqual("0x00000000", MsGridUtils.GetValue(Row(grid, "S_D_CRC").cells[0]));
                Assert.Equal("V6.20.3", MsGridUtils.GetValue(Row(grid, "S_D_Version").cells[0]));
                Assert.Equal("geladen", MsGridUtils.GetValue(Row(grid, "S_D_AnlageLaden").cells[0]));
                // The error row's caption is translated with the error number 1 as its parameter.
                // The row is coloured as an error.
                CGridRow fehler = Row(grid, LangUtils.Translate("S_D_Fehler", "1"));
                Assert.Equal("Modul 0x00030000 (6640) nicht projektiert", MsGridUtils.GetValue(fehler.cells[0]));
                Assert.Equal(MsGridUtils.ROW_COLOR_Error, fehler.backColor);

                // another number in the CPU module is a warning, none an error; a check that reads
                // a change refreshes the dialog through AS_CFG_MODUL_GEWECHSELT
                Komm.Ask(0, "[0x84000000]\nio_addr=0x00010000\nnr=5\nreq=SET_MODULE_NR\nlfdnr=1\n[]");
                // Ask with typ 0 changes the CPU module's number on the controller. CheckStatus
                // then reads the status again, and the dialog refreshes from the change
                // notification.
                HwStatus.GetModulStatus(1).CheckStatus();
                Assert.Equal(LangUtils.Translate("status.AS_CFG_WARNING"), Verdict(grid, "S_D_ModAdr"));
                // The value cell ends with the number read from the module, here 5.
                Assert.EndsWith(": 5", MsGridUtils.GetValue(Row(grid, "S_D_ModAdr").cells[0]));
                // nr=-1 removes the number, which turns the warning into an address error. lfdnr
                // differs from the previous request.
                Komm.Ask(0, "[0x84000000]\nio_addr=0x00010000\nnr=-1\nreq=SET_MODULE_NR\nlfdnr=2\n[]");
                HwStatus.GetModulStatus(1).CheckStatus();
                Assert.Equal(LangUtils.Translate("status.AS_CFG_ERR_Adr"), Verdict(grid, "S_D_ModAdr"));

                // a renamed channel makes the project's symbol table differ from the CPU's
                ((XML_EA)XML_EA.eaTab[0x01010001u]).Eigenname = "Aussenfuehler";
                // Raising the notification by hand refreshes the dialog. The renamed channel makes
                // the CRC comparison fail, shown as "-".
                Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(EventHint.AS_CFG_MODUL_GEWECHSELT, 1u));
                Assert.Equal("-", Verdict(grid, "S_D_CRC"));
                dlg.Close();
            }
        }
    }

    public class SymTabTests
    {
        [Fact]
        public void SymbolTablesConvertAndReportBadEntries()
        {
            List<string> lines = new List<string>();
            SaPropertyList list = null;
            // A well-formed static table converts, with each entry's name stored under its hex
            // key.
            Assert.True(CreateSymTab.ConvertStaticSymTabToGP(lines, ref list, GpConvert.ToByteArr("[SYMTAB]\n0x01010001=Aussentemperatur\n[]\n")));
            Assert.Equal("Aussentemperatur", list["0x01010001"]["Name"]);
            // A malformed line makes the result false and adds one message to lines, but valid
            // entries are still taken. The key 2 is stored as 0x00000002.
            Assert.False(CreateSymTab.ConvertStaticSymTabToGP(lines, ref list, GpConvert.ToByteArr("[SYMTAB]\nkaputt\n2=B\n[]\n")));
            Assert.Single(lines);
            Assert.Equal("B", list["0x00000002"]["Name"]);
            // A reply that is not a table gives false and leaves list null.
            Assert.False(CreateSymTab.ConvertStaticSymTabToGP(lines, ref list, GpConvert.ToByteArr("TypData 2 wird nicht unterstuetzt")));
            Assert.Null(list);

            string msg = "";
            // The dynamic table is XML, and each Symbol element becomes one entry, here 2.
            Assert.True(CreateSymTab.ConvertDynamicSymTabToGP(ref msg, ref list, GpConvert.ToByteArr("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>\n<DynSymTab station=\"1\"><Symbol id=\"0x00100001\" name=\"Regler1.Sollwert\" /><Symbol id=\"0x00100002\" name=\"Regler1.Istwert\" /></DynSymTab>")));
            Assert.Equal(2, list.Count);
            // An empty name gives false, the message names the symbol's id, and list is empty
            // rather than null.
            Assert.False(CreateSymTab.ConvertDynamicSymTabToGP(ref msg, ref list, GpConvert.ToByteArr("<DynSymTab><Symbol id=\"0x5\" name=\"\" /></DynSymTab>")));
            Assert.Contains("0x5", msg);
            Assert.Empty(list);
            msg = "";
            // Text that is not XML gives false with a message and a null list.
            Assert.False(CreateSymTab.ConvertDynamicSymTabToGP(ref msg, ref list, GpConvert.ToByteArr("keine Tabelle")));
            Assert.NotEqual("", msg);
            Assert.Null(list);
        }
    }
}
