using System;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.GrafPro.DataBase
{
    public partial class Anlage
    {
        /// <summary>The project's tables, e.g. the unit templates "TabDimensionVorlage" (ID, Text, Specification).</summary>
        public TurboDataSetGP DataSetProjekt { get; } = new TurboDataSetGP();
    }
}
