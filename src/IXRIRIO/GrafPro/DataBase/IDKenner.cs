namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>Id groups of the IdMgr; the value is the top byte of the ids of that group.</summary>
    public enum IDKenner : uint
    {
        BACnetObjekt = 0x42,
        DIMENSIONSLISTE = 0x44,
        ModuleModbusAnalog = 0x4D,
        ModuleModbusBinaer = 0x4E,
    }
}
