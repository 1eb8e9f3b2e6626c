/*
 * Runs a dialog for entering product records into a grid by barcode. Pressing Enter in the barcode
 * column posts the code to a remote goods service; when a well-formed reply arrives, it fills in
 * the name, model, unit, cost and price for that row. Each row touched this way goes on a pending
 * list. Saving writes pending rows into the local product table and then upserts stock for the
 * chosen warehouse through the shared Ins command. After a save, the owning products form reloads.
 * The Save button and form closing flush every pending row inside one transaction, and a separate
 * button posts local product records back to the remote service.
 */
using System;
using System.Net;
using System.Windows.Forms;
using FlexCell;
using System.Collections.Specialized;
using HaierLib.Controls;

namespace ExcelPlus
{
    public class frm_快捷录入商品资料 : FixedDialogBlack
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cmb_ck;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private ExcelPlus.UserControls.EntryGrid grid1;
        private System.Windows.Forms.Button btn_save;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton rb_continue;
        private System.Windows.Forms.CheckBox ck_autoSave;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.RadioButton rb_user;
        private System.Windows.Forms.TextBox txt_col;

        int ckid;
        /// <summary>
        /// Grid column indexes for each field, assigned 1 to 7 in the constructor to match
        /// headNames, because column 0 holds row numbers.
        /// </summary>
        int c_sptm;
        int c_spmc;
        int c_ggxh;
        int c_dw;
        int c_jj;
        int c_sj;
        int c_kc;
        string[] headNames = new string[] { "商品条码", "商品名称", "款号", "单位", "进价", "售价", "库存数" };

        /// <summary>
        /// Grid rows waiting to be written to the database. Entries are added without duplicates
        /// and removed by SaveRow as they are saved.
        /// </summary>
        System.Collections.Generic.List<int> changedRows = new System.Collections.Generic.List<int>();

        frmProducts form;
        WebClient web = new WebClient();
        NameValueCollection VarPost = new NameValueCollection();
        byte[] byRemoteInfo;
        char[] ch = new char[] { '|' };
        string received;
        string[] spzl;

