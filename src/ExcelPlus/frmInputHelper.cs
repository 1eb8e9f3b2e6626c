/*
 * A floating, always-on-top lookup window for adding items to the current document form. Text
 * typed into txt_key either fetches one item directly by a 13-character numeric barcode or runs a
 * pinyin-code pattern search. The pattern search fills grid1 with distinct brand/name/unit/style
 * groups, and grid2 with the matching rows (id, code, color, size, price, quantity) for the
 * selected group. The methods share key1, fieldName and the shared Ins command and reader. The OK
 * button collects rows with a nonzero quantity into InputHelperArgs and hands them to the top
 * DocumentForm, and the window position is saved as one packed int between sessions.
 */
using ExcelPlusGDI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FlexCell;
using Font = System.Drawing.Font;
using IDataReader = System.Data.IDataReader;
using Excel服装进销存 = ExcelPlus.Theme;

namespace ExcelPlus
{
    public class frmInputHelper : FormBase
    {
        /// <summary>
        /// Win32 PostMessage queues a message to another window and returns without waiting;
        /// ProcessCmdKey uses it to pass Delete on to the cashier form.
        /// </summary>
        [DllImport("user32")]
        public static extern int PostMessage(IntPtr hwnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Header texts for grid1 and grid2; their lengths also set column counts and how many
        /// reader columns are copied.
        /// </summary>
        string[] headNames1, headNames2;
        /// <summary>
        /// Concatenated grid1 row values already shown, used by ReSetGrid1 to skip duplicate
        /// groups.
        /// </summary>
        List<string> results = new List<string>();
        /// <summary>
        /// key1 is the current search text, which ReSetGrid1 turns into a LIKE pattern; key2 is the
        /// pattern built from the selected grid1 row.
        /// </summary>
        string key1, key2, result;
        /// <summary>
        /// Delegate that VerifyKey1 passes to Invoke so that ReSetGrid1 runs on the UI thread, not
        /// the pool thread.
        /// </summary>
        DEG degWait;
        double doubleValue;
        /// <summary>
        /// lastKeyPressTime and count let TextChanged and VerifyKey1 postpone the search while
        /// keystrokes arrive less than 50 ms apart.
        /// </summary>
        DateTime lastKeyPressTime;
        int count;
        /// <summary>
        /// Price column read from spzlb; it is spliced directly into SQL text, so it must be a
        /// column name ("sj" or "jj").
        /// </summary>
        string fieldName;
        int intValue;

        private IContainer components;
        private MySplitContainer mySplitContainer1;
        private MySplitContainer mySplitContainer2;
        private TextBox txt_key;
        private Button btn_ok;
        private Label label1;
        private Grid grid1;
        private Grid grid2;
        private Label label7;

        #region 初始化

        public frmInputHelper()
        {
            InitializeComponent();
            fieldName = "sj";
        }

        private void frmInputHelper_Load(object sender, EventArgs e)
        {
            grid1.AutoRedraw = false;
            grid2.AutoRedraw = false;

            headNames1 = new string[] { "品牌", "品名", "单位", "款号" };
            headNames2 = new string[] { "编号", "拼音编码", "颜色", "尺码", "售价", "数量" };
            // The extra column is grid column 0, the row-number column, so data starts at column
            // 1.
            grid1.Cols = headNames1.Length + 1;
            grid2.Cols = headNames2.Length + 1;

            grid1.RowColChange += grid1_RowColChange;
            txt_key.KeyDown += frmInputHelper_KeyDown;

            for (int i = 0; i < headNames1.Length; i++)
            {
                grid1.Cell(0, i + 1).Text = headNames1[i];
            }
            for (int i = 0; i < headNames2.Length; i++)
            {
                grid2.Cell(0, i + 1).Text = headNames2[i];
            }

            // Column 1 holds the item id, which is hidden but is still read by btn_ok_Click.
            // Color, size and code are locked, so only price and quantity can be edited.
            grid2.Column(1).Visible = false;
            grid2.Column(2).Locked = true;
            grid2.Column(3).Locked = true;
            grid2.Column(4).Locked = true;

            grid1.Locked = true;

            grid1.Column(0).Width = 30;
            grid1.Column(1).Width = 60;
            grid1.Column(2).Width = 60;
            grid1.Column(3).Width = 30;
            grid1.Column(4).Width = 60;

            grid2.Column(0).Width = 30;
            grid2.Column(1).Width = 0;
            grid2.Column(2).Width = 143;
            grid2.Column(3).Width = 45;
            grid2.Column(4).Width = 45;
            grid2.Column(5).Width = 45;
            grid2.Column(6).Width = 35;
            grid2.Cell(0, 5).ForeColor = Color.Blue;
            grid2.Cell(0, 6).ForeColor = Color.Blue;

            // The saved location packs X in the high 16 bits and Y in the low 16. For example,
            // (100, 200) is stored as 6553800; >> 16 gives 100 and (short) gives 200, and a
            // negative Y survives the short cast.
            Location = new Point(Ins.InputHelperLocation >> 16, (short)Ins.InputHelperLocation);

            // Purchase forms switch the price column to purchase price; sales forms keep or
            // restore selling price; any other top form keeps the current setting.
            if (Ins.TopForm is frmPurchaseOrder || Ins.TopForm is frmPurchase || Ins.TopForm is frmPurchaseReturn)
            {
                ReSetHeader("进价", "jj");
            }
            else if (Ins.TopForm is frmCashier || Ins.TopForm is frmSalesOrder || Ins.TopForm is frmSalesDelivery || Ins.TopForm is frmSalesReturn)
            {
                ReSetHeader("售价", "sj");
            }

            grid1.AutoRedraw = true;
            grid2.AutoRedraw = true;
            grid1.Refresh();
            grid2.Refresh();
        }


        #endregion 初始化

        #region 更改参数

        public void Theme_ColorChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Changes the price column and its header, then empties both grids and the search box.
        /// Clearing txt_key raises TextChanged, but ReSetGrid1 stops early on an empty key.
        /// </summary>
        public void ReSetHeader(string headName, string fieldName)
        {
            grid2.Cell(0, 5).Text = headName;
            this.fieldName = fieldName;
            grid1.Rows = 1;
            grid2.Rows = 1;
            txt_key.Text = "";
        }

        public void AdjustColors()
        {
            // Guards against theme changes that arrive after the form's controls have been
            // disposed.
            if (grid1.IsDisposed) return;

            grid2.Cell(0, 6).ForeColor = Excel服装进销存.C_深色调;
            grid1.BackColorBkg =
            grid2.BackColorBkg =
                grid1.BackColorFixed =
                grid2.BackColorFixed = Excel服装进销存.C_主色调;

            grid1.BackColor1 =
            grid2.BackColor1 = Excel服装进销存.C_B区;

            grid1.BackColorFixedSel =
                grid2.BackColorFixedSel =
                grid1.BackColorSel =
                grid2.BackColorSel =
                txt_key.BackColor = Excel服装进销存.C_A区;

            btn_ok.BackColor = BackColor = Excel服装进销存.C_主色调;
        }

        // 选中上面的第几行， 刷新下面的表格。
        void grid1_RowColChange(object Sender, FlexCell.Grid.RowColChangeEventArgs e)
        {
            ReSetGrid2(e.Row);
        }

        /// <summary>
        /// Runs on a pool thread 50 ms after a first digit is typed. TextChanged leaves count at 1
        /// for that digit itself, so count is still 1 only if no further keystroke followed within
        /// 50 ms, and only then is the search run.
        /// </summary>
        void VerifyKey1(object obj)
        {
            Thread.Sleep(50);
            if (count == 1)
            {
                degWait = () =>
                {
                    ReSetGrid1();
                };

                this.Invoke(degWait);
            }
        }
        void txt_key_TextChanged(object sender, EventArgs e)
        {
            key1 = txt_key.Text;

            // A lone first digit may be the start of a barcode, so its search is deferred to
            // VerifyKey1 instead of running at once.
            if (key1.Length == 1 && char.IsDigit(key1, 0))
            {
                lastKeyPressTime = DateTime.Now;
                count = 0;
                ThreadPool.QueueUserWorkItem(VerifyKey1);
            }

            // A 13-character numeric key is looked up directly by sptm. It fills exactly one row
            // in each grid, sets quantity 1, and skips the pattern search for this keystroke.
            if (key1.Length == 13 && double.TryParse(key1, out doubleValue))
            {
                Ins.ClearStringBuider();
                Ins.StringBuilder.Append("select pp,spmc,dw,ggxh,id,pybm,ys,cm,");
                Ins.StringBuilder.Append(fieldName);
                Ins.StringBuilder.Append(" from spzlb where sptm = ");
                // The parsed double is appended rather than the raw text, so only a numeric value
                // reaches the SQL.
                Ins.StringBuilder.Append(doubleValue);
                Ins.StringBuilder.Append(" limit 1");
                Ins.cmd.CommandText = Ins.StringBuilder.ToString();
                Ins.reader = Ins.cmd.ExecuteReader();
                if (Ins.reader.Read())
                {
                    grid1.AutoRedraw = false;
                    grid1.Rows = 2;

                    grid2.AutoRedraw = false;
                    grid2.Rows = 2;

                    grid1.Cell(1, 1).Text = Convert.ToString(Ins.reader.GetValue(0));
                    grid1.Cell(1, 2).Text = Convert.ToString(Ins.reader.GetValue(1));
                    grid1.Cell(1, 3).Text = Convert.ToString(Ins.reader.GetValue(2));
                    grid1.Cell(1, 4).Text = Convert.ToString(Ins.reader.GetValue(3));

                    grid2.Cell(1, 1).Text = Convert.ToString(Ins.reader.GetValue(4));
                    grid2.Cell(1, 2).Text = Convert.ToString(Ins.reader.GetValue(5));
                    grid2.Cell(1, 3).Text = Convert.ToString(Ins.reader.GetValue(6));
                    grid2.Cell(1, 4).Text = Convert.ToString(Ins.reader.GetValue(7));
                    grid2.Cell(1, 5).Text = Convert.ToString(Ins.reader.GetValue(8));

                    grid1.AutoRedraw = true;
                    grid1.Refresh();
                    grid2.AutoRedraw = true;
                    grid2.Refresh();

                    grid2.Cell(1, 6).Text = "1";
                }
                Ins.reader.Close();
            }
            else
            {
                // A keystroke within 50 ms of the previous one only bumps count, which makes
                // VerifyKey1 drop its pending search. A slower keystroke searches immediately;
                // lastKeyPressTime starts at MinValue, so the first non-digit key always searches.
                if ((DateTime.Now - lastKeyPressTime).TotalMilliseconds < 50)
                {
                    lastKeyPressTime = DateTime.Now;
                    count++;
                }
                else
                {
                    ReSetGrid1();
                }
            }
        }

        /// <summary>
        /// Fills grid1 with distinct pp/spmc/dw/ggxh groups whose pinyin code contains key1, then
        /// selects row 1 and loads grid2 for it.
        /// </summary>
        void ReSetGrid1()
        {
            // Spaces become wildcards, so "ab cd" becomes the pattern %ab%cd%, matching codes with
            // "ab" somewhere before "cd".
            key1 = key1.Trim().Replace(' ', '%');

            if (string.IsNullOrEmpty(key1)) return;

            grid1.AutoRedraw = false;
            grid1.Rows = 1;
            results.Clear();
            Ins.cmd.CommandText = "select pp,spmc,dw,ggxh from spzlb where pybm like @key order by pp ";
            Ins.cmd.Parameters.AddWithValue("@key", '%' + key1 + '%');
            Ins.reader = Ins.cmd.ExecuteReader();
            int rowCount = 1;
            while (Ins.reader.Read())
            {
                result = "";
                for (int j = 0; j < headNames1.Length; j++)
                {
                    result += Convert.ToString(Ins.reader.GetValue(j));
                }
                if (!results.Contains(result))
                {
                    results.Add(result);
                    // The row is added before it is filled; rowCount is always the index of that
                    // new row, starting at 1 below the header.
                    grid1.Rows++;
                    for (int j = 0; j < headNames1.Length; j++)
                    {
                        grid1.Cell(rowCount, j + 1).Text = Convert.ToString(Ins.reader.GetValue(j));
                    }
                    rowCount++;
                }
            }
            Ins.reader.Close();

            if (grid1.Rows > 1)
            {
                Ins.GridAutoWidth(grid1);

                // 选中第一行
                grid1.Range(1, 0, 1, 0).SelectCells();
                ReSetGrid2(1);
            }
            grid1.AutoRedraw = true;
            grid1.Refresh();
        }

        /// <summary>
        /// Loads grid2 with the spzlb rows matching both the typed key and the selected grid1
        /// group; row 0 is the header, so it just clears grid2.
        /// </summary>
        void ReSetGrid2(int row)
        {
            if (row == 0)
            {
                grid2.Rows = 1;
                return;
            }

            // Brand, name and unit are joined, then a wildcard, then style, and the result goes
            // through General.GetInitials before the LIKE match.
            key2 = grid1.Cell(row, 1).Text.Trim() + grid1.Cell(row, 2).Text.Trim()
                 + grid1.Cell(row, 3).Text.Trim() + '%' + grid1.Cell(row, 4).Text.Trim();
            key2 = General.GetInitials(key2);

            if (string.IsNullOrEmpty(key1))
            {
                grid2.Rows = 1;
                return;
            }

            grid2.AutoRedraw = false;
            grid2.Rows = 1;

            Ins.ClearStringBuider();
            Ins.StringBuilder.Append("select id,pybm,ys,cm,");
            Ins.StringBuilder.Append(fieldName);
            Ins.StringBuilder.Append(" from spzlb where pybm like @key1 and pybm like @key2");
            Ins.cmd.CommandText = Ins.StringBuilder.ToString();
            Ins.cmd.Parameters.AddWithValue("@key1", '%' + key1.ToUpper() + '%');
            Ins.cmd.Parameters.AddWithValue("@key2", '%' + key2 + '%');

            Ins.reader = Ins.cmd.ExecuteReader();
            row = 1;
            while (Ins.reader.Read())
            {
                grid2.Rows++;
                // The reader returns five columns (id, pybm, ys, cm, price), one fewer than the
                // headers, so quantity stays blank for the user to fill.
                for (int j = 0; j < headNames2.Length - 1; j++)
                {
                    grid2.Cell(row, j + 1).Text = Convert.ToString(Ins.reader.GetValue(j));
                }

                row++;
            }
            Ins.reader.Close();

            if (grid2.Rows > 1)
            {
                grid2.Range(1, 0, 1, 0).SelectCells();
            }

            grid2.AutoRedraw = true;
            grid2.Refresh();
        }

        #endregion 更改参数

        #region 快捷键

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Delete:
                    {
                        // Delete is forwarded only to frmCashier. It is swallowed everywhere else,
                        // including in the search box.
                        if (Ins.TopForm is frmCashier)
                        {
                            PostMessage(Ins.TopForm.Handle, msg.Msg, msg.WParam, msg.LParam);
                        }
                        return true;
                    }

                case Keys.Escape:
                    {
                        // Escape moves between the search box and the first quantity cell of
                        // grid2, so the user can type a key and then jump to set quantities.
                        if (this.txt_key.Focused)
                        {
                            if (this.grid2.Rows > 1)
                                this.grid2.Cell(1, 6).SetFocus();
                        }
                        else
                        {
                            this.txt_key.Focus();
                        }
                        return true;
                    }

                    #region 加减

                // Plus and minus are taken here even while the search box has focus, as long as
                // grid2's active row is a data row; with the header row active they pass through
                // normally.
                case Keys.Add:
                case Keys.Oemplus:
                    {
                        intValue = grid2.ActiveCell.Row;
                        if (intValue == 0) return base.ProcessCmdKey(ref msg, keyData);
                        // An unparsable or empty quantity leaves doubleValue at 0, so plus gives 1
                        // and minus gives -1; there is no lower bound.
                        double.TryParse(grid2.Cell(intValue, 6).Text, out doubleValue);
                        grid2.Cell(intValue, 6).Text = (++doubleValue).ToString();
                        return true;
                    }
                case Keys.Subtract:
                case Keys.OemMinus:
                    {
                        intValue = grid2.ActiveCell.Row;
                        if (intValue == 0) return base.ProcessCmdKey(ref msg, keyData);
                        double.TryParse(grid2.Cell(intValue, 6).Text, out doubleValue);
                        grid2.Cell(intValue, 6).Text = (--doubleValue).ToString();
                        return true;
                    }

                    #endregion 加减
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        // 重写KeyDown事件
        void frmInputHelper_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move the grid2 selection without leaving the search box, and Ctrl+Up and
            // Ctrl+Down move grid1. The bounds check keeps the selection on rows 1 to Rows-1, and
            // the key is always marked handled, so the caret in txt_key does not move.
            if (e.KeyData == Keys.Up)
            {
                intValue = grid2.ActiveCell.Row;
                intValue--;
                if (intValue < grid2.Rows && intValue > 0)
                {
                    grid2.Range(intValue, 0, intValue, 0).SelectCells();
                    grid2.Cell(intValue, 1).EnsureVisible();
                }
                e.Handled = true;
            }
            else if (e.KeyData == Keys.Down)
            {
                intValue = grid2.ActiveCell.Row;
                intValue++;
                if (intValue < grid2.Rows && intValue > 0)
                {
                    grid2.Range(intValue, 0, intValue, 0).SelectCells();
                    grid2.Cell(intValue, 1).EnsureVisible();
                }
                e.Handled = true;
            }
            else if (e.KeyData == (Keys.Control | Keys.Up))
            {
                intValue = grid1.ActiveCell.Row;
                intValue--;
                if (intValue < grid1.Rows && intValue > 0)
                {
                    grid1.Range(intValue, 0, intValue, 0).SelectCells();
                    grid1.Cell(intValue, 1).EnsureVisible();
                }
                e.Handled = true;
            }
            else if (e.KeyData == (Keys.Control | Keys.Down))
            {
                intValue = grid1.ActiveCell.Row;
                intValue++;
                if (intValue < grid1.Rows && intValue > 0)
                {
                    grid1.Range(intValue, 0, intValue, 0).SelectCells();
                    grid1.Cell(intValue, 1).EnsureVisible();
                }
                e.Handled = true;
            }
        }
        #endregion 快捷键

