using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using Xunit;

namespace GProHwForms.Tests
{
    public class EditEaTests
    {
        /// <summary>The value cell of the grid row whose property (tag) has that name.</summary>
        internal static CGridCell Cell(CMSGrid grid, string name)
        {
            return grid.rows.Select(r => r.cells[0]).FirstOrDefault(c => MsGridUtils.GetStrTag(c) == name);
        }

        /// <summary>Edits a cell in place as the user does: opens its editor, enters the text, presses Enter. Returns the texts of the message boxes shown.</summary>
        internal static List<string> Edit(CMSGrid grid, CGridCell cell, string text)
        {
            // Every message box is answered with OK so the test never blocks; the box texts come
            // back for the asserts.
            return FormDriver.AnswerMessageBoxes(() =>
            {
                FormDriver.Call(grid, "BeginEdit", cell);
                // BeginEdit places exactly one editor control in the grid; Single throws if there
                // is none or more than one, so an editor left open by an earlier edit fails the
                // test here.
                Control editor = grid.Controls.Cast<Control>().Single(c => c is TextBox || c is ComboBox);
                ComboBox combo = editor as ComboBox;
                // A DropDownList combo ignores its Text, so the value has to be chosen as
                // SelectedItem.
                if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList) combo.SelectedItem = text;
                else editor.Text = text;
                FormDriver.Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            }, DialogResult.OK);
        }

        private static FormEditEa Open(uint pio, out CMSGrid grid1, out CMSGrid grid2, bool step = false)
        {
            FormEditEa dlg = new FormEditEa((XML_EA)XML_EA.eaTab[pio]);
            dlg.StepEnabled = step;
            dlg.Show();
            grid1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1");
            grid2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");
            return dlg;
        }

        private static void Tab2(FormEditEa dlg)
        {
            FormDriver.Find<Crownwood.DotNetMagic.Controls.TabControl>(dlg, "tabControl1").SelectedIndex = 1;
        }

        private static XML_EA Gespeichert(Anlage anlage, string geraet, string fixName)
        {
            // The project is loaded again from its path, so this checks what was written, not what
            // is in memory.
            return Anlage.Load(anlage.Pfad).AlleGeraete().First(g => g.Bezeichnung == geraet).FindEA(fixName);
        }

        [Fact]
        public void TypeChangeTakesTheTemplatesPropertiesAndTheNameMustBeFreeAndNoDefaultName()
        {
            Anlage anlage = TestProjekt.Open();
            CMSGrid grid1, grid2;
            FormEditEa dlg = Open(0x01010103, out grid1, out grid2);

            Assert.Empty(Edit(grid1, Cell(grid1, "Kanaltyp"), "0..10 V"));
            // The lower-case "sys_" is refused, so the check for default-name prefixes ignores
            // case.
            Assert.Contains("\"SYS_\"", Edit(grid1, Cell(grid1, "Eigenname"), "sys_Ventil").Single());
            // "heizungspumpe" clashes although its case differs, so name comparison in the project
            // ignores case.
            Assert.Equal("Der Name wird im Projekt bereits verwendet.", Edit(grid1, Cell(grid1, "Eigenname"), "heizungspumpe").Single());
            // A refused name is not kept in the cell.
            Assert.Equal("", MsGridUtils.GetValue(Cell(grid1, "Eigenname")));
            Assert.Empty(Edit(grid1, Cell(grid1, "Eigenname"), "Ventil 2"));

            Tab2(dlg);
            Assert.Equal("100.0", MsGridUtils.GetValue(Cell(grid2, "MbMax")));
            Assert.NotNull(Cell(grid2, "Sicherheitswert"));
            FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();
            Assert.True(dlg.IsDisposed);
            Assert.True(dlg.Modified);

            // Stored: the output template's property came in, the binary texts went, the input's filter stayed out.
            XML_EA a3 = Gespeichert(anlage, "Heizung Nord", "A3");
            Assert.Equal("0x00000010", a3.Kanaltyp.Wert);
            Assert.Equal("$KT_0_10V", a3.Kanaltyp.StrTyp);
            Assert.Equal("Ventil 2", a3.Eigenname);
            Assert.Equal("%", a3.Messbereich.sDim);
            Assert.NotNull(a3.FindProp("Sicherheitswert"));
            Assert.Null(a3.FindProp("Text0"));
            Assert.Null(a3.FindProp("Filterzeit"));
            Assert.Contains(0x01010103u, Daten.TmpEaChanged);
        }

