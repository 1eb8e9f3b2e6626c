using System.Collections.Generic;

namespace ExcelPlus.UserControls
{
    /// <summary>
    /// 录入用的表格：记录操作次数与已保存的操作次数、选中的行
    /// </summary>
    public class EntryGrid : FlexCell.Grid
    {
        public int OpCount { get; set; }

        public int OpCountSaved { get; set; }

        public new List<int> SelectedRows { get; set; }

        /// <summary>
        /// 粘贴时不限制列
        /// </summary>
        public bool DisalbePasterLimitCol { get; set; }

        /// <summary>
        /// 最后一行录入了内容时在末尾添一行，供下一条录入
        /// </summary>
        protected override void OnCellValueChanged(System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            // Rows grows only for an edit in row Rows - 2 where the cell one row down and one
            // column right is not empty; with Rows at 10, only edits to row 8 count.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.RowIndex == Rows - 2 && Cell(e.RowIndex + 1, e.ColumnIndex + 1).Text != "")
            {
                Rows++;
            }
        }
    }
}
