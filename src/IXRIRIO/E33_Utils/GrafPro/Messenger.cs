using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// Hints the views of the program send each other through Globals.GrafProMessenger.
    /// </summary>
    public enum EventHint
    {
        Modified,
        AddFB,
        DelFB,
        AddHwLink,
        PlanAnzeigen,
        SelectPlan,
        reloadHW_Modb_StationNo,
        HardwareModell_Geraet_StatusChanged,
        AS_CFG_MODUL_GEWECHSELT,
        CPU110,
        ECC1392,
        HWC117,
        HWC1504,
        PMC1001,
        PMC1600,
        PMC1610,
    }

    /// <summary>
    /// A hint with its data; a plan jump carries the plant, plan and datapoint.
    /// </summary>
    public class SaPlugInEventArgs : EventArgs
    {
        public SaPlugInEventArgs(EventHint hint, object daten)
        {
            Hint = hint;
            Daten = daten;
        }

        public SaPlugInEventArgs(EventHint hint, string anlage, int planId, int id)
        {
            Hint = hint;
            Daten = anlage;
            PlanID = planId;
            ID = id;
        }

        public EventHint Hint { get; private set; }

        public object Daten { get; private set; }

        public int PlanID { get; private set; }

        public int ID { get; private set; }
    }

    /// <summary>
    /// A view that receives hints; with bUseInvokeRequired it moves the call to its UI thread.
    /// </summary>
    public interface IMessengerNotify
    {
        uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired);
    }

    /// <summary>
    /// The registration of one view at the messenger. A view handles a hint in a method
    /// uint X(object, SaPlugInEventArgs) that carries
    /// [Description("IXRIRIO.E33_Utils.GrafPro.EventHint.&lt;hint&gt;")].
    /// </summary>
    public class GpMessengerClient
    {
        public delegate uint MessengerNotifyDelegate(object source, SaPlugInEventArgs args, bool bUseInvokeRequired);

        private readonly GpMessenger m_Messenger;
        private readonly IMessengerNotify m_Owner;

        internal GpMessengerClient(GpMessenger messenger, IMessengerNotify owner)
        {
            m_Messenger = messenger;
            m_Owner = owner;
        }

        internal IMessengerNotify Owner
        {
            get { return m_Owner; }
        }

        /// <summary>The number of the owner's methods for the hint; 0 when it does not handle it.</summary>
        public int CanProcessEventHint(EventHint hint)
        {
            return Handler(hint).Count;
        }

        /// <summary>Calls the owner's methods for the hint; the result of the last one, 0 when none.</summary>
        public uint ProcessEventHint(EventHint hint, object source, SaPlugInEventArgs args)
        {
            uint rv = 0;
            foreach (MethodInfo mi in Handler(hint)) rv = (uint)mi.Invoke(m_Owner, new object[] { source, args });
            return rv;
        }

        /// <summary>Unregisters the view; it gets no more hints.</summary>
        public void Terminate()
        {
            m_Messenger.Remove(this);
        }

        private List<MethodInfo> Handler(EventHint hint)
        {
            string name = typeof(EventHint).FullName + "." + hint;
            List<MethodInfo> list = new List<MethodInfo>();
            foreach (MethodInfo mi in m_Owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (DescriptionAttribute attr in mi.GetCustomAttributes(typeof(DescriptionAttribute), true))
                {
                    if (attr.Description == name) list.Add(mi);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Delivers hints to all registered views but the sender.
    /// </summary>
    public class GpMessenger
    {
        private readonly List<GpMessengerClient> m_Clients = new List<GpMessengerClient>();

        public GpMessengerClient CreateClient(IMessengerNotify owner)
        {
            GpMessengerClient client = new GpMessengerClient(this, owner);
            lock (m_Clients) m_Clients.Add(client);
            return client;
        }

        internal void Remove(GpMessengerClient client)
        {
            lock (m_Clients) m_Clients.Remove(client);
        }

        /// <summary>Delivers the hint now, on the caller's thread.</summary>
        public void RaiseSyncNotify(object sender, SaPlugInEventArgs args)
        {
            foreach (GpMessengerClient c in Empfaenger(sender)) c.Owner.ClientMessengerNotify(sender, args, true);
        }

        /// <summary>Delivers the hint on a worker thread; the views move it to their UI thread.</summary>
        public void RaiseAsyncNotify(object sender, SaPlugInEventArgs args)
        {
            List<GpMessengerClient> empfaenger = Empfaenger(sender);
            ThreadPool.QueueUserWorkItem(delegate
            {
                foreach (GpMessengerClient c in empfaenger) c.Owner.ClientMessengerNotify(sender, args, true);
            });
        }

        private List<GpMessengerClient> Empfaenger(object sender)
        {
            List<GpMessengerClient> list = new List<GpMessengerClient>();
            lock (m_Clients)
            {
                foreach (GpMessengerClient c in m_Clients)
                {
                    if (c.Owner != sender) list.Add(c);
                }
            }
            return list;
        }
    }
}
