/*
 * Tests the Modbus Pro dialogs on the sample project: FormModbusProCfg lists and edits device
 * entries, FormModbusProVorlagen copies a template or a project device under a new suffix, and
 * FormModbusProDetail edits one entry. Modal runs a modal dialog from a Forms timer so a test can
 * drive it while ShowDialog blocks, and Maus turns a grid row index into a click position. Geraete
 * reads the saved Modbus hardware config file, so each test can check what OK writes and what
 * Cancel leaves unchanged. Files copied from templates exist during the session and are deleted on
 * Cancel. TestProjekt.Open gives each test a fresh project.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using Xunit;

namespace GProHwForms.Tests
{
    /// <summary>
    /// The Modbus Pro dialogs on the sample project, whose ModbusPro folder holds the description
    /// of type MODBUS (the type of the Modbus device 13) besides the hidden MODBUSVORLAGE.
    /// </summary>
    public class ModbusProTests
    {
        // The grids have a 22-pixel column header and 22-pixel rows.
        private static MouseEventArgs Maus(MouseButtons button, int row)
        {
            // x = 150 and y = 34 + 22 × row hit the middle of the row below the 22-pixel header.
            // For example, row 0 gives y = 34 and row 4 gives y = 122.
            return new MouseEventArgs(button, 1, 150, 34 + 22 * row, 0);
        }

        private static CMSGrid Grid(Form dlg, string name = "msGrid1")
        {
            return FormDriver.Find<CMSGrid>(dlg, name);
        }

        private static string Text(CMSGrid grid, int row, int col)
        {
            // Reads the raw cell value, unlike Komm.Cell which uses GetValue.
            return MsGridUtils.GetRawValue(grid.rows[row].cells[col]);
        }

        private static FormModbusProCfg OpenCfg()
        {
            FormModbusProCfg dlg = new FormModbusProCfg();
            dlg.Show();
            return dlg;
        }

        /// <summary>Right-clicks the row (the context menu opens) and runs the chosen entry's handler.</summary>
        private static void Menu(FormModbusProCfg dlg, int row, string handler)
        {
            // The right-click selects the row. The menu entry's handler is then called by name
            // with a null sender instead of being clicked in the menu.
            FormDriver.Call(Grid(dlg), "OnMouseClick", Maus(MouseButtons.Right, row));
            FormDriver.Call(dlg, handler, null, EventArgs.Empty);
        }

        /// <summary>Runs open, which shows a modal dialog of type T, and drives the newest such dialog once it is shown.</summary>
        private static void Modal<T>(Action open, Action<T> drive) where T : Form
        {
            // The timer ticks on the UI thread inside the modal loop that open starts. It searches
            // the open forms newest first for a visible T.
            Timer timer = new Timer();
            timer.Interval = 20;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Reverse())
                {
                    if (!(f is T) || !f.Visible) continue;
                    // The timer stops before drive runs, so each dialog is driven only once. If no
                    // T ever becomes visible, open keeps blocking.
                    timer.Stop();
                    drive((T)f);
                    break;
                }
            };
            timer.Start();
            // The timer is disposed even when open throws.
            try { open(); }
            finally { timer.Dispose(); }
        }

        /// <summary>Picks the row of the template dialog and confirms with OK.</summary>
        private static void Pick(FormModbusProVorlagen vor, int row)
        {
            // A left click selects the row, and OK then confirms the pick.
            FormDriver.Call(Grid(vor), "OnMouseClick", Maus(MouseButtons.Left, row));
            FormDriver.Find<Button>(vor, "m_ctrlOKButton").PerformClick();
        }

        private static void Ok(FormModbusProCfg dlg)
        {
            // Any message box raised by OK is answered with OK.
            FormDriver.AnswerMessageBoxes(() => FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick(), DialogResult.OK);
        }

        private static string Geraete()
        {
            // The project's Modbus Pro hardware configuration file, read as text so tests can
            // compare it before and after.
            return File.ReadAllText(DriveUtil.XMLModbusProHwConfig());
        }

        private static void TypAendern(Anlage anlage, string typ)
        {
            foreach (XML_Geraet g in anlage.AlleGeraete())
            {
                // Changing the Modbus devices' type means no project device uses the description
                // any more.
                if (g.IsModbus) g.Geraetetyp = typ;
            }
        }

        [Fact]
        public void ListsTheProjectDevicesAndLocksTheTypeAModbusDeviceUses()
        {
            Anlage anlage = TestProjekt.Open();
            FormModbusProCfg dlg = OpenCfg();
            CMSGrid grid = Grid(dlg);
            // The project has a single Modbus description, shown with its HW and data point files.
            Assert.Equal(1, grid.rows.Count);
            Assert.Equal(new[] { "MODBUS", "Wärmepumpe Nord", "HWMODBUS.xml", "MODMODBUS.xml" },
                new[] { Text(grid, 0, 0), Text(grid, 0, 1), Text(grid, 0, 2), Text(grid, 0, 3) });
            // The type cell is read-only because Modbus device 13 uses type MODBUS.
            Assert.Equal(MsGridUtils.CELL_COLOR_ReadOnly, grid.rows[0].cells[0].backColor);
            dlg.Close();

            TypAendern(anlage, "ANDERS");
            dlg = OpenCfg();
            // Once no device uses the type, the type cell can be edited again.
            Assert.NotEqual(MsGridUtils.CELL_COLOR_ReadOnly, Grid(dlg).rows[0].cells[0].backColor);
            dlg.Close();
        }

        [Fact]
        public void InsertCopiesATemplateCancelDeletesTheCopiesOkSavesTheEntry()
        {
            TestProjekt.Open();
            string dir = DriveUtil.ModbusProjPath();
            // The config text before the insert, used to prove that Cancel writes nothing.
            string vorher = Geraete();

            FormModbusProCfg dlg = OpenCfg();
            // Inserts at row 0 through the menu and picks template row 1, the WP template.
            Modal<FormModbusProVorlagen>(() => Menu(dlg, 0, "InsertDevice"), vor => Pick(vor, 1));
            CMSGrid grid = Grid(dlg);
            // The new entry appears in row 1 with suffix _1 on its name, description and both file
            // names.
            Assert.Equal(new[] { "WP_1", "Wärmepumpe_1", "HWWP_1.xml", "MODWP_1.xml" },
                new[] { Text(grid, 1, 0), Text(grid, 1, 1), Text(grid, 1, 2), Text(grid, 1, 3) });
            ModbusDeviceConfig geraet = new ModbusDeviceConfig();
            // The copied HW file refers to the renamed data point file.
            Assert.True(geraet.Load(Path.Combine(dir, "HWWP_1.xml")));
            Assert.Equal("MODWP_1.xml", geraet.DpktDef);
            Assert.True(File.Exists(Path.Combine(dir, "MODWP_1.xml")));
            // The template's picture is copied into the project's Symbole folder.
            Assert.True(File.Exists(Path.Combine(dir, "Symbole", "wp_bild.png")));

            FormDriver.Find<Button>(dlg, "m_ctrlCancelButton").PerformClick();
            // Cancel deletes the files copied in this session and leaves the config file
            // unchanged.
            Assert.False(File.Exists(Path.Combine(dir, "HWWP_1.xml")));
            Assert.False(File.Exists(Path.Combine(dir, "MODWP_1.xml")));
            Assert.Equal(vorher, Geraete());

            dlg = OpenCfg();
            // Template row 0 is the WMZ template. With OK, its entry is saved with suffix _1.
            Modal<FormModbusProVorlagen>(() => Menu(dlg, 0, "InsertDevice"), vor => Pick(vor, 0));
            Ok(dlg);
            Assert.Contains("<Geraet Name=\"WMZ_1\" Bezeichnung=\"Wärmemengenzähler_1\" XmlFile=\"HWWMZ_1.xml\" DpktFile=\"MODWMZ_1.xml\"", Geraete());
            Assert.True(File.Exists(Path.Combine(dir, "HWWMZ_1.xml")));
        }

        [Fact]
        public void EditTakesTheAcceptedValuesAndOkSavesEntryAndDescription()
        {
            Anlage anlage = TestProjekt.Open();
            TypAendern(anlage, "ANDERS");
            string bild = Path.Combine(DriveUtil.ModbusProjPath(), "Symbole", "wp_bild.png");
            // The picture's length before editing. An unchanged length shows the file was not
            // copied over itself.
            long laenge = new FileInfo(bild).Length;
            FormModbusProCfg dlg = OpenCfg();
            Modal<FormModbusProDetail>(() => Menu(dlg, 0, "EditDevice"), det =>
            {
                // picking the picture that is already in the symbol folder leaves it as it is
                CMSGrid grid = Grid(det);
                // A double-click in the middle of detail row 3: y is the header height plus 3.5
                // row heights, and x lies just past the row headers.
                MouseEventArgs bildZeile = new MouseEventArgs(MouseButtons.Left, 2, grid.rowHeadersWidth + 5, grid.columnHeaderHeight + grid.rowHeight * 7 / 2, 0);
                // The file dialog is found as any visible Form. The path goes into its
                // DropDown-style combo box.
                Modal<Form>(() => FormDriver.Call(grid, "OnMouseDoubleClick", bildZeile), datei =>
                {
                    datei.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = bild;
                    // Mono's file view makes its thumbnails first: Open while it does so never returns
                    for (int i = 0; i < 25; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                    // The Open button is found by its text.
                    datei.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                });
                ((CGridTextBoxCell)Grid(det).rows[0].cells[0]).Value = "WP_NORD";
                ((CGridTextBoxCell)Grid(det, "msGrid2").rows[2].cells[0]).Value = "500";
                // The values are written straight into the cells before OK closes the detail
                // dialog.
                FormDriver.Find<Button>(det, "m_ctrlOKButton").PerformClick();
            });
            Assert.Equal(laenge, new FileInfo(bild).Length);
            // The edited name reaches the list dialog's grid.
            Assert.Equal("WP_NORD", Text(Grid(dlg), 0, 0));

            Ok(dlg);
            // OK saves the new name with the unchanged description.
            Assert.Contains("<Geraet Name=\"WP_NORD\" Bezeichnung=\"Wärmepumpe Nord\"", Geraete());
            ModbusDeviceConfig geraet = new ModbusDeviceConfig();
            geraet.Load(Path.Combine(DriveUtil.ModbusProjPath(), "HWMODBUS.xml"));
            // The tooltip value B set in the second grid is saved in the HW file, and the data
            // point file name stays the same.
            Assert.Equal("500", geraet.Tooltip.GetItemString("B"));
            Assert.Equal("MODMODBUS.xml", geraet.DpktDef);
        }

        [Fact]
        public void RemoveAsksAndOkDeletesTheEntryAndItsFiles()
        {
            Anlage anlage = TestProjekt.Open();
            TypAendern(anlage, "ANDERS");
            string datei = Path.Combine(DriveUtil.ModbusProjPath(), "HWMODBUS.xml");
            FormModbusProCfg dlg = OpenCfg();
            // The removal asks first. After OK, the row shows the new-entry text but the HW file
            // stays until the list dialog is confirmed.
            var texte = FormDriver.AnswerMessageBoxes(() => Menu(dlg, 0, "RemoveDevice"), DialogResult.OK);
            Assert.Equal(LangUtils.Translate("ModbusPro.RemoveQ"), texte[0]);
            Assert.Equal(LangUtils.Translate("GrafPro.MsGridTextNew"), Text(Grid(dlg), 0, 0));
            Assert.True(File.Exists(datei));

            Ok(dlg);
            // OK deletes both files of the removed entry and its config entry, while the hidden
            // MODBUSVORLAGE entry stays.
            Assert.False(File.Exists(datei));
            Assert.False(File.Exists(Path.Combine(DriveUtil.ModbusProjPath(), "MODMODBUS.xml")));
            Assert.DoesNotContain("\"MODBUS\"", Geraete());
            Assert.Contains("MODBUSVORLAGE", Geraete());
        }

        [Fact]
        public void OkAfterAFailedLoadSavesNothing()
        {
            TestProjekt.Open();
            // A truncated config cannot load, so the grid is empty.
            File.WriteAllText(DriveUtil.XMLModbusProHwConfig(), "<HwConfig");
            FormModbusProCfg dlg = OpenCfg();
            Assert.Empty(Grid(dlg).rows);
            Ok(dlg);
            // OK after the failed load leaves the broken file exactly as it was.
            Assert.Equal("<HwConfig", Geraete());
        }

        [Fact]
        public void TemplateDialogCopiesAProjectDeviceUnderTheNextFreeSuffix()
        {
            TestProjekt.Open();
            string dir = DriveUtil.ModbusProjPath();
            // Rows: templates WMZ, WP, the separator, project devices MODBUSVORLAGE, MODBUS.
            FormModbusProVorlagen vor = new FormModbusProVorlagen();
            // CopiedFiles must be set before the dialog is used, because the copies are recorded
            // there.
            vor.CopiedFiles = new SaList<string>();
            vor.Show();
            // Row 2 is the separator, and selecting it leaves OK disabled.
            FormDriver.Call(Grid(vor), "OnMouseClick", Maus(MouseButtons.Left, 2));
            Assert.False(FormDriver.Find<Button>(vor, "m_ctrlOKButton").Enabled);

            // A file left with suffix _1 makes the copy take _2.
            File.WriteAllText(Path.Combine(dir, "MODMODBUS_1.xml"), "");
            // A leftover MODMODBUS_1.xml takes suffix _1, so the copy of project device row 4 gets
            // _2 even though no HWMODBUS_1.xml exists.
            Pick(vor, 4);
            Assert.Equal(new[] { "MODBUS_2", "Wärmepumpe Nord_2", "HWMODBUS_2.xml", "MODMODBUS_2.xml" },
                new[] { vor.neuesGeraet.GeraeteTyp, vor.neuesGeraet.Bezeichnung, vor.neuesGeraet.XmlFile, vor.neuesGeraet.DpktFile });
            // Both copies are recorded with backslash-joined paths, HW file first.
            Assert.Equal(new[] { dir + "\\HWMODBUS_2.xml", dir + "\\MODMODBUS_2.xml" }, vor.CopiedFiles.ToArray());
            Assert.True(File.Exists(Path.Combine(dir, "HWMODBUS_2.xml")));
            Assert.True(File.Exists(Path.Combine(dir, "MODMODBUS_2.xml")));
            // OK with a successful copy sets the dialog result to OK.
            Assert.Equal(DialogResult.OK, vor.DialogResult);

            // Without its data point description the device copies nothing: neither OK nor a
            // double-click reports OK.
            File.Delete(Path.Combine(dir, "MODMODBUS.xml"));
            // With MODMODBUS.xml deleted, the copy fails: no OK result and no new device.
            vor = new FormModbusProVorlagen();
            vor.CopiedFiles = new SaList<string>();
            vor.Show();
            Pick(vor, 4);
            Assert.NotEqual(DialogResult.OK, vor.DialogResult);
            Assert.Null(vor.neuesGeraet);
            vor = new FormModbusProVorlagen();
            vor.CopiedFiles = new SaList<string>();
            vor.Show();
            // A double-click fails the same way and records no copied files.
            FormDriver.Call(Grid(vor), "OnMouseDoubleClick", Maus(MouseButtons.Left, 4));
            Assert.NotEqual(DialogResult.OK, vor.DialogResult);
            Assert.Empty(vor.CopiedFiles);
        }

        [Fact]
        public void IndexSplitsATrailingNumberOnly()
        {
            string name = "", aux = "", ext = "";
            // The trailing number after the last underscore is returned, and name and aux are
            // split around it. Here "WP_3" gives 3, "WP" and "_3".
            Assert.Equal(3, ModbusHwConfig.GetModbusNameIndex("WP_3", ref name, ref aux));
            Assert.Equal(new[] { "WP", "_3" }, new[] { name, aux });
            // An underscore followed by text is no index: the result is 0, the name stays whole,
            // and aux is empty.
            Assert.Equal(0, ModbusHwConfig.GetModbusNameIndex("HW_WP", ref name, ref aux));
            Assert.Equal(new[] { "HW_WP", "" }, new[] { name, aux });
            // File names are split into base, suffix and extension. "HWWP_12.xml" gives 12,
            // "HWWP", "_12" and ".xml".
            Assert.Equal(12, ModbusHwConfig.GetModbusFileIndex("HWWP_12.xml", ref name, ref aux, ref ext));
            Assert.Equal(new[] { "HWWP", "_12", ".xml" }, new[] { name, aux, ext });
            Assert.Equal(0, ModbusHwConfig.GetModbusFileIndex("HWWP.xml", ref name, ref aux, ref ext));
            Assert.Equal("HWWP", name);
        }

        [Fact]
        public void CopyFileSkipsEmptyNamesAndTheSameFolderAndReportsAMissingSource()
        {
            // A unique temp folder per run, so leftovers from earlier runs cannot interfere.
            string src = Path.Combine(Path.GetTempPath(), "GProHwFormsTest_" + Guid.NewGuid().ToString("N"));
            string dst = Path.Combine(src, "Symbole");
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "a.png"), "a");

            // An empty file name and an identical source and target folder both return "" and copy
            // nothing. The target folder is not created.
            Assert.Equal("", ModbusHwConfig.CopyFile("", src, dst));
            Assert.Equal("", ModbusHwConfig.CopyFile("a.png", src, src));
            Assert.False(Directory.Exists(dst));
            // A real copy creates the target folder and returns "".
            Assert.Equal("", ModbusHwConfig.CopyFile("a.png", src, dst));
            Assert.Equal("a", File.ReadAllText(Path.Combine(dst, "a.png")));
            // A missing source returns a message containing its name.
            Assert.Contains("fehlt.png", ModbusHwConfig.CopyFile("fehlt.png", src, dst));
        }
    }
}
