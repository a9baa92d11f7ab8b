using System;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>Hints of the hardware dialogs to the host and the other views.</summary>
    public static class HwMsgUtils
    {
        /// <summary>Sends the hint without data to every view registered at the messenger.</summary>
        public static void SendMessage(EventHint hint)
        {
            Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(hint, null));
        }
    }
}
