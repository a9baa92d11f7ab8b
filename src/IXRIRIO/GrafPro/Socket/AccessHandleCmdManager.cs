using System;
using System.Collections.Generic;

using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Socket
{
    /// <summary>
    /// A dialog's command channel: SendCmd sends a request and returns its transaction number,
    /// ReadData is polled (from a UI timer) with that number until the reply is there.
    /// </summary>
    public class AccessHandleCmdManager : IDisposable
    {
        private readonly CpuConnectionManager m_Mgr;
        private readonly Dictionary<ulong, CmdRequest> m_Requests = new Dictionary<ulong, CmdRequest>();
        private bool m_Disposed = false;

        internal AccessHandleCmdManager(CpuConnectionManager mgr)
        {
            m_Mgr = mgr;
        }

        /// <summary>
        /// Sends the request to the station's CPU. ERROR is "" when the request is on its way; a
        /// CPU that cannot be reached answers through ReadData with an ErrorText.
        /// </summary>
        /// <param name="prio">not used (the dialogs pass 0)</param>
        public TNdata SendCmd(uint station, int prio, uint typData, byte[] data)
        {
            CmdRequest req = new CmdRequest(CpuConnectionManager.NextTN(), station);
            lock (m_Requests)
            {
                if (m_Disposed) return new TNdata(0, LangUtils.Translate("Socket.Geschlossen"));
                m_Requests.Add(req.TN, req);
            }
            m_Mgr.GetConnection(station).SendRequest(req, typData, data);
            return new TNdata(req.TN, "");
        }

        /// <summary>
        /// Ready hands the reply over (once); Pending while it is awaited; Timeout when the CPU did
        /// not answer within Registry.Daten.CpuTimeout ms, and for a number that is not awaited.
        /// </summary>
        public CpuConnectionManager.ReadDataState ReadData(ref TcpProtData data, ulong tn)
        {
            CmdRequest req;
            lock (m_Requests)
            {
                if (!m_Requests.TryGetValue(tn, out req)) return CpuConnectionManager.ReadDataState.Timeout;
            }
            TcpProtData reply = req.Reply;
            if (reply != null)
            {
                lock (m_Requests) m_Requests.Remove(tn);
                data = reply;
                return CpuConnectionManager.ReadDataState.Ready;
            }
            if (Environment.TickCount - req.SentTicks > Registry.Daten.CpuTimeout)
            {
                lock (m_Requests) m_Requests.Remove(tn);
                m_Mgr.GetConnection(req.Station).Forget(tn);
                return CpuConnectionManager.ReadDataState.Timeout;
            }
            return CpuConnectionManager.ReadDataState.Pending;
        }

        public void Dispose()
        {
            List<CmdRequest> open;
            lock (m_Requests)
            {
                m_Disposed = true;
                open = new List<CmdRequest>(m_Requests.Values);
                m_Requests.Clear();
            }
            foreach (CmdRequest req in open) m_Mgr.GetConnection(req.Station).Forget(req.TN);
        }
    }
}
