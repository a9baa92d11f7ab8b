/*
 * Drives the address-picking dialog AdrAuswahl through its controls: Open fills its list with
 * three numbers, presets a number and shows it, and each test then checks which number the dialog
 * reports back. Nummer is both the preset going in and the result coming out. A dialog closed by
 * OK with nothing selected therefore still reports its preset.
 */
using System.Collections;
using System.Windows.Forms;
using IXRIRIO.GrafPro.HwForms;
using Xunit;

namespace GProHwForms.Tests
{
    public class AdrAuswahlTests
    {
        private static AdrAuswahl Open(string nummer)
        {
            AdrAuswahl dlg = new AdrAuswahl();
            dlg.Liste = new ArrayList { "3", "5", "12" };
            dlg.Nummer = nummer;
            dlg.Show();
            return dlg;
        }

        [Fact]
        public void ShowsListPreselectsNummerAndOkTakesTheSelection()
        {
            AdrAuswahl dlg = Open("5");
            ListBox list = FormDriver.Find<ListBox>(dlg, "AdrList");
            Assert.Equal(3, list.Items.Count);
            Assert.Equal("5", list.SelectedItem);
            Assert.Equal("OK", FormDriver.Find<Button>(dlg, "m_ctrlOKButton").Text);

            list.SelectedIndex = 2;
            FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();
            Assert.Equal("12", dlg.Nummer);
            Assert.True(dlg.IsDisposed || !dlg.Visible);
        }

        [Fact]
        public void DoubleClickTakesTheSelectionAndNoSelectionKeepsThePreset()
        {
            AdrAuswahl dlg = Open("7");
            ListBox list = FormDriver.Find<ListBox>(dlg, "AdrList");
            // The preset 7 is not among the items, so nothing is selected when the dialog opens.
            Assert.Equal(-1, list.SelectedIndex);
            list.SelectedIndex = 0;
            FormDriver.Call(list, "OnMouseDoubleClick", FormDriver.LeftClick(5, 5));
            Assert.Equal("3", dlg.Nummer);

            dlg = Open("7");
            FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();
            Assert.Equal("7", dlg.Nummer);
        }
    }
}
