using System;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// A 64-bit value made of two 32-bit halves, e.g. a datapoint ID (Upper32) with a length
    /// (Lower32). Compares as the 64-bit number.
    /// </summary>
    public struct uiUnion
    {
        public uint Upper32 { get; set; }

        public uint Lower32 { get; set; }

        public static implicit operator ulong(uiUnion u)
        {
            return ((ulong)u.Upper32 << 32) | u.Lower32;
        }
    }
}
