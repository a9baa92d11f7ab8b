using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// The status of the stations of the current project, one per station.
    /// </summary>
    public static class HwStatus
    {
        private static readonly Dictionary<uint, HwStationStatus> m_Status = new Dictionary<uint, HwStationStatus>();

        /// <summary>The station's status (the same object on every call); null when the project has no such station.</summary>
        public static HwStationStatus GetModulStatus(uint station)
        {
            CpuInfo cpu = HwInfo.FindCpuByAdr(station);
            if (cpu == null) return null;
            lock (m_Status)
            {
                HwStationStatus status;
                if (!m_Status.TryGetValue(station, out status) || status.m_Cpu.Geraet != cpu.Geraet)
                {
                    status = new HwStationStatus(cpu);
                    m_Status[station] = status;
                }
                return status;
            }
        }
    }

    /// <summary>
    /// A station online against its configuration: CheckStatus reads status (TypData 7), plant
    /// section (8), module list (1) and info (4) from the CPU and the configured values from the
    /// project. When what it read differs from the previous check it raises the messenger hint
    /// AS_CFG_MODUL_GEWECHSELT with the station number.
    /// </summary>
    public class HwStationStatus
    {
        public enum CAsStatus
        {
            HmiAsStatusConnected,
            HmiAsStatusDisconnected
        }

        public CAsStatus m_AsStatus = CAsStatus.HmiAsStatusDisconnected;
        public CpuInfo m_Cpu;
        public uint Cfg_Station;
        public string Cfg_AnlagenName = "";
        /// <summary>Last change of the project's hardware configuration.</summary>
        public string Cfg_Projektdatum = "";
        /// <summary>The project's CPU and I/O devices, CPU first (number "0").</summary>
        public ModulStatusList m_ProjektModule = new ModulStatusList();

        public uint Onl_Station;
        public string Onl_AnlagenName = "";
        public string Onl_ProjektDatum = "";
        public string Onl_CpuStart = "";
        public string Onl_AnlageAktiv = "";
        /// <summary>The modules the CPU reports, in slot order.</summary>
        public ModulInfoList m_OnlineModule = new ModulInfoList();
        /// <summary>The CPU's versions; null when they were not read.</summary>
        public CpuVersion m_Version = null;
        /// <summary>The status reply (sections SYSTEM, FEHLER); null when it was not read.</summary>
        public SaPropertyList PropList = null;

        private string m_LastRead = null;

        public HwStationStatus(CpuInfo cpu)
        {
            m_Cpu = cpu;
            Cfg_Station = cpu.Station;
        }

        /// <summary>
        /// Reads the configuration and, while online, the CPU. A CPU that does not answer leaves
        /// the online values empty and the status disconnected.
        /// </summary>
        public void CheckStatus()
        {
            ReadProjekt();
            if (!Globals.OnlineBetrieb)
            {
                m_AsStatus = CAsStatus.HmiAsStatusDisconnected;
                return;
            }
            SaPropertyList[] replies = ReadCpu(new uint[] { 7, 8, 1, 4 }, new string[] { "", GpConvert.ToSection("0x01000000"), "", "" });

            PropList = replies[0];
            SaProperty sys = PropList != null ? PropList.Find("SYSTEM") : null;
            Onl_CpuStart = sys != null ? sys.GetItemString("start") : "";
            Onl_AnlageAktiv = sys != null ? sys.GetItemString("anlage") : "";
            AnlagenSymtabs symtabs = Globals.AnlagenSymtabs as AnlagenSymtabs;
            if (symtabs != null) symtabs.SetCRC_Online(Cfg_Station, sys != null ? GpConvert.ToUInt(sys.GetItemString("symtab_crc")) : 0);

            SaProperty plant = replies[1] != null ? replies[1].Find("0x01000000") : null;
            SaAnlage anlage = plant != null ? new SaAnlage(plant) : null;
            Onl_AnlagenName = anlage != null ? anlage.AnlagenName : "";
            Onl_ProjektDatum = anlage != null ? anlage.ProjektDatum : "";
            Onl_Station = anlage != null ? GpConvert.ToUInt(anlage.Station) : 0;

            m_OnlineModule = new ModulInfoList();
            if (replies[2] != null)
            {
                foreach (SaProperty prop in replies[2])
                {
                    // module sections are 0x80000000..0x83FFFFFF
                    if (((GpConvert.ToUInt(prop.Name) ^ 0x82000000) & 0xFC000000) == 0) m_OnlineModule.Add(new ModulStatus(prop));
                }
                m_OnlineModule.Sort(new CompareModulInfo());
            }

            SaProperty ver = replies[3] != null ? replies[3].Find("VERSION") : null;
            m_Version = replies[3] == null ? null : new CpuVersion(ver != null ? ver.GetItemString("firmware") : "", ver != null ? ver.GetItemString("kernel") : "");

            m_AsStatus = replies[0] != null || replies[1] != null || replies[2] != null || replies[3] != null ? CAsStatus.HmiAsStatusConnected : CAsStatus.HmiAsStatusDisconnected;

            string read = Gelesen(replies);
            if (read == m_LastRead) return;
            m_LastRead = read;
            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.AS_CFG_MODUL_GEWECHSELT, Cfg_Station));
        }

        /// <summary>
        /// The module number of the CPU module: the configured one (projAdr, 0) and the one of the
        /// connected module at the CPU's HW address, or of the type's module for a CPU without one
        /// (onlAdr). False when there is no such module or it has no number.
        /// </summary>
        public bool CheckSysStartCfg(out int projAdr, out int onlAdr)
        {
            projAdr = -1;
            onlAdr = -1;
            if (m_ProjektModule.Count == 0) return false;
            ModulStatus cpu = m_ProjektModule[0];
            projAdr = cpu.iNum;
            ModulInfo md = m_OnlineModule.FindHw(cpu.io_addr_UI);
            if (md == null) md = m_OnlineModule.Find(delegate (ModulInfo mi) { return mi.type == cpu.geraet.Geraetetyp; });
            if (md == null) return false;
            onlAdr = md.iNum;
            return onlAdr >= 0;
        }

        private void ReadProjekt()
        {
            CpuInfo cpu = HwInfo.FindCpuByAdr(Cfg_Station);
            if (cpu != null) m_Cpu = cpu;
            Cfg_AnlagenName = Globals.AnlageName;
            Cfg_Projektdatum = "";
            if (Daten.CurrentProjekt != null && File.Exists(Daten.CurrentProjekt.HwCfg.Datei))
                Cfg_Projektdatum = File.GetLastWriteTime(Daten.CurrentProjekt.HwCfg.Datei).ToString("dd.MM.yyyy HH:mm:ss");

            m_ProjektModule = new ModulStatusList();
            foreach (XML_Geraet geraet in HwInfo.FindGeraeteListe(Cfg_Station))
            {
                if (!geraet.IsZentralgeraet && !geraet.IsIoGeraet) continue;
                ModulStatus ms = new ModulStatus();
                ms.Name = geraet.Name;
                ms.geraet = geraet;
                ms.type = geraet.Geraetetyp;
                ms.nr = geraet.IsZentralgeraet ? "0" : geraet.LogAdr;
                ms.io_addr = geraet.m_PropListStd.GetValue("Io_Adr") ?? "0x00000000";
                m_ProjektModule.Add(ms);
            }
            m_ProjektModule.SortLogAdr();
        }

        /// <summary>Sends the requests at once and waits for their replies; null for one that failed.</summary>
        private SaPropertyList[] ReadCpu(uint[] typData, string[] text)
        {
            SaPropertyList[] replies = new SaPropertyList[typData.Length];
            AccessHandleCmdManager mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(this);
            ulong[] tn = new ulong[typData.Length];
            for (int i = 0; i < typData.Length; i++)
            {
                TNdata td = mgr.SendCmd(Cfg_Station, 0, typData[i], GpConvert.ToByteArr(text[i]));
                tn[i] = td.ERROR.Length == 0 ? td.TN : 0;
            }
            bool pending = true;
            while (pending)
            {
                pending = false;
                for (int i = 0; i < tn.Length; i++)
                {
                    if (tn[i] == 0) continue;
                    TcpProtData data = null;
                    CpuConnectionManager.ReadDataState state = mgr.ReadData(ref data, tn[i]);
                    if (state == CpuConnectionManager.ReadDataState.Pending)
                    {
                        pending = true;
                        continue;
                    }
                    tn[i] = 0;
                    if (state == CpuConnectionManager.ReadDataState.Ready && data.ErrorText.Length == 0 && data.RecTkata.TypData == typData[i])
                        replies[i] = new SaPropertyList(GpConvert.FromByteArray(data.Data), "\n");
                }
                if (pending) Thread.Sleep(20);
            }
            CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(mgr);
            return replies;
        }

        /// <summary>What was read, without the CPU's clock, to tell a change from the previous check.</summary>
        private string Gelesen(SaPropertyList[] replies)
        {
            StringBuilder sb = new StringBuilder();
            foreach (SaPropertyList list in replies)
            {
                if (list == null)
                {
                    sb.Append("-\n");
                    continue;
                }
                foreach (SaProperty prop in list)
                {
                    foreach (SaPropertyItem item in prop.Items)
                    {
                        if (!(prop.Name == "SYSTEM" && item.Name == "t")) sb.Append(prop.Name).Append('.').Append(item.Name).Append('=').Append(item.Wert).Append('\n');
                    }
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>Versions a CPU reports (info, TypData 4).</summary>
    public class CpuVersion
    {
        public CpuVersion(string firmware, string kernel)
        {
            FirmwareVersion = firmware;
            KernelVersion = kernel;
        }

        public string FirmwareVersion { get; private set; }
        public string KernelVersion { get; private set; }

        public override string ToString()
        {
            return FirmwareVersion;
        }
    }

    /// <summary>
    /// The error section of a station's status ([FEHLER]: anzahl=n, 1=text ... n=text).
    /// </summary>
    public class StatusErrorSection
    {
        private readonly SaProperty m_Fehler;

        /// <param name="fehler">the section; null = no errors</param>
        public StatusErrorSection(SaProperty fehler)
        {
            m_Fehler = fehler;
        }

        /// <summary>One row per error, in the error colour.</summary>
        public void AddToGrid(MsGridUtils grid)
        {
            if (m_Fehler == null) return;
            int anzahl = m_Fehler.GetItemInt("anzahl");
            for (int i = 1; i <= anzahl; i++)
            {
                grid.AddTextRow(LangUtils.Translate("S_D_Fehler", i.ToString()), m_Fehler.GetItemString(i.ToString())).rowBackColor = MsGridUtils.ROW_COLOR_Error;
            }
        }
    }
}
