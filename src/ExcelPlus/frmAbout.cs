/*
 * Shows an about dialog with registration state, two web links and a help or register button. On
 * load it uses the number of days since Ins.InstallDate to pick one image from pictureBox2 to
 * pictureBox6, copies it into pictureBox1 and centres it. It then fills the registration labels
 * from Ins and brings either the help button or the register button to the front. The links open
 * pages only when Ins.CheckNetWork returns true.
 */
namespace ExcelPlus
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;

    internal class frmAbout : FixedDialogBlack
    {
        private IContainer components = null;
        private Button button_OK;
        private Label label7;
        private GroupBox groupBox1;
        private Label label10;
        private Label label4;
        private Label label9;
        private LinkLabel linkLabel1;
        private LinkLabel linkLabel2;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private Label label_Version;
        private Label label1;
        private Label label3;
        private PictureBox pictureBox7;
        private Button btn_help;
        private Button button_register;
        private Label label_RegName;
        private Label label_RegState;

        protected internal frmAbout()
        {
            this.InitializeComponent();
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // When the network check fails, nothing happens and no message is shown.
            if (Ins.CheckNetWork())
            {
                Process.Start("http://www.clothing-stock.example/about.html");
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Ins.CheckNetWork())
            {
                Process.Start("http://www.clothing-stock.example/index.html");
            }
        }

        private void frmAbout_Load(object sender, EventArgs e)
        {
            int num;
            // InstallDate is an OLE Automation date, so it goes through FromOADate; only the whole
            // days of the span are used below.
            TimeSpan span = (TimeSpan)(DateTime.Now - DateTime.FromOADate(Ins.InstallDate));
            // The thresholds are strict, so 30 days gives 1, 31 gives 2 and anything over 120
            // gives 5.
            if (span.Days > 120)
            {
                num = 5;
            }
            else if (span.Days > 90)
            {
                num = 4;
            }
            else if (span.Days > 60)
            {
                num = 3;
            }
            else if (span.Days > 30)
            {
                num = 2;
            }
            else
            {
                num = 1;
            }
            // Moves the range 1 to 5 up to 2 to 6, because pictureBox1 is the target and the image
            // sources are pictureBox2 to pictureBox6; 45 days gives 2, then 3, so pictureBox3's
            // image is shown.
            num++;
            // Finds the private field by name through reflection, so renaming any of pictureBox2
            // to pictureBox6 breaks this at run time rather than at compile time.
            object obj2 = base.GetType().GetField("pictureBox" + num.ToString(), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
            this.pictureBox1.Image = (obj2 as PictureBox).Image;
            // pictureBox1 is AutoSize, so it already has the new image's width when it is centred
            // on the client area.
            this.pictureBox1.Location = new Point((base.ClientRectangle.Width - this.pictureBox1.Width) / 2, this.pictureBox1.Location.Y);
            // The registered branch needs at least one registration code check and a non-empty
            // stored code; otherwise a trial line built from Ins.TrialDate is shown.
            if ((Ins.CheckRegCodeTimes > 0) && (Ins.RegCode.Length > 0))
            {
                this.label_RegState.Text = Ins.GetName("jhgt");
                this.label_RegName.Text = Ins.RegName;
                // btn_help and button_register have the same location and size, so bringing one to
                // the front hides the other.
                this.btn_help.BringToFront();
            }
            else
            {
                this.label_RegState.Text = Ins.GetName("lihg");
                this.label_RegName.Text = Ins.GetName("jkhf") + DateTime.FromOADate(Ins.TrialDate).ToShortDateString();
                this.button_register.BringToFront();
            }
            // The labels are AutoSize, so these widths hold only after the Text assignments above.
            // RegName and RegState sit inside groupBox1 and are centred on it, while Version is
            // centred on the form.
            int num2 = this.groupBox1.Width - this.label_RegName.Width;
            this.label_RegName.Location = new Point(num2 / 2, this.label_RegName.Location.Y);
            num2 = this.groupBox1.Width - this.label_RegState.Width;
            this.label_RegState.Location = new Point(num2 / 2, this.label_RegState.Location.Y);
            num2 = base.ClientSize.Width - this.label_Version.Width;
            this.label_Version.Location = new Point(num2 / 2, this.label_Version.Location.Y);
        }

        private void btn_help_Click(object sender, EventArgs e)
        {
            try
            {
                // Any failure to open the help file, such as the file being absent, is silently
                // ignored.
                Process.Start(Application.StartupPath + @"\help.chm");
            }
            catch
            {
            }
        }

        private void btn_register_Click(object sender, EventArgs e)
        {
            qwetagh h = new qwetagh();
            h.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pictureBox2 to pictureBox6 serve only as image sources for the Load handler and sit
        /// below the 0x12a client height, out of view. button_OK is both AcceptButton and
        /// CancelButton, so Enter and Escape both close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(frmAbout));
            this.button_OK = new Button();
            this.label7 = new Label();
            this.groupBox1 = new GroupBox();
            this.label_RegName = new Label();
            this.label_RegState = new Label();
            this.label_Version = new Label();
            this.label4 = new Label();
            this.button_register = new Button();
            this.label9 = new Label();
            this.label10 = new Label();
            this.linkLabel1 = new LinkLabel();
            this.linkLabel2 = new LinkLabel();
            this.pictureBox1 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox4 = new PictureBox();
            this.pictureBox5 = new PictureBox();
            this.pictureBox6 = new PictureBox();
            this.label1 = new Label();
            this.label3 = new Label();
            this.pictureBox7 = new PictureBox();
            this.btn_help = new Button();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            ((ISupportInitialize) this.pictureBox2).BeginInit();
            ((ISupportInitialize) this.pictureBox3).BeginInit();
            ((ISupportInitialize) this.pictureBox4).BeginInit();
            ((ISupportInitialize) this.pictureBox5).BeginInit();
            ((ISupportInitialize) this.pictureBox6).BeginInit();
            ((ISupportInitialize) this.pictureBox7).BeginInit();
            base.SuspendLayout();
            this.button_OK.DialogResult = DialogResult.Cancel;
            this.button_OK.Location = new Point(0x1b, 0x10d);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new Size(0x4c, 0x17);
            this.button_OK.TabIndex = 0;
            this.button_OK.Text = "确定";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new EventHandler(this.btn_ok_Click);
            this.label7.BackColor = SystemColors.ControlDark;
            this.label7.BorderStyle = BorderStyle.Fixed3D;
            this.label7.FlatStyle = FlatStyle.Popup;
            this.label7.Location = new Point(9, 255);
            this.label7.Margin = new Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(0xd7, 2);
            this.label7.TabIndex = 0x1c;
            this.groupBox1.BackColor = Color.Transparent;
            this.groupBox1.Controls.Add(this.label_RegName);
            this.groupBox1.Controls.Add(this.label_RegState);
            this.groupBox1.Location = new Point(9, 0x93);
            this.groupBox1.Margin = new Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(2);
            this.groupBox1.Size = new Size(0xd7, 50);
            this.groupBox1.TabIndex = 0x1d;
            this.groupBox1.TabStop = false;
            this.label_RegName.AutoSize = true;
            this.label_RegName.Location = new Point(0x79, 0x1d);
            this.label_RegName.Name = "label_RegName";
            this.label_RegName.Size = new Size(0x23, 12);
            this.label_RegName.TabIndex = 0x2b;
            this.label_RegName.Text = "xxxxx";
            this.label_RegState.AutoSize = true;
            this.label_RegState.Location = new Point(0x3b, 14);
            this.label_RegState.Name = "label_RegState";
            this.label_RegState.Size = new Size(0x41, 12);
            this.label_RegState.TabIndex = 0x2a;
            this.label_RegState.Text = "未注册用户";
            this.label_Version.AutoSize = true;
            this.label_Version.BackColor = Color.Transparent;
            this.label_Version.Location = new Point(10, 0x45);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new Size(0x95, 12);
            this.label_Version.TabIndex = 30;
            this.label_Version.Text = "Excel服装进销存 V3.37专业版";
            this.label4.AutoSize = true;
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(0x4f, 120);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x4d, 12);
            this.label4.TabIndex = 0x20;
            this.label4.Text = "保留所有权利";
            this.button_register.Location = new Point(0x81, 0x10d);
            this.button_register.Name = "button_register";
            this.button_register.Size = new Size(0x4b, 0x17);
            this.button_register.TabIndex = 0x23;
            this.button_register.Text = "注册";
            this.button_register.UseVisualStyleBackColor = true;
            this.button_register.Click += new EventHandler(this.btn_register_Click);
            this.label9.BackColor = Color.Transparent;
            this.label9.Image = (Image) manager.GetObject("label9.Image");
            this.label9.Location = new Point(0x42, 230);
            this.label9.Name = "label9";
            this.label9.Size = new Size(0x10, 0x10);
            this.label9.TabIndex = 0x25;
            this.label10.BackColor = Color.Transparent;
            this.label10.Image = (Image) manager.GetObject("label10.Image");
            this.label10.Location = new Point(0x42, 0xd1);
            this.label10.Name = "label10";
            this.label10.Size = new Size(0x10, 0x10);
            this.label10.TabIndex = 0x26;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = Color.Transparent;
            this.linkLabel1.CausesValidation = false;
            this.linkLabel1.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel1.LinkColor = Color.Black;
            this.linkLabel1.Location = new Point(0x5c, 0xd3);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(0x35, 12);
            this.linkLabel1.TabIndex = 0x27;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "官方网站";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.BackColor = Color.Transparent;
            this.linkLabel2.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel2.LinkColor = Color.Black;
            this.linkLabel2.Location = new Point(0x5b, 0xe8);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new Size(0x41, 12);
            this.linkLabel2.TabIndex = 40;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "反馈和支持";
            this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.Location = new Point(0x61, 0x87);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x22, 0x10);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0x29;
            this.pictureBox1.TabStop = false;
            this.pictureBox2.Image = (Image) manager.GetObject("pictureBox2.Image");
            this.pictureBox2.Location = new Point(0x10, 0x17e);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(0x10, 0x10);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 0x2a;
            this.pictureBox2.TabStop = false;
            this.pictureBox3.Image = (Image) manager.GetObject("pictureBox3.Image");
            this.pictureBox3.Location = new Point(0x37, 0x17e);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(0x22, 0x10);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox3.TabIndex = 0x2b;
            this.pictureBox3.TabStop = false;
            this.pictureBox4.Image = (Image) manager.GetObject("pictureBox4.Image");
            this.pictureBox4.Location = new Point(0x80, 0x17e);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(0x33, 0x10);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 0x2c;
            this.pictureBox4.TabStop = false;
            this.pictureBox5.Image = (Image) manager.GetObject("pictureBox5.Image");
            this.pictureBox5.Location = new Point(0x15, 0x194);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new Size(0x43, 0x10);
            this.pictureBox5.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox5.TabIndex = 0x2d;
            this.pictureBox5.TabStop = false;
            this.pictureBox6.Image = (Image) manager.GetObject("pictureBox6.Image");
            this.pictureBox6.Location = new Point(0x6d, 0x194);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new Size(0x54, 0x10);
            this.pictureBox6.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox6.TabIndex = 0x2e;
            this.pictureBox6.TabStop = false;
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(0x1b, 0x67);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0xb3, 12);
            this.label1.TabIndex = 0x2f;
            this.label1.Text = "版权所有(c) 2014 明远科技";
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(0x31, 0x56);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x7d, 12);
            this.label3.TabIndex = 0x1f;
            this.label3.Text = "(更新日期：2014-1-8)";
            this.pictureBox7.BackColor = Color.Transparent;
            this.pictureBox7.Image = Properties.Resources._7_48;
            this.pictureBox7.Location = new Point(0x66, 0x21);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new Size(0x20, 0x20);
            this.pictureBox7.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox7.TabIndex = 0x2a;
            this.pictureBox7.TabStop = false;
            this.btn_help.Location = new Point(0x81, 0x10d);
            this.btn_help.Name = "btn_help";
            this.btn_help.Size = new Size(0x4b, 0x17);
            this.btn_help.TabIndex = 0x30;
            this.btn_help.Text = "帮助";
            this.btn_help.UseVisualStyleBackColor = true;
            this.btn_help.Click += new EventHandler(this.btn_help_Click);
            base.AcceptButton = this.button_OK;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.button_OK;
            base.ClientSize = new Size(0xea, 0x12a);
            base.Controls.Add(this.pictureBox7);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.pictureBox6);
            base.Controls.Add(this.pictureBox5);
            base.Controls.Add(this.pictureBox4);
            base.Controls.Add(this.pictureBox3);
            base.Controls.Add(this.pictureBox2);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.linkLabel2);
            base.Controls.Add(this.linkLabel1);
            base.Controls.Add(this.label10);
            base.Controls.Add(this.label9);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label_Version);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.button_OK);
            base.Controls.Add(this.button_register);
            base.Controls.Add(this.btn_help);
            this.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            base.Location = new Point(0, 0);
            base.MaximizeBox = false;
            this.MaximumSize = new Size(0x2f0, 0x2f6);
            base.MinimizeBox = false;
            base.Name = "frmAbout";
            base.ShowInTaskbar = false;
            this.Text = "Excel服装进销存";
            this.Load += new EventHandler(this.frmAbout_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize) this.pictureBox1).EndInit();
            ((ISupportInitialize) this.pictureBox2).EndInit();
            ((ISupportInitialize) this.pictureBox3).EndInit();
            ((ISupportInitialize) this.pictureBox4).EndInit();
            ((ISupportInitialize) this.pictureBox5).EndInit();
            ((ISupportInitialize) this.pictureBox6).EndInit();
            ((ISupportInitialize) this.pictureBox7).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