        /// <summary>
        /// Also runs on Enter, because btn_ok is the form's AcceptButton.
        /// </summary>
        void btn_ok_Click(object sender, EventArgs e)
        {
            if (Ins.TopForm == null) return;
            if (Ins.TopForm.IsDisposed) return;

            // Items are handed over only when the top form is DocumentForm.
            if (Ins.TopForm is DocumentForm)
            {
                InputHelperArgs args = new InputHelperArgs();
                for (int i = 1; i < grid2.Rows; i++)
                {
                    // Only rows with a parsable nonzero quantity and an integer id are passed on,
                    // so negative quantities are included; a price that fails to parse is sent as
                    // 0.
                    if (double.TryParse(grid2.Cell(i, 6).Text.Trim(), out double quantity)
                     && quantity != 0
                     && int.TryParse(grid2.Cell(i, 1).Text, out int id))
                    {
                        double.TryParse(grid2.Cell(i, 5).Text.Trim(), out double price);
                        args.Id.Add(id);
                        args.Price.Add(price);
                        args.Quantity.Add(quantity);
                    }
                }
                (Ins.TopForm as DocumentForm).InputHelper(args);
                // Selecting the old key lets the next search overwrite it directly.
                txt_key.SelectAll();
                txt_key.Focus();
            }
        }

