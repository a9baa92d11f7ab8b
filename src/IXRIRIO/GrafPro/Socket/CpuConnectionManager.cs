using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using IXRIRIO.E33_Utils;

/*
 * Communication with the CPU of an automation station.
 *
 * One TCP connection per station, to the CPU's IpAdr (project) at Registry.Daten.CpuPort. Both
 * directions send the same frame, all numbers little-endian:
 *
 *   uint64 TN       transaction number of the request; a reply carries it back; 0 = sent unasked
 *   uint32 Station  station (LogAdr) of the CPU
 *   uint32 TypData  type of the request or reply
 *   uint32 nData    number of data bytes that follow
 *   byte[nData]     data, Latin-1 text
 *
 * TypData 0..99 are commands (0 text, 1 hwinfo and module list, 2 static symbol table, 4 info,
 * 7 status, 8 read symbol section, 12 configuration errors, 13 dynamic symbol table, 23 write
 * symbol section); the CPU answers each with one frame of the same TN whose TypData is the type
 * of the reply (9 = error text). The datapoint channel uses:
 *   100 advise   "[0x<id>]" per point, "[]"            -> the CPU sends the current values (102)
 *   101 write    "[0x<id>]\nv=<value>\ns=<status>" per point, "[]"
 *   102 values   "[0x<id>]\nv=<value>\ns=<status>\nt=<unix time>" per point, "[]"; sent by the
 *                CPU after an advise and whenever an advised point changes.
 * Texts are property lists (SaPropertyList) or plain text.
 */
namespace IXRIRIO.GrafPro.Socket
{
    /// <summary>
    /// Hands out the access managers of the dialogs and keeps one connection per station.
    /// </summary>
    public class CpuConnectionManager
    {
        public enum ReadDataState
        {
            Pending,
            Ready,
            Timeout,
            DATA_STATUS_IS_READY = Ready
        }

        public static readonly CpuConnectionManager ModulConnectionManager = new CpuConnectionManager();

        private static long m_LastTN = 0;

        private readonly object m_Lock = new object();
        private readonly Dictionary<uint, CpuConnection> m_Connections = new Dictionary<uint, CpuConnection>();
        private readonly List<AccessHandleDpManager> m_DpManagers = new List<AccessHandleDpManager>();

        public AccessHandleCmdManager CreateAccessCmdManager(object owner)
        {
            return new AccessHandleCmdManager(this);
        }

        /// <summary>The owner gets DpManagerNotify when it implements IDpManagerNotify.</summary>
        public AccessHandleDpManager CreateAccessDpManager(object owner)
        {
            AccessHandleDpManager mgr = new AccessHandleDpManager(this, owner);
            lock (m_Lock) m_DpManagers.Add(mgr);
            return mgr;
        }

        public void DeleteAccessManager(AccessHandleCmdManager mgr)
        {
            if (mgr != null) mgr.Dispose();
        }

        public void DeleteAccessManager(AccessHandleDpManager mgr)
        {
            if (mgr != null) mgr.Dispose();
        }

        /// <summary>
        /// Opens the station's connection when it is not open (going online). Datapoints advised
        /// without a station are advised on every open connection.
        /// </summary>
        public bool Connect(uint station)
        {
            string err;
            return GetConnection(station).EnsureConnected(out err);
        }

        internal static ulong NextTN()
        {
            return (ulong)Interlocked.Increment(ref m_LastTN);
        }

        internal CpuConnection GetConnection(uint station)
        {
            lock (m_Lock)
            {
                CpuConnection con;
                if (!m_Connections.TryGetValue(station, out con))
                {
                    con = new CpuConnection(this, station);
                    m_Connections.Add(station, con);
                }
                return con;
            }
        }

        internal List<CpuConnection> OpenConnections()
        {
            List<CpuConnection> list = new List<CpuConnection>();
            lock (m_Lock)
            {
                foreach (CpuConnection con in m_Connections.Values)
                {
                    if (con.IsOpen) list.Add(con);
                }
            }
            return list;
        }

        internal List<AccessHandleDpManager> DpManagers()
        {
            lock (m_Lock) return new List<AccessHandleDpManager>(m_DpManagers);
        }

        internal void Remove(AccessHandleDpManager mgr)
        {
            lock (m_Lock) m_DpManagers.Remove(mgr);
        }

        /// <summary>The points every DP manager advised for this station or without one.</summary>
        internal List<uint> AdvisedPoints(uint station)
        {
            List<uint> ids = new List<uint>();
            foreach (AccessHandleDpManager mgr in DpManagers()) mgr.CollectAdvised(station, ids);
            return ids;
        }

        /// <summary>New values of these points arrived from the station.</summary>
        internal void ValuesArrived(uint station, List<uint> ids)
        {
            foreach (AccessHandleDpManager mgr in DpManagers()) mgr.ValuesArrived(station, ids);
        }
    }

    /// <summary>Result of SendCmd: the transaction number, or an error text ("" = sent).</summary>
    public class TNdata
    {
        public TNdata(ulong tn, string error)
        {
            TN = tn;
            ERROR = error;
        }

        public ulong TN { get; private set; }
        public string ERROR { get; private set; }
    }

    /// <summary>The frame header (see the top of this file).</summary>
    public class Tkata
    {
        public const int Size = 20;

        public ulong TN;
        public uint Station;
        public uint TypData;
        public uint nData;

        internal static void Write(Stream stream, ulong tn, uint station, uint typData, byte[] data)
        {
            if (data == null) data = new byte[0];
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(tn);
            w.Write(station);
            w.Write(typData);
            w.Write((uint)data.Length);
            w.Write(data);
            w.Flush();
            stream.Write(ms.GetBuffer(), 0, (int)ms.Length);
            stream.Flush();
        }

        /// <summary>Reads one frame; null when the other side closed the connection.</summary>
        internal static Tkata Read(Stream stream, out byte[] data)
        {
            data = null;
            byte[] hdr = ReadExact(stream, Size);
            if (hdr == null) return null;
            Tkata k = new Tkata();
            k.TN = BitConverter.ToUInt64(hdr, 0);
            k.Station = BitConverter.ToUInt32(hdr, 8);
            k.TypData = BitConverter.ToUInt32(hdr, 12);
            k.nData = BitConverter.ToUInt32(hdr, 16);
            data = ReadExact(stream, (int)k.nData);
            return data == null ? null : k;
        }

        private static byte[] ReadExact(Stream stream, int len)
        {
            byte[] buf = new byte[len];
            int pos = 0;
            while (pos < len)
            {
                int n = stream.Read(buf, pos, len - pos);
                if (n <= 0) return null;
                pos += n;
            }
            return buf;
        }
    }

    /// <summary>A reply of the CPU; ErrorText is "" when it arrived, else RecTkata is null.</summary>
    public class TcpProtData
    {
        public string ErrorText = "";
        public Tkata RecTkata;
        public byte[] Data = new byte[0];
        public uint LogAdr;
    }

    /// <summary>Owners of a DP manager that want to hear when advised values arrive.</summary>
    public interface IDpManagerNotify
    {
        void DpManagerNotify(uint station);
    }
}
