using System;
using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// An entry of a ListObjectList: an object under a key.
    /// </summary>
    public class ListObject
    {
        private readonly string m_Key;
        private readonly object m_Object;

        public ListObject(string key, object obj)
        {
            m_Key = key;
            m_Object = obj;
        }

        public string Key
        {
            get { return m_Key; }
        }

        public object MyObject
        {
            get { return m_Object; }
        }
    }

    /// <summary>
    /// An ordered list of objects, each under a key, e.g. the number list of a modem (key "Num",
    /// each entry a SaPropertyList) or its connections (key = connection name).
    /// </summary>
    public class ListObjectList
    {
        private readonly List<ListObject> m_Listen = new List<ListObject>();

        /// <summary>The entries in list order.</summary>
        public List<ListObject> Listen
        {
            get { return m_Listen; }
        }

        public int Count
        {
            get { return m_Listen.Count; }
        }

        public void Add(string key, object obj)
        {
            m_Listen.Add(new ListObject(key, obj));
        }

        /// <summary>Removes the entry holding that object.</summary>
        public void Remove(object obj)
        {
            m_Listen.RemoveAll(delegate (ListObject o) { return o.MyObject == obj; });
        }

        /// <summary>Reverses the order of count entries from index on; Reverse(i, 2) swaps entries i and i+1.</summary>
        public void Reverse(int index, int count)
        {
            m_Listen.Reverse(index, count);
        }

        /// <summary>The properties of all entries that are property lists, in list order (the objects themselves, not copies).</summary>
        public SaPropertyList ListAll()
        {
            SaPropertyList all = new SaPropertyList();
            foreach (ListObject o in m_Listen)
            {
                SaPropertyList list = o.MyObject as SaPropertyList;
                if (list != null) all.AddRange(list);
            }
            return all;
        }
    }
}
