/*
 * Dialog that edits one I/O channel of a device on a working copy, tmp_ea, and writes it back on
 * OK, Apply, < or >. The constructor and Load copy the channel and the global substitute-text
 * lists. Load fills the header and grid 1. Tab switches rebuild a grid, and cell-edit events route
 * each edited cell to an editor. SaveData copies everything back and stores the hardware
 * configuration. The < and > buttons save like OK and record the direction in StepTo. Window state
 * and location are kept in the HwForms settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.ResourceManager;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.MSGrid;

using SaPluginInterface;

namespace IXRIRIO.GrafPro.HwForms
{
  public partial class FormEditEa : Form
  {
    #region Felder
    private string m_Knoten = "";
    private XML_Klemme m_Klemme = null;
    private XML_Geraet m_Geraet = null;
    private ArrayList strTypListe = null;  // String-String-Liste mit den zulässigen Kanaltypen
    /// <summary>
    /// tmp_ea is the working copy all editors change. src_ea is the channel being edited, and it
    /// changes only in SaveData.
    /// </summary>
    private XML_EA tmp_ea = null;
    private XML_EA src_ea = null;
    /// <summary>
    /// When the call type is "Klemmen", Apply is never enabled.
    /// </summary>
    private string m_Aufruftyp = "";
    /// <summary>
    /// b_modified is set by the editors and cleared by PresetData and Apply. OK and Apply save only
    /// when it is set.
    /// </summary>
    private bool b_modified = false;
    private bool b_SymModified = false;
    /// <summary>
    /// StepTo holds 0 at first, 1 after &gt;, and -1 after &lt;.
    /// </summary>
    private int m_StepTo = 0;
    private bool m_StepEnabled = false;
    /// <summary>
    /// These are local copies of the global substitute-text lists, so that Cancel discards text
    /// edits.
    /// </summary>
    private Ersatztexte Ersatztexte_0 = null;
    private Ersatztexte Ersatztexte_1 = null;

  #region Globals Grid
    /// <summary>
    /// MouseDown and beginCellEdit record the current grid, row and cell. endCellEdit falls back to
    /// currCell when it has no sender, and KeyUp checks its type.
    /// </summary>
    private CMSGrid    currGrid = null;
    private CGridRow   currRow  = null;
    private CGridCell  currCell = null;

    /// <summary>
    /// Set by beginCellEdit and cleared by endCellEdit. An end event without a begin event is
    /// ignored.
    /// </summary>
    private bool m_CellEditAktiv = false;

    private enum Feld
    {
      NAME = 0,
      KOMMENTAR = 1,
      LEER1 = 2,
      TYP = 3,
      POZESSWERT_MIN = 4,
      PROZESSWERT_MAX = 5,
      MESSBEREICH_MIN = 6,
      MESSBEREICH_MAX = 7,
      LEER2 = 8,
      STATUS = 9,
      HANDWERT = 10
    }
    #endregion

    #endregion

    #region Konstruktoren
    public FormEditEa(XML_EA ea)
    {
      // The designer controls must exist before the DPI adjustment and the language initialisation
      // change them.
      InitializeComponent();
      InitializeComponentDPI();

      CLanguageResourceManager lm = LangUtils.Manager;
      lm.initForm(this);

      m_Klemme = ea.GetKlemme();
      strTypListe = new ArrayList();

      m_Geraet = ea.Parent;
      src_ea = ea;
      // This copy is replaced in Load by a fresh copy of src_ea.
      tmp_ea = new XML_EA(src_ea);

      // An extended list is copied with its copy constructor. A plain list is copied entry by
      // entry into a new list.
      if (Globals.Ersatztexte_0 is ErsatztexteExt)
        Ersatztexte_0 = new ErsatztexteExt((ErsatztexteExt)Globals.Ersatztexte_0);
      else
      {
        Ersatztexte_0 = new Ersatztexte();
        Ersatztexte_0.AddRange((Ersatztexte)Globals.Ersatztexte_0);
      }

      if (Globals.Ersatztexte_1 is ErsatztexteExt)
        Ersatztexte_1 = new ErsatztexteExt((ErsatztexteExt)Globals.Ersatztexte_1);
      else
      {
        Ersatztexte_1 = new Ersatztexte();
        Ersatztexte_1.AddRange((Ersatztexte)Globals.Ersatztexte_1);
      }

      // Shows < or > only when a lower or higher channel exists among the device's outputs or
      // inputs. PresetControls later sets both buttons to StepEnabled, which replaces these
      // values.
      if (tmp_ea.IsOutput)
      {
        btnPrev.Visible = (tmp_ea.iKanal > tmp_ea.Parent.GetMinOutputKanal());
        btnNext.Visible = (tmp_ea.iKanal < tmp_ea.Parent.GetMaxOutputKanal());
      }
      else
      {
        btnPrev.Visible = (tmp_ea.iKanal > tmp_ea.Parent.GetMinInputKanal());
        btnNext.Visible = (tmp_ea.iKanal < tmp_ea.Parent.GetMaxInputKanal());
      }
    }

    private void InitializeComponentDPI()
    {
      // When either DPI axis is above 96, the three buttons are widened to 120 and moved. OK
      // starts at 260, Cancel at 383 and Apply at 505, so they end at 380, 503 and 625.
      if (SystemSettings.GetSystemDPIScaling(out int iHorzDPI, out int iVertDPI))
      {
        if ((iHorzDPI > 96) || (iVertDPI > 96))
        {
          // es gilt ein anderer Windows-DPI-Wert als identische 96!

          // Positionieren ...
          m_ctrlOKButton.Location = new Point(260, 450);
          m_ctrlOKButton.Size = new Size(120, 24);
          m_ctrlCancelButton.Location = new Point(383, 450);
          m_ctrlCancelButton.Size = new Size(120, 24);
          m_ctrlApplyButton.Location = new Point(505, 450);
          m_ctrlApplyButton.Size = new Size(120, 24);
        }
      }
    }
    #endregion

    #region Properties
    public bool Modified
    {
      get { return (b_modified); }
    }

    public bool SymModified
    {
      get { return (b_SymModified); }
    }

    /// <summary>
    /// Knoten and Aufruftyp are read by PresetControls during Load, so they must be set before the
    /// dialog is shown.
    /// </summary>
    public string Knoten
    {
      set { m_Knoten = value; }
    }
    public string Aufruftyp
    {
      set { m_Aufruftyp = value; }
    }
    #endregion

    #region Methoden
    private void PresetControls()
    {
      if (m_Aufruftyp == "Klemmen")
      {
        m_ctrlApplyButton.Enabled = false;
      }

      Text        = LangUtils.Translate("DLG_TITLE_EA_Eigenschaften");
      tabPage1.Title = LangUtils.Translate("DLG_SUBTITLE_Allgemein");
      tabPage2.Title = LangUtils.Translate("DLG_SUBTITLE_Einstellungen");
      tabControl1.SelectedTab = tabPage1;

      valKnoten.Text = m_Knoten;
      if (m_Klemme != null)
      {
        valKlemme.Text = m_Klemme.m_strNr;
      }

      gBKanal.Text             = LangUtils.Translate("DLG_TEXT_KanalEigenschaften");

      // The address label uses the description of the device's "LogAdr" property.
      SaProperty prop = m_Geraet.m_PropListStd["LogAdr"];
      lbAdr.Text      = LangUtils.TranslateCond(prop.Bezeichnung);
      lbKanal.Text    = LangUtils.Translate("m_ctrl_EA_Kanal");
      lbKlemme.Text   = LangUtils.Translate("m_ctrl_EA_Klemme");

      btnNext.Visible = btnPrev.Visible = StepEnabled;
    }

    private void PresetData()
    {
      valKanal.Text = tmp_ea.Kanalnummer.ToString();
      valKanalname.Text = tmp_ea.FixName;

      // The three icons share one location and at most one is shown. FB non-zero with empty Check
      // shows picLnk, and FB non-zero with a Check shows piclinkCheck. FB 0 with a Check shows
      // piccheck, and FB 0 with empty Check shows none.
      if (tmp_ea.FB != 0)
      {
        piccheck.Visible = false;

        if (tmp_ea.Check.Length == 0)
        {
          piclinkCheck.Visible = false;
          picLnk.Visible = true;
        }
        else
        {
          piclinkCheck.Visible = true;
          picLnk.Visible = false;
        }
      }
      else
      {
        piclinkCheck.Visible = false;
        picLnk.Visible = false;

        if (tmp_ea.Check.Length > 0)
        {
          piccheck.Visible = true;
        }
        else
        {
          piccheck.Visible = false;
        }
      }
      // Filling the controls does not count as a change.
      b_modified = false;
    }
    #endregion

    #region Eventhandler


    /// <summary>
    /// Runs after the constructor. If no channel was passed, it finds one from the terminal. It
    /// copies src_ea into tmp_ea again and builds grid 1. Grid 2 is built only when its tab is
    /// selected.
    /// </summary>
    private void FormEditEa_Load(object sender, System.EventArgs e)
    {
      CLanguageResourceManager lm = LangUtils.Manager;
      lm.initForm(this);

      XML_Geraet geraet = null;
      if (m_Geraet.IsZentralgeraet)
        geraet = (XML_Zentralgeraet)m_Geraet;
      else if (m_Geraet.IsIoGeraet)
        geraet = (XML_IoGeraet)m_Geraet;

      valGeraet.Text = geraet.Bezeichnung;
      valLogAdr.Text = geraet.LogAdr;

      if (src_ea == null)
      {
        src_ea = geraet.FindEA(m_Klemme);
      }

      tmp_ea = new XML_EA(src_ea);

      PresetControls();
      PresetData();
      UpdateGrid1(true);

      // Runs after the data is set up, so the saved window position is applied last.
      SetFormPosition();
    }

    private void SetFormPosition()
    {
      // Restores the saved window state, except that a minimised state opens as normal.
      WindowState = GProHwForms.Properties.HwFormsSettings.Default.FormEditEAWindowState;
      if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;

      Point frmLocation = GProHwForms.Properties.HwFormsSettings.Default.FormEditEALocation;
      // Centres the dialog when no position is saved, meaning (0,0), or on the first run. The
      // first-run flag is cleared here and saved on close.
      if ((frmLocation.X == 0 && frmLocation.Y == 0) || GProHwForms.Properties.HwFormsSettings.Default.FormEditEAFirstRun)
      {
        //wenn die individuelle Position nicht gesetzt ist, zentrieren
        StartPosition = FormStartPosition.CenterScreen;
        GProHwForms.Properties.HwFormsSettings.Default.FormEditEAFirstRun = false;
      }
      else if (frmLocation.X + this.Width < 0 && Screen.AllScreens.Length == 1)
      { 
        //wenn Position leicht auserhalb des Monitors ist, auf ersten Monitor schieben, wenn nur 1 Monitor da ist
        int iScreen;
        // With one screen and a window lying completely left of X 0, the saved location is mapped
        // into a screen that contains it. When no screen contains it, the dialog is centred.
        Point? pLoc = GetLocationWithinScreen(GProHwForms.Properties.HwFormsSettings.Default.FormEditEALocation, out iScreen);

        if (pLoc != null)
        {
          StartPosition = FormStartPosition.Manual;
          Location = (Point)pLoc;
        }
        else StartPosition = FormStartPosition.CenterScreen;
      }
      else
      {
        //wenn individuelle Position gesetzt ist, Dialog individuell setzen
        StartPosition = FormStartPosition.Manual;
        Location = GProHwForms.Properties.HwFormsSettings.Default.FormEditEALocation;
      }
    }

    /// <summary>
    /// Saves the window state and location. When the window is not in normal state, the location of
    /// its normal bounds is stored instead.
    /// </summary>
    private void FormEditEa_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      GProHwForms.Properties.HwFormsSettings.Default.FormEditEAWindowState = WindowState;
      GProHwForms.Properties.HwFormsSettings.Default.FormEditEAStartPosition = FormStartPosition.Manual;
      if (WindowState == FormWindowState.Normal) //wenn Fenstergröße normal ist, Position speichern
        GProHwForms.Properties.HwFormsSettings.Default.FormEditEALocation = Location;
      else //wenn Fenstergröße nicht normal ist, letzte Normalsize abfragen
        GProHwForms.Properties.HwFormsSettings.Default.FormEditEALocation = RestoreBounds.Location;

      GProHwForms.Properties.HwFormsSettings.Default.Save();
    }

    private void tabControl1_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
    {
      // Ignores selection events that fire before tmp_ea exists.
      if (tmp_ea == null)
        return;

      if (newPage == tabPage1)
      {
        UpdateGrid1(true);
      }
      else if (newPage == tabPage2)
      {
        UpdateGrid2();
      }
    }


    /* 
     * OK-Klicks ...
     */
    private void btnOK_Click(object sender, EventArgs e)
    {
      // Saves only when something changed, then closes. After Apply with no further edits, OK
      // saves nothing again.
      if (b_modified)
        SaveData();

      Close();
    }

    private void btnEsc_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Apply disables itself until the next cell value change.
    /// </summary>
    private void m_ctrlApplyButton_Click(object sender, EventArgs e)
    {
      if (b_modified)
        SaveData();

      b_modified = false;
      m_ctrlApplyButton.Enabled = false;
    }



    private void msGrid_beginCellEdit(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // The sender of these cell events is the cell, not the grid.
      CGridCell cell = (CGridCell)sender;
      currCell = cell;
      m_CellEditAktiv = true;
    }

    /// <summary>
    /// Apply is enabled by any raw change, before validation, except with call type "Klemmen". A
    /// cancelled edit resets it to b_modified.
    /// </summary>
    private void msGrid_cellValueChanged(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Apply is enabled on any raw change, before validation, except with call type "Klemmen". A
      // cancelled edit resets it to b_modified.
      this.m_ctrlApplyButton.Enabled = m_Aufruftyp != "Klemmen";
    }


    /* Cell-Editing ...
     * 
     */
    private void msGrid_endCellEdit(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (m_CellEditAktiv == false) return;

      m_CellEditAktiv = false;

      // A cancelled edit keeps Apply enabled only when accepted changes exist.
      if (e.Cancel)
      {
        this.m_ctrlApplyButton.Enabled = b_modified && m_Aufruftyp != "Klemmen";
        return;
      }
      CGridCell cell = currCell;
      if (sender != null)
        cell = (CGridCell)sender;

      string strTag = MsGridUtils.GetStrTag(cell);
      if (strTag == null || strTag == "")
        return;

      // The order matters. EditMessbereich claims MbMin and MbMax, and EditProzesswerte claims
      // ProzMin, ProzMax and ProzDim. Only tags none of them claims reach EditProperty.
      if (strTag == "Kanaltyp")
      {
        EditKanaltyp(cell);
      }
      else if (strTag == "Text0" || strTag == "Text1")
      {
        EditErsatztext(cell);
      }
      else if (strTag == "MbDim")
      {
        EditDimension(cell);
      }
      else
      if (false != EditMessbereich(cell)) // Messbereich
      { }
      else
      if (false != EditProzesswerte(cell)) // Prozesswert
      { }
      else
      {
        // EditProperty returns a cell only after an Eigenname change when the next row's cell is a
        // text box. That cell goes through EditProperty once more, so its value is checked and
        // stored too.
        CGridCell nextcell = EditProperty(cell);
        if (nextcell != null)
          EditProperty(nextcell);
      }
      // Rebuilds the grid of the edited property by its Pos: "1" rebuilds grid 1, "2" grid 2, "3"
      // neither, and any other value both.
      if (cell.tag is SaZahlenwert)
      {
        SaZahlenwert zw = (SaZahlenwert)cell.tag;
        switch (zw["Pos"])
        {
        case "1" :
          UpdateGrid1(true);
          break;
        case "2" :
          UpdateGrid2();
          break;
        case "3" :
          break;
        default:
          UpdateGrid1(true);
          UpdateGrid2();
          break;
        }
      }
    }

    private void msGrid_MouseDown(object sender, MouseEventArgs e)
    {
      // Only grid 2 is wired to this handler. It records the clicked cell and that cell's row.
      if (sender is CMSGrid)
      {
        currGrid = (CMSGrid)sender;
        int irow = currGrid.getRowAt(e.Y);
        currCell = currGrid.getCellAtScreen(e.X, e.Y);

        if (currCell != null)
          currRow = currCell.parentRow;
        else
          irow = currGrid.getRowAt(e.Y);
      }
      else
      {
        currCell = null;
        currRow = null;
        currCell = null;
      }
    }

    /// <summary>
    /// KeyPreview lets the form see these keys. PageDown and PageUp act like &gt; and &lt; unless a
    /// combo-box cell is being edited.
    /// </summary>
    private void FormEditEa_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.PageDown)
      {
        if (m_CellEditAktiv && currCell is CGridComboBoxCell)
          return;

        if (btnNext.Enabled && btnNext.Visible)
        {
          btnNext.Focus();
          btnNext.PerformClick();
        }
      }
      else if (e.KeyCode == Keys.PageUp)
      {
        if (m_CellEditAktiv && currCell is CGridComboBoxCell)
          return;

        if (btnPrev.Enabled && btnPrev.Visible)
        {
          btnPrev.Focus();
          btnPrev.PerformClick();
        }
      }
    }
    #endregion

    #region StepEnabled + StepTo + Navigation
    /// <summary>
    /// Set by the caller before showing the dialog. PresetControls uses it to show or hide &lt; and
    /// &gt;.
    /// </summary>
    public bool StepEnabled
    {
      get { return (m_StepEnabled); }
      set { m_StepEnabled = value; }
    }

    public int StepTo
    {
      get { return (m_StepTo); }
    }

    /// <summary>
    /// Records the direction, then runs the same code as OK: save if modified, then close.
    /// </summary>
    private void btnNext_Click(object sender, EventArgs e)
    {
      m_StepTo = 1;
      btnOK_Click(sender, e);
    }

    private void btnPrev_Click(object sender, EventArgs e)
    {
      m_StepTo = -1;
      btnOK_Click(sender, e);
    }
    #endregion


    /* 
     * Bit-Editing ...
     */
    private CGridCell EditProperty(CGridCell cell)
    {
      // Rejected input restores the previous text in the cell and leaves tmp_ea unchanged. Only
      // SaZahlenwert tags are handled.
      CGridCell nextcell = null;

      if (!(cell.tag is SaZahlenwert))
        return (nextcell);

      SaZahlenwert zw = (SaZahlenwert)cell.tag;
      string resulttext = "";
      string prev_text = "";

      prev_text = zw.Wert;
      string wert = MsGridUtils.GetRawValue(cell);

      // A changed Eigenname is refused when StartsWithDefaultName returns a non-empty text, or
      // when the name is already used in the global name scope.
      if (zw.Name == "Eigenname" && wert != prev_text)
      {
        string test_wert = GrafPro.SymTab.SymbTabValue.StartsWithDefaultName(wert);
        if (test_wert.Length > 0)
        {
          string strtmp = LangUtils.Translate("DLG_SearchRepl_Defaultname", test_wert);
          MessageBox.Show(strtmp, LangUtils.Translate("GrafPro.FullTitle"));
          MsGridUtils.SetValue(cell, prev_text);
          return (nextcell);
        }

        uint vorhanden = Daten.CurrentProjekt.FindUniqueName(wert, GrafPro.DataBase.Anlage.NameScope.GLOBAL);
        if (vorhanden != 0)
        {
          string strtmp = LangUtils.TranslateMsgBoxText("GrafPro.Meldung.DpNameVerwendet");
          MessageBox.Show(strtmp, LangUtils.Translate("GrafPro.FullTitle"));
          MsGridUtils.SetValue(cell, prev_text);
          return (nextcell);
        }

        CGridRow row = cell.parentRow;
        CMSGrid g = row.parentGrid;

        int rowindex = MsGridUtils.GetRowIndex(g, row);
        int cellindex = MsGridUtils.GetCellIndex(row, cell);

        // Copies the new name into the same column of the next row, but only if that cell is an
        // empty text box. For example, entering "P1" fills an empty next cell with "P1". The
        // caller then stores that cell as well.
        if (++rowindex < g.rows.Count)
        {
          CGridRow n_row = g.rows[rowindex];
          nextcell = n_row.cells[cellindex];

          if (nextcell is CGridTextBoxCell)
          {
            CGridTextBoxCell txtCell = (CGridTextBoxCell)nextcell;
            if (txtCell.Value == "" && wert!="")
              txtCell.Value = wert;
          }
          else
            nextcell = null;

        }
      }

      // TransList properties store the untranslated value that matches the chosen display text.
      if (zw.Typ == "TransList")
      {
        zw.Wert = zw.GetUntranslatedValueFromWerteliste(wert);
      }
      else
        zw.Wert = wert;

      string strvalvorlage = zw.Vorlage;
      SaZahlenwert vorlageZw = null;
      if (strvalvorlage != null)
      {
        switch (strvalvorlage)
        {
          // Here the property takes its template values directly from the channel's measuring
          // range.
          case "Messbereich":
            vorlageZw = tmp_ea.Messbereich;
            break;
        }
      }
      if (vorlageZw != null)
      {
        zw.CopyVorlage(vorlageZw);
      }

      // Bedingung is split on spaces or ';', and extra spaces are ignored. The first token is the
      // operator and the second a property name whose value becomes the reference. For example,
      // "<= Sollwert" (or " <=  Sollwert") with Sollwert at 125 gives Operator "<=" and RefVal
      // "125". Fewer than two tokens or an unknown name leaves both unset.
      string strbedingung = zw.Bedingung;
      if (strbedingung != "")
      {
        strbedingung = strbedingung.Trim();
        char[] sep = new char[2] { ' ', ';' };
        string[] bedingung = strbedingung.Split(sep, StringSplitOptions.RemoveEmptyEntries);
        if (bedingung.Length > 1) // Format "<Oper> <Wert>" ==> z.B "<=  4000"
        {
          string strOper = bedingung[0].ToUpper();
          SaProperty prop = tmp_ea.m_PropList.Find(bedingung[1]); // z.B. "Sollwert" ==> "$SollwertMax"
          if (prop != null)   // z.B. "125"
          {
            string strvalBedingung = prop.Wert;
            zw.Operator = strOper;    // z.B. "<=" 
            zw.RefVal = strvalBedingung; // z.B. "125"
          }
        }
      }

      // The value is formatted by zw.ToString() before the range test, and the stored and
      // displayed value is this formatted text.
      resulttext = zw.ToString();

      if (zw.TestBereich() == 0)
      {
        b_modified = true;

        // The accepted value is written into the tmp_ea property with the same name as the cell's
        // tag. If no such property exists, a message names it.
        SaProperty prop2 = tmp_ea.m_PropList[zw.Name];
        if (prop2 != null)
        {
          if (prop2.Typ == "TransList")
          {
            prop2.Wert = zw.GetUntranslatedValueFromWerteliste(resulttext);
          }
          else
            prop2.Wert = resulttext;
          MsGridUtils.SetValue(cell, resulttext);
        }
        else
          MessageBox.Show(zw.Name, LangUtils.TranslateCond("$PropertyNichtVerfuegbar"));
      }
      else
      {
        MessageBox.Show(zw.Status, LangUtils.TranslateCond("$Bereichsverletzung"));
        zw.Wert = prev_text;
        MsGridUtils.SetValue(cell, prev_text);
      }

      return nextcell;
    }

    /*
    * Speichern des aktuellenKanals nach editieren
    */
    private void SaveData()
    {
      // Copies the local text lists back into the globals before anything is saved, using Set for
      // extended lists and Clear plus AddRange for plain ones.
      if (Ersatztexte_0 is ErsatztexteExt)
        ((ErsatztexteExt)Globals.Ersatztexte_0).Set((ErsatztexteExt)Ersatztexte_0);
      else
      {
        ((Ersatztexte)Globals.Ersatztexte_0).Clear();
        ((Ersatztexte)Globals.Ersatztexte_0).AddRange(Ersatztexte_0);
      }

      if (Ersatztexte_1 is ErsatztexteExt)
        ((ErsatztexteExt)Globals.Ersatztexte_1).Set((ErsatztexteExt)Ersatztexte_1);
      else
      {
        ((Ersatztexte)Globals.Ersatztexte_1).Clear();
        ((Ersatztexte)Globals.Ersatztexte_1).AddRange(Ersatztexte_1);
      }

      // Copies the working channel back into the source channel, then stores the texts, the single
      // channel and the configuration.
      src_ea.Copy(tmp_ea);

      GrafPro.DataBase.Anlage anl = Daten.CurrentProjekt;
      // SymtabModified is captured before the save calls and written back after them. It ends as
      // its earlier value or b_SymModified.
      bool bSymTabMod = anl.SymtabModified || b_SymModified;

      anl.Modified |= b_modified;
      anl.HwCfg.SaveErsatztexte();
      anl.HwCfg.SaveSingleEA(src_ea);
      anl.HwCfg.store();
      anl.SymtabModified = bSymTabMod;

      // Records the saved channel's PIO with Daten.AddToTmpEaChanged.
      Daten.AddToTmpEaChanged(src_ea.PIO);

    }

    /// <summary>
    /// Searches the screens in order. The first one containing the point gives the point relative
    /// to that screen's top-left corner, with iScreen as its index. For example, a screen at left
    /// 1920, top 0 and the point (2000,100) give (80,100). When no screen matches, the result is
    /// null and iScreen equals the number of screens.
    /// </summary>
    private System.Nullable<Point> GetLocationWithinScreen(Point frmLocation, out int iScreen)
    {
      iScreen = 0;
      foreach (Screen screen in Screen.AllScreens)
      {
        if (screen.Bounds.Contains(frmLocation))
          return new Point(frmLocation.X - screen.Bounds.Left, frmLocation.Y - screen.Bounds.Top);
        iScreen++;
      }
      return null;
    }


  }
}
