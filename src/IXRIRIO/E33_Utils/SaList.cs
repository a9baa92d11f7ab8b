using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// A plain typed list, e.g. the file names a dialog copied or removed.
    /// </summary>
    public class SaList<T> : List<T>
    {
    }
}
