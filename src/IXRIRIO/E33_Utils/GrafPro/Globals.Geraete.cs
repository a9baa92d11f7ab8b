namespace IXRIRIO.E33_Utils.GrafPro
{
    public static partial class Globals
    {
        /// <summary>The devices of the current project (HwUtils.HwGeraete), set by Daten.OpenProjekt.</summary>
        public static object Geraete_Liste;
    }
}
