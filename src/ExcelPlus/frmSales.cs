/*
 * Sales navigation panel shown as an MDI child. Six image buttons each open one sales-related
 * window, and each button is enabled only when the current operator holds the matching permission.
 * SetAuthority runs on Load and again from the login dialog, through the IAuthority interface,
 * after the operator changes. Each click handler first tries to bring an already open window with
 * the same WindowId to the front, and creates a new form only when that call returns false.
 */
using System;
using System.Windows.Forms;

namespace ExcelPlus
{
    public class frmSales : MdiChildForm, IAuthority
    {
        private global::System.ComponentModel.IContainer components;

        private global::ExcelPlus.UserControls.ImageButton btn_xsdhd;

        private global::ExcelPlus.UserControls.ImageButton btn_xsthd;

        private global::ExcelPlus.UserControls.ImageButton btn_xsskd;

        private global::ExcelPlus.UserControls.ImageButton btn_spkc;

        private global::System.Windows.Forms.PictureBox pictureBox2;

        private global::System.Windows.Forms.PictureBox pictureBox3;

        private global::ExcelPlus.UserControls.ImageButton btn_xsckd;

        private global::System.Windows.Forms.PictureBox pictureBox1;

        private global::System.Windows.Forms.PictureBox pictureBox4;

        private global::ExcelPlus.UserControls.ImageButton btn_possy;

        /// <summary>
        /// The WindowId passed to the base identifies this panel among the MDI children.
        /// </summary>
        public frmSales()
            : base(WindowId.nav销售)
        {
            InitializeComponent();
        }

        private void frmSales_Load(object sender, global::System.EventArgs e)
        {
            SetAuthority();
        }

        public void SetAuthority()
        {
            // The index returned through out is not used; only the true or false result sets each
            // button's Enabled state. For example, an operator without the 销售退货单 permission gets
            // btn_xsthd disabled.
            int authorityIndex;
            if (Operator.GetOPAuthorityIndex("销售订货单", out authorityIndex))
            {
                btn_xsdhd.Enabled = true;
            }
            else
            {
                btn_xsdhd.Enabled = false;
            }
            if (Operator.GetOPAuthorityIndex("销售出库单", out authorityIndex))
            {
                btn_xsckd.Enabled = true;
            }
            else
            {
                btn_xsckd.Enabled = false;
            }
            if (Operator.GetOPAuthorityIndex("POS销售", out authorityIndex))
            {
                btn_possy.Enabled = true;
            }
            else
            {
                btn_possy.Enabled = false;
            }
            if (Operator.GetOPAuthorityIndex("商品库存", out authorityIndex))
            {
                btn_spkc.Enabled = true;
            }
            else
            {
                btn_spkc.Enabled = false;
            }
            if (Operator.GetOPAuthorityIndex("销售退货单", out authorityIndex))
            {
                btn_xsthd.Enabled = true;
            }
            else
            {
                btn_xsthd.Enabled = false;
            }
            if (Operator.GetOPAuthorityIndex("销售收款单", out authorityIndex))
            {
                btn_xsskd.Enabled = true;
            }
            else
            {
                btn_xsskd.Enabled = false;
            }
        }

        private void btn_xsdhd_Click(object sender, global::System.EventArgs e)
        {
            // A new order window is created only when BringMdiFormToFront returns false for its
            // WindowId, so repeated clicks reuse an open window whenever that call finds one.
            if (!Ins.BringMdiFormToFront(WindowId.pic销售订单))
            {
                frmSalesOrder form = new frmSalesOrder();
                form.Show();
            }
        }

        private void btn_xsckd_Click(object sender, global::System.EventArgs e)
        {
            if (!Ins.BringMdiFormToFront(WindowId.pic销售出库单))
            {
                frmSalesDelivery form = new frmSalesDelivery();
                form.Show();
            }
        }

        /// <summary>
        /// InitializeComponent wires this handler to btn_possy; the handler name differs from the
        /// button name.
        /// </summary>
        private void btn_posxs_Click(object sender, global::System.EventArgs e)
        {
            if (!Ins.BringMdiFormToFront(WindowId.pic收银))
            {
                frmCashier form = new frmCashier();
                form.Show();
            }
        }

        private void btn_xsthd_Click(object sender, global::System.EventArgs e)
        {
            if (!Ins.BringMdiFormToFront(WindowId.pic销售退货单))
            {
                frmSalesReturn form = new frmSalesReturn();
                form.Show();
            }
        }

