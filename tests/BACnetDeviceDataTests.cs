/*
 * Checks the dialog that edits a BACnet device's ID and object name, against a project that also
 * holds a second device. Apply types both values and clicks Apply, while FormDriver answers every
 * message box with OK and returns the box texts; an empty list means the values were taken. The
 * test tries an out-of-range ID, a blank name and values the other object already uses, then ends
 * with a valid pair that closes the dialog with OK.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwForms;
using Xunit;

namespace GProHwForms.Tests
{
    public class BACnetDeviceDataTests
    {
        private static List<string> Apply(FormChangeBACnetDeviceData dlg, string id, string name)
        {
            FormDriver.Find<TextBox>(dlg, "tBox_DeviceID").Text = id;
            FormDriver.Find<TextBox>(dlg, "tBox_DeviceObjectName").Text = name;
            return FormDriver.AnswerMessageBoxes(() => FormDriver.Find<Button>(dlg, "m_ctrlApplyButton").PerformClick(), DialogResult.OK);
        }

        [Fact]
        public void SetsIdAndNameAndRefusesBadOrUsedValues()
        {
            Anlage anlage = TestProjekt.Open();
            // AS02 with device ID 2002 supplies the ID and name the dialog must refuse as already
            // in use.
            CSaGPItemBACnetObject other = new CSaGPItemBACnetObject { IdBACnet = 0x42000009, IdDevice = 2002, IdGeraet = 99, ObjectName = "AS02" };
            anlage.BACnet.Objekte.Add(other);

            FormChangeBACnetDeviceData dlg = new FormChangeBACnetDeviceData("AS01", 1001, anlage.Name);
            dlg.BACnetID = 0x42000001;
            dlg.Show();
            Assert.Equal("1001", FormDriver.Find<TextBox>(dlg, "tBox_DeviceID").Text);

            Assert.Contains("4194302", Apply(dlg, "4194303", "AS01")[0]);
            Assert.Contains("leer", Apply(dlg, "1001", "  ")[0]);
            string clash = Apply(dlg, "2002", "Aussentemperatur")[0];
            Assert.Contains("Device-ID", clash);
            Assert.Contains("Objektname", clash);
            Assert.Equal(DialogResult.None, dlg.DialogResult);

            Assert.Empty(Apply(dlg, "4194302", "AS01 neu"));
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Equal((uint)4194302, dlg.DeviceID);
            Assert.Equal("AS01 neu", dlg.ObjectName);
        }
    }
}
