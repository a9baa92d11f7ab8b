using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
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
                case "FormAHand": return ShowFormAHand(GpConvert.ToUInt(a.Length > 0 ? a[0] : ""));
                case "FormBHand": return ShowFormBHand(GpConvert.ToUInt(a.Length > 0 ? a[0] : ""));
                case "FormEditModbus": return ShowFormEditModbus((XML_ModbusGeraet)Geraet(a), a);
                case "FormSelectModbus": return ShowFormSelectModbus(a);
                case "FormModbusProCfg": return ShowFormModbusProCfg();
                case "FormEditEa": return ShowFormEditEa(a);
                case "FormEAClipboard": return ShowFormEAClipboard(Geraet(a));
                case "FormEditModem": return ShowFormEditModem((XML_Modem)Geraet(a));
                case "HwKommunikation": return ShowHwKommunikation(Cpu(a));
                case "FormModulAdr": return ShowFormModulAdr(Cpu(a));
                case "FrmDetailStatus": return ShowFrmDetailStatus(Cpu(a));
                case "FormEdit66xx": return ShowFormEdit66xx(Geraet(a));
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

        /// <summary>The FixName of the channel with that PIO, as the device dialog puts it in the manual-value dialogs' captions.</summary>
        private static string FixName(uint pio)
        {
            XML_EA ea = (XML_EA)XML_EA.eaTab[pio];
            return ea != null ? ea.FixName : "";
        }

        /// <summary>FormAHand &lt;pio&gt;: manual value of an analog output, opened as the channel grid does.</summary>
        private static int ShowFormAHand(uint pio)
        {
            using (FormAHand dlg = new FormAHand(pio, true))
            {
                dlg.Text = LangUtils.Translate("Dlg_Set_ZH_AA") + FixName(pio);
                dlg.ShowDialog();
            }
            return 0;
        }

        /// <summary>FormBHand &lt;pio&gt;: manual value of a binary output.</summary>
        private static int ShowFormBHand(uint pio)
        {
            using (FormBHand dlg = new FormBHand(pio, true))
            {
                dlg.Text = LangUtils.Translate("Dlg_Set_ZH_BA") + FixName(pio);
                dlg.ShowDialog();
                Console.WriteLine("Value=" + dlg.Value);
            }
            return 0;
        }

        /// <summary>
        /// FormEditModbus &lt;device&gt; [register]: the Modbus device, opened on the register if given;
        /// prints the device's datapoints (register=ID) and the host's datapoint list afterwards.
        /// </summary>
        private static int ShowFormEditModbus(XML_ModbusGeraet geraet, string[] a)
        {
            FormEditModbus dlg;
            if (a.Length > 1)
            {
                uint reg = GpConvert.ToUInt(a[1]);
                ModbusDpkt dpkt = SaHwTabUtils.GetModbusDpkt(geraet, reg);
                dlg = new FormEditModbus(new ModInfo(geraet, reg, dpkt != null ? dpkt.IsAnalog : geraet.IsAnalogReg(reg)));
            }
            else dlg = new FormEditModbus(geraet);
            dlg.ShowDialog();
            foreach (ModbusDpkt d in SaHwTabUtils.ModbusDpktRegListe(geraet).Values)
                Console.WriteLine("Register " + d.Register + "=" + GpConvert.ToHex(d.ID) + (d.IDLink != 0 ? " Link=" + GpConvert.ToHex(d.IDLink) : ""));
            Console.WriteLine("StationsNr=" + geraet.StationsNr + " Dpkt_ID_Liste=" + DpktIdListe());
            return 0;
        }

        /// <summary>The host's datapoint list, as the dialogs fill it.</summary>
        private static string DpktIdListe()
        {
            return Globals.Dpkt_ID_Liste == null ? "" : string.Join(",", ((IdListe)Globals.Dpkt_ID_Liste).ConvertAll(GpConvert.ToHex));
        }

        /// <summary>FormSelectModbus &lt;adminId&gt; &lt;cpuId&gt; &lt;type&gt;: prints the chosen datapoint ID and length.</summary>
        private static int ShowFormSelectModbus(string[] a)
        {
            using (FormSelectModbus dlg = new FormSelectModbus(GpConvert.ToUInt(a[0]), GpConvert.ToUInt(a[1]), a[2]))
            {
                DialogResult res = dlg.ShowDialog();
                Console.Write("DialogResult=" + res);
                if (res == DialogResult.Yes)
                {
                    uiUnion id = dlg.ModbusDpktID;
                    Console.Write(" DpktID=" + GpConvert.ToHex(id.Upper32) + " Len=" + id.Lower32);
                }
                Console.WriteLine();
            }
            return 0;
        }

        /// <summary>
        /// FormEditEa &lt;pio&gt;: the channel dialog. Like the device dialog it reopens on the
        /// neighbouring channel of the device as long as the dialog steps with &lt; or &gt;.
        /// </summary>
        private static int ShowFormEditEa(string[] a)
        {
            XML_EA ea = a.Length > 0 ? (XML_EA)XML_EA.eaTab[GpConvert.ToUInt(a[0])] : null;
            if (ea == null) throw new ArgumentException("no channel " + (a.Length > 0 ? a[0] : ""));
            while (ea != null)
            {
                int step;
                using (FormEditEa dlg = new FormEditEa(ea))
                {
                    dlg.Knoten = Daten.CurrentProjekt.Name + " / " + ea.Parent.Bezeichnung;
                    dlg.StepEnabled = true;
                    dlg.ShowDialog();
                    step = dlg.StepTo;
                    Console.WriteLine(ea.FixName + ": Modified=" + dlg.Modified + " SymModified=" + dlg.SymModified + " StepTo=" + step +
                                      " Typ=" + ea.Kanaltyp.StrTyp + " Eigenname=" + ea.Eigenname);
                }
                if (step > 0) ea = ea.Parent.FindNextEA(ea.FixName);
                else if (step < 0) ea = ea.Parent.FindPrevEA(ea.FixName);
                else ea = null;
            }
            return 0;
        }

        /// <summary>
        /// FormModbusProCfg: the project's Modbus Pro devices; prints the device types that the
        /// project's configuration holds afterwards.
        /// </summary>
        private static int ShowFormModbusProCfg()
        {
            using (FormModbusProCfg dlg = new FormModbusProCfg())
            {
                DialogResult res = dlg.ShowDialog();
                ModbusHwConfig cfg = new ModbusHwConfig();
                cfg.Load(DriveUtil.XMLModbusProHwConfig());
                string typen = "";
                foreach (XmlElement g in XmlUtil.FindChildren(cfg.GetModbusGeraete(), "Geraet")) typen += " " + g.GetAttribute("Name");
                Console.WriteLine("DialogResult=" + res + " Geraete:" + typen);
            }
            return 0;
        }

        /// <summary>FormEAClipboard &lt;device&gt;: the device's channels copied to the channel clipboard; one is picked to paste.</summary>
        private static int ShowFormEAClipboard(XML_Geraet geraet)
        {
            SaEaClipboard clipboard = new SaEaClipboard();
            foreach (XML_EA ea in geraet.EaListe) clipboard.AddEA(new XML_EA(ea));
            Globals.EaClipboard = clipboard;
            using (FormEAClipboard dlg = new FormEAClipboard(clipboard.EA_List, null))
            {
                DialogResult res = dlg.ShowDialog();
                Console.WriteLine("DialogResult=" + res + (res == DialogResult.OK && dlg.SelectedEA != null ? " SelectedEA=" + dlg.SelectedEA.FixName + " " + dlg.SelectedEA.Eigenname : ""));
            }
            return 0;
        }

        private static int ShowFormEditModem(XML_Modem modem)
        {
            using (FormEditModem dlg = new FormEditModem(modem))
            {
                dlg.ShowDialog();
            }
            foreach (SaProperty p in modem.Verbindungen.ListAll()) Console.WriteLine(p.Name + "=" + p.Wert);
            foreach (ListObject o in modem.Rufnummern.Listen)
            {
                SaPropertyList rNum = (SaPropertyList)o.MyObject;
                Console.WriteLine("Rufnummer=" + rNum.GetValue("Rufnummer") + " IP=" + rNum.GetValue("IP") + " Name=" + rNum.GetValue("Name"));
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

        /// <summary>
        /// FormEdit66xx &lt;device&gt;: the device dialog; &lt; and &gt; step to the station's previous or
        /// next central or I/O device, as the host does with StepTo.
        /// </summary>
        private static int ShowFormEdit66xx(XML_Geraet geraet)
        {
            while (geraet != null)
            {
                int step;
                using (FormEdit66xx dlg = new FormEdit66xx(geraet))
                {
                    dlg.DocName = Globals.AnlageName + "\\" + Automationsstationen.FindAs(geraet.IdAS).Name;
                    dlg.StepEnabled = true;
                    dlg.ShowDialog();
                    step = dlg.StepTo;
                }
                Console.WriteLine("Geraet=" + geraet.IdGeraet + " StepTo=" + step + " Dpkt_ID_Liste=" + DpktIdListe());
                List<XML_Geraet> liste = Automationsstationen.FindAs(geraet.IdAS).Geraete.FindAll(g => g.IsZentralgeraet || g.IsIoGeraet);
                int i = liste.IndexOf(geraet) + step;
                geraet = step != 0 && i >= 0 && i < liste.Count ? liste[i] : null;
            }
            return 0;
        }
    }

    /// <summary>The host program's main window; it prints the hints the dialogs send it.</summary>
    public partial class ExampleWindow : Form, IMessengerNotify, IProjektDaten
    {
        public ExampleWindow()
        {
            Text = "HwFormsExample";
            Globals.GrafProMessenger.CreateClient(this);
        }

        public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
        {
            Console.WriteLine("Hint=" + args.Hint + (args.Hint == EventHint.SelectPlan || args.Hint == EventHint.HWC117 ? " Anlage=" + args.Daten + " PlanID=" + args.PlanID + " ID=" + GpConvert.ToHex((uint)args.ID) : ""));
            return 0;
        }

        public string GetIpAdrFromLogAdr(uint logAdr)
        {
            CpuInfo cpu = HwInfo.FindCpuByAdr(logAdr);
            return cpu != null ? cpu.IpAdr : "";
        }
    }
}