        void frmInputHelper_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Packs the position in the same layout that frmInputHelper_Load unpacks; (ushort)
            // keeps a negative Y from borrowing from the X bits.
            Ins.InputHelperLocation = (Location.X << 16) + (ushort)Location.Y;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: grid1 and grid2 are created with 5 columns, which frmInputHelper_Load
        /// resizes. txt_key gets its hint text before its TextChanged handler is attached, so that
        /// text never starts a search.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInputHelper));
            this.btn_ok = new System.Windows.Forms.Button();
            this.mySplitContainer1 = new MySplitContainer();
            this.label7 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_key = new System.Windows.Forms.TextBox();
            this.mySplitContainer2 = new MySplitContainer();
            this.grid1 = new FlexCell.Grid();
            this.grid2 = new FlexCell.Grid();
            this.mySplitContainer1.Panel1.SuspendLayout();
            this.mySplitContainer1.Panel2.SuspendLayout();
            this.mySplitContainer1.SuspendLayout();
            this.mySplitContainer2.Panel1.SuspendLayout();
            this.mySplitContainer2.Panel2.SuspendLayout();
            this.mySplitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_ok
            // 
            this.btn_ok.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btn_ok.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_ok.Image = global::ExcelPlus.Properties.Resources.未标题_1_拷贝;
            this.btn_ok.Location = new System.Drawing.Point(673, 1);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(73, 32);
            this.btn_ok.TabIndex = 1;
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // mySplitContainer1
            // 
            this.mySplitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.mySplitContainer1.BackColor = System.Drawing.Color.Transparent;
            this.mySplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.mySplitContainer1.Location = new System.Drawing.Point(4, 31);
            this.mySplitContainer1.Name = "mySplitContainer1";
            this.mySplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.mySplitContainer1.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.mySplitContainer1.Panel1.Controls.Add(this.label7);
            this.mySplitContainer1.Panel1.Controls.Add(this.label1);
            this.mySplitContainer1.Panel1.Controls.Add(this.btn_ok);
            this.mySplitContainer1.Panel1.Controls.Add(this.txt_key);
            this.mySplitContainer1.Panel2.Controls.Add(this.mySplitContainer2);
            this.mySplitContainer1.Size = new System.Drawing.Size(749, 354);
            this.mySplitContainer1.SplitterDistance = 48;
            this.mySplitContainer1.TabIndex = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(215, 34);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(245, 12);
            this.label7.TabIndex = 159;
            this.label7.Text = "拼音编码 = 品牌+品名+单位+款号+颜色+尺码";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(221, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "关键字保持顺序，省略部分以空格代替；";
            // 
            // txt_key
            // 
            this.txt_key.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.txt_key.BackColor = System.Drawing.Color.White;
            this.txt_key.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txt_key.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_key.Location = new System.Drawing.Point(7, 4);
            this.txt_key.Name = "txt_key";
            this.txt_key.Size = new System.Drawing.Size(649, 19);
            this.txt_key.TabIndex = 0;
            this.txt_key.Text = "商品条码或拼音编码，+- 改数量，(左边表格)Ctrl加↑↓选择行，(右边表格)↑↓选择行";
            this.txt_key.TextChanged += new System.EventHandler(this.txt_key_TextChanged);
            // 
            // mySplitContainer2
            // 
            this.mySplitContainer2.BackColor = System.Drawing.Color.Transparent;
            this.mySplitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mySplitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.mySplitContainer2.Location = new System.Drawing.Point(0, 0);
            this.mySplitContainer2.Name = "mySplitContainer2";
            this.mySplitContainer2.Panel1.Controls.Add(this.grid1);
            this.mySplitContainer2.Panel2.Controls.Add(this.grid2);
            this.mySplitContainer2.Size = new System.Drawing.Size(749, 302);
            this.mySplitContainer2.SplitterDistance = 343;
            this.mySplitContainer2.TabIndex = 0;
            // 
            // grid1
            // 
            this.grid1.AllowUserResizing = FlexCell.ResizeEnum.Rows;
            this.grid1.BoldFixedCell = false;
            this.grid1.BorderStyle = FlexCell.BorderStyleEnum.Light3D;
            this.grid1.CheckedImage = ((System.Drawing.Bitmap)(resources.GetObject("grid1.CheckedImage")));
            this.grid1.Cols = 5;
            this.grid1.DefaultFont = new System.Drawing.Font("宋体", 9F);
            this.grid1.DisplayFocusRect = false;
            this.grid1.DisplayRowArrow = true;
            this.grid1.DisplayRowNumber = true;
            this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid1.ExtendLastCol = true;
            this.grid1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.grid1.GridColor = System.Drawing.Color.FromArgb(192, 192, 192);
            this.grid1.Location = new System.Drawing.Point(0, 0);
            this.grid1.MultiSelect = false;
            this.grid1.Name = "grid1";
            this.grid1.Rows = 1;
            this.grid1.SelectionMode = FlexCell.SelectionModeEnum.ByRow;
            this.grid1.Size = new System.Drawing.Size(343, 302);
            this.grid1.TabIndex = 0;
            this.grid1.UncheckedImage = ((System.Drawing.Bitmap)(resources.GetObject("grid1.UncheckedImage")));
            // 
            // grid2
            // 
            this.grid2.AllowUserResizing = FlexCell.ResizeEnum.Rows;
            this.grid2.BoldFixedCell = false;
            this.grid2.BorderStyle = FlexCell.BorderStyleEnum.Light3D;
            this.grid2.CheckedImage = ((System.Drawing.Bitmap)(resources.GetObject("grid2.CheckedImage")));
            this.grid2.Cols = 5;
            this.grid2.DefaultFont = new System.Drawing.Font("宋体", 9F);
            this.grid2.DisplayFocusRect = false;
            this.grid2.DisplayRowArrow = true;
            this.grid2.DisplayRowNumber = true;
            this.grid2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid2.ExtendLastCol = true;
            this.grid2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.grid2.GridColor = System.Drawing.Color.FromArgb(192, 192, 192);
            this.grid2.Location = new System.Drawing.Point(0, 0);
            this.grid2.Name = "grid2";
            this.grid2.Rows = 1;
            this.grid2.Size = new System.Drawing.Size(402, 302);
            this.grid2.TabIndex = 0;
            this.grid2.UncheckedImage = ((System.Drawing.Bitmap)(resources.GetObject("grid2.UncheckedImage")));
            // 
            // frmInputHelper
            // 
            this.AcceptButton = this.btn_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(757, 390);
            this.Controls.Add(this.mySplitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "frmInputHelper";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "快捷输入法";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmInputHelper_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmInputHelper_FormClosing);
            this.mySplitContainer1.Panel1.ResumeLayout(false);
            this.mySplitContainer1.Panel1.PerformLayout();
            this.mySplitContainer1.Panel2.ResumeLayout(false);
            this.mySplitContainer1.ResumeLayout(false);
            this.mySplitContainer2.Panel1.ResumeLayout(false);
            this.mySplitContainer2.Panel2.ResumeLayout(false);
            this.mySplitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Carries the chosen items to DocumentForm.InputHelper as three parallel lists; index i of Id,
    /// Price and Quantity describes the same item.
    /// </summary>
    public class InputHelperArgs
    {
        List<int> id = new List<int>();
        List<double> price = new List<double>();
        List<double> quantity = new List<double>();

        public List<int> Id
        {
            get { return id; }
            set { id = value; }
        }

        public List<double> Price
        {
            get { return price; }
            set { price = value; }
        }

        public List<double> Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }
    }
}
