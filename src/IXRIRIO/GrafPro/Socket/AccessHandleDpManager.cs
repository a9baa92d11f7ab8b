using System;
using System.Collections.Generic;
using System.Windows.Forms;

using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.Socket
{
    /// <summary>
    /// A dialog's datapoint channel: advised points are sent by the CPU whenever they change;
    /// ReadDP gives the latest value record, WriteDP writes a value with its status.
    /// </summary>
    public class AccessHandleDpManager : IDisposable
    {
        /// <summary>Station of a point advised without one: it is advised on every open connection.</summary>
        private const uint ALLE = 0;

        private readonly CpuConnectionManager m_Mgr;
        private readonly object m_Owner;
        private readonly Dictionary<uint, uint> m_Advised = new Dictionary<uint, uint>();   // id -> station
        private bool m_Disposed = false;

        internal AccessHandleDpManager(CpuConnectionManager mgr, object owner)
        {
            m_Mgr = mgr;
            m_Owner = owner;
        }

        public bool AdviseDP(uint id)
        {
            IdListe liste = new IdListe();
            liste.Add(id);
            return AdviseDP(liste);
        }

        /// <summary>Advises the points on every open connection and on each one opened later.</summary>
        public bool AdviseDP(IdListe liste)
        {
            if (!Register(liste, ALLE)) return false;
            string error;
            foreach (CpuConnection con in m_Mgr.OpenConnections())
                con.Send(0, CpuConnection.TYP_DP_ADVISE, CpuConnection.PointList(liste), out error);
            return true;
        }

        /// <summary>Advises the point at that station, connecting to it when needed.</summary>
        public bool AdviseSig(uint id, uint station)
        {
            CpuConnection con = m_Mgr.GetConnection(station);
            string error;
            if (!con.EnsureConnected(out error)) return false;
            IdListe liste = new IdListe();
            liste.Add(id);
            if (!Register(liste, station)) return false;
            return con.Send(0, CpuConnection.TYP_DP_ADVISE, CpuConnection.PointList(liste), out error);
        }

        /// <summary>The latest value record of an advised point (items v, s, t), or null when none came yet.</summary>
        public SaProperty ReadDP(uint id)
        {
            lock (m_Advised)
            {
                if (!m_Advised.ContainsKey(id)) return null;
            }
            foreach (CpuConnection con in Connections(id))
            {
                SaProperty prop = con.GetValue(id);
                if (prop != null) return prop;
            }
            return null;
        }

        /// <summary>
        /// Writes value and status of the point to its station (to every open connection when it
        /// was advised without one); the CPU then sends the changed values.
        /// </summary>
        /// <param name="extra1">not used (the dialogs pass "")</param>
        /// <param name="extra2">not used (the dialogs pass "")</param>
        public bool WriteDP(uint id, string value, string status, string extra1, string extra2)
        {
            StrList cmd = new StrList("\n");
            cmd.Add(GpConvert.ToSection(GpConvert.ToHex(id)));
            cmd.Add("v=" + value);
            cmd.Add("s=" + status);
            cmd.Add("[]");
            byte[] data = GpConvert.ToByteArr(cmd.ToString());
            bool sent = false;
            string error;
            foreach (CpuConnection con in Connections(id))
                sent |= con.Send(0, CpuConnection.TYP_DP_WRITE, data, out error);
            return sent;
        }

        public void Dispose()
        {
            lock (m_Advised)
            {
                m_Disposed = true;
                m_Advised.Clear();
            }
            m_Mgr.Remove(this);
        }

        internal void CollectAdvised(uint station, List<uint> ids)
        {
            lock (m_Advised)
            {
                foreach (KeyValuePair<uint, uint> kv in m_Advised)
                {
                    if ((kv.Value == ALLE || kv.Value == station) && !ids.Contains(kv.Key)) ids.Add(kv.Key);
                }
            }
        }

        /// <summary>Tells the owner on its UI thread when one of its points is among the new values.</summary>
        internal void ValuesArrived(uint station, List<uint> ids)
        {
            IDpManagerNotify notify = m_Owner as IDpManagerNotify;
            if (notify == null) return;
            bool mine = false;
            lock (m_Advised)
            {
                foreach (uint id in ids)
                {
                    uint st;
                    if (m_Advised.TryGetValue(id, out st) && (st == ALLE || st == station)) mine = true;
                }
            }
            if (!mine) return;

            Control ctrl = m_Owner as Control;
            if (ctrl == null)
            {
                notify.DpManagerNotify(station);
                return;
            }
            if (!ctrl.IsHandleCreated || ctrl.IsDisposed) return;
            try
            {
                ctrl.BeginInvoke(new Action<uint>(notify.DpManagerNotify), station);
            }
            catch (InvalidOperationException)
            {
                // the window closed meanwhile
            }
        }

        private bool Register(IdListe liste, uint station)
        {
            lock (m_Advised)
            {
                if (m_Disposed) return false;
                foreach (uint id in liste) m_Advised[id] = station;
                return true;
            }
        }

        /// <summary>The connection of the station the point was advised at, else all open ones.</summary>
        private List<CpuConnection> Connections(uint id)
        {
            uint station;
            lock (m_Advised)
            {
                if (!m_Advised.TryGetValue(id, out station)) station = ALLE;
            }
            if (station == ALLE) return m_Mgr.OpenConnections();
            List<CpuConnection> list = new List<CpuConnection>();
            list.Add(m_Mgr.GetConnection(station));
            return list;
        }
    }
}
