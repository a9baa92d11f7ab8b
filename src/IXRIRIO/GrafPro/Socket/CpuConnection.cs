/*
 * Keeps one station's TCP link to its CPU. EnsureConnected opens it on demand, starts a background
 * reader and advises again the datapoints the DP managers hold for that station. SendRequest parks
 * a CmdRequest under its transaction number until the reader finds the reply with that number and
 * hands it to Deliver; value frames instead update a per-point cache that GetValue reads, and the
 * manager is told which points changed. m_SendLock serializes connecting and writing, while m_Lock
 * briefly guards the client, stream, pending requests and values; when the link breaks, Close
 * drops it, gives every waiting request an error, and the next EnsureConnected connects again.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.HwUtils;

namespace IXRIRIO.GrafPro.Socket
{
    /// <summary>
    /// The TCP connection to one station's CPU (frame format at the top of CpuConnectionManager.cs).
    /// It connects on first use and again after a break; a background thread reads the replies.
    /// </summary>
    internal class CpuConnection
    {
        /// <summary>
        /// These three are the datapoint-channel types; the reader treats only TYP_DP_VALUES
        /// specially, and all other incoming types are matched to a pending request.
        /// </summary>
        internal const uint TYP_DP_ADVISE = 100;
        internal const uint TYP_DP_WRITE = 101;
        internal const uint TYP_DP_VALUES = 102;

        private readonly CpuConnectionManager m_Mgr;
        private readonly uint m_Station;
        /// <summary>
        /// Always taken before m_Lock, never the other way round, so the two locks cannot deadlock;
        /// it is reentrant, so EnsureConnected and SendRequest may call Send while holding it.
        /// </summary>
        private readonly object m_SendLock = new object();
        private readonly object m_Lock = new object();
        private TcpClient m_Client = null;
        private NetworkStream m_Stream = null;
        /// <summary>
        /// Requests waiting for a reply, keyed by TN; SendRequest adds entries, while Deliver,
        /// Forget and Close remove them.
        /// </summary>
        private readonly Dictionary<ulong, CmdRequest> m_Pending = new Dictionary<ulong, CmdRequest>();
        /// <summary>
        /// Latest value record per point id; Close leaves it untouched, so values read before a
        /// break stay readable.
        /// </summary>
        private readonly Dictionary<uint, SaProperty> m_Values = new Dictionary<uint, SaProperty>();

        internal CpuConnection(CpuConnectionManager mgr, uint station)
        {
            m_Mgr = mgr;
            m_Station = station;
        }

        internal uint Station
        {
            get { return m_Station; }
        }

        internal bool IsOpen
        {
            get { lock (m_Lock) return m_Client != null; }
        }

        /// <summary>Connects when not connected and then advises the points the DP managers hold.</summary>
        internal bool EnsureConnected(out string error)
        {
            lock (m_SendLock)
            {
                error = "";
                // A non-null client counts as open; Close sets it back to null, and that is what
                // makes the next call reconnect.
                if (IsOpen) return true;

                CpuInfo cpu = HwInfo.FindCpuByAdr(m_Station);
                if (cpu == null || string.IsNullOrEmpty(cpu.IpAdr))
                {
                    error = LangUtils.Translate("Socket.KeineCpu", m_Station.ToString());
                    return false;
                }
                int port = Registry.Daten.CpuPort;
                TcpClient client = new TcpClient();
                try
                {
                    IAsyncResult ar = client.BeginConnect(cpu.IpAdr, port, null, null);
                    // The connect waits at most CpuTimeout; on expiry the half-open client is
                    // closed so its socket is not left behind.
                    if (!ar.AsyncWaitHandle.WaitOne(Registry.Daten.CpuTimeout))
                    {
                        client.Close();
                        error = LangUtils.Translate("Socket.Verbindungsfehler", m_Station.ToString(), cpu.IpAdr, port.ToString(), "Timeout");
                        return false;
                    }
                    client.EndConnect(ar);
                }
                catch (System.Exception ex)
                {
                    client.Close();
                    error = LangUtils.Translate("Socket.Verbindungsfehler", m_Station.ToString(), cpu.IpAdr, port.ToString(), ex.Message);
                    return false;
                }
                client.NoDelay = true;
                // Client and stream are published together under m_Lock, so IsOpen, Send and Close
                // never see one without the other.
                lock (m_Lock)
                {
                    m_Client = client;
                    m_Stream = client.GetStream();
                }
                // The reader gets this exact client, so when it ends it closes only its own
                // connection and never a newer one.
                Thread reader = new Thread(ReadLoop);
                reader.IsBackground = true;
                reader.Name = "CpuConnection " + m_Station;
                reader.Start(client);

                // Collects the points advised for this station or without a station and advises
                // them again, because the CPU sends values only after an advise on the current
                // connection.
                List<uint> ids = m_Mgr.AdvisedPoints(m_Station);
                if (ids.Count > 0) Send(0, TYP_DP_ADVISE, PointList(ids), out error);
                return true;
            }
        }

        /// <summary>Sends a command; a failure completes the request with the error text.</summary>
        internal void SendRequest(CmdRequest req, uint typData, byte[] data)
        {
            string error;
            lock (m_SendLock)
            {
                if (EnsureConnected(out error))
                {
                    // Registered before sending, because the reader thread can receive the reply
                    // before Send returns.
                    lock (m_Lock) m_Pending[req.TN] = req;
                    if (Send(req.TN, typData, data, out error)) return;
                    lock (m_Lock) m_Pending.Remove(req.TN);
                }
            }
            // Reached both when connecting fails and when sending fails; the request then carries
            // the error text rather than a reply.
            req.Complete(Error(error));
        }

        internal void Forget(ulong tn)
        {
            lock (m_Lock) m_Pending.Remove(tn);
        }

        /// <summary>Sends a frame on the open connection (no connect); false with the error text on failure.</summary>
        internal bool Send(ulong tn, uint typData, byte[] data, out string error)
        {
            error = "";
            lock (m_SendLock)
            {
                NetworkStream stream;
                // The stream is copied under m_Lock, and the write itself happens outside that
                // lock, so a slow write does not hold up the reader or GetValue.
                lock (m_Lock) stream = m_Stream;
                if (stream == null)
                {
                    error = LangUtils.Translate("Socket.Verbindungsabbruch", m_Station.ToString());
                    return false;
                }
                try
                {
                    Tkata.Write(stream, tn, m_Station, typData, data);
                    return true;
                }
                catch (System.Exception ex)
                {
                    error = LangUtils.Translate("Socket.Verbindungsabbruch", m_Station.ToString()) + ": " + ex.Message;
                    // A failed write closes the current connection, and any request still waiting
                    // gets the break error.
                    Close(null);
                    return false;
                }
            }
        }

        /// <summary>A copy of the latest value record of the point, or null.</summary>
        internal SaProperty GetValue(uint id)
        {
            lock (m_Lock)
            {
                SaProperty prop;
                return m_Values.TryGetValue(id, out prop) ? new SaProperty(prop) : null;
            }
        }

        /// <summary>"[0x..]" per point, closed by "[]".</summary>
        internal static byte[] PointList(IEnumerable<uint> ids)
        {
            StrList cmd = new StrList("\n");
            // Ids 1 and 2 give the lines "[<hex 1>]", "[<hex 2>]" and "[]", joined by "\n".
            foreach (uint id in ids) cmd.Add(GpConvert.ToSection(GpConvert.ToHex(id)));
            cmd.Add("[]");
            return GpConvert.ToByteArr(cmd.ToString());
        }

        private TcpProtData Error(string text)
        {
            // RecTkata stays null, which is how callers tell an error result apart from a reply.
            TcpProtData data = new TcpProtData();
            data.ErrorText = text;
            data.LogAdr = m_Station;
            return data;
        }

        private void ReadLoop(object arg)
        {
            TcpClient client = (TcpClient)arg;
            try
            {
                NetworkStream stream = client.GetStream();
                while (true)
                {
                    byte[] data;
                    Tkata kata = Tkata.Read(stream, out data);
                    // A null frame means the CPU closed the connection, so the loop ends just as
                    // it does on an exception.
                    if (kata == null) break;
                    if (kata.TypData == TYP_DP_VALUES)
                        StoreValues(data);
                    else
                        Deliver(kata, data);
                }
            }
            catch (System.Exception)
            {
                // a broken connection ends the reader like a closed one
            }
            Close(client);
        }

        private void Deliver(Tkata kata, byte[] data)
        {
            CmdRequest req;
            lock (m_Lock)
            {
                // A reply whose TN is not pending, for example after Forget or Close, is dropped.
                if (!m_Pending.TryGetValue(kata.TN, out req)) return;
                m_Pending.Remove(kata.TN);
            }
            TcpProtData reply = new TcpProtData();
            reply.RecTkata = kata;
            reply.Data = data;
            reply.LogAdr = m_Station;
            req.Complete(reply);
        }

        private void StoreValues(byte[] data)
        {
            List<uint> ids = new List<uint>();
            SaPropertyList list = new SaPropertyList(GpConvert.FromByteArray(data), "\n");
            lock (m_Lock)
            {
                foreach (SaProperty prop in list)
                {
                    // The property name is the point id, and a later record for the same id
                    // replaces the earlier one.
                    uint id = GpConvert.ToUInt(prop.Name);
                    m_Values[id] = prop;
                    ids.Add(id);
                }
            }
            // Listeners are called after m_Lock is released, so their GetValue calls from other
            // threads do not wait on this update.
            if (ids.Count > 0) m_Mgr.ValuesArrived(m_Station, ids);
        }

        /// <summary>Drops the connection (client null = the current one); waiting commands get an error.</summary>
        private void Close(TcpClient client)
        {
            List<CmdRequest> waiting;
            lock (m_Lock)
            {
                // Close(null) closes whatever is current, while the reader's call with its own
                // client does nothing once that client has been replaced or already closed.
                if (m_Client == null || (client != null && client != m_Client)) return;
                m_Client.Close();
                m_Client = null;
                m_Stream = null;
                // The waiting requests are copied and the list cleared under the lock; they are
                // completed outside it.
                waiting = new List<CmdRequest>(m_Pending.Values);
                m_Pending.Clear();
            }
            foreach (CmdRequest req in waiting) req.Complete(Error(LangUtils.Translate("Socket.Verbindungsabbruch", m_Station.ToString())));
        }
    }

    /// <summary>One command waiting for its reply.</summary>
    internal class CmdRequest
    {
        internal readonly ulong TN;
        internal readonly uint Station;
        internal readonly int SentTicks = Environment.TickCount;
        private TcpProtData m_Reply = null;

        internal CmdRequest(ulong tn, uint station)
        {
            TN = tn;
            Station = station;
        }

        internal TcpProtData Reply
        {
            // Stays null until Complete runs, which can be on the reader thread, so callers check
            // it until it is set.
            get { lock (this) return m_Reply; }
        }

        internal void Complete(TcpProtData reply)
        {
            lock (this) m_Reply = reply;
        }
    }
}
