/*
 * Lists the entries of an XML_EAList in a grid and lets the user pick one. The Load handler fills
 * the grid, one row per entry, and each row keeps its XML_EA in its tag. A click finds the row
 * under the mouse, stores that row's entry and enables OK. A double-click or OK stores the entry
 * of the last found row and closes the form with DialogResult.OK. The caller then reads
 * SelectedEA.
 */
using System;
using System.Windows.Forms;

using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.HwForms {
  public partial class FormEAClipboard : Form {
    private XML_EAList m_EaListe = null;
    private CMSGrid currGrid = null;
    private CGridRow currRow = null;
    private CGridCell currCell = null;
    private XML_EA m_SelectedEA = null;

    /// <summary>
    /// The list is only stored here; the grid is filled from it later, in the Load handler.
    /// </summary>
    public FormEAClipboard( XML_EAList EaListe, XML_EA dest ) {
      m_EaListe = EaListe;
      InitializeComponent();
    }

    /// <summary>
    /// If no row with an entry has been found, SelectedEA keeps whatever was stored before.
    /// </summary>
    private void m_ctrlOKButton_Click( object sender, EventArgs e ) {
      if( currRow != null && currRow.tag != null )
        m_SelectedEA = (XML_EA)currRow.tag;
      DialogResult = DialogResult.OK;
      Close();
    }

    private void FormEAClipboard_Load( object sender, EventArgs e ) {
      this.Text = LangUtils.Translate( "DLG_EAClipboard" );
      UpdateMsGrid();
    }

    private void m_ctrlApplyButton_Click( object sender, EventArgs e ) {
      m_EaListe.Clear();
    }

    private void m_ctrlCancelButton_Click( object sender, EventArgs e ) {
      Close();
    }

    /// <summary>
    /// Rebuilds the grid from scratch between beginUpdate and endUpdate, with four columns: type,
    /// name, unit and comment.
    /// </summary>
    private void UpdateMsGrid() {
      msGrid.beginUpdate();
      MsGridUtils.Clear( msGrid );
      MsGridUtils.SetDefault( msGrid );

      msGrid.Text = LangUtils.Translate( "$LfdNr" );
      CGridColumnHeader tempHeader;
      tempHeader = new CGridColumnHeader( LangUtils.Translate( "m_ctrl_EA_Typ" ) );
      msGrid.columnHeaders.Add( tempHeader );
      tempHeader = new CGridColumnHeader( LangUtils.Translate( "m_ctrl_EA_Name" ) );
      msGrid.columnHeaders.Add( tempHeader );
      tempHeader = new CGridColumnHeader( LangUtils.Translate( "m_ctrl_EA_Einheit" ) );
      msGrid.columnHeaders.Add( tempHeader );
      tempHeader = new CGridColumnHeader( LangUtils.Translate( "m_ctrl_EA_Kommentar" ) );
      msGrid.columnHeaders.Add( tempHeader );

      InfoPM m_InfoPoppupMenue = new InfoPM();
      int i = 0;
      foreach( XML_EA ea in m_EaListe ) {
        CGridRow gridRow = new CGridRow();
        CGridTextCell gridCell = null;

        i++;
        // Running numbers start at 1 and are padded to three digits, so the fifth entry shows
        // "005".
        string lfd = i.ToString( "000" );
        gridRow.text = lfd;
        // The row keeps the entry itself, so the click handlers can map a clicked row back to its
        // XML_EA.
        gridRow.tag = ea;
        string typ = ea.Kanaltyp.StrTyp.TranslateCond();
        gridCell = new CGridTextCell( typ );
        gridRow.cells.Add( gridCell );
        gridCell = new CGridTextCell( ea.Eigenname );
        gridRow.cells.Add( gridCell );
        gridCell = new CGridTextCell( ea.Messbereich.Dimension.TranslateCond() );
        gridRow.cells.Add( gridCell );
        string comment = ea.Kommentar.TranslateCond();
        CGridTextCell commentCell = new CGridTextCell( comment );
        gridRow.cells.Add( commentCell );
        msGrid.rows.Add( gridRow );

        MsGridUtils.Selectable( msGrid, false );
      }
      // Widths are set only after all rows are added, so they fit the longest text; the last
      // column then takes the remaining width.
      msGrid.optimizeColumnWidths();
      msGrid.extendLastColumn();
      msGrid.endUpdate();
    }

    private void msGrid_MouseDoubleClick( object sender, MouseEventArgs e ) {
      GetCurrRowCell( sender, e );
      if( currRow != null && currRow.tag != null )
        m_SelectedEA = (XML_EA)currRow.tag;
      DialogResult = DialogResult.OK;
      Close();
    }

    private void msGrid_MouseClick( object sender, MouseEventArgs e ) {
      GetCurrRowCell( sender, e );
      if( currRow != null && currRow.tag != null ) {
        m_SelectedEA = (XML_EA)currRow.tag;
        m_ctrlOKButton.Enabled = true;
      }
    }

    /// <summary>
    /// A negative index from getRowAt means no row lies under the mouse, so currRow becomes null. A
    /// sender that is not a CMSGrid clears all three fields.
    /// </summary>
    private void GetCurrRowCell( object sender, MouseEventArgs e ) {
      if( sender is CMSGrid ) {
        currGrid = (CMSGrid)sender;
        int iRowIdx = currGrid.getRowAt( e.Y );
        if( iRowIdx >= 0 )
          currRow = currGrid.rows[iRowIdx];
        else
          currRow = null;
        currCell = currGrid.getCellAtScreen( e.X, e.Y );
      } else {
        currGrid = null;
        currRow = null;
        currCell = null;
      }
      if( currCell != null ) {
        currGrid.selectedRowIndex = -1;
      }
    }

    /// <summary>
    /// Null until a row carrying an entry has been clicked or confirmed.
    /// </summary>
    public XML_EA SelectedEA { get { return m_SelectedEA; } }
  }
}
