/*
 * Times named sections for one id. StartWatch starts a watch under a name and StopWatch stops it.
 * TraceAllWatchingResults then sends one line per watch, but only when the trace flags given at
 * construction reach the level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IXRIRIO.E33_Utils.Timer
{
    /// <summary>
    /// Named stopwatches for one id. The results are traced when the trace flags reach the
    /// watch's level.
    /// </summary>
    public class StopwatchEx
    {
        private readonly string m_Id;
        private readonly bool m_Active;
        private readonly Dictionary<string, Stopwatch> m_Watches = new Dictionary<string, Stopwatch>();

        public StopwatchEx(string id, uint traceFlags, int level = 3)
        {
            m_Id = id;
            // e.g. flags 2 with the default level 3 turns tracing off.
            m_Active = traceFlags >= level;
        }

        public void StartWatch(string name)
        {
            // Starting a name again replaces its watch, so its time restarts from zero.
            m_Watches[name] = Stopwatch.StartNew();
        }

        public void StopWatch(string name)
        {
            Stopwatch sw;
            if (m_Watches.TryGetValue(name, out sw)) sw.Stop();
        }

        public void TraceAllWatchingResults(string title, bool withId, Trace.Channel channel)
        {
            if (!m_Active) return;
            // A watch that was never stopped reports the time elapsed so far.
            foreach (KeyValuePair<string, Stopwatch> w in m_Watches)
                channel.Send(title + (withId ? " " + m_Id : "") + " " + w.Key + ": " + w.Value.ElapsedMilliseconds + " ms");
        }
    }
}
