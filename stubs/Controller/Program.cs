// Stand-in for the controller device (the CPU of an automation station), which is not here.
// It listens on 127.0.0.1, speaks the frame protocol of src/IXRIRIO/GrafPro/Socket (described at
// the top of CpuConnectionManager.cs), answers from the state in controller_state.txt and applies
// what it is sent. Its FTP side is Debian's pyftpdlib serving this program's folder; a plant
// symbol table uploaded there as symtab.txt is taken over (factory settings).
//
//   mono Controller.exe [port] [--ftp-port N] [--ftp-user U] [--ftp-pass P] [--state FILE]
//
// port: default 5700 (= Registry.Daten.CpuPort); --ftp-port 0 starts no FTP server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Controller
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            int port = 5700;
            int ftpPort = 2121;
            string ftpUser = "gpro";
            string ftpPass = "gpro";
            string stateFile = Path.Combine(dir, "controller_state.txt");
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : "";
                switch (args[i])
                {
                    case "--ftp-port": ftpPort = int.Parse(next); i++; break;
                    case "--ftp-user": ftpUser = next; i++; break;
                    case "--ftp-pass": ftpPass = next; i++; break;
                    case "--state": stateFile = next; i++; break;
                    default: port = int.Parse(args[i]); break;
                }
            }

            ControllerState state = ControllerState.Load(stateFile);
            state.UseFtpDir(dir);
            Process ftp = ftpPort > 0 ? StartFtp(dir, ftpPort, ftpUser, ftpPass) : null;
            Console.CancelKeyPress += delegate { StopFtp(ftp); };

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Controller stand-in: station {0} on 127.0.0.1:{1}, FTP {2}", state.Station, port,
                ftp != null ? "127.0.0.1:" + ftpPort + " (" + dir + ")" : "off");
            while (true)
            {
                Client client = new Client(listener.AcceptTcpClient(), state);
                Thread t = new Thread(client.Run);
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// pyftpdlib as a child process; it ends itself when its stdin (a pipe from this process)
        /// closes, so it does not outlive the stand-in even when that is killed.
        /// </summary>
        private static Process StartFtp(string dir, int port, string user, string pass)
        {
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            string code = "import sys,os,threading; "
                + "threading.Thread(target=lambda:(sys.stdin.read(),os._exit(0)),daemon=True).start(); "
                + "from pyftpdlib.__main__ import main; main()";
            ProcessStartInfo psi = new ProcessStartInfo(python,
                string.Format("-c \"{0}\" -i 127.0.0.1 -p {1} -w -d \"{2}\" -u {3} -P {4}", code, port, dir.TrimEnd('/'), user, pass));
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            try
            {
                return Process.Start(psi);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("FTP server not started: " + ex.Message);
                return null;
            }
        }

        private static void StopFtp(Process ftp)
        {
            try
            {
                if (ftp != null && !ftp.HasExited) ftp.Kill();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>One connected program: reads its frames and sends replies and value pushes.</summary>
    internal class Client
    {
        private readonly TcpClient m_Tcp;
        private readonly NetworkStream m_Stream;
        private readonly ControllerState m_State;
        private readonly object m_WriteLock = new object();

        /// <summary>The datapoints this client advised.</summary>
        public readonly HashSet<uint> Advised = new HashSet<uint>();

        public Client(TcpClient tcp, ControllerState state)
        {
            m_Tcp = tcp;
            m_Stream = tcp.GetStream();
            m_State = state;
        }

        public void Run()
        {
            m_State.AddClient(this);
            try
            {
                while (true)
                {
                    byte[] hdr = ReadExact(20);
                    if (hdr == null) break;
                    ulong tn = BitConverter.ToUInt64(hdr, 0);
                    uint station = BitConverter.ToUInt32(hdr, 8);
                    uint typData = BitConverter.ToUInt32(hdr, 12);
                    byte[] data = ReadExact((int)BitConverter.ToUInt32(hdr, 16));
                    if (data == null) break;
                    m_State.Handle(this, tn, station, typData, ControllerState.Latin1.GetString(data));
                }
            }
            catch (Exception)
            {
                // a broken connection ends the client like a closed one
            }
            m_State.RemoveClient(this);
            m_Tcp.Close();
        }

        /// <summary>Sends one frame: TN, station, TypData, length, Latin-1 text.</summary>
        public void Send(ulong tn, uint station, uint typData, string text)
        {
            byte[] data = ControllerState.Latin1.GetBytes(text);
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(tn);
            w.Write(station);
            w.Write(typData);
            w.Write((uint)data.Length);
            w.Write(data);
            w.Flush();
            try
            {
                lock (m_WriteLock) m_Stream.Write(ms.GetBuffer(), 0, (int)ms.Length);
            }
            catch (Exception)
            {
                m_Tcp.Close();
            }
        }

        private byte[] ReadExact(int len)
        {
            byte[] buf = new byte[len];
            int pos = 0;
            while (pos < len)
            {
                int n = m_Stream.Read(buf, pos, len - pos);
                if (n <= 0) return null;
                pos += n;
            }
            return buf;
        }
    }
}
