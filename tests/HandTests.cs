/*
 * Tests the manual-value dialogs FormAHand (analog channel A1) and FormBHand (binary channel A2)
 * against the controller that ControllerFixture supplies. Each test opens a dialog with Open,
 * drives its controls through FormDriver, and uses WaitFor to pump the dialog's timer messages
 * until the labels show the expected values. Status and Forced ask the controller directly through
 * a separate HwKommUtil connection, so the force state is checked apart from what the dialog
 * displays. Globals.OnlineBetrieb is process-wide state: it decides whether the dialogs send
 * anything, and each online test resets it in a finally block.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using Xunit;

namespace GProHwForms.Tests
{
    /// <summary>The manual-value dialogs against the controller stand-in (A1 analog, A2 binary output).</summary>
    public class HandTests : IClassFixture<ControllerFixture>
    {
        /// <summary>
        /// Keys into XML_EA.eaTab. Per the class summary, A1 is the analog channel and A2 the
        /// binary output.
        /// </summary>
        private const uint A1 = 0x01010101, A2 = 0x01010102;

        /// <summary>
        /// Returns the project channel registered under the given pio in the shared eaTab table.
        /// </summary>
        private static XML_EA Ea(uint pio)
        {
            return (XML_EA)XML_EA.eaTab[pio];
        }

        /// <summary>Pumps the forms' messages (their 250 ms timers) until the condition holds.</summary>
        private static void WaitFor(Func<bool> cond)
        {
            // The condition is tested before any pumping, so a condition that already holds
            // returns at once. The time limit is 10 seconds.
            Stopwatch sw = Stopwatch.StartNew();
            bool ok;
            // ok keeps the last result, so the assert below does not call cond a second time. A
            // timeout therefore fails the test through the assert rather than through an
            // exception.
            while (!(ok = cond()) && sw.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(ok);
        }

        /// <summary>v and s of the channel's present, manual and auto value as the controller holds them.</summary>
        private static SaPropertyList Status(HwKommUtil komm, XML_EA ea)
        {
            // A transaction number of 0 counts as a send failure. Any other number is the handle
            // that CheckReceive polls.
            ulong tn = komm.SendCommand(HwKommUtil.cmd_GetStatus(ea));
            Assert.NotEqual(0UL, tn);
            string reply = null;
            // CheckReceive returns 0 while the reply is pending. Any other result ends the wait;
            // the last test shows -1 for an error reply.
            WaitFor(() => komm.CheckReceive(tn, out reply) != 0);
            // Splits the reply text into sections at newline characters. The section names are the
            // hex pios.
            return new SaPropertyList(reply, "\n");
        }

        private static bool Forced(HwKommUtil komm, XML_EA ea)
        {
            // Reads s from the section named by the channel's hex pio and tests bit 0x400, which
            // these tests use as the forced flag. For example, s=0x401 gives true and s=0x001
            // gives false.
            return (GpConvert.ToUInt(Status(komm, ea)[GpConvert.ToHex(ea.PIO)]["s"]) & 0x400) != 0;
        }

        private static T Open<T>(T form) where T : Form
        {
            // One DoEvents after Show lets the form's load handling run before its controls are
            // searched.
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void AHandShowsValuesForcesBySliderAndTextAndReleasesOnAuto()
        {
            XML_EA ea = Ea(A1);
            // A second connection to station 1, used only to check the controller's state apart
            // from the dialog.
            HwKommUtil komm = new HwKommUtil(1);
            // Must be set before the dialog is constructed, because the tests show that an offline
            // dialog sends nothing.
            Globals.OnlineBetrieb = true;
            FormAHand dlg = Open(new FormAHand(A1, true));
            try
            {
                Label val = FormDriver.Find<Label>(dlg, "lblVal");
                Label auto = FormDriver.Find<Label>(dlg, "lblAuto");
                // These are the fixture controller's starting values: present and auto value are
                // both 45.5, and no manual value has been set yet (0.0).
                WaitFor(() => val.Text == "45.5" && auto.Text == "45.5" && FormDriver.Find<Label>(dlg, "lblZWH").Text == "0.0");

                // radioButton2 selects forced mode. The slider value takes effect only when
                // mouse-up is raised; the test expects position 250 back as 25.0.
                FormDriver.Find<RadioButton>(dlg, "radioButton2").Checked = true;
                TrackBar slider = FormDriver.Find<TrackBar>(dlg, "trackBar1");
                slider.Value = 250;
                FormDriver.Call(slider, "OnMouseUp", FormDriver.LeftClick(0, 0));
                WaitFor(() => val.Text == "25.0");
                // The force bit is confirmed on the controller itself, not only in the dialog.
                Assert.True(Forced(komm, ea));

                TextBox text = FormDriver.Find<TextBox>(dlg, "textBox1");
                text.Text = "62.5";
                // Enter commits the typed value. After that, both the present value and the manual
                // value (lblZWH) read 62.5.
                FormDriver.Call(text, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
                WaitFor(() => val.Text == "62.5" && FormDriver.Find<Label>(dlg, "lblZWH").Text == "62.5");
                // The auto value stays at the controller's own 45.5 while the output is forced.
                Assert.Equal("45.5", auto.Text);

                // a dialog opened on the forced output starts in forced mode at the manual value
                FormAHand zweiter = Open(new FormAHand(A1, true));
                // The second dialog reads the controller's state when it opens, so it must come up
                // in forced mode showing the manual value.
                WaitFor(() => FormDriver.Find<RadioButton>(zweiter, "radioButton2").Checked && FormDriver.Find<TextBox>(zweiter, "textBox1").Text == "62.5");
                zweiter.Close();

                // radioButton0 returns the channel to auto. The present value falls back to 45.5
                // and the force bit is cleared.
                FormDriver.Find<RadioButton>(dlg, "radioButton0").Checked = true;
                WaitFor(() => val.Text == "45.5");
                Assert.False(Forced(komm, ea));
            }
            finally
            {
                dlg.Close();
                // Reset here so a failing assert does not leave later tests running online.
                Globals.OnlineBetrieb = false;
            }
        }

        [Fact]
        public void BHandShowsValueWithTextsAndForcesOnOffAndAuto()
        {
            XML_EA ea = Ea(A2);
            HwKommUtil komm = new HwKommUtil(1);
            Globals.OnlineBetrieb = true;
            // This test connects station 1 explicitly through ModulConnectionManager before
            // opening the binary dialog.
            Assert.True(CpuConnectionManager.ModulConnectionManager.Connect(1));
            FormBHand dlg = Open(new FormBHand(A2, true));
            try
            {
                Label value = FormDriver.Find<Label>(dlg, "lblValue");
                Label text = FormDriver.Find<Label>(dlg, "lblErsatztext");
                RadioButton ein = FormDriver.Find<RadioButton>(dlg, "rbEin");
                // Starting state: auto mode, and both text labels show the off text "Aus".
                // lblText1 shows the on text.
                WaitFor(() => text.Text == "Aus" && FormDriver.Find<Label>(dlg, "lblCalcText").Text == "Aus" && FormDriver.Find<RadioButton>(dlg, "rbAuto").Checked);
                Assert.Equal("Ein", FormDriver.Find<Label>(dlg, "lblText1").Text);

                // OnClick is raised directly on the radio button instead of only setting Checked.
                FormDriver.Call(ein, "OnClick", EventArgs.Empty);
                WaitFor(() => value.Text == "1" && text.Text == "Ein");
                // dlg.Value exposes the forced value, 1 for on.
                Assert.Equal(1, dlg.Value);
                Assert.True(Forced(komm, ea));

                // a dialog opened on the forced output shows the forced state
                FormBHand zweiter = Open(new FormBHand(A2, true));
                WaitFor(() => FormDriver.Find<RadioButton>(zweiter, "rbEin").Checked);
                zweiter.Close();

                FormDriver.Call(FormDriver.Find<RadioButton>(dlg, "rbAus"), "OnClick", EventArgs.Empty);
                WaitFor(() => value.Text == "0" && text.Text == "Aus");
                // Forced off still sets the force bit. Only auto clears it, so value 0 alone does
                // not mean auto.
                Assert.True(Forced(komm, ea));

                // The output is forced on first, so the switch back to auto shows up as a change
                // from 1 to 0.
                FormDriver.Call(ein, "OnClick", EventArgs.Empty);
                WaitFor(() => value.Text == "1");
                FormDriver.Call(FormDriver.Find<RadioButton>(dlg, "rbAuto"), "OnClick", EventArgs.Empty);
                WaitFor(() => value.Text == "0");
                Assert.False(Forced(komm, ea));
            }
            finally
            {
                dlg.Close();
                Globals.OnlineBetrieb = false;
            }
        }

        [Fact]
        public void OfflineBothDialogsOpenAndSendNothing()
        {
            HwKommUtil komm = new HwKommUtil(1);
            // Snapshots of both channels' status text, compared at the end to prove that no
            // offline action reached the controller.
            string a1 = Status(komm, Ea(A1)).ToString(), a2 = Status(komm, Ea(A2)).ToString();
            Globals.OnlineBetrieb = false;

            FormAHand ah = Open(new FormAHand(A1, true));
            FormDriver.Find<RadioButton>(ah, "radioButton2").Checked = true;
            TextBox text = FormDriver.Find<TextBox>(ah, "textBox1");
            text.Text = "33";
            FormDriver.Call(text, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
            FormBHand bh = Open(new FormBHand(A2, true));
            FormDriver.Call(FormDriver.Find<RadioButton>(bh, "rbEin"), "OnClick", EventArgs.Empty);
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < 700) Application.DoEvents();

            // The labels still hold their initial texts, so no reply was ever shown.
            Assert.Equal("Monitor", FormDriver.Find<Label>(ah, "lblVal").Text);
            Assert.Equal("Ersatztext", FormDriver.Find<Label>(bh, "lblErsatztext").Text);
            ah.Close();
            bh.Close();
            // Identical status text before and after means the offline dialogs sent nothing.
            Assert.Equal(a1, Status(komm, Ea(A1)).ToString());
            Assert.Equal(a2, Status(komm, Ea(A2)).ToString());

            // a pio with no channel: both dialogs close as they open
            using (FormAHand keinKanal = new FormAHand(0x01019999)) Assert.Equal(DialogResult.Cancel, keinKanal.ShowDialog());
            // For a pio with no channel, ShowDialog returns Cancel right away. The using block
            // disposes each form.
            using (FormBHand keinKanal = new FormBHand(0x01019999)) Assert.Equal(DialogResult.Cancel, keinKanal.ShowDialog());
        }

        [Fact]
        public void HandCommandsAreInvariantAndFailedRequestsEndTheWait()
        {
            CultureInfo kultur = Thread.CurrentThread.CurrentCulture;
            // In de-DE the decimal separator is a comma. The command must still contain 2.5 with a
            // point.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Contains("\nv=2.5\nhand=3\n", HwKommUtil.cmd_AHand(Ea(A1), 2.5f, 3));
            }
            finally
            {
                // The thread culture is shared with later tests, so it is restored even when the
                // assert fails.
                Thread.CurrentThread.CurrentCulture = kultur;
            }

            // an error reply and a station that is not in the project both end the wait with no
            // reply, so the dialog's next tick asks again
            string reply = null;
            int r = 0;
            HwKommUtil komm = new HwKommUtil(1);
            // "hallo" is an unknown command, and the controller answers it with an error reply.
            ulong tn = komm.SendCommand("hallo");
            WaitFor(() => (r = komm.CheckReceive(tn, out reply)) != 0);
            Assert.Equal(-1, r);
            // After an error reply, the out reply is empty rather than null.
            Assert.Equal("", reply);
            // Station 7 is not in the project. SendCommand still hands out a transaction number,
            // and only the wait reports the failure.
            HwKommUtil keine = new HwKommUtil(7);
            tn = keine.SendCommand(HwKommUtil.cmd_GetStatus(Ea(A1)));
            Assert.NotEqual(0UL, tn);
            WaitFor(() => (r = keine.CheckReceive(tn, out reply)) != 0);
            Assert.Equal(-1, r);
        }
    }
}
