using System;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>Where a plan object sits: the path of its plan.</summary>
    public class SaObjectInfo
    {
        public string Pfad = "";
    }

    /// <summary>A function block object of a plan that a channel is linked to.</summary>
    public class IoInfo : SaObjectInfo
    {
        public string Name = "";
        public int PlanID;
        public int ID;
    }

    /// <summary>
    /// Looks up the plan objects of the current project.
    /// </summary>
    public class InfoPM
    {
        /// <summary>The plan object with that id, or null.</summary>
        public SaObjectInfo FindIoByID(uint id)
        {
            Anlage anlage = Daten.CurrentProjekt;
            return anlage != null ? anlage.FbCfg.Find(id) : null;
        }
    }
}
