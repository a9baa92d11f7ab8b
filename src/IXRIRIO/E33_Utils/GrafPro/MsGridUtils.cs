using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using IXRIRIO.MSGrid;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// Helpers that build and read the property grids. A property row shows
    /// TranslateCond(Bezeichnung) as header and one value cell whose tag is the SaZahlenwert;
    /// its Typ picks the cell:
    ///   Toggle          check box ("1" = ticked)
    ///   List            combo box of Werteliste, only list entries
    ///   Enum            combo box of the (translated) Werteliste texts; the value is the position (SaWerteliste)
    ///   TransList       combo box of the translated Werteliste; the value stays untranslated
    ///   IP4             text box for digits and dots, 15 characters
    ///   anything else   text box (String, Num, ...), limited to MaxLen
    /// A property with Change other than "Yes" is read-only (SetRO).
    /// An instance wraps one grid for a plain table of text rows (FrmDetailStatus).
    /// </summary>
    public class MsGridUtils
    {
        #region Colours
        public static readonly Color CELL_COLOR_ReadOnly = Color.Gainsboro;
        public static readonly Color CELL_COLOR_Background = SystemColors.Window;
        /// <summary>No colour of its own: the cell shows its row's colour.</summary>
        public static readonly Color ROW_COLOR_Background = Color.Empty;
        public static readonly Color ROW_COLOR_Warning = Color.Yellow;
        public static readonly Color ROW_COLOR_Error = Color.Red;
        private static readonly Color ROW_COLOR_Alternate = Color.FromArgb(225, 225, 255);
        #endregion

        #region Instance: one grid as a text table
        private readonly CMSGrid m_Grid;

        public MsGridUtils(CMSGrid grid)
        {
            m_Grid = grid;
        }

        public CMSGrid Grid
        {
            get { return m_Grid; }
        }

        /// <summary>The title of the row-header column.</summary>
        public string Text
        {
            set { m_Grid.Text = value; }
        }

        public void AddHeader(CGridColumnHeader header)
        {
            m_Grid.columnHeaders.Add(header);
        }

        public void ClearData()
        {
            ClearData(m_Grid);
        }

        public CGridRow AddTextRow(string label, string online, string cfg, string verdict)
        {
            CGridRow row = AddTextRow(label, online);
            AddTextCell(row, cfg);
            AddTextCell(row, verdict);
            return row;
        }

        public CGridRow AddTextRow(string label, string online)
        {
            CGridRow row = AddRow(m_Grid, label);
            AddTextCell(row, online);
            return row;
        }
        #endregion

        #region Grid set-up
        /// <summary>Removes rows and columns.</summary>
        public static void Clear(CMSGrid grid)
        {
            grid.rows.Clear();
            grid.columnHeaders.Clear();
        }

        /// <summary>Removes the rows, keeps the columns.</summary>
        public static void ClearData(CMSGrid grid)
        {
            grid.rows.Clear();
        }

        /// <summary>No selection, no focused cell, scrolled to the top.</summary>
        public static void SetDefault(CMSGrid grid)
        {
            grid.selectedRowIndex = -1;
            grid.focusedCellPosition = new Point(-1, -1);
            grid.firstVisibleRow = 0;
        }

        /// <summary>Alternating row colours on or off.</summary>
        public static void Alternate(CMSGrid grid, bool on)
        {
            grid.alternateRowBackColor = on ? ROW_COLOR_Alternate : grid.rowBackColor;
        }

        /// <summary>Whether a click focuses the text cells or only selects their row.</summary>
        public static void Selectable(CMSGrid grid, bool selectable)
        {
            foreach (CGridRow row in grid.rows)
            {
                foreach (CGridCell cell in row.cells)
                {
                    if (cell is CGridTextCell) ((CGridTextCell)cell).selectable = selectable;
                }
            }
        }

        /// <summary>Fits the data columns to their contents, within each column's min/max width.</summary>
        public static void OptimizeDataColumns(CMSGrid grid)
        {
            grid.optimizeColumnWidths();
        }
        #endregion

        #region Rows and cells
        public static CGridRow AddRow(CMSGrid grid, string header)
        {
            CGridRow row = new CGridRow(header);
            grid.rows.Add(row);
            return row;
        }

        /// <summary>An empty separator row with an empty text cell per column, grey unless readOnly is false.</summary>
        public static CGridRow Leerzeile(CMSGrid grid, bool readOnly = true)
        {
            CGridRow row = new CGridRow("");
            for (int i = 0; i < Math.Max(1, grid.columnHeaders.Count); i++)
            {
                CGridTextCell cell = AddTextCell(row, "");
                cell.selectable = false;
                if (readOnly) SetRO(cell);
            }
            grid.rows.Add(row);
            return row;
        }

        /// <summary>A property row; the cell follows zw.Typ (see the class comment).</summary>
        public static CGridCell AddCell(CMSGrid grid, SaZahlenwert zw)
        {
            CGridRow row = new CGridRow(LangUtils.TranslateCond(zw.Bezeichnung));
            CGridCell cell = AddCell(row, zw);
            grid.rows.Add(row);
            return cell;
        }

        public static CGridCell AddCell_RO(CMSGrid grid, SaZahlenwert zw)
        {
            CGridCell cell = AddCell(grid, zw);
            SetRO(cell);
            return cell;
        }

        /// <summary>Replaces the value cell of the row showing the property of that name; adds a row if there is none.</summary>
        public static CGridCell UpdateCell(CMSGrid grid, SaZahlenwert zw)
        {
            foreach (CGridRow row in grid.rows)
            {
                if (row.cells.Count > 0 && row.cells[0].tag is SaZahlenwert && ((SaZahlenwert)row.cells[0].tag).Name == zw.Name)
                {
                    CGridCell cell = CreateCell(zw);
                    row.cells[0] = cell;
                    row.text = LangUtils.TranslateCond(zw.Bezeichnung);
                    return cell;
                }
            }
            return AddCell(grid, zw);
        }

        public static CGridCell AddCell(CGridRow row, SaZahlenwert zw)
        {
            CGridCell cell = CreateCell(zw);
            row.cells.Add(cell);
            return cell;
        }

        /// <summary>A plain text, not edited in place.</summary>
        public static CGridTextCell AddCell(CGridRow row, string text)
        {
            return AddTextCell(row, text);
        }

        public static CGridTextCell AddCell_RO(CGridRow row, string text)
        {
            CGridTextCell cell = AddTextCell(row, text);
            SetRO(cell);
            return cell;
        }

        public static CGridTextCell AddTextCell(CGridRow row, string text)
        {
            CGridTextCell cell = new CGridTextCell(text);
            row.cells.Add(cell);
            return cell;
        }

        public static CGridTextBoxCell AddTextBoxCell(CGridRow row, string text)
        {
            CGridTextBoxCell cell = new CGridTextBoxCell();
            cell.Value = text;
            row.cells.Add(cell);
            return cell;
        }

        /// <summary>A check box ticked for "1", toggled by a single click.</summary>
        public static CGridCheckBoxCell AddCheckBoxCell(CGridRow row, string value)
        {
            CGridCheckBoxCell cell = new CGridCheckBoxCell();
            cell.Value = value == "1";
            cell.directClick = true;
            row.cells.Add(cell);
            return cell;
        }

        private static CGridCell CreateCell(SaZahlenwert zw)
        {
            CGridCell cell;
            switch (zw.Typ)
            {
                case "Toggle":
                    CGridCheckBoxCell cb = new CGridCheckBoxCell();
                    cb.Value = zw.Wert == "1";
                    cb.directClick = true;
                    cell = cb;
                    break;
                case "List":
                case "Enum":
                case "TransList":
                    CGridComboBoxCell combo = new CGridComboBoxCell();
                    SaWerteliste wl = new SaWerteliste(zw);
                    foreach (string entry in zw.Werteliste)
                        combo.items.Add(zw.Typ == "List" ? entry : LangUtils.TranslateCond(entry));
                    if (zw.Typ == "Enum") combo.Value = wl.ValueToText(zw.Wert);
                    else if (zw.Typ == "TransList") combo.Value = LangUtils.TranslateCond(zw.Wert);
                    else combo.Value = zw.Wert;
                    cell = combo;
                    break;
                case "IP4":
                    CGridTextBoxCell ip = new CGridTextBoxCell();
                    ip.Value = zw.Wert;
                    ip.allowedChars = "0123456789.".ToCharArray();
                    ip.maxLength = 15;
                    cell = ip;
                    break;
                default:
                    CGridTextBoxCell tb = new CGridTextBoxCell();
                    tb.Value = zw.ToString();
                    tb.maxLength = GpConvert.ToInt(zw.MaxLen);
                    cell = tb;
                    break;
            }
            cell.tag = zw;
            if (!zw.bChange) SetRO(cell);
            return cell;
        }
        #endregion

        #region Values
        /// <summary>The property name of a property cell, the tag of a cell tagged with a text, else "".</summary>
        public static string GetStrTag(CGridCell cell)
        {
            if (cell == null) return "";
            if (cell.tag is string) return (string)cell.tag;
            if (cell.tag is SaProperty) return ((SaProperty)cell.tag).Name;
            return "";
        }

        /// <summary>The text the cell shows, trimmed; a check box gives "1" or "0".</summary>
        public static string GetValue(CGridCell cell)
        {
            return GetRawValue(cell).Trim();
        }

        /// <summary>The cell's text as entered.</summary>
        public static string GetRawValue(CGridCell cell)
        {
            return cell != null ? cell.DisplayText : "";
        }

        /// <summary>Sets the text; a check box is ticked by "1".</summary>
        public static void SetValue(CGridCell cell, string value)
        {
            if (cell != null) cell.DisplayText = value;
        }

        public static void SetRO(CGridRow row)
        {
            foreach (CGridCell cell in row.cells) SetRO(cell);
        }

        public static void SetRO(CGridCell cell)
        {
            cell.readOnly = true;
            cell.backColor = CELL_COLOR_ReadOnly;
        }

        public static void SetComboBoxItems(CGridComboBoxCell cell, List<string> items)
        {
            cell.items = new List<string>(items);
        }
        #endregion

        #region Index and hit test
        /// <summary>-1 when the row is not in the grid.</summary>
        public static int GetRowIndex(CMSGrid grid, CGridRow row)
        {
            return grid.rows.IndexOf(row);
        }

        public static int GetCellIndex(CGridRow row, CGridCell cell)
        {
            return row.cells.IndexOf(cell);
        }

        /// <summary>The row and cell under the mouse (null if none); returns the row index or -1.</summary>
        public static int GetRowCell(CMSGrid grid, MouseEventArgs e, ref CGridRow row, ref CGridCell cell)
        {
            int index = grid.getRowAt(e.Y);
            row = index >= 0 ? grid.rows[index] : null;
            cell = grid.getCellAtScreen(e.X, e.Y);
            return index;
        }

        /// <summary>
        /// Row and column index under the mouse (-1 if none). Returns 2 when both were found,
        /// 1 for a row only, 0 for nothing.
        /// </summary>
        public static int GetRowCellIndex(CMSGrid grid, MouseEventArgs e, out int rowIndex, out int colIndex)
        {
            rowIndex = grid.getRowAt(e.Y);
            colIndex = -1;
            CGridCell cell = grid.getCellAtScreen(e.X, e.Y);
            if (cell != null) colIndex = cell.parentRow.cells.IndexOf(cell);
            if (rowIndex < 0) return 0;
            return colIndex >= 0 ? 2 : 1;
        }

        /// <summary>The same for callers passing ref variables (the grid as sender).</summary>
        public static int GetRowCellIndex(Control grid, MouseEventArgs e, ref int rowIndex, ref int colIndex)
        {
            return GetRowCellIndex((CMSGrid)grid, e, out rowIndex, out colIndex);
        }
        #endregion

        #region Scrolling
        /// <summary>Scrolls so that the row is the last one visible.</summary>
        public static void SetLastVisibleLine(CMSGrid grid, CGridRow row)
        {
            SetLastVisibleLine(grid, grid.rows.IndexOf(row));
        }

        public static void SetLastVisibleLine(CMSGrid grid, int line)
        {
            if (line < 0) return;
            grid.firstVisibleRow = line - grid.VisibleRowCount() + 1;
        }

        /// <summary>Index of the last row that is visible (-1 without rows).</summary>
        public static int GetLastVisibleLine(CMSGrid grid)
        {
            return Math.Min(grid.rows.Count, grid.firstVisibleRow + grid.VisibleRowCount()) - 1;
        }
        #endregion
    }
}
