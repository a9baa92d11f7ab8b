/*
 * Checks that the sample project reads and stores consistently, and tests lookups against the
 * loaded project: CPU and device lists, free station and I/O addresses, unique names and BACnet
 * checks. Each test first opens the sample project through TestProjekt.Open.
 */
using System.Collections;
using System.IO;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using Xunit;

namespace GProHwForms.Tests
{
    public class ProjektTests
    {
        [Fact]
        public void StoredProjectReadsBackTheSame()
        {
            Anlage anlage = TestProjekt.Open();
            string datei = anlage.HwCfg.Datei;
            XML_EA ea = (XML_EA)XML_EA.eaTab[0x01010002u];
            ea.Eigenname = "Pumpenstoerung";
            anlage.HwCfg.SaveSingleEA(ea);
            // The text saved here serves as the reference for the round trip.
            string erstesMal = File.ReadAllText(datei);

            Anlage wieder = Daten.OpenProjekt(anlage.Pfad);
            Assert.Equal("Pumpenstoerung", ((XML_EA)XML_EA.eaTab[0x01010002u]).Eigenname);
            Assert.Equal("Musteranlage", wieder.Name);
            wieder.HwCfg.store();
            // Storing the reopened project again must reproduce the saved file text exactly.
            Assert.Equal(erstesMal, File.ReadAllText(datei));

            CpuInfo cpu = HwInfo.FindCpuByGeraeteId(12);
            Assert.Equal((uint)1, cpu.Station);
            Assert.Equal("127.0.0.1", cpu.IpAdr);
            Assert.Equal(5, HwInfo.FindGeraeteListe(1).Count);
        }

        [Fact]
        public void FreeAddressesLeaveOutOthersButKeepTheOwn()
        {
            TestProjekt.Open();
            Automationsstationen stationen = (Automationsstationen)Globals.AS_Liste;

            ArrayList cpu = stationen.GetFreeCpuAdresses("1");
            Assert.Equal("1", cpu[0]);
            // The caller's own address comes first, and all but one station address are offered; 2
            // is excluded.
            Assert.Equal(Automationsstationen.MaxStation - 1, cpu.Count);
            Assert.False(cpu.Contains("2"));

            ArrayList io = stationen.GetFreeIoAddresses(1, "");
            Assert.False(io.Contains("2"));
            // Passing 2 as the caller's own address keeps it in the list.
            Assert.True(stationen.GetFreeIoAddresses(1, "2").Contains("2"));
        }

        [Fact]
        public void UniqueNameFindsChannelsAndInGlobalScopeDevices()
        {
            Anlage anlage = TestProjekt.Open();
            Assert.Equal((uint)0x01010001, anlage.FindUniqueName("aussentemperatur", Anlage.NameScope.A));
            // A device name is found only in the global scope, and an empty name gives 0.
            Assert.Equal((uint)0, anlage.FindUniqueName("Erweiterung", Anlage.NameScope.A));
            Assert.Equal((uint)12, anlage.FindUniqueName("Erweiterung", Anlage.NameScope.GLOBAL));
            Assert.Equal((uint)0, anlage.FindUniqueName("", Anlage.NameScope.GLOBAL));
        }

        [Fact]
        public void BacnetChecksIgnoreTheOwnObjectAndNonDeviceObjects()
        {
            Anlage anlage = TestProjekt.Open();
            CSaGPBACnetManager bacnet = anlage.BACnet;
            // The sample's analog object carries its device's instance 1001 too.
            Assert.Equal((uint)0, bacnet.CheckValidDeviceID(1001, 0x42000001));
            Assert.Equal((uint)0x42000001, bacnet.CheckValidDeviceID(1001, 0));
            Assert.Equal((uint)0x42000002, bacnet.CheckValidObjectName("AUSSENTEMPERATUR", 0x42000001));
            // AS01 gives 0 here, while AUSSENTEMPERATUR returns the conflicting object's ID.
            Assert.Equal((uint)0, bacnet.CheckValidObjectName("AS01", 0x42000001));
        }
    }
}
