using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.MSGrid;
using Xunit;

namespace GProHwForms.Tests
{
    public class GridTests
    {
        // With the default layout (border 1, row header 30, column header 20, rows 22) the first
        // value cell of row i lies around (50, 30 + 22 * i).
        private static CMSGrid NewGrid(params SaProperty[] props)
        {
            CMSGrid grid = new CMSGrid();
            grid.Size = new System.Drawing.Size(400, 300);
            grid.columnHeaders.Add(new CGridColumnHeader("Wert"));
            foreach (SaProperty p in props) MsGridUtils.AddCell(grid, new SaZahlenwert(p));
            return grid;
        }

        private static SaProperty Prop(string name, string typ, string wert, string change = "Yes")
        {
            SaProperty p = new SaProperty(name, name, wert);
            p.Typ = typ;
            p.Change = change;
            return p;
        }

        private static void Click(CMSGrid grid, int row)
        {
            // Both events are sent, in this order, as a real click raises them. Row 1 is hit at
            // (50, 52).
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 50, 30 + 22 * row, 0);
            FormDriver.Call(grid, "OnMouseDown", e);
            FormDriver.Call(grid, "OnMouseClick", e);
        }

        [Fact]
        public void TextEditRaisesBeginChangedAndEndWithTheCellAsSender()
        {
            CMSGrid grid = NewGrid(Prop("Name", "String", "alt"));
            CGridCell cell = grid.rows[0].cells[0];
            List<string> log = new List<string>();
            // Comparing with cell checks that the sender is the cell and not the grid.
            grid.beginCellEdit += (s, e) => log.Add("begin " + (s == cell));
            grid.cellValueChanged += (s, e) => log.Add("changed " + MsGridUtils.GetValue((CGridCell)s));
            grid.endCellEdit += (s, e) => log.Add("end " + (s == cell) + " " + e.Cancel);

            Click(grid, 0);
            TextBox editor = grid.Controls.OfType<TextBox>().Single();
            Assert.Equal("alt", editor.Text);
            editor.Text = "neu";
            FormDriver.Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));

            // A committed edit gives exactly begin, changed, end, with Cancel false at the end.
            Assert.Equal(new[] { "begin True", "changed neu", "end True False" }, log);
            Assert.Equal("neu", ((CGridTextBoxCell)cell).Value);
            // The editor TextBox is removed once the edit ends.
            Assert.Empty(grid.Controls.OfType<TextBox>());

            // Escape (and an unchanged text) take nothing over: endCellEdit reports Cancel.
            log.Clear();
            Click(grid, 0);
            editor = grid.Controls.OfType<TextBox>().Single();
            editor.Text = "verworfen";
            FormDriver.Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Assert.Equal(new[] { "begin True", "end True True" }, log);
            Assert.Equal("neu", ((CGridTextBoxCell)cell).Value);
        }

        [Fact]
        public void CancelStopsTheEditAtBeginAndTakesTheChangeBackAtValueChanged()
        {
            CMSGrid grid = NewGrid(Prop("IpAdr", "IP4", "1.2.3.4"), Prop("BACnetDevice", "Toggle", "0"));
            bool ended = false;
            // Cancelling at begin opens no editor for IpAdr and raises no endCellEdit.
            grid.beginCellEdit += (s, e) => e.Cancel = MsGridUtils.GetStrTag((CGridCell)s) == "IpAdr";
            grid.endCellEdit += (s, e) => ended = true;
            Click(grid, 0);
            Assert.Empty(grid.Controls.OfType<TextBox>());
            Assert.False(ended);

            CGridCheckBoxCell cb = (CGridCheckBoxCell)grid.rows[1].cells[0];
            bool endCancel = false;
            // Cancels when the click made the box true. The value goes back to false, and
            // endCellEdit reports Cancel.
            grid.cellValueChanged += (s, e) => e.Cancel = ((CGridCheckBoxCell)s).Value;
            grid.endCellEdit += (s, e) => endCancel = e.Cancel;
            Click(grid, 1);
            Assert.True(ended);
            Assert.True(endCancel);
            Assert.False(cb.Value);
        }

        [Fact]
        public void ClickAndShiftArrowSelectRowsAndDoubleClickBringsMouseEventArgs()
        {
            // Change "No" makes the cells read-only, so clicks only select.
            CMSGrid grid = NewGrid(Prop("A", "String", "1", "No"), Prop("B", "String", "2", "No"), Prop("C", "String", "3", "No"));
            grid.multiselect = true;
            int changes = 0;
            grid.selectionChanged += (s, e) => changes++;

            Click(grid, 1);
            Assert.Equal(1, grid.selectedRowIndex);
            Assert.Same(grid.rows[1], grid.selectedRow);
            Assert.Equal(new System.Drawing.Point(0, 1), grid.focusedCellPosition);
            // getRowAt and getCellAtScreen take the same grid coordinates as the mouse events: y
            // 52 is row 1, y 74 is row 2.
            Assert.Equal(1, grid.getRowAt(30 + 22));
            Assert.Same(grid.rows[2].cells[0], grid.getCellAtScreen(50, 30 + 44));

            FormDriver.Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Down | Keys.Shift));
            Assert.Equal(new[] { 1, 2 }, grid.selectedRowIndexes);
            // One change comes from the click and one from Shift+Down.
            Assert.Equal(2, changes);

            // Index -1 clears the selection.
            grid.selectedRowIndex = -1;
            Assert.Empty(grid.selectedRows);

            EventArgs args = null;
            grid.DoubleClick += (s, e) => args = e;
            // Raised with EventArgs.Empty, yet the handlers receive MouseEventArgs.
            FormDriver.Call(grid, "OnDoubleClick", EventArgs.Empty);
            Assert.IsType<MouseEventArgs>(args);
        }

        [Fact]
        public void AddCellPicksTheCellKindByTypAndLocksUnchangeableProperties()
        {
            SaProperty enumProp = Prop("Parity", "Enum", "1");
            // An Enum value is an index into Werteliste, so "1" shows "gerade".
            enumProp.Werteliste = new List<string> { "keine", "gerade", "ungerade" };
            CMSGrid grid = NewGrid(Prop("Aktiv", "Toggle", "1"), enumProp, Prop("IpAdr", "IP4", "10.0.0.1"), Prop("Fix", "Num", "5", "No"));

            Assert.True(((CGridCheckBoxCell)grid.rows[0].cells[0]).Value);
            Assert.Equal("1", MsGridUtils.GetValue(grid.rows[0].cells[0]));
            Assert.Equal("gerade", ((CGridComboBoxCell)grid.rows[1].cells[0]).Value);
            Assert.Equal(15, ((CGridTextBoxCell)grid.rows[2].cells[0]).maxLength);
            CGridCell fix = grid.rows[3].cells[0];
            Assert.True(fix.readOnly);
            Assert.Equal(MsGridUtils.CELL_COLOR_ReadOnly, fix.backColor);
            Assert.Equal("Fix", MsGridUtils.GetStrTag(fix));
            // The row header shows the property name.
            Assert.Equal("Fix", grid.rows[3].text);
        }

        [Fact]
        public void TestBereichChecksLimitsConditionAndLengthAndSaysWhy()
        {
            SaProperty p = new SaProperty("Grenzwert", "Grenzwert", "50");
            p["Minwert"] = "0";
            p["Maxwert"] = "100";
            SaZahlenwert zw = new SaZahlenwert(p);
            Assert.Equal(0, zw.TestBereich());
            Assert.Equal("", zw.Status);

            zw.Wert = "150";
            Assert.NotEqual(0, zw.TestBereich());
            Assert.Equal("Der Wert 150 ist größer als der größte zulässige Wert 100.", zw.Status);
            zw.Wert = "-1";
            Assert.NotEqual(0, zw.TestBereich());
            Assert.Equal("Der Wert -1 ist kleiner als der kleinste zulässige Wert 0.", zw.Status);
            zw.Wert = "abc";
            Assert.NotEqual(0, zw.TestBereich());
            Assert.Equal("\"abc\" ist keine gültige Zahl.", zw.Status);
            // The SaZahlenwert keeps its own value, so the property still holds 50.
            Assert.Equal("50", p.Wert);

            zw.Wert = "90";
            // 90 lies within 0..100, but 90 <= 80 is false, so the condition alone fails the
            // check.
            zw.Operator = "<=";
            zw.RefVal = "80";
            Assert.NotEqual(0, zw.TestBereich());
            Assert.Equal("Der Wert 90 erfüllt die Bedingung <= 80 nicht.", zw.Status);

            // A template (the measuring range) sets the limits.
            SaProperty mb = new SaProperty("Messbereich");
            mb["Min"] = "-20";
            mb["Max"] = "60";
            SaZahlenwert grenz = new SaZahlenwert(new SaProperty("Grenzwert", "G", "-30"));
            grenz.CopyVorlage(new SaZahlenwert(mb));
            // -30 lies below the template's Min of -20.
            Assert.NotEqual(0, grenz.TestBereich());

            SaZahlenwert text = new SaZahlenwert(new SaProperty("Name", "N", "zu lang"));
            text.MaxLen = "3";
            Assert.NotEqual(0, text.TestBereich());
            Assert.Equal("Der Text darf höchstens 3 Zeichen lang sein.", text.Status);
        }

        [Fact]
        public void FormattingUsesTheDecimalsAndMapsEnumTexts()
        {
            // The comma is read as decimal separator. Two decimals give 3.14, written with a
            // point.
            SaZahlenwert zw = new SaZahlenwert("3,14159", 2);
            Assert.Equal("3.14", zw.ToString());
            // Hex and non-numeric text pass through unformatted.
            zw.Wert = "0x0000000A";
            Assert.Equal("0x0000000A", zw.ToString());
            zw.Wert = "Text";
            Assert.Equal("Text", zw.ToString());

            SaZahlenwert fmt = new SaZahlenwert("", 1);
            fmt.Maxwert = "10";
            // 7,46 with one decimal rounds to 7.5.
            Assert.Equal("7.5", GpFormat.Format("7,46", fmt));
            Assert.Equal("", fmt.Status);
            // Above Maxwert 10 the value is still formatted, not clamped. Only Status reports the
            // violation.
            Assert.Equal("12.0", GpFormat.Format("12", fmt));
            Assert.NotEqual("", fmt.Status);
            SaZahlenwert kurz = new SaZahlenwert(new SaProperty("Name"));
            kurz.MaxLen = "3";
            // Text longer than MaxLen is cut to 3 characters, and Status is set.
            Assert.Equal("abc", GpFormat.Format("abcdef", kurz));
            Assert.NotEqual("", kurz.Status);

            SaProperty p = new SaProperty("Parity");
            p.Werteliste = new List<string> { "keine", "gerade", "ungerade" };
            SaWerteliste wl = new SaWerteliste(new SaZahlenwert(p));
            Assert.Equal("1", wl.TextToValue("gerade"));
            Assert.Equal("ungerade", wl.ValueToText("2"));
            // Unknown values and texts pass through unchanged in both directions.
            Assert.Equal("7", wl.ValueToText("7"));
            Assert.Equal("x", wl.TextToValue("x"));
        }
    }
}
