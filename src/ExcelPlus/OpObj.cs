/*
 * Value types for describing cells and rectangular blocks of a worksheet. Range holds inclusive
 * first and last row and column bounds and derives its row and column counts from them. Position
 * is a plain row and column pair. Cell pairs a point with the text before and after a change.
 * OpObj groups an operation type with two ranges.
 */
using System;
namespace ExcelPlus
{
    /// <summary>
    /// 操作类型
    /// </summary>
    internal class OpObj
    {
        /// <summary>
        /// 获取设置操作的名称
        /// </summary>
        private OperateTypeEnum enumOperateType;
        /// <summary>
        /// 获取设置区域一
        /// </summary>
        private Range range1;
        /// <summary>
        /// 获取设置区域二
        /// </summary>
        private Range range2;
    }

    /// <summary>
    /// 表示一个由首行、首列、尾行、尾列构成的区域结构。
    /// </summary>
    public struct Range
    {
        /// <summary>
        /// The bounds are stored exactly as given, without checks; a default Range has all four set
        /// to zero, which still counts as one row and one column.
        /// </summary>
        private int firstRow;
        private int firstCol;
        private int lastRow;
        private int lastCol;

        public int LastCol
        {
            get { return lastCol; }
            set { lastCol = value; }
        }


        public int LastRow
        {
            get { return lastRow; }
            set { lastRow = value; }
        }

        public int FirstCol
        {
            get { return firstCol; }
            set { firstCol = value; }
        }

        public int FirstRow
        {
            get { return firstRow; }
            set { firstRow = value; }
        }

        /// <summary>
        /// 初始化 Range 的新实例 
        /// </summary>
        /// <param name="firstRow">首行</param>
        /// <param name="firstCol">首列</param>
        /// <param name="lastRow">尾行</param>
        /// <param name="lastCol">尾列</param>
        public Range(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            this.firstRow = firstRow;
            this.firstCol = firstCol;
            this.lastRow = lastRow;
            this.lastCol = lastCol;
        }

        /// <summary>
        /// 返回区域行数
        /// </summary>
        public int Rows
        {
            // Both bounds are included: rows 2 to 5 give 5 - 2 + 1 = 4. If lastRow is less than
            // firstRow, the result is zero or negative.
            get { return lastRow - firstRow + 1; }
        }

        /// <summary>
        /// 返回区域列数
        /// </summary>
        public int Cols
        {
            // Inclusive like Rows: columns 3 to 3 give 1.
            get { return lastCol - firstCol + 1; }
        }

        /// <summary>
        /// 返回表示首行，首列，尾行，尾列的字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The order is first row, first column, last row, last column, separated by spaces, so
            // new Range(1, 2, 3, 4) gives "1 2 3 4".
            return firstRow.ToString() + " " + firstCol.ToString() + " " + lastRow.ToString() + " " + lastCol.ToString();
        }
    }

    /// <summary>
    /// 表示一个位置。
    /// </summary>
    public struct Position
    {
        /// <summary>
        /// The fields are public and mutable, and because Position is a struct, every assignment
        /// copies both of them.
        /// </summary>
        public int Row;
        public int Col;

        /// <summary>
        /// 初始化 Position 的新实例
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        public Position(int row, int col)
        {
            Row = row;
            Col = col;
        }
    }

    /// <summary>
    /// 表示一个位置及其内容变化的结构。视图简单实现 Excel 粘贴输入功能，不全面
    /// </summary>
    struct Cell
    {
        internal System.Drawing.Point point;
        /// <summary>
        /// The text in the cell at point before the change; strNew holds the text after it.
        /// </summary>
        internal string strOld;
        internal string strNew;

        internal Cell(System.Drawing.Point point, string strOld, string strNew)
        {
            this.point = point;
            this.strOld = strOld;
            this.strNew = strNew;
        }
    }
}
