using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Ftp;

namespace IXRIRIO.GrafPro.HwUtils.UploadViaFtp
{
    /// <summary>
    /// Files sent to the CPU of a 66xx station over FTP (host = the CPU's IpAdr, port and login
    /// from Registry.Daten).
    /// </summary>
    public static class UploadFiles_66xx
    {
        /// <summary>The plant symbol table on the CPU.</summary>
        private const string SymtabDatei = "symtab.txt";

        /// <summary>The default symbol table, shipped beside the library.</summary>
        private static string DefaultSymtab
        {
            get
            {
                string dir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                return Path.Combine(Path.Combine(dir, "Resources"), "DefaultSymtab.txt");
            }
        }

        /// <summary>
        /// Factory settings: replaces the plant symbol table of the station's CPU by the default
        /// one. It is stored under a temporary name and then renamed, so the CPU never sees half a
        /// table. Every FTP line goes to log. Returns "" on success, else the error text.
        /// </summary>
        /// <param name="timeout">seconds the CPU may take to answer</param>
        public static string WerkseinstellungCpuModulViaFtp(uint logAdr, int timeout, IWriteFtpResult log)
        {
            CpuInfo cpu = HwInfo.FindCpuByAdr(logAdr);
            if (cpu == null || cpu.IpAdr.Length == 0) return LangUtils.Translate("Socket.KeineCpu", logAdr.ToString());
            FtpVerbindung ftp = new FtpVerbindung(log, timeout * 1000);
            try
            {
                byte[] data = File.ReadAllBytes(DefaultSymtab);
                ftp.Open(cpu.IpAdr, Registry.Daten.FtpPort);
                ftp.Login(Registry.Daten.FtpUser, Registry.Daten.FtpPassword);
                ftp.Store(SymtabDatei + ".tmp", data);
                ftp.Command("RNFR " + SymtabDatei + ".tmp", 350);
                ftp.Command("RNTO " + SymtabDatei, 250);
                ftp.Command("QUIT", 221);
                return "";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                ftp.Close();
            }
        }
    }

    /// <summary>
    /// A plain FTP client (RFC 959, passive mode, binary): sends a command, reads the reply and
    /// fails with the reply line when its code is not the expected one.
    /// </summary>
    internal class FtpVerbindung
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly IWriteFtpResult m_Log;
        private readonly int m_Timeout;
        private TcpClient m_Tcp = null;
        private NetworkStream m_Stream = null;
        private StreamReader m_Reader = null;

        internal FtpVerbindung(IWriteFtpResult log, int timeout)
        {
            m_Log = log;
            m_Timeout = timeout;
        }

        internal void Open(string host, int port)
        {
            m_Tcp = Connect(host, port);
            m_Stream = m_Tcp.GetStream();
            m_Reader = new StreamReader(m_Stream, Latin1);
            Reply(220);
        }

        internal void Login(string user, string password)
        {
            if (Command("USER " + user, 230, 331) == 331) Command("PASS " + password, 230, 202);
            Command("TYPE I", 200);
        }

        /// <summary>Stores the data under that name through a passive data connection.</summary>
        internal void Store(string name, byte[] data)
        {
            string reply = "";
            Command("PASV", out reply, 227);
            string[] n = reply.Substring(reply.IndexOf('(') + 1).TrimEnd(')', '.', ' ').Split(',');
            if (n.Length < 6) throw new IOException(reply);
            using (TcpClient dataCon = Connect(string.Join(".", n, 0, 4), int.Parse(n[4]) * 256 + int.Parse(n[5])))
            {
                Command("STOR " + name, 125, 150);
                dataCon.GetStream().Write(data, 0, data.Length);
            }
            Reply(226, 250);
        }

        internal int Command(string cmd, params int[] ok)
        {
            string reply;
            return Command(cmd, out reply, ok);
        }

        private int Command(string cmd, out string reply, params int[] ok)
        {
            if (m_Log != null) m_Log.FtpResult(cmd);
            byte[] line = Latin1.GetBytes(cmd + "\r\n");
            m_Stream.Write(line, 0, line.Length);
            return Reply(out reply, ok);
        }

        private int Reply(params int[] ok)
        {
            string reply;
            return Reply(out reply, ok);
        }

        /// <summary>Reads a reply (all lines of a multi-line one); its last line is given back.</summary>
        private int Reply(out string reply, params int[] ok)
        {
            reply = ReadLine();
            string code = reply.Length >= 3 ? reply.Substring(0, 3) : reply;
            bool more = reply.StartsWith(code + "-");
            while (more)
            {
                reply = ReadLine();
                more = !reply.StartsWith(code + " ");
            }
            int iCode;
            if (!int.TryParse(code, out iCode) || Array.IndexOf(ok, iCode) < 0) throw new IOException(reply);
            return iCode;
        }

        private string ReadLine()
        {
            string line = m_Reader.ReadLine();
            if (line == null) throw new IOException(LangUtils.Translate("Ftp.Verbindungsabbruch"));
            if (m_Log != null) m_Log.FtpResult(line);
            return line;
        }

        private TcpClient Connect(string host, int port)
        {
            TcpClient tcp = new TcpClient();
            IAsyncResult ar = tcp.BeginConnect(host, port, null, null);
            if (!ar.AsyncWaitHandle.WaitOne(m_Timeout))
            {
                tcp.Close();
                throw new IOException(LangUtils.Translate("Ftp.Timeout", host, port.ToString()));
            }
            tcp.EndConnect(ar);
            tcp.ReceiveTimeout = tcp.SendTimeout = m_Timeout;
            return tcp;
        }

        internal void Close()
        {
            if (m_Tcp != null) m_Tcp.Close();
            m_Tcp = null;
        }
    }
}
