// Stand-in for the FlexCell grid control, written for this project from how its callers use it.
// It is built on the framework's DataGridView. Row 0 is the header row (column headers) and
// column 0 is the row-number column (row headers); Rows and Cols count both of them.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FlexCell
{
    public enum ResizeEnum { None, Columns, Rows, Both }
    public enum BorderStyleEnum { None, FixedSingle, Fixed3D, Light3D }
    public enum SelectionModeEnum { Free, ByRow, ByColumn }
    public enum DrawModeEnum { Normal, OwnerDraw }

    public class Grid : DataGridView
    {
        public delegate void RowColChangeEventHandler(object Sender, RowColChangeEventArgs e);
        public delegate void KeyDownEventHandler(object Sender, KeyEventArgs e);

        public class RowColChangeEventArgs : EventArgs
        {
            public RowColChangeEventArgs(int row, int col) { Row = row; Col = col; }
            public int Row { get; }
            public int Col { get; }
        }

        public event RowColChangeEventHandler RowColChange;
        public new event KeyDownEventHandler KeyDown;

        bool quiet, autoRedraw = true, extendLastCol, displayRowNumber = true, extending;
        DataGridViewColumn extended;
        int natural, selStart;
        short selLength;
        Point reported;
        SelectionModeEnum selectionMode = SelectionModeEnum.Free;
        BorderStyleEnum borderStyle = BorderStyleEnum.FixedSingle;

        public Grid()
        {
            AllowUserToAddRows = AllowUserToDeleteRows = AllowUserToOrderColumns = false;
            EnableHeadersVisualStyles = false;
            RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            AllowUserToResizeRows = AllowUserToResizeColumns = true;
            Cols = 5;
            VerticalScrollBar.VisibleChanged += (s, e) => Extend();
        }

        // ---- structure ----
        public new int Rows
        {
            get => base.Rows.Count + 1;
            set => Quietly(() =>
            {
                int n = Math.Max(value, 1) - 1, old = base.Rows.Count;
                if (n < old && IsCurrentCellInEditMode) EndEdit();
                RowCount = n;
                for (int i = old; i < n; i++) NumberRow(i);
            });
        }

        public int Cols
        {
            get => Columns.Count + 1;
            set => Quietly(() =>
            {
                int n = Math.Max(value, 1) - 1;
                while (Columns.Count > n) Columns.RemoveAt(Columns.Count - 1);
                while (Columns.Count < n)
                    Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.NotSortable, Width = 80 });
                Extend();
            });
        }

        // The grid's own moves of the current cell while rows or columns change are not reported.
        void Quietly(Action change)
        {
            quiet = true;
            try { change(); }
            finally { quiet = false; }
        }

        void NumberRow(int i) => base.Rows[i].HeaderCell.Value = displayRowNumber ? (i + 1).ToString() : null;

        // ExtendLastCol: the last visible column is widened to fill the grid (DataGridView's Fill
        // mode is not honoured under Mono); "natural" is the width it had or was given.
        internal void Extend()
        {
            if (extending) return;
            extending = true;
            try
            {
                var last = extendLastCol ? Columns.Cast<DataGridViewColumn>().LastOrDefault(c => c.Visible) : null;
                if (extended != last)
                {
                    if (extended != null && extended.DataGridView == this) extended.Width = natural;
                    extended = last;
                    if (last != null) natural = last.Width;
                }
                if (last == null) return;
                int avail = ClientSize.Width - (base.BorderStyle == System.Windows.Forms.BorderStyle.None ? 0 : 3)
                    - (RowHeadersVisible ? RowHeadersWidth : 0) - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0);
                foreach (DataGridViewColumn c in Columns) if (c.Visible && c != last) avail -= c.Width;
                last.Width = Math.Max(natural, Math.Max(avail, 2));
            }
            finally { extending = false; }
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            if (!extending && e.Column == extended) natural = e.Column.Width;
            Extend();
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); Extend(); }

        public Cell Cell(int row, int col) => new Cell(this, row, col);
        public Column Column(int col) => new Column(this, col);
        public Range Range(int row1, int col1, int row2, int col2) => new Range(this, row1, col1, row2, col2);

        public Cell ActiveCell => CurrentCell == null ? new Cell(this, 0, 0) : new Cell(this, CurrentCell.RowIndex + 1, CurrentCell.ColumnIndex + 1);

        // ---- behaviour ----
        public bool Locked { get => ReadOnly; set => ReadOnly = value; }
        public bool AutoRedraw { get => autoRedraw; set { autoRedraw = value; if (value) Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e) { if (autoRedraw) base.OnPaint(e); }

        public int TopRow
        {
            get => Math.Max(FirstDisplayedScrollingRowIndex, 0) + 1;
            set
            {
                try { if (base.Rows.Count > 0) FirstDisplayedScrollingRowIndex = Math.Min(Math.Max(value, 1), base.Rows.Count) - 1; }
                catch (InvalidOperationException) { }
            }
        }

        TextBox Editor => IsCurrentCellInEditMode ? EditingControl as TextBox : null;

        public int SelectionStart
        {
            get => Editor?.SelectionStart ?? selStart;
            set { selStart = value; if (Editor != null) Editor.SelectionStart = Math.Min(value, Editor.TextLength); }
        }

        public short SelectionLength
        {
            get => Editor != null ? (short)Editor.SelectionLength : selLength;
            set { selLength = value; if (Editor != null) Editor.SelectionLength = value; }
        }

        internal string EditorTextAt(int r, int c) =>
            Editor != null && CurrentCell.RowIndex == r - 1 && CurrentCell.ColumnIndex == c - 1 ? Editor.Text : null;

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            if (!quiet) ReportCell();
            else if (CurrentCell == null) reported = Point.Empty;
        }

        // Raises RowColChange once per change of the current cell.
        void ReportCell()
        {
            if (CurrentCell == null) return;
            Point p = new Point(CurrentCell.ColumnIndex + 1, CurrentCell.RowIndex + 1);
            if (p == reported) return;
            reported = p;
            RowColChange?.Invoke(this, new RowColChangeEventArgs(p.Y, p.X));
        }

        // Every key pressed while the grid or its cell editor has focus passes here. Shortcuts of the
        // form go first; then the editor's text is committed to the cell and KeyDown is raised.
        // Handled stops the grid's own handling (e.g. Enter moving down a row).
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (base.ProcessCmdKey(ref msg, keyData)) return true;
            if (KeyDown == null) return false;
            if (Editor != null) CurrentCell.Value = Editor.Text;
            var e = new KeyEventArgs(keyData);
            KeyDown(this, e);
            return e.Handled;
        }

        internal void SelectRange(int r1, int c1, int r2, int c2)
        {
            if (r1 < 1 || r1 > base.Rows.Count) return;
            int col = c1 > 0 ? c1 - 1 : (CurrentCell != null && CurrentCell.Visible ? CurrentCell.ColumnIndex
                : Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible)?.Index ?? -1);
            if (col < 0 || col >= Columns.Count || !Columns[col].Visible) return;
            CurrentCell = base.Rows[r1 - 1].Cells[col];
            ClearSelection();
            for (int r = r1; r <= Math.Min(Math.Max(r2, r1), base.Rows.Count); r++)
                if (base.SelectionMode == DataGridViewSelectionMode.FullRowSelect) base.Rows[r - 1].Selected = true;
                else for (int c = Math.Max(c1, 1); c <= (c2 < 1 ? Columns.Count : Math.Min(c2, Columns.Count)); c++)
                    if (Columns[c - 1].Visible) base.Rows[r - 1].Cells[c - 1].Selected = true;
            ReportCell();
        }

        // ---- designer properties ----
        public ResizeEnum AllowUserResizing // Columns = 1, Rows = 2, Both = 3
        {
            get => (ResizeEnum)((AllowUserToResizeColumns ? 1 : 0) | (AllowUserToResizeRows ? 2 : 0));
            set { AllowUserToResizeColumns = ((int)value & 1) != 0; AllowUserToResizeRows = ((int)value & 2) != 0; }
        }

        public new BorderStyleEnum BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; base.BorderStyle = (BorderStyle)(value == BorderStyleEnum.Light3D ? 1 : (int)value); }
        }

        public new SelectionModeEnum SelectionMode
        {
            get => selectionMode;
            set
            {
                selectionMode = value;
                base.SelectionMode = value == SelectionModeEnum.ByRow ? DataGridViewSelectionMode.FullRowSelect
                    : value == SelectionModeEnum.ByColumn ? DataGridViewSelectionMode.FullColumnSelect : DataGridViewSelectionMode.CellSelect;
            }
        }

        public bool DisplayRowNumber
        {
            get => displayRowNumber;
            set { displayRowNumber = value; for (int i = 0; i < base.Rows.Count; i++) NumberRow(i); }
        }

        public bool ExtendLastCol { get => extendLastCol; set { extendLastCol = value; Extend(); } }

        public new Font DefaultFont { get => DefaultCellStyle.Font ?? Font; set => DefaultCellStyle.Font = value; }
        /// <summary>
        /// These are only stored: nothing in this stub reads them, so setting them changes nothing
        /// on screen, whereas FlexCell uses them when drawing the grid.
        /// </summary>
        public bool BoldFixedCell { get; set; }
        public Image CheckedImage { get; set; }
        public Image UncheckedImage { get; set; }
        public bool DisplayFocusRect { get; set; }
        public bool DisplayRowArrow { get; set; }
        public DrawModeEnum DrawMode { get; set; }
        public bool ShowResizeTip { get; set; }

        public Color BackColorBkg { get => BackgroundColor; set => BackgroundColor = value; }
        public Color BackColor1 { get => DefaultCellStyle.BackColor; set => DefaultCellStyle.BackColor = value; }
        public Color BackColorSel
        {
            get => DefaultCellStyle.SelectionBackColor;
            set { DefaultCellStyle.SelectionBackColor = value; DefaultCellStyle.SelectionForeColor = ForeColor; }
        }

        public Color BackColorFixed
        {
            get => ColumnHeadersDefaultCellStyle.BackColor;
            set => ColumnHeadersDefaultCellStyle.BackColor = RowHeadersDefaultCellStyle.BackColor = value;
        }
        public Color BackColorFixedSel
        {
            get => RowHeadersDefaultCellStyle.SelectionBackColor;
            set => ColumnHeadersDefaultCellStyle.SelectionBackColor = RowHeadersDefaultCellStyle.SelectionBackColor = value;
        }

        internal DataGridViewColumn Col(int c) => Columns[c - 1];
        internal DataGridViewRow Row(int r) => base.Rows[r - 1];
    }

    // A handle on one cell; the text lives in the grid.
    public class Cell
    {
        readonly Grid grid;
        internal Cell(Grid grid, int row, int col) { this.grid = grid; Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }

        DataGridViewCell Target =>
            Row == 0 ? (Col == 0 ? grid.TopLeftHeaderCell : grid.Col(Col).HeaderCell)
            : Col == 0 ? (DataGridViewCell)grid.Row(Row).HeaderCell : grid.Row(Row).Cells[Col - 1];

        public string Text
        {
            get => grid.EditorTextAt(Row, Col) ?? Convert.ToString(Row == 0 && Col > 0 ? grid.Col(Col).HeaderText : Target.Value);
            set
            {
                if (Row == 0 && Col > 0) { grid.Col(Col).HeaderText = value; return; }
                Target.Value = value;
                if (grid.EditorTextAt(Row, Col) != null) grid.EditingControl.Text = value ?? "";
            }
        }

        public Color ForeColor
        {
            get => Target.Style.ForeColor.IsEmpty ? grid.ForeColor : Target.Style.ForeColor;
            set => Target.Style.ForeColor = value;
        }

        public void SetFocus()
        {
            if (Row < 1 || Row >= grid.Rows || Col >= grid.Cols) return;
            grid.SelectRange(Row, Col, Row, Col);
            grid.Focus();
            if (!grid.Locked && grid.CurrentCell != null && !grid.CurrentCell.ReadOnly) grid.BeginEdit(false);
        }

        public void EnsureVisible()
        {
            if (Row >= 1 && Row < grid.Rows && !grid.Row(Row).Displayed) grid.TopRow = Row;
        }
    }

    public class Column
    {
        readonly Grid grid;
        readonly int col;
        internal Column(Grid grid, int col) { this.grid = grid; this.col = col; }

        public int Width
        {
            get => col == 0 ? grid.RowHeadersWidth : grid.Col(col).Width;
            set
            {
                if (col == 0) { grid.RowHeadersVisible = value > 0; if (value > 0) grid.RowHeadersWidth = Math.Max(value, 4); }
                else if (value <= 0) grid.Col(col).Visible = false; // a column cannot be narrower than 2
                else grid.Col(col).Width = Math.Max(value, 2);
                grid.Extend();
            }
        }

        public bool Visible
        {
            get => col == 0 ? grid.RowHeadersVisible : grid.Col(col).Visible;
            set
            {
                if (col == 0) grid.RowHeadersVisible = value;
                else grid.Col(col).Visible = value;
                grid.Extend();
            }
        }

        public bool Locked
        {
            get => col == 0 || grid.Col(col).ReadOnly;
            set { if (col > 0) grid.Col(col).ReadOnly = value; }
        }
    }

    public class Range
    {
        readonly Action select;
        internal Range(Grid grid, int row1, int col1, int row2, int col2) => select = () => grid.SelectRange(row1, col1, row2, col2);
        public void SelectCells() => select();
    }
}
