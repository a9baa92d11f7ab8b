/*
 * Lets the user pick a Modbus device in the left grid and then either a data point or, when the
 * type string contains "LIST", a register list parameter of that device in the right grid. The
 * constructor reads any existing Modbus assignment of the admin object to set the read/write
 * filters and to find the device and data point to preselect. Load fills the device grid, then the
 * right grid through FillGrid2 or FillGrid2a. Mouse clicks move the selection into m_Geraet,
 * m_SelectedDpkt or m_SelectedProp. After a Yes result the caller reads ModbusDpktID, which may
 * add registers to the device and save the Modbus configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.Fb.BasisDaten;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Mnemo;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.HwForms
{
  public partial class FormSelectModbus : Form
  {
    #region ==== MEMBERS ====
    /// <summary>
    /// Besides selecting data points, any occurrence of "LIST" in this string switches every method
    /// into list mode, where m_SelectedProp is used instead of m_SelectedDpkt.
    /// </summary>
    string m_strTyp = "";
    UInt32 m_CpuID = 0;
    UInt32 m_AdminID = 0;
    /// <summary>
    /// m_RO and m_WO start true; the constructor clears m_RO for a nur_schreiben assignment and
    /// m_WO for a nur_lesen one, and FillGrid2 then hides read-only or write-only points.
    /// </summary>
    bool m_RO = true;
    bool m_WO = true;
    /// <summary>
    /// Station number of the already assigned device; 0 means no preselection in any of the grids.
    /// </summary>
    UInt32 m_ModStation = 0;
    XML_ModbusGeraet m_Geraet = null;
    ModbusDpkt m_SelectedDpkt = null;
    SaProperty m_SelectedProp = null;
    List<XML_ModbusGeraet> m_ModbusListe = null;

    /// <summary>
    /// Passed to ModbusDpktRegListe in FillGrid2 and flipped only by radioButton_CheckedChanged.
    /// </summary>
    bool bShowAll = false;

    #endregion
    #region ==== localDefinitions ====

    #endregion
    #region ==== Methods ====

    public FormSelectModbus(UInt32 uiAdminID, UInt32 uiCpuId, string strTyp)
    {
      m_AdminID = uiAdminID;
      // Only IXRIRIO_REF_BINARY_T is rewritten, to BINARY_VALUE; every other type string is kept
      // as given.
      m_strTyp = strTyp == "IXRIRIO_REF_BINARY_T" ? "BINARY_VALUE" : strTyp;
      m_CpuID = uiCpuId;


      // Überprüfen ob Objekt schon Modbus-zugewiesen
      Hashtable items = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
      if (items.ContainsKey(m_AdminID))
      {
        ItemModbusObject itemModbus = (ItemModbusObject)items[m_AdminID];
        if (itemModbus.Kng == ItemModbusObject.KNG.nur_schreiben) m_RO = false;
        if (itemModbus.Kng == ItemModbusObject.KNG.nur_lesen) m_WO = false;
      }

      // The data point ID sits in Upper32 of the returned union, matching how ModbusDpktID builds
      // its result.
      uiUnion dpktID = HwInfo.Modbus_GetDpktID(m_AdminID);
      if (dpktID > 0)
      {
        ModbusDpkt dpcm = SaHwTabUtils.GetModbusDpkt(dpktID.Upper32);
        XML_ModbusGeraet modbus = SaHwTabUtils.GetModbusGeraet(dpcm.IDGeraet);
        if (modbus != null)
        {
          // These three fields are set together only when the device is found, so m_ModStation > 0
          // implies m_SelectedDpkt and m_Geraet are set.
          m_ModStation = modbus.StationsNrUInt;
          m_SelectedDpkt = dpcm;
          m_Geraet = modbus;
        }
      }
      // Runs after the fields are set; controls are only touched later in Load.
      InitializeComponent();
    }

    private void FormSelectModbus_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("GrafPro.MenueFrmModbusConfig");
      m_ctrlCancelButton.Text = LangUtils.Translate("GrafPro.BtnAbbrechen");
      m_ctrlOKButton.Text = LangUtils.Translate("GrafPro.BtnOK");

      // Without a CPU the grids stay empty and the radio buttons keep their designer state
      // (hidden).
      if (m_CpuID == 0) return;

      // Modbus-Tabelle laden
      m_ModbusListe = SaHwTabUtils.FindModbusList(m_CpuID);

      // Liste 1 füllen
      FillGrid1();

      if (m_strTyp.Contains("LIST"))
        FillGrid2a(m_Geraet);
      else
      {
        FillGrid2(m_Geraet);
      }
      // Overrides the visibility FillGrid2 just set: the radio buttons show only for a preassigned
      // data point outside list mode.
      if (m_SelectedDpkt != null)
      {
        bool bLIST = m_strTyp.Contains("LIST");
        radioButton1.Visible = !bLIST;
        radioButton2.Visible = !bLIST;
      }
      else
      {
        radioButton1.Visible = false;
        radioButton2.Visible = false;
      }
      // Both buttons raise CheckedChanged here, but each time radioButton1 is unchecked and
      // bShowAll is false, so FillGrid2 is not called again.
      radioButton2.Checked = true;
    }

    private void FormSelectModbus_FormClosing(object sender, FormClosingEventArgs e)
    {

    }

    /// <summary>
    /// A getter with side effects: it may add registers to m_Geraet and save the Modbus
    /// configuration, so read it once after the dialog returns Yes. In list mode with nothing
    /// selected it returns a default union.
    /// </summary>
    public uiUnion ModbusDpktID
    {
      get
      {
        uiUnion ret = new uiUnion();

        bool bModbusListChanged = false;

        if (m_strTyp.Contains("LIST"))
        {
          if (m_SelectedProp != null)
          {
            if (m_Geraet == null) return ret;
            uint Register = m_SelectedProp.GetItemUInt("Reg");
            uint Laenge = m_SelectedProp.GetItemUInt("Len");
            uint DpktId = 0;
            // Makes sure every register of the list exists; e.g. Reg=100, Len=3 adds 100, 101 and
            // 102. The ID is always looked up at the start register, retried each pass until a
            // data point is found there.
            for (int i = 0; i < Laenge; i++)
            {
              uint newReg = (uint)(Register + i);
              if (SaHwTabUtils.AddModbusReg(m_Geraet, newReg))
                bModbusListChanged = true;
              if (DpktId == 0)
              {
                ModbusDpkt dpkt = SaHwTabUtils.GetModbusDpkt(m_Geraet, Register);
                if (dpkt != null)
                  DpktId = dpkt.ID;

              }

            }
            ret.Upper32 = DpktId;
            // The lower half carries the list length, while the single data point branch sets it
            // to 1.
            ret.Lower32 = m_SelectedProp.GetItemUInt("Len");
          }
        }
        else
        { // Datenpunktliste            
          uint Reg = m_SelectedDpkt.Register;
          if (SaHwTabUtils.AddModbusReg(m_Geraet, Reg))
          {
            // A newly added register gets a fresh data point, so the old ID is reset to force the
            // lookup below.
            m_SelectedDpkt.ID = 0;
            bModbusListChanged = true;
          }
          if (m_SelectedDpkt.ID == 0)
          {
            ModbusDpkt dpkt = SaHwTabUtils.GetModbusDpkt(m_Geraet, Reg);
            m_SelectedDpkt.ID = dpkt.ID;
          }
          ret.Upper32 = m_SelectedDpkt.ID;
          ret.Lower32 = 1;
        }

        // Saves once, after all registers have been added, rather than per register.
        if (bModbusListChanged)
        {
          Daten.CurrentProjekt.HwCfg.SaveModbus();
        }
        return ret;
      }
    }


    private void FillGrid1()
    { // ModbusGeräteListe laden

      msGrid1.beginUpdate();
      // alten Inhalt löschen und Grundeinstellungen zuordnen
      MsGridUtils.Clear(msGrid1);
      MsGridUtils.SetDefault(msGrid1);
      MsGridUtils.Alternate(msGrid1, false);

      msGrid1.Text = LangUtils.Translate("Modbus.StationsAdr");

      CGridColumnHeader colHeaderModBez = new CGridColumnHeader(LangUtils.Translate("Modbus.Geraet"));

      msGrid1.columnHeaders.Add(colHeaderModBez);


      CGridRow row = null;
      // One row per device; the tag holds the device so msGrid1_MouseDown can read it back.
      foreach (XML_ModbusGeraet modbusGeraet in m_ModbusListe)
      {

        CGridRow newRow = new CGridRow(modbusGeraet.StationsNr);
        CGridTextCell cell1 = new CGridTextCell(modbusGeraet.IdBibl);
        // A comment is appended in brackets only when it is non-empty and does not start with "-".
        if (modbusGeraet.Kommentar.Length > 0 && !modbusGeraet.Kommentar.StartsWith("-"))
        {
          cell1 = new CGridTextCell(modbusGeraet.IdBibl + "  [" + modbusGeraet.Kommentar + "]");
        }
        newRow.tag = modbusGeraet;
        newRow.cells.Add(cell1);

        // Devices with station number "0" are shown red; FillGrid2 and FillGrid2a list no points
        // for them.
        if (modbusGeraet.StationsNr == "0")
          newRow.backColor = Color.Red;
        else
          newRow.backColor = SystemColors.Control;

        msGrid1.rows.Add(newRow);
        // If several devices share the station, the last match is preselected.
        if (m_ModStation > 0 && modbusGeraet.StationsNrUInt == m_ModStation)
        {
          row = newRow;
        }
      }

      msGrid1.rowHeadersWidth = 60;
      msGrid1.columnHeaders[0].minWidth = 140;
      msGrid1.columnHeaders[0].maxWidth = 300;
      msGrid1.endUpdate();
      // Selection is set after endUpdate, once the rows are in place.
      if (row != null)
        msGrid1.selectedRow = row;
    }

    private void FillGrid2(XML_ModbusGeraet modbus)
    { // Datenpunktliste
      radioButton1.Text = LangUtils.Translate("DLG_TEXT_MODBUS_alle_Dpkt");
      radioButton2.Text = LangUtils.Translate("DLG_TEXT_MODBUS_ausgewaehlte_Dpkt");
      // Load hides these again unless a data point was preassigned; radioButton_CheckedChanged
      // calls this method while they are visible.
      radioButton1.Visible = true;
      radioButton2.Visible = true;

      CGridRow row = null;
      msGrid2.beginUpdate();
      // alten Inhalt löschen und Grundeinstellungen zuordnen
      MsGridUtils.Clear(msGrid2);
      MsGridUtils.SetDefault(msGrid2);
      MsGridUtils.Alternate(msGrid2, false);

      msGrid2.Text = LangUtils.Translate("Modbus.StationsAdr");

      CGridColumnHeader colHeaderModBez = new CGridColumnHeader(LangUtils.Translate("Modbus.Geraet"));
      CGridColumnHeader colHeaderKennung = new CGridColumnHeader(LangUtils.Translate("Modbus.Kennung"));
      CGridColumnHeader colHeaderRegister = new CGridColumnHeader(LangUtils.Translate("Modbus.Register"));
      CGridColumnHeader colHeaderBeze = new CGridColumnHeader(LangUtils.Translate("Modbus.Bezeichnung"));
      CGridColumnHeader colHeaderKomm = new CGridColumnHeader(LangUtils.Translate("Modbus.Kommentar"));

      msGrid2.columnHeaders.Add(colHeaderModBez);
      msGrid2.columnHeaders.Add(colHeaderKennung);
      msGrid2.columnHeaders.Add(colHeaderRegister);
      msGrid2.columnHeaders.Add(colHeaderBeze);
      msGrid2.columnHeaders.Add(colHeaderKomm);

      // A null device or station 0 leaves only the column headers.
      if (modbus != null && modbus.StationsNrUInt != 0)
      {
        ModbusDpktRegList ll = SaHwTabUtils.ModbusDpktRegListe(modbus, m_strTyp, bShowAll);
        CGridTextCell cell1 = null;
        foreach (ModbusDpkt dpcm in ll.Values)
        {
          // Points linked to another admin object are hidden; points linked to this object or to
          // none are shown.
          if (dpcm.IDLink != 0)
          {
            if (dpcm.IDLink != AdminID) continue;
          }
          if (!m_RO)
          {
            if (dpcm.IsReadOnly) continue;
          }
          if (!m_WO)
          {
            if (dpcm.IsWriteOnly) continue;
          }


          CGridRow newRow = new CGridRow(modbus.StationsNr);
          newRow.tag = dpcm;
          cell1 = new CGridTextCell(modbus.IdBibl);
          newRow.cells.Add(cell1);

          // The second column shows ModulTyp when it is set, else GeraeteKennung.
          if (dpcm.ModulTyp.Length > 0)
            cell1 = new CGridTextCell(dpcm.ModulTyp);
          else
            cell1 = new CGridTextCell(dpcm.GeraeteKennung);
          newRow.cells.Add(cell1);
          cell1 = new CGridTextCell(dpcm.Prefix + dpcm.RegisterString);
          newRow.cells.Add(cell1);

          cell1 = new CGridTextCell(dpcm.Bezeichnung);
          newRow.cells.Add(cell1);

          cell1 = new CGridTextCell(dpcm.Kommentar);
          newRow.cells.Add(cell1);

          msGrid2.rows.Add(newRow);
          if (m_ModStation > 0 && m_SelectedDpkt != null)
          {
            if (dpcm.Register == m_SelectedDpkt.Register) row = newRow;
          }
        }
      }
      msGrid2.rowHeadersWidth = 60;
      msGrid2.columnHeaders[0].minWidth = 100;
      msGrid2.columnHeaders[0].maxWidth = 300;
      msGrid2.columnHeaders[1].minWidth = 80;
      msGrid2.columnHeaders[1].maxWidth = 300;
      msGrid2.columnHeaders[2].minWidth = 80;
      msGrid2.columnHeaders[2].maxWidth = 150;
      msGrid2.columnHeaders[3].minWidth = 150;
      msGrid2.columnHeaders[3].maxWidth = 350;
      msGrid2.columnHeaders[4].minWidth = 265;
      msGrid2.columnHeaders[4].maxWidth = 400;
      msGrid2.endUpdate();
      if (row != null)
        msGrid2.selectedRow = row;
    }

    private void FillGrid2a(XML_ModbusGeraet modbus)
    { // Modbus- 16bit-Integer-Listen
      // Stores the device because ModbusDpktID adds registers to m_Geraet in list mode.
      m_Geraet = modbus;
      radioButton1.Visible = false;
      radioButton2.Visible = false;


      CGridRow row = null;
      msGrid2.beginUpdate();
      // alten Inhalt löschen und Grundeinstellungen zuordnen
      MsGridUtils.Clear(msGrid2);
      MsGridUtils.SetDefault(msGrid2);
      MsGridUtils.Alternate(msGrid2, false);

      msGrid2.Text = LangUtils.Translate("Modbus.StationsAdr");

      CGridColumnHeader colHeaderModBez = new CGridColumnHeader(LangUtils.Translate("Modbus.Geraet"));
      CGridColumnHeader colHeaderBeze = new CGridColumnHeader(LangUtils.Translate("Modbus.Bezeichnung"));
      CGridColumnHeader colHeaderReg = new CGridColumnHeader(LangUtils.Translate("Modbus.Register"));
      CGridColumnHeader colHeaderLen = new CGridColumnHeader(LangUtils.Translate("Modbus.ListenLaenge"));

      msGrid2.columnHeaders.Add(colHeaderModBez);
      msGrid2.columnHeaders.Add(colHeaderBeze);
      msGrid2.columnHeaders.Add(colHeaderReg);
      msGrid2.columnHeaders.Add(colHeaderLen);

      colHeaderModBez.width = 100;
      colHeaderBeze.width = 100;
      colHeaderReg.width = 100;
      colHeaderLen.width = 100;

      // Only ANALOG_LIST types get rows; other list types show the headers alone.
      if (m_strTyp.Contains("ANALOG_LIST"))
      {
        if (modbus != null && modbus.StationsNrUInt > 0 && modbus.m_ListenParameter != null)
        {
          CGridCell cell1 = null;
          foreach (SaProperty prop in modbus.m_ListenParameter)
          {
            CGridRow newRow = new CGridRow(modbus.StationsNr);
            newRow.tag = prop;
            cell1 = new CGridTextCell(modbus.IdBibl);
            newRow.cells.Add(cell1);

            cell1 = new CGridTextCell(LangUtils.TranslateCond(prop.Bezeichnung));
            newRow.cells.Add(cell1);

            // The register list is rebuilt for every parameter row.
            ModbusDpktRegList ll = SaHwTabUtils.SortedModbusDpktRegList(modbus);
            uint register = prop.GetItemUInt("Reg");
            uint listLen = prop.GetItemUInt("Len");
            bool link = false;
            // A row gets the link icon when any register of its range has a linked data point;
            // e.g. Reg=40, Len=4 checks 40 to 43.
            for (uint i = 0; i < listLen; i++)
            {
              uint regTest = register + i;
              if (ll.ContainsKey(regTest))
              {
                ModbusDpkt dpcm = ll[regTest];
                if (dpcm.IDLink != 0) link = true;
              }
            }
            newRow.iconAlignment = LeftRightAlignment.Right;
            if (link)
              newRow.icon = ImageLib.GProIcon("link");
            else
              newRow.icon = ImageLib.GProIcon("leer");

            cell1 = new CGridTextCell(prop.GetItemString("Reg"));
            newRow.cells.Add(cell1);

            cell1 = new CGridTextCell(prop.GetItemString("Len"));
            newRow.cells.Add(cell1);

            msGrid2.rows.Add(newRow);

            // The row is already added, so the continue below only skips preselection when the
            // start register has no data point.
            if (m_ModStation > 0 && m_SelectedDpkt != null)
            {
              if (!ll.ContainsKey(register))
              {
                continue;
              }
              ModbusDpkt dpcm = ll[register];
              if (dpcm.Register == m_SelectedDpkt.Register) row = newRow;
            }
          }
        }
      }
      msGrid2.rowHeadersWidth = 80;
      msGrid2.endUpdate();
      if (row != null)
        msGrid2.selectedRow = row;
    }




    // Mouse-Handler
    private void msGrid1_MouseDown(object sender, MouseEventArgs e)
    {
      CGridRow row = null;
      CGridCell cell = null;
      int index = MsGridUtils.GetRowCell((CMSGrid)sender, e, ref row, ref cell);

      if (row != null)
      {
        // Choosing a device refills the right grid and drops any earlier point or parameter
        // choice, disabling OK until msGrid2_MouseDown picks again.
        m_Geraet = (XML_ModbusGeraet)row.tag;

        if (m_strTyp.Contains("LIST"))
          FillGrid2a(m_Geraet);
        else
          FillGrid2(m_Geraet);

        m_ctrlOKButton.Enabled = false;
        m_SelectedDpkt = null;
        m_SelectedProp = null;
      }
    }


    private void msGrid2_MouseDown(object sender, MouseEventArgs e)
    {
      CGridRow row = null;
      CGridCell cell = null;
      int index = MsGridUtils.GetRowCell((CMSGrid)sender, e, ref row, ref cell);

      if (row != null)
      {
        // The row tag type depends on the mode, matching what FillGrid2 or FillGrid2a stored in
        // it.
        if (m_strTyp.Contains("LIST"))
        {
          m_SelectedProp = (SaProperty)row.tag;
        }
        else
        {
          m_SelectedDpkt = (ModbusDpkt)row.tag;
        }
        m_ctrlOKButton.Enabled = true;
      }
    }

    private void m_ctrlOKButton_Click(object sender, EventArgs e)
    {
      // Without a selection the dialog closes without Yes, so callers should not read ModbusDpktID
      // then.
      if (m_SelectedDpkt != null || m_SelectedProp != null)
      {
        DialogResult = DialogResult.Yes;
      }
      Close();
    }

    private void m_ctrlCancelButton_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void msGrid2_DoubleClick(object sender, EventArgs e)
    {
      // The preceding MouseDown has already stored the double-clicked row, so this confirms that
      // row.
      m_ctrlOKButton_Click(sender, e);
    }

    private void radioButton_CheckedChanged(object sender, EventArgs e)
    {
      // The event fires for both the button being unchecked and the one being checked; comparing
      // with bShowAll lets only the first change refill the grid.
      if (m_Geraet == null) return;

      if (radioButton1.Checked)
      {
        if (!bShowAll)
        {
          bShowAll = true;
          FillGrid2(m_Geraet);
        }
      }
      else
      {
        if (bShowAll)
        {
          bShowAll = false;
          FillGrid2(m_Geraet);
        }
      }
    }

    private void msGrid2_Click(object sender, EventArgs e)
    {

    }


    #endregion
    #region ==== properties ====

    /// <summary>
    /// Used by FillGrid2 to keep data points linked to this admin object.
    /// </summary>
    UInt32 AdminID
    {
      get { return m_AdminID; }
    }
    #endregion
  }

}
