using System.Windows.Forms;
using IPAddressControlLib;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.WmBibliothek;
using Xunit;

namespace GProHwForms.Tests
{
    public class FormIpAdrTests
    {
        /// <summary>Types the address into the four fields of the IP control, as the user does.</summary>
        private static void Type(FormIpAdr dlg, string adr)
        {
            IPAddressControl ip = FormDriver.Find<IPAddressControl>(dlg, "ipAddressControl1");
            string[] teile = adr.Split('.');
            int i = 0;
            // Only the TextBox children are address fields, filled in the control's child order.
            // The address needs at least as many parts as there are fields.
            foreach (Control feld in ip.Controls)
            {
                if (feld is TextBox) feld.Text = teile[i++];
            }
        }

        private static string Ok(FormIpAdr dlg)
        {
            var texte = FormDriver.AnswerMessageBoxes(() => FormDriver.Find<Button>(dlg, "btnOK").PerformClick(), DialogResult.OK);
            // Null means no message box appeared, so OK accepted the address.
            return texte.Count > 0 ? texte[0] : null;
        }

        [Fact]
        public void ChangesTheAddressAndRefusesMalformedAndUsedOnes()
        {
            TestProjekt.Open();
            XML_Zentralgeraet andere = new XML_Zentralgeraet();
            andere.m_PropListStd.SetValue("IpAdr", "10.0.0.5");
            Automationsstation station = new Automationsstation();
            station.Geraete.Add(andere);
            ((Automationsstationen)Globals.AS_Liste).Add(station);

            FormIpAdr dlg = new FormIpAdr("127.0.0.1");
            dlg.Show();
            Assert.Equal("127.0.0.1", FormDriver.Find<IPAddressControl>(dlg, "ipAddressControl1").Text);

            Type(dlg, "10.0.0.300");
            Assert.Equal(LangUtils.Translate("FormIpAdr.MsgBoxIpAddressFormatError"), Ok(dlg));
            Type(dlg, "10.0.0.5");
            Assert.Equal(LangUtils.Translate("FormIpAdr.MsgBoxIpAddressInUse"), Ok(dlg));
            // A refused address leaves DlgResult at Abort.
            Assert.Equal(DialogResult.Abort, dlg.DlgResult);

            Type(dlg, "10.0.0.6");
            Assert.Null(Ok(dlg));
            Assert.Equal(DialogResult.OK, dlg.DlgResult);
            Assert.True(dlg.Modified);
            Assert.Equal("10.0.0.6", dlg.IpAdresse);
        }

        [Fact]
        public void ClosingWithAnUnsavedEditAsksAndYesKeepsIt()
        {
            TestProjekt.Open();
            FormIpAdr dlg = new FormIpAdr("127.0.0.1");
            dlg.Show();
            Type(dlg, "192.168.1.20");
            // DoEvents lets the closing dialog show its question so that it can be answered.
            var texte = FormDriver.AnswerMessageBoxes(() => { dlg.Close(); Application.DoEvents(); }, DialogResult.Yes);
            Assert.Equal(LangUtils.Translate("MsgBox.Frage.AenderungenUebernehmen"), texte[0]);
            Assert.True(dlg.Modified);
            Assert.Equal("192.168.1.20", dlg.IpAdresse);

            // Yes checks the address as OK does: a malformed one is refused and the dialog stays open
            dlg = new FormIpAdr("127.0.0.1");
            dlg.Show();
            Type(dlg, "10.0.0.300");
            texte = FormDriver.AnswerMessageBoxes(() => { dlg.Close(); Application.DoEvents(); }, DialogResult.Yes);
            Assert.Equal(new[] { LangUtils.Translate("MsgBox.Frage.AenderungenUebernehmen"), LangUtils.Translate("FormIpAdr.MsgBoxIpAddressFormatError") }, texte.ToArray());
            // The refused address is not taken over, and the dialog stays open.
            Assert.Equal("127.0.0.1", dlg.IpAdresse);
            Assert.True(dlg.Visible);
            dlg.Close();
        }
    }
}
