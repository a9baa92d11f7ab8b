using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.MSGrid
{
    /// <summary>
    /// A list that tells its owner when items come and go: the grid learns of new rows and
    /// columns, a row of new cells, so that parent links and the view stay right.
    /// </summary>
    public class CNotifyList<T> : Collection<T>
    {
        // Set by the owner: called with the item and true when it was added, false when removed.
        internal Action<T, bool> itemChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Notify(item, true);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            Notify(old, false);
            Notify(item, true);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            Notify(item, false);
        }

        protected override void ClearItems()
        {
            List<T> old = new List<T>(this);
            base.ClearItems();
            foreach (T item in old) Notify(item, false);
        }

        private void Notify(T item, bool added)
        {
            if (itemChanged != null) itemChanged(item, added);
        }
    }

    /// <summary>
    /// The grid's state object as the designer writes it; the grid keeps its state itself.
    /// </summary>
    public class CMSGridState
    {
    }

    /// <summary>
    /// A data column. minWidth/maxWidth bound its width (maxWidth 0 = no bound); a column that is
    /// not resizeable keeps the width it was given, within those bounds.
    /// </summary>
    public class CGridColumnHeader
    {
        private string m_text = "";
        private int m_width = 100;
        private int m_minWidth = 0;
        private int m_maxWidth = 0;
        private bool m_resizeable = true;
        internal CMSGrid m_Grid;

        public CGridColumnHeader()
        {
        }

        public CGridColumnHeader(string text)
        {
            m_text = text ?? "";
        }

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; Changed(); }
        }

        public int width
        {
            get { return Math.Max(m_minWidth, m_maxWidth > 0 ? Math.Min(m_width, m_maxWidth) : m_width); }
            set { m_width = Math.Max(0, value); Changed(); }
        }

        public int minWidth
        {
            get { return m_minWidth; }
            set { m_minWidth = value; Changed(); }
        }

        public int maxWidth
        {
            get { return m_maxWidth; }
            set { m_maxWidth = value; Changed(); }
        }

        public bool resizeable
        {
            get { return m_resizeable; }
            set { m_resizeable = value; }
        }

        private void Changed()
        {
            if (m_Grid != null) m_Grid.RefreshView(true);
        }
    }

    /// <summary>
    /// A row: the header text and icon on the left, then one cell per column.
    /// </summary>
    public class CGridRow
    {
        private string m_text = "";
        private Image m_icon;
        private LeftRightAlignment m_iconAlignment = LeftRightAlignment.Left;
        private Color m_backColor = Color.Empty;
        private readonly CNotifyList<CGridCell> m_cells = new CNotifyList<CGridCell>();
        internal CMSGrid m_Grid;

        public object tag;

        public CGridRow()
        {
            m_cells.itemChanged = CellChanged;
        }

        public CGridRow(string header) : this()
        {
            m_text = header ?? "";
        }

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; Changed(); }
        }

        public CNotifyList<CGridCell> cells
        {
            get { return m_cells; }
        }

        public Image icon
        {
            get { return m_icon; }
            set { m_icon = value; Changed(); }
        }

        public LeftRightAlignment iconAlignment
        {
            get { return m_iconAlignment; }
            set { m_iconAlignment = value; Changed(); }
        }

        /// <summary>Background of the row; a cell with its own backColor keeps that.</summary>
        public Color backColor
        {
            get { return m_backColor; }
            set { m_backColor = value; Changed(); }
        }

        public Color rowBackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public CMSGrid parentGrid
        {
            get { return m_Grid; }
        }

        internal void Changed()
        {
            if (m_Grid != null) m_Grid.RefreshView(false);
        }

        private void CellChanged(CGridCell cell, bool added)
        {
            if (cell == null) return;
            if (added) cell.m_Row = this;
            else if (cell.m_Row == this) cell.m_Row = null;
            if (m_Grid != null) m_Grid.RefreshView(true);
        }
    }

    /// <summary>
    /// Base of all cells. An empty backColor takes the row's colour.
    /// </summary>
    public abstract class CGridCell
    {
        private Color m_backColor = Color.Empty;
        private bool m_readOnly;
        private bool m_enabled = true;
        internal CGridRow m_Row;

        public object tag;

        public Color backColor
        {
            get { return m_backColor; }
            set { m_backColor = value; Changed(); }
        }

        public bool readOnly
        {
            get { return m_readOnly; }
            set { m_readOnly = value; Changed(); }
        }

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; Changed(); }
        }

        public CGridRow parentRow
        {
            get { return m_Row; }
        }

        /// <summary>The text the cell shows (and that an editor starts with).</summary>
        internal abstract string DisplayText { get; set; }

        protected void Changed()
        {
            if (m_Row != null) m_Row.Changed();
        }
    }

    /// <summary>A fixed text, optionally with an icon; never edited in place.</summary>
    public class CGridTextCell : CGridCell
    {
        private string m_Value = "";
        private Image m_icon;
        private bool m_selectable = true;

        public CGridTextCell()
        {
        }

        public CGridTextCell(string value)
        {
            m_Value = value ?? "";
        }

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value ?? ""; Changed(); }
        }

        public Image icon
        {
            get { return m_icon; }
            set { m_icon = value; Changed(); }
        }

        /// <summary>False: a click selects the row but does not focus this cell.</summary>
        public bool selectable
        {
            get { return m_selectable; }
            set { m_selectable = value; }
        }

        internal override string DisplayText
        {
            get { return Value; }
            set { Value = value; }
        }
    }

    /// <summary>A text edited in place in a text box.</summary>
    public class CGridTextBoxCell : CGridCell
    {
        private string m_Value = "";

        /// <summary>The characters the user may type; null allows all.</summary>
        public char[] allowedChars;

        /// <summary>Longest text the user may type; 0 = no limit.</summary>
        public int maxLength;

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value ?? ""; Changed(); }
        }

        internal override string DisplayText
        {
            get { return Value; }
            set { Value = value; }
        }
    }

    /// <summary>
    /// A text chosen from items in a combo box; with listComboBox only the items can be chosen,
    /// otherwise any text can be typed.
    /// </summary>
    public class CGridComboBoxCell : CGridCell
    {
        private string m_Value = "";

        public List<string> items = new List<string>();
        public AutoCompleteMode autoCompleteMode = AutoCompleteMode.None;
        public AutoCompleteSource autoCompleteSource = AutoCompleteSource.None;
        public bool listComboBox = true;
        public char[] allowedChars;
        public int maxLength;

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value ?? ""; Changed(); }
        }

        internal override string DisplayText
        {
            get { return Value; }
            set { Value = value; }
        }
    }

    /// <summary>
    /// A check box. With directClick a click toggles it at once; otherwise the first click
    /// focuses the cell and a click on the focused cell toggles it.
    /// </summary>
    public class CGridCheckBoxCell : CGridCell
    {
        private bool m_Value;

        public bool directClick;

        public bool Value
        {
            get { return m_Value; }
            set { m_Value = value; Changed(); }
        }

        internal override string DisplayText
        {
            get { return m_Value ? "1" : "0"; }
            set { Value = value == "1"; }
        }
    }
}
