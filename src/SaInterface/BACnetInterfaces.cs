using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.GrafPro.HwUtils;

namespace SaInterface
{
    /// <summary>
    /// The kinds of BACnet objects the station's BACnet server (MBS) offers.
    /// </summary>
    public enum InterfaceType
    {
        MBS_DEVICE,
        MBS_ANALOG_INPUT,
        MBS_ANALOG_OUTPUT,
        MBS_ANALOG_VALUE,
        MBS_BINARY_INPUT,
        MBS_BINARY_OUTPUT,
        MBS_BINARY_VALUE,
        MBS_SCHEDULE,
        MBS_CALENDAR,
    }

    /// <summary>
    /// The kinds of CSV lists the host program turns into a PDF.
    /// </summary>
    public enum CSVTyp
    {
        OBJEKTLISTE,
    }

    /// <summary>
    /// A BACnet object of the project as the BACnet plug-in sees it. Object properties are named
    /// texts, e.g. "WeeklySchedule" of a schedule or "DateList" of a calendar.
    /// </summary>
    public interface IItemBACnetObject
    {
        uint IdBACnet { get; }
        InterfaceType Typ { get; }
        uint IdDevice { get; set; }
        string ObjectName { get; set; }
        string ObjectDescription { get; set; }
        bool IsCommandable { get; }
        bool GetObjectProperties(out string strValue, string strName);
        void SetObjectProperties(string strName, string strValue);
        void RemoveObjectProperties(string strName);
    }

    /// <summary>
    /// A unit template of the project (table TabDimensionVorlage).
    /// </summary>
    public class ItemTabDimensionVorlage
    {
        public ItemTabDimensionVorlage(uint id, string text, string specification)
        {
            ID = id;
            Text = text;
            Specification = specification;
        }

        public uint ID { get; private set; }

        public string Text { get; private set; }

        /// <summary>The BACnet engineering unit the template stands for.</summary>
        public string Specification { get; private set; }
    }

    /// <summary>
    /// The BACnet device object of a central device, as the host dialog offers it to the plug-in
    /// (its working copy).
    /// </summary>
    public interface IBACnetDeviceObject
    {
        InterfaceType Typ { get; }
        uint IdBACnet { get; }
        uint IdDevice { get; set; }
        string ObjectName { get; set; }
        string ObjectDescription { get; set; }
        bool Commandable { get; }
        bool GetBACnetObjectInitProperties(out string strValue, string strNameProperty);
        bool GetObjectProperties(out string strVal, string strName);
        string GetObjectProperties(string strName);
        void SetObjectProperties(string strName, string strValue);
        void RemoveObjectProperties(string strName);
        uint InConnectionID { get; }
        uint OutConnectionID { get; }
        ModemTyp ConnectionTyp { get; }
    }

    /// <summary>
    /// What the host dialog does for the BACnet plug-in: the project's BACnet objects, their
    /// editing and storing, texts of schedules and calendars, help and lookups.
    /// </summary>
    public interface IBACnetGrafPro
    {
        bool OnlineBetrieb { get; }
        System.Drawing.Color ColCfgErr { get; }
        bool IsApplyButtonEnabled { get; }
        void EnableApplyButton();
        bool ApplyButtonUpdate();
        List<IItemBACnetObject> ListBACnetObject();
        bool EditBACnetObject(uint uiIdDP);
        IItemBACnetObject CreateNewBACnetObject(InterfaceType typ, bool bShowEditDialog);
        bool SaveBACnetObject(IItemBACnetObject obj);
        void ShowHelp(uint uiBACnetID);
        bool MakePDFfromCSVfile(string strCSVfilename, CSVTyp typ);
        string GetBACnetScheduleString(string strEffectivePeriod, string strWeeklySchedule, string strExceptionSchedule, string strScheduleDefault);
        string GetBACnetCalendarString(string strDateList);
        bool EditBACnetSchedule(uint uiScheduleID, ref string strEffectivePeriod, ref string strWeeklySchedule, ref string strExceptionSchedule, ref string strScheduleDefault, Hashtable tabCalendarName, Hashtable tabCalendarDateList, string strName, string strDescription);
        bool EditBACnetCalendar(uint uiCalendarID, ref string strDateList, string strName, string strDescription);
        bool GetParaInfo(out string strPresentValue, out string strOrgName, uint idGPro);
        List<ItemTabDimensionVorlage> CreateTabDimensionVorlage();
    }

    /// <summary>
    /// The BACnet page of the plug-in: the host tells it to show the project's data again.
    /// </summary>
    public interface IBACnetMBS
    {
        void UpdateGrafProData();
    }

    /// <summary>
    /// What the host program's main window (Globals.AppForm) does for the dialogs.
    /// </summary>
    public interface IAppFormFunc
    {
        /// <summary>Makes a PDF of the CSV file (beside it, same name); strKind names the list, e.g. "BACNET".</summary>
        bool MakePDFfromCSVfile(string strKind, string strCSVfilename, CSVTyp typ);

        /// <summary>
        /// Edits a schedule (its effective period, weekly and exception schedule and default value;
        /// tabCalendarName/tabCalendarDateList: the project's calendars by id) or a calendar (its
        /// date list in strCalendar; both tables null). True when the user took the changes.
        /// </summary>
        bool EditBACnetZpgmObject(uint uiID, string strName, string strDescription, ref string strEffectivePeriod, ref string strWeeklySchedule, ref string strExceptionSchedule, ref string strScheduleDefault, ref string strCalendar, Hashtable tabCalendarName, Hashtable tabCalendarDateList);
    }
}
