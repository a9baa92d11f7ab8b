using System;
using System.Collections.Generic;
using System.Globalization;

using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// Datapoint requests to one CPU over the command channel (TypData 0, section 0x86000000):
    /// read value and status of a channel's points, set or release its manual value.
    /// </summary>
    public class HwKommUtil
    {
        private const string SEKTION_DPKT = "0x86000000";

        private readonly uint m_Station;
        private readonly AccessHandleCmdManager m_mgr;
        private readonly List<ulong> m_Ignore = new List<ulong>();     // sent by SendIgnore, reply dropped

        public HwKommUtil(uint cpuStation)
        {
            m_Station = cpuStation;
            m_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(this);
        }

        #region Commands

        /// <summary>Asks for v and s of the channel's present (PIO), manual and auto value.</summary>
        public static string cmd_GetStatus(XML_EA ea)
        {
            StrList cmd = new StrList("\n");
            cmd.Add(GpConvert.ToSection(SEKTION_DPKT));
            cmd.Add("req=GET_STATUS");
            cmd.Add("ids=" + GpConvert.ToHex(ea.PIO) + "," + GpConvert.ToHex(ea.zwangshandID) + "," + GpConvert.ToHex(ea.internID));
            cmd.Add("[]");
            return cmd.ToString();
        }

        /// <summary>Sets the manual value of the channel: iHand 1 or 3 forces it, 2 returns to auto.</summary>
        public static string cmd_AHand(XML_EA ea, float value, int iHand)
        {
            StrList cmd = new StrList("\n");
            cmd.Add(GpConvert.ToSection(SEKTION_DPKT));
            cmd.Add("req=SET_HAND");
            cmd.Add("id=" + GpConvert.ToHex(ea.zwangshandID));
            cmd.Add("v=" + value.ToString(CultureInfo.InvariantCulture));
            cmd.Add("hand=" + iHand.ToString());
            cmd.Add("[]");
            return cmd.ToString();
        }

        #endregion

        #region Senden / Empfangen

        /// <summary>Sends the command; the transaction number for CheckReceive, 0 when it was not sent.</summary>
        public ulong SendCommand(string command)
        {
            DropIgnored();
            TNdata tn = m_mgr.SendCmd(m_Station, 0, 0, GpConvert.ToByteArr(command));
            return tn.ERROR.Length == 0 ? tn.TN : 0;
        }

        /// <summary>Sends the command; its reply is not read.</summary>
        public void SendIgnore(string command)
        {
            ulong tn = SendCommand(command);
            if (tn != 0) m_Ignore.Add(tn);
        }

        /// <summary>
        /// 0 while the reply is awaited; 1 with the reply text; -1 with "" when the CPU did not
        /// answer in time, could not be reached or answered with an error.
        /// </summary>
        public int CheckReceive(ulong tn, out string reply)
        {
            reply = "";
            TcpProtData data = null;
            CpuConnectionManager.ReadDataState state = m_mgr.ReadData(ref data, tn);
            if (state == CpuConnectionManager.ReadDataState.Pending) return 0;
            if (state != CpuConnectionManager.ReadDataState.Ready || data.ErrorText.Length > 0 || data.RecTkata.TypData != 0) return -1;
            reply = GpConvert.FromByteArray(data.Data);
            return 1;
        }

        /// <summary>Forgets the replies of SendIgnore that have arrived or timed out.</summary>
        private void DropIgnored()
        {
            TcpProtData data = null;
            m_Ignore.RemoveAll(tn => m_mgr.ReadData(ref data, tn) != CpuConnectionManager.ReadDataState.Pending);
        }

        #endregion
    }
}