        [Fact]
        public void TextsRangesAndUnitsAreCheckedAndApplyStoresButCancelLeavesTheChannel()
        {
            Anlage anlage = TestProjekt.Open();
            CMSGrid grid1, grid2;
            FormEditEa dlg = Open(0x01010002, out grid1, out grid2);
            Tab2(dlg);
            Assert.Equal("Aus", MsGridUtils.GetValue(Cell(grid2, "Text0")));
            Edit(grid2, Cell(grid2, "Text1"), "Kesselalarm");
            Edit(grid2, Cell(grid2, "Text0"), "zu");
            FormDriver.Find<Button>(dlg, "m_ctrlApplyButton").PerformClick();
            Assert.False(FormDriver.Find<Button>(dlg, "m_ctrlApplyButton").Enabled);
            dlg.Close();
            Assert.Equal("Kesselalarm", Gespeichert(anlage, "Heizung Nord", "E2").m_PropList.GetValue("Text1"));
            Assert.Equal("zu", Gespeichert(anlage, "Heizung Nord", "E2").m_PropList.GetValue("Text0"));
            Assert.Equal(new[] { "Ein", "offen", "Kesselalarm" }, Anlage.Load(anlage.Pfad).Ersatztexte_1);
            Assert.Equal(2, Globals.Ersatztexte_0.Count);

            // the filter time may not exceed the channel's MaxFilterzeit; the condition is written with extra spaces
            XML_EA kanal = (XML_EA)XML_EA.eaTab[0x01010001u];
            kanal.m_PropList.Add(new SaProperty("MaxFilterzeit", "", "30"));
            // The spaced-out "<=" must still be understood, and the message below shows it as
            // plain "<=" with the limit 30.
            kanal.m_PropList["Filterzeit"].SetItemValue("Bedingung", " <=  MaxFilterzeit");
            dlg = Open(0x01010001, out grid1, out grid2);
            Tab2(dlg);
            Assert.Equal("Der Wert 500 ist größer als der größte zulässige Wert 150.", Edit(grid2, Cell(grid2, "MbMax"), "500").Single());
            Assert.Equal("150.0", MsGridUtils.GetValue(Cell(grid2, "MbMax")));
            Assert.Equal(LangUtils.Translate("SaZahlenwert.Bedingung", "40", "<=", "30"), Edit(grid2, Cell(grid2, "Filterzeit"), "40").Single());
            // A rejected value puts back the previous one.
            Assert.Equal("5", MsGridUtils.GetValue(Cell(grid2, "Filterzeit")));
            // Rejected edits alone must not mark the dialog as modified.
            Assert.False(dlg.Modified);
            Assert.Contains("keine gültige Zahl", Edit(grid2, Cell(grid2, "ProzMin"), "kalt").Single());
            Assert.Empty(Edit(grid2, Cell(grid2, "MbMax"), "120"));
            Assert.Equal("120.0", MsGridUtils.GetValue(Cell(grid2, "MbMax")));
            Assert.Empty(Edit(grid2, Cell(grid2, "MbDim"), "bar"));
            // An unknown unit is added to the dimension list as a user unit.
            Assert.Equal("User", Globals.DimensionList.Find("bar").Specification);
            Assert.True(dlg.Modified);
            FormDriver.Find<Button>(dlg, "m_ctrlCancelButton").PerformClick();

            // After Cancel, neither the channel in memory nor the stored project may show 120 or
            // "bar".
            XML_EA e1 = (XML_EA)XML_EA.eaTab[0x01010001u];
            Assert.Equal("150", e1.Messbereich.sMax);
            Assert.Equal("°C", e1.Messbereich.sDim);
            Assert.Equal("150", Gespeichert(anlage, "Heizung Nord", "E1").Messbereich.sMax);
        }