        /// <summary>
        /// Column that receives focus after a successful lookup when the user-column option is
        /// checked. It defaults to 7, the stock column, matching the initial text of txt_col.
        /// </summary>
        int pcol = 7;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the Save, upload, column-box and closing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_快捷录入商品资料));
            this.cmb_ck = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.grid1 = new ExcelPlus.UserControls.EntryGrid();
            this.btn_save = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.rb_continue = new System.Windows.Forms.RadioButton();
            this.ck_autoSave = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.rb_user = new System.Windows.Forms.RadioButton();
            this.txt_col = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // cmb_ck
            // 
            this.cmb_ck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_ck.FormattingEnabled = true;
            this.cmb_ck.Location = new System.Drawing.Point(112, 42);
            this.cmb_ck.Name = "cmb_ck";
            this.cmb_ck.Size = new System.Drawing.Size(121, 20);
            this.cmb_ck.TabIndex = 100;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(5, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "选择仓库（分店）";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(12, 551);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(618, 19);
            this.label2.TabIndex = 2;
            this.label2.Text = "备注：快捷录入模式在电脑联网时从网上下载商品信息，不联网时要手工输入商品信息。";
            // 
            // grid1
            // 
            this.grid1.AllowUserResizing = FlexCell.ResizeEnum.Rows;
            this.grid1.BoldFixedCell = false;
            this.grid1.CheckedImage = (System.Drawing.Bitmap)resources.GetObject("grid1.CheckedImage");
            this.grid1.DefaultFont = new System.Drawing.Font("宋体", 9F);
            this.grid1.DisplayFocusRect = false;
            this.grid1.DisplayRowArrow = true;
            this.grid1.DisplayRowNumber = true;
            this.grid1.DrawMode = FlexCell.DrawModeEnum.OwnerDraw;
            this.grid1.ExtendLastCol = true;
            this.grid1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.grid1.GridColor = System.Drawing.Color.FromArgb(192, 192, 192);
            this.grid1.Location = new System.Drawing.Point(14, 137);
            this.grid1.Name = "grid1";
            this.grid1.OpCount = 0;
            this.grid1.OpCountSaved = 0;
            this.grid1.SelectedRows = (System.Collections.Generic.List<int>)resources.GetObject("grid1.SelectedRows");
            this.grid1.ShowResizeTip = true;
            this.grid1.Size = new System.Drawing.Size(890, 402);
            this.grid1.TabIndex = 0;
            this.grid1.UncheckedImage = (System.Drawing.Bitmap)resources.GetObject("grid1.UncheckedImage");
            // 
            // btn_save
            // 
            this.btn_save.Location = new System.Drawing.Point(776, 47);
            this.btn_save.Name = "btn_save";
            this.btn_save.Size = new System.Drawing.Size(128, 23);
            this.btn_save.TabIndex = 4;
            this.btn_save.Text = "保存";
            this.btn_save.UseVisualStyleBackColor = true;
            this.btn_save.Click += new System.EventHandler(this.btn_save_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(248, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(329, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "备注：本系统是多店面管理系统，录入库存时需要选择仓库。";
            // 
            // rb_continue
            // 
            this.rb_continue.AutoSize = true;
            this.rb_continue.BackColor = System.Drawing.Color.Transparent;
            this.rb_continue.Location = new System.Drawing.Point(188, 110);
            this.rb_continue.Name = "rb_continue";
            this.rb_continue.Size = new System.Drawing.Size(107, 16);
            this.rb_continue.TabIndex = 6;
            this.rb_continue.Text = "直接扫描下一条";
            this.rb_continue.UseVisualStyleBackColor = false;
            // 
            // ck_autoSave
            // 
            this.ck_autoSave.AutoSize = true;
            this.ck_autoSave.BackColor = System.Drawing.Color.Transparent;
            this.ck_autoSave.Checked = true;
            this.ck_autoSave.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ck_autoSave.Location = new System.Drawing.Point(14, 86);
            this.ck_autoSave.Name = "ck_autoSave";
            this.ck_autoSave.Size = new System.Drawing.Size(108, 16);
            this.ck_autoSave.TabIndex = 9;
            this.ck_autoSave.Text = "扫描后自动保存";
            this.ck_autoSave.UseVisualStyleBackColor = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(13, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(161, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "联网扫描成功后，光标移动到";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(776, 86);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(128, 21);
            this.button1.TabIndex = 101;
            this.button1.Text = "上传";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // rb_user
            // 
            this.rb_user.AutoSize = true;
            this.rb_user.BackColor = System.Drawing.Color.Transparent;
            this.rb_user.Checked = true;
            this.rb_user.Location = new System.Drawing.Point(327, 110);
            this.rb_user.Name = "rb_user";
            this.rb_user.Size = new System.Drawing.Size(59, 16);
            this.rb_user.TabIndex = 102;
            this.rb_user.TabStop = true;
            this.rb_user.Text = "指定列";
            this.rb_user.UseVisualStyleBackColor = false;
            // 
            // txt_col
            // 
            this.txt_col.Location = new System.Drawing.Point(392, 109);
            this.txt_col.Name = "txt_col";
            this.txt_col.Size = new System.Drawing.Size(54, 21);
            this.txt_col.TabIndex = 103;
            this.txt_col.Text = "7";
            this.txt_col.TextChanged += new System.EventHandler(this.txt_col_TextChanged);
            this.txt_col.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txt_col_MouseDown);
            // 
            // frm_快捷录入商品资料
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(916, 592);
            this.Controls.Add(this.txt_col);
            this.Controls.Add(this.rb_user);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ck_autoSave);
            this.Controls.Add(this.rb_continue);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn_save);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.grid1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_ck);
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_快捷录入商品资料";
            this.Text = "快捷录入商品资料";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frm_快捷录入商品资料_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public frm_快捷录入商品资料(frmProducts form)
        {
            InitializeComponent();

            // Two rows: the header row 0 plus one entry row, with a row-number column at index 0.
            grid1.Rows = 2;
            grid1.Cols = headNames.Length + 1;
            grid1.Cell(1, 1).SetFocus();

            c_sptm = 1;
            c_spmc = 2;
            c_ggxh = 3;
            c_dw = 4;
            c_jj = 5;
            c_sj = 6;
            c_kc = 7;
            for (int i = 0; i < headNames.Length;i++ )
            {
                grid1.Cell(0, i + 1).Text = headNames[i];
            }

            grid1.Column(c_sptm).Width = 100;
            grid1.Column(c_spmc).Width = 200;
            grid1.Column(c_ggxh).Width = 150;

            grid1.DisalbePasterLimitCol = true;

            grid1.KeyDown += new FlexCell.Grid.KeyDownEventHandler(grid1_KeyDown);
            
            // Fills the warehouse list with items like "3.Main" so that the id can be parsed back
            // out of the text.
            Ins.cmd.CommandText = "select id,ckmc from ckzlb";
            Ins.reader = Ins.cmd.ExecuteReader();
            while (Ins.reader.Read())
            {
                cmb_ck.Items.Add(Convert.ToString(Ins.reader.GetValue(0) + "."+Ins.reader.GetValue(1)));
            }
            Ins.reader.Close();
            // The handler is attached before SelectedIndex is set to 0, so ckid is initialized
            // whenever at least one warehouse exists.
            cmb_ck.SelectedIndexChanged += new EventHandler(cmb_ck_SelectedIndexChanged);
            if (cmb_ck.Items.Count > 0)
            {
                cmb_ck.SelectedIndex = 0;
            }

            this.form = form;
        }

        void cmb_ck_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmb_ck.SelectedIndex > -1)
            {
                string text = cmb_ck.Items[cmb_ck.SelectedIndex] as string;
                // For "3.Main", IndexOf('.') is 1, so Substring(0,1) gives "3" and ckid becomes 3.
                ckid = int.Parse(text.Substring(0, text.IndexOf('.')));
            }
        }

        void grid1_KeyDown(object Sender, KeyEventArgs e)
        {
            // Acts only on Enter in the barcode column; every other key and column falls through
            // to the grid's default handling.
            int curCol = grid1.ActiveCell.Col;
            if (curCol != c_sptm)
            {
                return;
            }
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }

            string sptm = grid1.ActiveCell.Text;
            if (string.IsNullOrEmpty(sptm))
            {
                e.Handled = true;
                return;
            }
            // A code shorter than 12 characters is selected in full so the next scan or keystroke
            // replaces it, and no lookup is made.
            if (sptm.Length < 12)
            {
                grid1.SelectionStart = 0;
                grid1.SelectionLength = (short)grid1.ActiveCell.Text.Length;
                e.Handled = true;
                return;
            }
            int curRow = grid1.ActiveCell.Row;
            // Offline, the row is only marked pending so its details can be typed by hand.
            // Auto-save flushes other pending rows, not this one.
            if(!Ins.CheckNetWork())
            {
                if (!changedRows.Contains(curRow))
                {
                    changedRows.Add(curRow);
                }
                if(ck_autoSave.Checked)
                {
                    SaveRow(curRow);
                }
                return;
            }

            VarPost.Clear();
            VarPost.Add("type", "download");
            VarPost.Add("sptm", sptm);

            try
            {
                byRemoteInfo = web.UploadValues("http://www.goods-data.example/admin/spzlb.php", "POST", VarPost);
            }
            catch 
            {
                if (!changedRows.Contains(curRow))
                {
                    changedRows.Add(curRow);
                }
                if (ck_autoSave.Checked)
                {
                    SaveRow(curRow);
                }
                return;
            }
            
            received = System.Text.Encoding.UTF8.GetString(byRemoteInfo);

            // The reply is '|'-separated, in the order name|model|unit|cost|price. Fewer than five
            // fields, or "not exist", counts as not found.
            spzl = received.Split(ch);
            if (!received.Equals("not exist") && spzl.Length >= 5)
            {
                grid1.Cell(curRow, c_spmc).Text = spzl[0];
                grid1.Cell(curRow, c_ggxh).Text = spzl[1];
                grid1.Cell(curRow, c_dw).Text = spzl[2];
                grid1.Cell(curRow, c_jj).Text = spzl[3];
                grid1.Cell(curRow, c_sj).Text = spzl[4];
                // Scrolls the grid down one row so the next entry line stays in view.
                grid1.TopRow += 1;
            }
            else
            {
                // When the barcode is not found, the row is still queued and its text is selected
                // for re-entry. Auto-save is skipped on this path.
                if (!changedRows.Contains(curRow))
                {
                    changedRows.Add(curRow);
                }
                grid1.SelectionStart = 0;
                grid1.SelectionLength = (short)grid1.ActiveCell.Text.Length;
                e.Handled = true;
                return;
            }
            // If neither option is checked, the focus stays where the grid puts it by default.
            if (rb_continue.Checked)
            {
                grid1.Cell(curRow + 1, c_sptm).SetFocus();
                e.Handled = true;
            }
            else if (rb_user.Checked)
            {
                grid1.Cell(curRow, pcol).SetFocus();
                grid1.SelectionStart = 0;
                grid1.SelectionLength = (short)grid1.ActiveCell.Text.Length;
                e.Handled = true;
            }
            if(!changedRows.Contains(curRow))
            {
                changedRows.Add(curRow); 
            }
            if (ck_autoSave.Checked)
            {
                SaveRow(curRow);
            }
        }

        /// <summary>
        /// Saves every pending row except the one passed in, so the row still being edited is not
        /// written half-filled. For example, with pending [1,2,3], SaveRow(3) saves row 2 and then
        /// row 1, leaving [3]. Walking backwards lets RemoveAt run without skipping entries.
        /// Passing 0, the header row, saves everything. The owning form reloads only when at least
        /// one row was written.
        /// </summary>
        void SaveRow(int row)
        {
            int count = 0;
            for (int i = changedRows.Count - 1; i >= 0; i--)
            {
                if (changedRows[i] != row)
                {
                    AddSpzl(changedRows[i]);
                    changedRows.RemoveAt(i);
                    count++;
                }
            }
            if (count > 0)
            {
                form.LoadDataTable();
                form.SelectLastRow();
            }
        }

        /// <summary>
        /// Looks up the product by trimmed barcode. If none exists, it inserts one and takes the
        /// new row id. If one exists, it asks whether to overwrite the product details. Stock is
        /// written in both cases, including when the user cancels the overwrite.
        /// </summary>
        void AddSpzl(int row)
        {
            Ins.cmd.CommandText = "select id from spzlb where sptm  = @sptm limit 1";
            Ins.cmd.Parameters.AddWithValue("@sptm", grid1.Cell(row, c_sptm).Text.Trim());

            object obj = Ins.cmd.ExecuteScalar();
            int id;
            if (obj == null || obj == DBNull.Value)
            {
                InsertSpzl(row);
                id = Ins.Last_Insert_RowID();
            }
            else
            {
                id = Convert.ToInt32(obj);
                if (DialogResult.OK == MessageBox.Show("商品资料表中已经有了该条码的商品：" + grid1.Cell(row, c_sptm).Text.Trim() + grid1.Cell(row, c_spmc).Text.Trim() + "，是否更新？",
                    "Excel服装进销存", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    UpdateSpzl(id, row);
                }
            }
            UpdateSpkc(row, id);
        }

        void InsertSpzl(int row)
        {
            Ins.cmd.CommandText = "insert into spzlb(sptm,spmc,ggxh,dw,jj,sj)values(@sptm,@spmc,@ggxh,@dw,@jj,@sj)";
            Ins.cmd.Parameters.AddWithValue("@sptm", grid1.Cell(row, c_sptm).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@spmc", grid1.Cell(row, c_spmc).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@ggxh", grid1.Cell(row, c_ggxh).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@dw", grid1.Cell(row, c_dw).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@jj", grid1.Cell(row, c_jj).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@sj", grid1.Cell(row, c_sj).Text.Trim());

            Ins.cmd.ExecuteNonQuery();
        }

        void UpdateSpzl(int id, int row)
        {
            Ins.cmd.CommandText = "update spzlb set sptm = @sptm,spmc = @spmc,ggxh = @ggxh,dw = @dw,jj = @jj,sj = @sj where id = @id";
            Ins.cmd.Parameters.AddWithValue("@sptm", grid1.Cell(row, c_sptm).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@spmc", grid1.Cell(row, c_spmc).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@ggxh", grid1.Cell(row, c_ggxh).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@dw", grid1.Cell(row, c_dw).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@jj", grid1.Cell(row, c_jj).Text.Trim());
            Ins.cmd.Parameters.AddWithValue("@sj", grid1.Cell(row, c_sj).Text.Trim());

            Ins.cmd.Parameters.AddWithValue("@id",id);

            Ins.cmd.ExecuteNonQuery();

        }

        void UpdateSpkc(int row, int spid)
        {
            double sl;
            // Unparsable or empty quantity and cost leave 0, because TryParse sets the out value
            // to 0 on failure.
            double.TryParse(grid1.Cell(row, c_kc).Text, out sl);

            double jj;
            double.TryParse(grid1.Cell(row, c_jj).Text, out jj);

            // One stock row per warehouse and product pair: it is updated if present and inserted
            // otherwise. The amount is quantity times cost, for example 10 × 25.5 = 255.
            Ins.cmd.CommandText = "select id from spkcb where ckid = @ckid and spid = @spid limit 1";

            Ins.cmd.Parameters.AddWithValue("@ckid", ckid);
            Ins.cmd.Parameters.AddWithValue("@spid", spid);

            object obj = Ins.cmd.ExecuteScalar();
            if (obj == null || obj == DBNull.Value)
            {
                Ins.cmd.CommandText = "insert into spkcb(spid,ckid,sl,je)values(@spid,@ckid,@sl,@je)";
                Ins.cmd.Parameters.AddWithValue("@spid", spid);
                Ins.cmd.Parameters.AddWithValue("@ckid", ckid);
                Ins.cmd.Parameters.AddWithValue("@sl", sl);
                Ins.cmd.Parameters.AddWithValue("@je", sl * jj);
                Ins.cmd.ExecuteNonQuery();
            }
            else
            {
                int id = Convert.ToInt32(obj);
                Ins.cmd.CommandText = "update spkcb set spid = @spid,ckid = @ckid,sl = @sl,je = @je where id = @id";
                Ins.cmd.Parameters.AddWithValue("@spid", spid);
                Ins.cmd.Parameters.AddWithValue("@ckid", ckid);
                Ins.cmd.Parameters.AddWithValue("@sl", sl);
                Ins.cmd.Parameters.AddWithValue("@je", sl * jj);
                Ins.cmd.Parameters.AddWithValue("@id", id);
                Ins.cmd.ExecuteNonQuery();
            }
        }

        private void btn_save_Click(object sender, EventArgs e)
        {
            // The transaction is started and committed even when nothing is pending. FormClosing
            // calls this method too, so closing the dialog always flushes the pending rows.
            Ins.trans = Ins.conn.BeginTransaction();
            if (changedRows.Count > 0)
            {
                SaveRow(0);
            }
            Ins.trans.Commit();
        }

        private void frm_快捷录入商品资料_FormClosing(object sender, FormClosingEventArgs e)
        {
            btn_save_Click(null,null);
        }

        /// <summary>
        /// Posts each local product with id above 10 to the remote service, one request per record.
        /// The cost sent is 80% of the sale price in two-decimal form, so a price of 100 is sent as
        /// "80.00". The reader is closed in finally even if a request throws.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Ins.cmd.CommandText = "select sptm,spmc,ggxh,dw,jj,sj from spzlb where id>10";
            Ins.reader = Ins.cmd.ExecuteReader();
            try
            {
                while (Ins.reader.Read())
                {
                    VarPost.Clear();
                    VarPost.Add("type", "upload");
                    VarPost.Add("sptm", Convert.ToString(Ins.reader.GetValue(0)));
                    VarPost.Add("spmc", Convert.ToString(Ins.reader.GetValue(1)));
                    VarPost.Add("ggxh", Convert.ToString(Ins.reader.GetValue(2)));
                    VarPost.Add("dw", Convert.ToString(Ins.reader.GetValue(3)));
                    double jj;
                    double sj;
                    double.TryParse(Convert.ToString(Ins.reader.GetValue(4)), out jj);
                    double.TryParse(Convert.ToString(Ins.reader.GetValue(5)), out sj);
                    VarPost.Add("jj", (sj * 0.8).ToString("f2"));
                    VarPost.Add("sj", sj.ToString("f2"));
                    byRemoteInfo = web.UploadValues("http://www.goods-data.example/admin/spzlb.php", "POST", VarPost);
                }
            }
            finally
            {
                Ins.reader.Close();
            }
        }

        private void txt_col_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicking the column box switches the focus mode to the user-chosen column.
            rb_user.Checked = true;
        }

        private void txt_col_TextChanged(object sender, EventArgs e)
        {
            int col;
            // Only values from 1 to Cols−1 (1–7 here) are accepted; anything else leaves pcol at
            // its previous value.
            if (int.TryParse(txt_col.Text.Trim(), out col) && col > 0 && col < grid1.Cols)
            {
                pcol = col;
            }
        }
    }
}