        private void btn_xsskd_Click(object sender, global::System.EventArgs e)
        {
            if (!Ins.BringMdiFormToFront(WindowId.pic销售收款单))
            {
                frmSalesReceipt form = new frmSalesReceipt();
                form.Show();
            }
        }

        private void btn_spkc_Click(object sender, global::System.EventArgs e)
        {
            if (!Ins.BringMdiFormToFront(WindowId.pic商品库存))
            {
                frmStock form = new frmStock();
                form.Show();
            }
        }

        /// <summary>
        /// Releases the designer components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons and picture boxes use Anchor None, so they keep their relative place when the
        /// panel is resized. The picture boxes are bracketed by BeginInit and EndInit so their
        /// properties are applied as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(frmSales));
            btn_xsdhd = new global::ExcelPlus.UserControls.ImageButton();
            btn_xsthd = new global::ExcelPlus.UserControls.ImageButton();
            btn_xsskd = new global::ExcelPlus.UserControls.ImageButton();
            btn_spkc = new global::ExcelPlus.UserControls.ImageButton();
            pictureBox2 = new global::System.Windows.Forms.PictureBox();
            pictureBox3 = new global::System.Windows.Forms.PictureBox();
            pictureBox1 = new global::System.Windows.Forms.PictureBox();
            pictureBox4 = new global::System.Windows.Forms.PictureBox();
            btn_possy = new global::ExcelPlus.UserControls.ImageButton();
            btn_xsckd = new global::ExcelPlus.UserControls.ImageButton();
            ((global::System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)pictureBox4).BeginInit();
            SuspendLayout();
            btn_xsdhd.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            btn_xsdhd.BackColor = global::System.Drawing.Color.Transparent;
            btn_xsdhd.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Center;
            btn_xsdhd.ButtonState = global::ExcelPlus.UserControls.ImageButtonState.normal;
            btn_xsdhd.Font = new global::System.Drawing.Font("新宋体", 11f);
            btn_xsdhd.Img = (global::System.Drawing.Image)resources.GetObject("btn_xsdhd.Img");
            btn_xsdhd.ImgMargin = 3;
            btn_xsdhd.Location = new global::System.Drawing.Point(0, 106);
            btn_xsdhd.Name = "btn_xsdhd";
            btn_xsdhd.Size = new global::System.Drawing.Size(134, 150);
            btn_xsdhd.TabIndex = 0;
            btn_xsdhd.Text = "销售订单";
            btn_xsdhd.Click += new global::System.EventHandler(btn_xsdhd_Click);
            btn_xsthd.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            btn_xsthd.BackColor = global::System.Drawing.Color.Transparent;
            btn_xsthd.ButtonState = global::ExcelPlus.UserControls.ImageButtonState.normal;
            btn_xsthd.Font = new global::System.Drawing.Font("新宋体", 11f);
            btn_xsthd.Img = (global::System.Drawing.Image)resources.GetObject("btn_xsthd.Img");
            btn_xsthd.ImgMargin = 3;
            btn_xsthd.Location = new global::System.Drawing.Point(653, 28);
            btn_xsthd.Name = "btn_xsthd";
            btn_xsthd.Size = new global::System.Drawing.Size(102, 118);
            btn_xsthd.TabIndex = 2;
            btn_xsthd.Text = "销售退货单";
            btn_xsthd.Click += new global::System.EventHandler(btn_xsthd_Click);
            btn_xsskd.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            btn_xsskd.BackColor = global::System.Drawing.Color.Transparent;
            btn_xsskd.ButtonState = global::ExcelPlus.UserControls.ImageButtonState.normal;
            btn_xsskd.Font = new global::System.Drawing.Font("新宋体", 11f);
            btn_xsskd.Img = (global::System.Drawing.Image)resources.GetObject("btn_xsskd.Img");
            btn_xsskd.ImgMargin = 3;
            btn_xsskd.Location = new global::System.Drawing.Point(641, 231);
            btn_xsskd.Name = "btn_xsskd";
            btn_xsskd.Size = new global::System.Drawing.Size(134, 150);
            btn_xsskd.TabIndex = 3;
            btn_xsskd.Text = "销售收款单";
            btn_xsskd.Click += new global::System.EventHandler(btn_xsskd_Click);
            btn_spkc.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            btn_spkc.BackColor = global::System.Drawing.Color.Transparent;
            btn_spkc.ButtonState = global::ExcelPlus.UserControls.ImageButtonState.normal;
            btn_spkc.Font = new global::System.Drawing.Font("新宋体", 11f);
            btn_spkc.Img = (global::System.Drawing.Image)resources.GetObject("btn_spkc.Img");
            btn_spkc.ImgMargin = 3;
            btn_spkc.Location = new global::System.Drawing.Point(399, 106);
            btn_spkc.Name = "btn_spkc";
            btn_spkc.Size = new global::System.Drawing.Size(134, 150);
            btn_spkc.TabIndex = 4;
            btn_spkc.Text = "商品库存";
            btn_spkc.Click += new global::System.EventHandler(btn_spkc_Click);
            pictureBox2.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            pictureBox2.BackColor = global::System.Drawing.Color.Transparent;
            pictureBox2.Image = (global::System.Drawing.Image)resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new global::System.Drawing.Point(524, 83);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new global::System.Drawing.Size(100, 50);
            pictureBox2.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox2.TabIndex = 6;
            pictureBox2.TabStop = false;
            pictureBox3.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            pictureBox3.BackColor = global::System.Drawing.Color.Transparent;
            pictureBox3.Image = (global::System.Drawing.Image)resources.GetObject("pictureBox3.Image");
            pictureBox3.Location = new global::System.Drawing.Point(524, 231);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new global::System.Drawing.Size(100, 50);
            pictureBox3.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox3.TabIndex = 7;
            pictureBox3.TabStop = false;
            pictureBox1.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            pictureBox1.BackColor = global::System.Drawing.Color.Transparent;
            pictureBox1.Image = (global::System.Drawing.Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new global::System.Drawing.Point(302, 231);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new global::System.Drawing.Size(100, 50);
            pictureBox1.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 10;
            pictureBox1.TabStop = false;
            pictureBox4.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            pictureBox4.BackColor = global::System.Drawing.Color.Transparent;
            pictureBox4.Image = (global::System.Drawing.Image)resources.GetObject("pictureBox4.Image");
            pictureBox4.Location = new global::System.Drawing.Point(302, 83);
            pictureBox4.Name = "pictureBox4";
            pictureBox4.Size = new global::System.Drawing.Size(100, 50);
            pictureBox4.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox4.TabIndex = 11;
            pictureBox4.TabStop = false;
            btn_possy.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            btn_possy.BackColor = global::System.Drawing.Color.Transparent;
            btn_possy.ButtonState = global::ExcelPlus.UserControls.ImageButtonState.normal;
            btn_possy.Font = new global::System.Drawing.Font("新宋体", 11f);
            btn_possy.Img = (global::System.Drawing.Image)resources.GetObject("btn_possy.Img");
            btn_possy.ImgMargin = 3;
            btn_possy.Location = new global::System.Drawing.Point(162, 229);
            btn_possy.Name = "btn_possy";
            btn_possy.Size = new global::System.Drawing.Size(134, 150);
            btn_possy.TabIndex = 9;
            btn_possy.Text = "POS销售";
            btn_possy.Click += new global::System.EventHandler(btn_posxs_Click);
            btn_xsckd.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            btn_xsckd.BackColor = global::System.Drawing.Color.Transparent;
            btn_xsckd.ButtonState = global::ExcelPlus.UserControls.ImageButtonState.normal;
            btn_xsckd.Font = new global::System.Drawing.Font("新宋体", 11f);
            btn_xsckd.Img = (global::System.Drawing.Image)resources.GetObject("btn_xsckd.Img");
            btn_xsckd.ImgMargin = 3;
            btn_xsckd.Location = new global::System.Drawing.Point(162, 10);
            btn_xsckd.Name = "btn_xsckd";
            btn_xsckd.Size = new global::System.Drawing.Size(134, 150);
            btn_xsckd.TabIndex = 8;
            btn_xsckd.Text = "销售出库单";
            btn_xsckd.Click += new global::System.EventHandler(btn_xsckd_Click);
            AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 12f);
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            BackColor = global::System.Drawing.SystemColors.Control;
            base.ClientSize = new global::System.Drawing.Size(778, 393);
            base.Controls.Add(btn_spkc);
            base.Controls.Add(pictureBox1);
            base.Controls.Add(btn_xsckd);
            base.Controls.Add(pictureBox4);
            base.Controls.Add(pictureBox3);
            base.Controls.Add(btn_possy);
            base.Controls.Add(pictureBox2);
            base.Controls.Add(btn_xsdhd);
            base.Controls.Add(btn_xsskd);
            base.Controls.Add(btn_xsthd);
            base.Name = "frmSales";
            Text = "frm_picPurchase";
            base.Load += new global::System.EventHandler(frmSales_Load);
            ((global::System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)pictureBox4).EndInit();
            ResumeLayout(false);
        }
    }
}