        [Fact]
        public void NextSavesAndStepsAndTheWindowKeepsItsPlace()
        {
            TestProjekt.Open();
            CMSGrid grid1, grid2;
            FormEditEa dlg = Open(0x01010001, out grid1, out grid2, true);
            // Set after Show, so the position saved by Next comes from this move.
            dlg.Location = new Point(77, 66);
            Edit(grid1, Cell(grid1, "Kommentar"), "Nordwand");
            FormDriver.Find<Button>(dlg, "btnNext").PerformClick();
            Assert.True(dlg.IsDisposed);
            // Next closes the dialog and asks for a step of one channel forward; Cancel below
            // leaves StepTo at 0.
            Assert.Equal(1, dlg.StepTo);
            Assert.Equal("Nordwand", ((XML_EA)XML_EA.eaTab[0x01010001u]).Kommentar);
            Assert.Equal(new Point(77, 66), GProHwForms.Properties.HwFormsSettings.Default.FormEditEALocation);

            dlg = Open(0x01010002, out grid1, out grid2);
            Assert.Equal(new Point(77, 66), dlg.Location);
            FormDriver.Find<Button>(dlg, "m_ctrlCancelButton").PerformClick();
            Assert.Equal(0, dlg.StepTo);
        }

        [Fact]
        public void ClipboardDialogReturnsThePickedChannel()
        {
            TestProjekt.Open();
            SaEaClipboard clipboard = new SaEaClipboard();
            foreach (XML_EA ea in ((XML_EA)XML_EA.eaTab[0x01010001u]).Parent.EaListe) clipboard.AddEA(new XML_EA(ea));
            FormEAClipboard dlg = new FormEAClipboard(clipboard.EA_List, null);
            dlg.Show();
            CMSGrid grid = FormDriver.Find<CMSGrid>(dlg, "msGrid");
            Assert.Equal("Zähler", MsGridUtils.GetValue(grid.rows[2].cells[0]));
            Button ok = FormDriver.Find<Button>(dlg, "m_ctrlOKButton");
            // OK stays disabled until a row has been picked.
            Assert.False(ok.Enabled);

            // y = 1 + 20 + 24 * 2 + 12 = 81, aimed at row index 2, the row checked above; x = 80
            // is only meant to fall inside the grid.
            FormDriver.Call(grid, "OnMouseClick", FormDriver.LeftClick(80, 1 + 20 + 24 * 2 + 12));
            Assert.True(ok.Enabled);
            ok.PerformClick();
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            // The display column shows "Zähler", but the picked channel is identified by its
            // Eigenname.
            Assert.Equal("Waermezaehler", dlg.SelectedEA.Eigenname);
        }

        [Fact]
        public void NameRulesAndSubstituteTextValues()
        {
            // Only a prefix counts, in any case, and it comes back upper-case; "SYS_" inside a
            // name gives "".
            Assert.Equal("DP_", SymbTabValue.StartsWithDefaultName("dp_12"));
            Assert.Equal("", SymbTabValue.StartsWithDefaultName("Pumpe SYS_1"));

            Ersatztexte texte = new Ersatztexte { "$Ersatztext_AUS", "zu" };
            // A text equal to the translation of a stored key returns that key; an unknown text is
            // added as given.
            Assert.Equal("$Ersatztext_AUS", texte.AddTranslatedValue("Ersatztext AUS"));
            Assert.Equal("offen", texte.AddTranslatedValue("offen"));
            Assert.Equal(new[] { "Ersatztext AUS", "zu", "offen" }, texte.GetTranslatedErsatztexte(null));

            Assert.True(TypeCheck.IsIpAddr("192.168.0.255"));
            // Rejects an octet above 255, too few or too many parts, an empty part, letters and a
            // wildcard.
            foreach (string falsch in new[] { "256.1.1.1", "1.2.3", "1.2.3.4.5", "1..3.4", "a.1.1.1", "*" })
                Assert.False(TypeCheck.IsIpAddr(falsch), falsch);
        }
    }
}
