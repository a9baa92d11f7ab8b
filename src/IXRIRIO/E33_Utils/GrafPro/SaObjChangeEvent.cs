using System;
using System.Collections;
using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// A changed value of an object, e.g. "Station" of a CPU or "KommSperre" of a device, sent to
    /// the other views in a table (hint PMC1610).
    /// </summary>
    public class SaObjChangeEvent
    {
        public SaObjChangeEvent(string name, uint oldValue, uint newValue)
            : this(name, 0, oldValue, newValue)
        {
        }

        public SaObjChangeEvent(string name, uint objId, uint oldValue, uint newValue)
        {
            Name = name;
            ObjId = objId;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string Name { get; private set; }

        /// <summary>The object whose value changed, 0 when the name says it.</summary>
        public uint ObjId { get; private set; }

        public uint OldValue { get; private set; }

        public uint NewValue { get; set; }

        /// <summary>
        /// Adds the event to the table (made when null), keyed by name and object; a further
        /// change of the same value keeps the first old value.
        /// </summary>
        public static Hashtable AddEvent(Hashtable tab, SaObjChangeEvent ev)
        {
            if (tab == null) tab = new Hashtable();
            string key = ev.Name + ":" + ev.ObjId;
            SaObjChangeEvent old = tab[key] as SaObjChangeEvent;
            if (old != null) old.NewValue = ev.NewValue;
            else tab[key] = ev;
            return tab;
        }
    }
}
