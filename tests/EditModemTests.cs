using System;
using System.Linq;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using Xunit;

namespace GProHwForms.Tests
{
    public class EditModemTests
    {
        /// <summary>Runs the action and answers the number editor it opens: sets the named value (if any) and clicks OK or, without a name, Cancel.</summary>
        private static void Rufnummer(Action action, string name, string wert)
        {
            // The editor opens modally inside action, so only a timer ticking in the editor's own
            // message loop can answer it. The 20 ms interval keeps the wait short.
            Timer timer = new Timer();
            timer.Interval = 20;
            timer.Tick += delegate
            {
                // Only a visible editor counts. A tick that comes before the editor is shown does
                // nothing and waits for the next one.
                FormRufnummer f = Application.OpenForms.OfType<FormRufnummer>().FirstOrDefault(x => x.Visible);
                if (f == null) return;
                // Stopped before the click, so no later tick answers this editor or a following
                // one a second time.
                timer.Stop();
                CMSGrid grid = FormDriver.Find<CMSGrid>(f, "msGrid1");
                if (name != null) EditEaTests.Edit(grid, EditEaTests.Cell(grid, name), wert);
                FormDriver.Find<Button>(f, name != null ? "m_ctrlOKButton" : "m_ctrlCancelButton").PerformClick();
            };
            timer.Start();
            // Disposed in finally, so a timer whose editor never appeared cannot answer a dialog
            // in a later test.
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary>A double-click on a number row opens it in the editor; it also makes it the row the menu commands act on.</summary>
        private static void DoubleClick(CMSGrid grid, int row, string name = null, string wert = null)
        {
            // y adds border 1, column header 20 and 24 per row, plus 12 to hit the row's middle.
            // Row 2 gives 1 + 20 + 48 + 12 = 81.
            Rufnummer(() => FormDriver.Call(grid, "OnMouseDoubleClick", FormDriver.LeftClick(60, 1 + 20 + 24 * row + 12)), name, wert);
        }

        private static string[] Namen(XML_Modem modem)
        {
            return modem.Rufnummern.Listen.Select(o => ((SaPropertyList)o.MyObject).GetValue("Name")).ToArray();
        }

        private static XML_Modem Gespeichert(Anlage anlage)
        {
            // Loads the project from its file again, so the assertions see what was saved rather
            // than the edited object.
            return (XML_Modem)Anlage.Load(anlage.Pfad).AlleGeraete().First(g => g.IdGeraet == 14);
        }

        [Fact]
        public void EditsSettingsAndTheNumberListAndApplyAndOkStoreThem()
        {
            Anlage anlage = TestProjekt.Open();
            XML_Modem modem = (XML_Modem)anlage.AlleGeraete().First(g => g.IdGeraet == 14);
            FormEditModem dlg = new FormEditModem(modem);
            dlg.Show();
            Assert.Equal("Modem - Fernwartung", dlg.Text);
            CMSGrid grid1 = FormDriver.Find<CMSGrid>(dlg, "msGrid1");
            CMSGrid grid2 = FormDriver.Find<CMSGrid>(dlg, "msGrid2");

            CGridCell client = grid1.rows.First(r => ((SaProperty)r.tag).Name == "IP_CLIENT").cells[0];
            // An invalid address gives exactly one message, and the cell then shows "*".
            Assert.Contains("ungültig", EditEaTests.Edit(grid1, client, "300.1.2.3").Single());
            Assert.Equal("*", MsGridUtils.GetValue(client));
            Assert.Empty(EditEaTests.Edit(grid1, client, "192.168.1.20"));

            // Edit the first number, add one, delete it again.
            DoubleClick(grid2, 0, "Name", "Zentrale Nord");
            Assert.Equal("Zentrale Nord", MsGridUtils.GetValue(grid2.rows[0].cells[2]));
            Rufnummer(() => FormDriver.Call(dlg, "AddNum", null, null), "Rufnummer", "0401111");
            // The new number is appended after the two existing entries, at index 2.
            Assert.Equal("0401111", ((SaPropertyList)modem.Rufnummern.Listen[2].MyObject).GetValue("Rufnummer"));
            // Without a name the editor is cancelled, so the double-click only selects row 2 for
            // DelNum.
            DoubleClick(grid2, 2);
            FormDriver.Call(dlg, "DelNum", null, null);
            Assert.Equal(new[] { "Zentrale Nord", "Service" }, Namen(modem));

            Button apply = FormDriver.Find<Button>(dlg, "m_ctrlApplyButton");
            apply.PerformClick();
            // Apply disables itself once the changes are stored.
            Assert.False(apply.Enabled);
            Assert.Equal("192.168.1.20", Gespeichert(anlage).Verbindungen.ListAll().Find("IP_CLIENT").Wert);
            Assert.Equal(new[] { "Zentrale Nord", "Service" }, Namen(Gespeichert(anlage)));

            // Moving alone is a change that OK stores.
            DoubleClick(grid2, 0);
            FormDriver.Call(dlg, "MoveDown", null, null);
            Assert.Equal("Service", MsGridUtils.GetValue(grid2.rows[0].cells[2]));
            FormDriver.Find<Button>(dlg, "m_ctrlOKButton").PerformClick();
            Assert.True(dlg.IsDisposed);
            Assert.Equal(new[] { "Service", "Zentrale Nord" }, Namen(Gespeichert(anlage)));
            Assert.Equal("IP", ((SaPropertyList)Gespeichert(anlage).Rufnummern.Listen[1].MyObject)[1].Name);
        }
    }
}
