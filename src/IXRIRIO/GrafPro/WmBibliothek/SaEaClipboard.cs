using System;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// The channel clipboard: copies of the channels the user copied, to paste into other
    /// channels. The device dialogs share it through Globals.EaClipboard.
    /// </summary>
    public class SaEaClipboard
    {
        private readonly XML_EAList m_Liste = new XML_EAList();

        public XML_EAList EA_List
        {
            get { return m_Liste; }
        }

        public int Count
        {
            get { return m_Liste.Count; }
        }

        /// <summary>Adds a copy of a channel; an older copy of the same channel is replaced. True when the channel was not in the clipboard yet.</summary>
        public bool AddEA(XML_EA ea)
        {
            int i = m_Liste.FindIndex(delegate (XML_EA e) { return e.Id == ea.Id; });
            if (i >= 0)
            {
                m_Liste[i] = ea;
                return false;
            }
            m_Liste.Add(ea);
            return true;
        }

        public void Remove(XML_EA ea)
        {
            m_Liste.Remove(ea);
        }

        public void Clear()
        {
            m_Liste.Clear();
        }
    }
}
