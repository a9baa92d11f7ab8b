using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.FormUtils;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.HwForms.Example
{
    /// <summary>
    /// The one short example: does the host program's part (loads the sample project, provides
    /// the main window, goes online) and opens the dialog named on the command line.
    /// HwFormsExample.exe &lt;Dialog&gt; [args] [--projekt folder] [--online]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            ArrayList rest = new ArrayList();
            string pfad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Projekt");
            bool online = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--projekt" && i + 1 < args.Length) pfad = args[++i];
                else if (args[i] == "--online") online = true;
                else rest.Add(args[i]);
            }
            if (rest.Count == 0)
            {
                Console.WriteLine("HwFormsExample.exe <Dialog> [args] [--projekt folder] [--online]");
                return 1;
            }
            Application.EnableVisualStyles();

            Anlage anlage = Daten.OpenProjekt(pfad);
            Globals.AppForm = new ExampleWindow();
            Globals.Online = Globals.OnlineBetrieb = online;
            if (online)
            {
                // Going online connects to the CPU of every station (the controller stand-in at the sample's 127.0.0.1).
                foreach (Automationsstation station in anlage.AS_Liste)
                {
                    if (station.Zentralgeraet != null) CpuConnectionManager.ModulConnectionManager.Connect(station.Zentralgeraet.StationUInt);
                }
            }

            string dialog = (string)rest[0];
            rest.RemoveAt(0);
            string[] a = (string[])rest.ToArray(typeof(string));
            switch (dialog)
            {
                case "AdrAuswahl": return ShowAdrAuswahl(a);
                case "FormIpAdr": return ShowFormIpAdr(Geraet(a));
                case "FormChangeBACnetDeviceData": return ShowFormChangeBACnetDeviceData(anlage, Geraet(a));
                case "HwKommunikation": return ShowHwKommunikation(Cpu(a));
                case "FormModulAdr": return ShowFormModulAdr(Cpu(a));
                case "FrmDetailStatus": return ShowFrmDetailStatus(Cpu(a));
            }
            Console.WriteLine("unknown dialog " + dialog);
            return 1;
        }

        /// <summary>The device whose IdGeraet is the first argument.</summary>
        private static XML_Geraet Geraet(string[] a)
        {
            uint id = a.Length > 0 ? GpConvert.ToUInt(a[0]) : 0;
            foreach (XML_Geraet g in Daten.CurrentProjekt.AlleGeraete())
            {
                if (g.IdGeraet == id) return g;
            }
            throw new ArgumentException("no device " + id);
        }

        /// <summary>The CPU whose station number is the first argument.</summary>
        private static CpuInfo Cpu(string[] a)
        {
            uint station = a.Length > 0 ? GpConvert.ToUInt(a[0]) : 0;
            CpuInfo cpu = HwInfo.FindCpuByAdr(station);
            if (cpu == null) throw new ArgumentException("no station " + station);
            return cpu;
        }

        /// <summary>
        /// AdrAuswahl [station]: the free CPU addresses of the station (default: the sample CPU's),
        /// the station's own number preselected.
        /// </summary>
        private static int ShowAdrAuswahl(string[] a)
        {
            string station = a.Length > 0 ? a[0] : HwInfo.FindCpuByAsId(1).Station.ToString();
            using (AdrAuswahl dlg = new AdrAuswahl())
            {
                dlg.Liste = ((Automationsstationen)Globals.AS_Liste).GetFreeCpuAdresses(station);
                dlg.Nummer = station;
                dlg.ShowDialog();
                Console.WriteLine("Nummer=" + dlg.Nummer);
            }
            return 0;
        }

        private static int ShowFormIpAdr(XML_Geraet geraet)
        {
            using (FormIpAdr dlg = new FormIpAdr(geraet.m_PropListStd.GetValue("IpAdr") ?? ""))
            {
                dlg.ShowDialog();
                Console.WriteLine("DlgResult=" + dlg.DlgResult + " Modified=" + dlg.Modified + " IpAdresse=" + dlg.IpAdresse);
            }
            return 0;
        }

        private static int ShowFormChangeBACnetDeviceData(Anlage anlage, XML_Geraet geraet)
        {
            CSaGPItemBACnetObject obj = anlage.BACnet.GetBACnetObjFromGrafProID(geraet.IdGeraet);
            using (FormChangeBACnetDeviceData dlg = new FormChangeBACnetDeviceData(obj != null ? obj.ObjectName : geraet.Bezeichnung, obj != null ? obj.IdDevice : 0, anlage.Name))
            {
                dlg.BACnetID = obj != null ? obj.IdBACnet : 0;
                DialogResult res = dlg.ShowDialog();
                Console.WriteLine("DialogResult=" + res + (res == DialogResult.OK ? " DeviceID=" + dlg.DeviceID + " ObjectName=" + dlg.ObjectName : ""));
            }
            return 0;
        }

        private static int ShowHwKommunikation(CpuInfo cpu)
        {
            using (HwKommunikation dlg = new HwKommunikation(cpu.Station)) dlg.ShowDialog();
            return 0;
        }

        private static int ShowFormModulAdr(CpuInfo cpu)
        {
            using (FormModulAdr dlg = new FormModulAdr(cpu))
            {
                dlg.ShowDialog();
                Console.WriteLine("ModulAdrChanged=" + dlg.ModulAdrChanged + " KommError=" + dlg.KommError);
            }
            return 0;
        }

        /// <summary>
        /// Like the host program, checks the station's status every 5 s while the dialog is open;
        /// a change raises AS_CFG_MODUL_GEWECHSELT, on which the dialog refreshes.
        /// </summary>
        private static int ShowFrmDetailStatus(CpuInfo cpu)
        {
            using (FrmDetailStatus dlg = new FrmDetailStatus(cpu))
            using (System.Windows.Forms.Timer poll = new System.Windows.Forms.Timer())
            {
                poll.Interval = 5000;
                poll.Tick += delegate { HwStatus.GetModulStatus(cpu.Station).CheckStatus(); };
                poll.Start();
                dlg.ShowDialog();
            }
            return 0;
        }
    }

    /// <summary>The host program's main window.</summary>
    public class ExampleWindow : Form, IProjektDaten
    {
        public ExampleWindow()
        {
            Text = "HwFormsExample";
        }

        public string GetIpAdrFromLogAdr(uint logAdr)
        {
            CpuInfo cpu = HwInfo.FindCpuByAdr(logAdr);
            return cpu != null ? cpu.IpAdr : "";
        }
    }
}
