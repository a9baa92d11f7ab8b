/*
 * Exercises the CPU connection layer against a separately launched controller process. The class
 * fixture starts that process on two free loopback ports, writes those ports into the registry
 * settings and opens a fresh copy of the sample project, and xUnit shares that single instance
 * across the tests in SocketTests. Tests go through the shared CpuConnectionManager, create
 * command or data-point access handles, poll replies by transaction number until they leave
 * Pending, and delete their handles at the end. Stations added by Station go into the global
 * station list, and nothing here removes them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Datenpunkte;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using Xunit;

namespace GProHwForms.Tests
{
    /// <summary>Runs the controller stand-in (station 1) on free ports while the socket tests run.</summary>
    public class ControllerFixture : IDisposable
    {
        /// <summary>
        /// The only handle to the launched process, kept so Dispose can end it.
        /// </summary>
        private readonly Process m_Proc;

        public ControllerFixture()
        {
            // Walks up from the test binary folder until a directory holding "stubs" appears. At a
            // root, GetDirectoryName gives null, so a missing stubs folder ends in an exception
            // instead of looping forever.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            string exe = Path.Combine(dir, "stubs/Controller/bin/Debug/net48/Controller.exe");
            // The command port becomes the first argument and the FTP port follows --ftp-port,
            // with the executable path quoted so spaces survive.
            int port = FreePort();
            int ftpPort = FreePort();
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " --ftp-port " + ftpPort);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            m_Proc = Process.Start(psi);
            // Standard error is drained asynchronously into an empty handler so its pipe buffer
            // cannot fill and stall the child.
            m_Proc.ErrorDataReceived += delegate { };
            m_Proc.BeginErrorReadLine();
            // Blocks until the first stdout line, so tests start only after the banner is printed;
            // if the process exits first, ReadLine gives null and the fallback fails the
            // assertion.
            string banner = m_Proc.StandardOutput.ReadLine();
            Assert.StartsWith("Controller stand-in", banner ?? "");

            // The timeout test later binds a listener on Registry.Daten.CpuPort, so every
            // connection in these tests uses this same port.
            Registry.Daten.CpuPort = port;
            Registry.Daten.FtpPort = ftpPort;
            TestProjekt.Open();
        }

        public void Dispose()
        {
            // HasExited is checked first because Kill throws on an exited process; WaitForExit
            // then caps the wait at five seconds.
            if (!m_Proc.HasExited) m_Proc.Kill();
            m_Proc.WaitForExit(5000);
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port; the listener is stopped at once and
            // only the number is returned.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    public class SocketTests : IClassFixture<ControllerFixture>
    {
        /// <summary>
        /// Data-point ids for the forced-value test: writing ZWH forces PIO, and once the force is
        /// cleared PIO shows AUTO's value again.
        /// </summary>
        private const uint PIO = 0x01010102, AUTO = 0x01011102, ZWH = 0x01012102;

        /// <summary>
        /// Keeps the station from the latest DpManagerNotify call, so a test can wait until a
        /// notification for station 1 has arrived.
        /// </summary>
        private class Owner : IDpManagerNotify
        {
            public uint Station;

            public void DpManagerNotify(uint station)
            {
                Station = station;
            }
        }

        /// <summary>
        /// Process-wide manager shared by every test, which is why each test deletes the handles it
        /// creates.
        /// </summary>
        private static CpuConnectionManager Mgr
        {
            get { return CpuConnectionManager.ModulConnectionManager; }
        }

        /// <summary>Polls like the dialogs' timers until the state is no longer Pending.</summary>
        private static CpuConnectionManager.ReadDataState Poll(AccessHandleCmdManager mgr, uint station, uint typ, string text, out TcpProtData data)
        {
            // SendCmd returns at once with a transaction number and an empty ERROR; the reply is
            // fetched later under that number.
            TNdata tn = mgr.SendCmd(station, 0, typ, GpConvert.ToByteArr(text));
            Assert.Equal("", tn.ERROR);
            data = null;
            Stopwatch sw = Stopwatch.StartNew();
            CpuConnectionManager.ReadDataState state;
            // ReadData fills data by ref. Polling every 20 ms stops at the first state other than
            // Pending or after 10 s; on timeout Pending itself is returned and the caller's
            // assertion fails.
            while ((state = mgr.ReadData(ref data, tn.TN)) == CpuConnectionManager.ReadDataState.Pending && sw.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            return state;
        }

        private static SaPropertyList Ask(AccessHandleCmdManager mgr, uint typ, string text)
        {
            TcpProtData data;
            // Always targets station 1, then parses the reply text as a property list split on
            // newlines.
            Assert.Equal(CpuConnectionManager.ReadDataState.DATA_STATUS_IS_READY, Poll(mgr, 1, typ, text, out data));
            Assert.Equal("", data.ErrorText);
            return new SaPropertyList(GpConvert.FromByteArray(data.Data), "\n");
        }

        private static SaProperty Modul(SaPropertyList list, string ioAddr)
        {
            // Compares io_addr as text, so "0x30000" would not match "0x00030000".
            return list.Find(p => p["io_addr"] == ioAddr);
        }

        /// <summary>Adds a station whose CPU has that number and IP address to the project.</summary>
        private static void Station(uint nr, string ip)
        {
            // Only Station and IpAdr are set on the CPU device before the station is appended to
            // the global list.
            XML_Zentralgeraet cpu = new XML_Zentralgeraet();
            cpu.m_PropListStd.SetValue("Station", nr.ToString());
            cpu.m_PropListStd.SetValue("IpAdr", ip);
            Automationsstation station = new Automationsstation();
            station.Geraete.Add(cpu);
            ((Automationsstationen)Globals.AS_Liste).Add(station);
        }

        private static void WaitFor(Func<bool> cond)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!cond() && sw.ElapsedMilliseconds < 10000) Thread.Sleep(20);
            // The condition is checked once more after the loop, so a timeout shows up as a failed
            // assertion and not a silent return.
            Assert.True(cond());
        }

        [Fact]
        public void CommandReplyArrivesOnceUnderItsTransactionNumber()
        {
            AccessHandleCmdManager mgr = Mgr.CreateAccessCmdManager(this);
            TcpProtData data;
            // Type 8 with a section header returns that section: TypData echoes 8, nData equals
            // the payload length, LogAdr is the station, and NAME holds the sample project's
            // value.
            Assert.Equal(CpuConnectionManager.ReadDataState.Ready, Poll(mgr, 1, 8, "[0x01000000]", out data));
            Assert.Equal("", data.ErrorText);
            Assert.Equal((uint)8, data.RecTkata.TypData);
            Assert.Equal((uint)data.Data.Length, data.RecTkata.nData);
            Assert.Equal((uint)1, data.LogAdr);
            Assert.Equal("Musteranlage", new SaPropertyList(GpConvert.FromByteArray(data.Data), "\n")["0x01000000"]["NAME"]);

            // free text is answered as an error text (TypData 9) naming it
            Assert.Equal(CpuConnectionManager.ReadDataState.Ready, Poll(mgr, 1, 0, "hallo", out data));
            Assert.Equal((uint)9, data.RecTkata.TypData);
            Assert.Contains("hallo", GpConvert.FromByteArray(data.Data));

            // After deletion, SendCmd on the same handle reports a non-empty ERROR instead of
            // throwing, and deleting null raises no exception.
            Mgr.DeleteAccessManager(mgr);
            Mgr.DeleteAccessManager((AccessHandleCmdManager)null);
            Assert.NotEqual("", mgr.SendCmd(1, 0, 8, new byte[0]).ERROR);
        }

        [Fact]
        public void SilentCpuTimesOutAndRefusedConnectionGivesErrorText()
        {
            // station 3 accepts the connection and never answers; nothing listens for the sample's station 2 (127.0.0.2)
            TcpListener silent = new TcpListener(IPAddress.Parse("127.0.0.3"), Registry.Daten.CpuPort);
            silent.Start();
            Station(3, "127.0.0.3");
            // The old value is restored in finally because Registry.Daten is shared with later
            // tests; 300 keeps the wait well under the poll loop's 10 s.
            int timeout = Registry.Daten.CpuTimeout;
            Registry.Daten.CpuTimeout = 300;
            try
            {
                AccessHandleCmdManager mgr = Mgr.CreateAccessCmdManager(this);
                TcpProtData data;
                // A timeout is its own state and leaves data null.
                Assert.Equal(CpuConnectionManager.ReadDataState.Timeout, Poll(mgr, 3, 7, "", out data));
                Assert.Null(data);

                // A refused connection comes back as Ready with an error text naming the address
                // and with RecTkata null.
                Assert.Equal(CpuConnectionManager.ReadDataState.Ready, Poll(mgr, 2, 7, "", out data));
                Assert.Contains("127.0.0.2", data.ErrorText);
                Assert.Null(data.RecTkata);
                Mgr.DeleteAccessManager(mgr);
            }
            finally
            {
                Registry.Daten.CpuTimeout = timeout;
                silent.Stop();
            }
        }

        [Fact]
        public void ModuleNumberAndBlinkRequestsShowInTheNextModuleList()
        {
            AccessHandleCmdManager mgr = Mgr.CreateAccessCmdManager(this);
            // Requests are property-list text with a 0x84000000 section ended by an empty [];
            // lfdnr numbers each request and comes back in the response list.
            SaPropertyList ack = Ask(mgr, 0, "[0x84000000]\nio_addr=0x00030000\nnr=7\nreq=SET_MODULE_NR\nlfdnr=11\n[]");
            Assert.Equal("OK", ack["0x84000000"]["result"]);
            Ask(mgr, 0, "[0x84000000]\nio_addr=0x00030000\nreq=WINK_ON\nlfdnr=12\n[]");

            // Type 1 with empty text returns the module list; module 0x00030000 now shows nr 7 and
            // wink 1 from the two requests before.
            SaProperty modul = Modul(Ask(mgr, 1, ""), "0x00030000");
            Assert.Equal("7", modul["nr"]);
            Assert.Equal("1", modul["wink"]);
            // Section 0x82000000 holds this module's latest request in the sequence: WINK_ON with
            // lfdnr 12, not SET_MODULE_NR with 11.
            SaProperty response = Modul(Ask(mgr, 0, "[0x82000000]"), "0x00030000");
            Assert.Equal("WINK_ON", response["req"]);
            Assert.Equal("12", response["lfdnr"]);

            Ask(mgr, 0, "[0x84000000]\nio_addr=0x00030000\nreq=WINK_OFF\nlfdnr=13\n[]");
            Assert.Equal("0", Modul(Ask(mgr, 1, ""), "0x00030000")["wink"]);
            // An io_addr the controller does not know gets result ERROR.
            Assert.Equal("ERROR", Ask(mgr, 0, "[0x84000000]\nio_addr=0x00099999\nreq=WINK_ON\nlfdnr=14\n[]")["0x84000000"]["result"]);
            Mgr.DeleteAccessManager(mgr);
        }

        [Fact]
        public void ForcedValueShowsOnTheOutputUntilAutoIsSetAgain()
        {
            Owner owner = new Owner();
            // The station is connected before the data-point handle is created and its ids are
            // advised.
            Assert.True(Mgr.Connect(1));
            AccessHandleDpManager dp = Mgr.CreateAccessDpManager(owner);
            IdListe ids = new IdListe();
            ids.AddRange(new uint[] { PIO, AUTO, ZWH });
            Assert.True(dp.AdviseDP(ids));
            // Waits until ZWH has a value and owner has been notified for station 1; an id outside
            // the advised list reads null.
            WaitFor(() => dp.ReadDP(ZWH) != null && owner.Station == 1);
            Assert.Null(dp.ReadDP(0x01010001));
            Assert.Equal(0, new CpsDpkt(dp.ReadDP(PIO)).iValue);

            // Writing value 1 with 1024 (0x400) forces PIO: its status gains bit 0x400, its value
            // becomes 1 and ExtValue reports the translated Dpkt.Hand status.
            Assert.True(dp.WriteDP(ZWH, "1", "1024", "", ""));
            WaitFor(() => (new CpsDpkt(dp.ReadDP(PIO)).uiStatus & 0x400) != 0);
            CpsDpkt pio = new CpsDpkt(dp.ReadDP(PIO));
            Assert.Equal(1, pio.iValue);
            long bits = 0;
            string value = null, status = null;
            // ExtValue returns true here; the decode test below shows false for a record with
            // faults.
            Assert.True(pio.ExtValue(ref bits, ref value, ref status));
            Assert.Equal("1", value);
            Assert.Equal(LangUtils.Translate("Dpkt.Hand"), status);

            // Writing 0 clears the force: PIO's status drops back to 0 and it shows AUTO's value
            // again, while ZWH keeps "1".
            Assert.True(dp.WriteDP(ZWH, "1", "0", "", ""));
            WaitFor(() => new CpsDpkt(dp.ReadDP(PIO)).uiStatus == 0);
            Assert.Equal(new CpsDpkt(dp.ReadDP(AUTO)).sValue, new CpsDpkt(dp.ReadDP(PIO)).sValue);
            Assert.Equal("1", new CpsDpkt(dp.ReadDP(ZWH)).sValue);

            // After the handle is deleted, ReadDP returns null instead of the last value.
            Mgr.DeleteAccessManager(dp);
            Mgr.DeleteAccessManager((AccessHandleDpManager)null);
            Assert.Null(dp.ReadDP(PIO));
        }

        [Fact]
        public void CpsDpktDecodesRecordAndFaults()
        {
            // Record v=3.7, s=3, t=0: iValue truncates to 3, s=3 sets both fault flags and gives
            // bits 3, and t=0 is the Unix epoch in local time.
            SaProperty rec = new SaProperty("0x01020001");
            rec["v"] = "3.7";
            rec["s"] = "3";
            rec["t"] = "0";
            CpsDpkt dp = new CpsDpkt(rec);
            Assert.Equal(3, dp.iValue);
            Assert.True(dp.Status_Komm_Fehler && dp.Status_Modul_Fehler);
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), dp.TimeStamp);
            Assert.Equal(dp.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), dp.sTime);
            long bits = 0;
            string value = null, status = null;
            Assert.False(dp.ExtValue(ref bits, ref value, ref status));
            Assert.Equal(3L, bits);
            Assert.Equal("3.7", value);
            Assert.Equal(LangUtils.Translate("Dpkt.Komm_Fehler"), status);

            // A null record gives an empty Name and sTime and ExtValue false, without throwing.
            CpsDpkt none = new CpsDpkt(null);
            Assert.Equal("", none.Name);
            Assert.Equal("", none.sTime);
            Assert.False(none.ExtValue(ref bits, ref value, ref status));
        }
    }
}
