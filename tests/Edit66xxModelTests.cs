/*
 * Checks, without opening any form, the project model the device dialog relies on. The first test
 * follows a BACnet object's working copy: edits stay out of the project until SetBACnetObject
 * takes them, and newly created objects must survive storing and reopening the project. The other
 * two tests cover how the CPU's Modbus mode moves between display text and stored code, and how
 * the central device's Modbus settings, extension and slave table are built, kept and cleared.
 */
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using SaInterface;
using Xunit;

namespace GProHwForms.Tests
{
    /// <summary>The project rules the device dialog (FormEdit66xx) rests on.</summary>
    public class Edit66xxModelTests
    {
        [Fact]
        public void WorkingCopyReachesTheProjectOnlyThroughSetBACnetObject()
        {
            Anlage anlage = TestProjekt.Open();
            CSaGPItemBACnetObject device = anlage.BACnet.GetBACnetObject(0x42000001);
            CSaGPItemBACnetObject copy = device.CreateWorkingCopy();
            copy.ObjectName = "AS01 neu";
            copy.SetObjectProperties("Location", "Keller");
            Assert.Equal("AS01", device.ObjectName);
            // A fresh copy of the unchanged device carries no difference, so SetBACnetObject
            // reports no change.
            Assert.False(anlage.BACnet.SetBACnetObject(device.CreateWorkingCopy()));

            Assert.True(anlage.BACnet.SetBACnetObject(copy));
            Assert.Equal("AS01 neu", device.ObjectName);
            string wert;
            // Once taken, the property is no longer among the copy's init properties but sits on
            // the device itself.
            Assert.False(copy.GetBACnetObjectInitProperties(out wert, "Location"));
            Assert.True(device.GetObjectProperties(out wert, "Location"));
            Assert.Equal("Keller", wert);
            // an object changed in place counts as changed only when forced
            Assert.False(anlage.BACnet.SetBACnetObject(device));
            Assert.True(anlage.BACnet.SetBACnetObject(device, true));

            CSaGPItemBACnetObject neu = anlage.BACnet.CreateNewBACnetObj(InterfaceType.MBS_ANALOG_VALUE);
            Assert.Equal("BAC", IXRIRIO.GrafPro.DbUtils.IdMgr.GetKennerGroupFromID(neu.IdBACnet));
            Assert.Contains(neu, anlage.BACnet.GetListAllBACnetObjects());
            // The overload with GrafPro ID 12 yields a device object whose LastUsingInStation is 1
            // and which is found again by that ID.
            CSaGPItemBACnetObject dev2 = anlage.BACnet.CreateNewBACnetObj(12, 0, 2002, "AS02", "", "", "");
            Assert.Equal(InterfaceType.MBS_DEVICE, dev2.Typ);
            Assert.Equal((uint)1, dev2.LastUsingInStation);
            Assert.Same(dev2, anlage.BACnet.GetBACnetObjFromGrafProID(12));

            // Stores the hardware configuration and reopens the project from its path, so the
            // checks below read what came back from the file.
            anlage.HwCfg.store();
            Anlage wieder = Daten.OpenProjekt(anlage.Pfad);
            CSaGPItemBACnetObject schedule = wieder.BACnet.GetBACnetObject(0x42000003);
            Assert.Equal(InterfaceType.MBS_SCHEDULE, schedule.Typ);
            Assert.True(schedule.GetObjectProperties(out wert, "ScheduleDefault"));
            Assert.True(wieder.BACnet.GetBACnetObject(0x42000001).GetObjectProperties(out wert, "Location"));
            Assert.Equal(neu.ObjectName, wieder.BACnet.GetBACnetObject(neu.IdBACnet).ObjectName);
        }

        [Fact]
        public void ModbusModeComesFromCodeOrTextAndIsStoredAsCode()
        {
            TestProjekt.Open();
            CpuInfo cpu = HwInfo.FindCpuByAsId(1);
            Assert.Equal((uint)0, cpu.ModbusStateUI);
            // The texts map to codes 1, 2, 3 and 256, and - maps to 0; the result is the string
            // that is stored.
            Assert.Equal("1", cpu.ModbusStateDbString("Modbus RTU Master"));
            Assert.Equal("2", cpu.ModbusStateDbString("Modbus RTU Slave"));
            Assert.Equal("3", cpu.ModbusStateDbString("Modbus TCP Client"));
            Assert.Equal("256", cpu.ModbusStateDbString("aktiv"));
            Assert.Equal("0", cpu.ModbusStateDbString("-"));
            ((XML_Geraet)cpu.Geraet).m_PropListStd.SetValue("Schnittstelle3", "0x00000102");
            Assert.Equal((uint)256, cpu.ModbusStateUI);
        }

        [Fact]
        public void CentralDeviceKeepsModbusSettingsExtensionAndSlaveTable()
        {
            Anlage anlage = TestProjekt.Open();
            XML_Geraet g = HwInfo.FindCpuByAsId(1).Geraet as XML_Geraet;
            Assert.Equal("4", g.m_PListModbus.GetValue("BaudRate"));
            Assert.Null(g.m_oModbusExt);

            HwInfo hw = new HwInfo();
            // With true the table is built anew from CPU 1's channels.
            hw.InitModbusSlaveTable(HwInfo.FindCpuByAsId(1), true);
            // binary channels are coils, the others holding registers, each counted from 1
            Assert.Equal("1", g.m_ModbusSlaveTab["0x01010001"].GetItemString("Register"));
            Assert.Equal("Holding", g.m_ModbusSlaveTab["0x01010003"].GetItemString("Typ"));
            Assert.Equal("2", g.m_ModbusSlaveTab["0x01010003"].GetItemString("Register"));
            Assert.Equal("Coil", g.m_ModbusSlaveTab["0x01020101"].GetItemString("Typ"));
            int anzahl = g.m_ModbusSlaveTab.Count;
            g.m_ModbusSlaveTab.Remove(g.m_ModbusSlaveTab["0x01010001"]);
            // With false the table is not rebuilt: the removed channel comes back with the next
            // register, 4, instead of its former 1.
            hw.InitModbusSlaveTable(HwInfo.FindCpuByAsId(1), false);
            Assert.Equal(anzahl, g.m_ModbusSlaveTab.Count);
            Assert.Equal("4", g.m_ModbusSlaveTab["0x01010001"].GetItemString("Register"));

            // An extension in slave mode with address 7 is stored and read back, and the slave
            // table must survive the reopen.
            g.m_oModbusExt = new ModbusExtension { Modus = ModbusExtension.Betriebsart.Slave, SlaveAdr = 7 };
            anlage.HwCfg.store();
            Daten.OpenProjekt(anlage.Pfad);
            g = HwInfo.FindCpuByAsId(1).Geraet as XML_Geraet;
            Assert.True(g.m_oModbusExt.IsValid && g.m_oModbusExt.IsModbusSlave);
            Assert.Equal((uint)7, g.m_oModbusExt.SlaveAdr);
            Assert.Equal(anzahl, g.m_ModbusSlaveTab.Count);
            hw.ClearModbusSlaveTable(HwInfo.FindCpuByAsId(1));
            Assert.Empty(g.m_ModbusSlaveTab);
        }
    }
}
