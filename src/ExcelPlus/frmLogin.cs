/*
 * Dialog for switching the current operator. On Load it fills the user list from table yhmmb and
 * preselects the entry matching Operator.Id. The login button checks the typed password against
 * the one read for the chosen entry, loads that user's qx permissions into Operator, and then asks
 * every open MDI child that implements IAuthority to re-apply them. All database access goes
 * through the shared Ins.cmd and Ins.reader, so each reader is closed before the next command
 * runs. While open, the form follows theme colour changes.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;

namespace ExcelPlus
{
    public class frmLogin : FixedDialogBlack
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Windows.Forms.Label label3;

        private global::System.Windows.Forms.ComboBox cmb_user;

        private global::System.Windows.Forms.TextBox txt_password;

        private global::System.Windows.Forms.Label label2;

        private global::System.Windows.Forms.Label label1;

        private global::System.Windows.Forms.Button btn_exit;

        private global::System.Windows.Forms.Button btn_login;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Load subscribed this handler to Theme.ColorChanged; removing it here stops later
            // colour changes from calling SetTheme on a disposed form.
            Theme.ColorChanged -= new System.EventHandler(Theme_ColorChanged);
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            label3 = new global::System.Windows.Forms.Label();
            cmb_user = new global::System.Windows.Forms.ComboBox();
            txt_password = new global::System.Windows.Forms.TextBox();
            label2 = new global::System.Windows.Forms.Label();
            label1 = new global::System.Windows.Forms.Label();
            btn_exit = new global::System.Windows.Forms.Button();
            btn_login = new global::System.Windows.Forms.Button();
            SuspendLayout();
            label3.BackColor = global::System.Drawing.Color.RoyalBlue;
            label3.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            label3.Font = new global::System.Drawing.Font("宋体", 12f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 134);
            label3.ForeColor = global::System.Drawing.Color.Snow;
            label3.Location = new global::System.Drawing.Point(0, 30);
            label3.Name = "label3";
            label3.Size = new global::System.Drawing.Size(326, 52);
            label3.TabIndex = 14;
            label3.Text = "系统登录";
            label3.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            cmb_user.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmb_user.FormattingEnabled = true;
            cmb_user.Location = new global::System.Drawing.Point(110, 98);
            cmb_user.Name = "cmb_user";
            cmb_user.Size = new global::System.Drawing.Size(171, 20);
            cmb_user.TabIndex = 13;
            cmb_user.SelectedIndexChanged += new global::System.EventHandler(cmb_user_SelectedIndexChanged);
            cmb_user.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(cmb_user_KeyPress);
            txt_password.Location = new global::System.Drawing.Point(110, 133);
            txt_password.Name = "txt_password";
            txt_password.PasswordChar = '*';
            txt_password.Size = new global::System.Drawing.Size(171, 21);
            txt_password.TabIndex = 12;
            label2.AutoSize = true;
            label2.BackColor = global::System.Drawing.Color.Transparent;
            label2.Location = new global::System.Drawing.Point(46, 136);
            label2.Name = "label2";
            label2.Size = new global::System.Drawing.Size(41, 12);
            label2.TabIndex = 11;
            label2.Text = "密码：";
            label1.AutoSize = true;
            label1.BackColor = global::System.Drawing.Color.Transparent;
            label1.Location = new global::System.Drawing.Point(46, 101);
            label1.Name = "label1";
            label1.Size = new global::System.Drawing.Size(41, 12);
            label1.TabIndex = 10;
            label1.Text = "用户：";
            btn_exit.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            btn_exit.Location = new global::System.Drawing.Point(206, 166);
            btn_exit.Name = "btn_exit";
            btn_exit.Size = new global::System.Drawing.Size(75, 23);
            btn_exit.TabIndex = 9;
            btn_exit.Text = "取消";
            btn_exit.UseVisualStyleBackColor = true;
            btn_exit.Click += new global::System.EventHandler(btn_exit_Click);
            btn_login.Location = new global::System.Drawing.Point(110, 166);
            btn_login.Name = "btn_login";
            btn_login.Size = new global::System.Drawing.Size(75, 23);
            btn_login.TabIndex = 8;
            btn_login.Text = "登录";
            btn_login.UseVisualStyleBackColor = true;
            btn_login.Click += new global::System.EventHandler(btn_login_Click);
            base.AcceptButton = btn_login;
            base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            base.CancelButton = btn_exit;
            base.ClientSize = new global::System.Drawing.Size(326, 203);
            base.Controls.Add(label3);
            base.Controls.Add(cmb_user);
            base.Controls.Add(txt_password);
            base.Controls.Add(label2);
            base.Controls.Add(label1);
            base.Controls.Add(btn_exit);
            base.Controls.Add(btn_login);
            base.Icon = (global::System.Drawing.Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmLogin";
            base.ShowIcon = true;
            base.ShowInTaskbar = false;
            Text = "更换操作员";
            Load += new global::System.EventHandler(frmLogin_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        public frmLogin()
        {
            InitializeComponent();
        }

        private void frmLogin_Load(object sender, global::System.EventArgs e)
        {
            // Each row becomes a UserPassword holding id, display name and stored password, so
            // CheckPassword can compare passwords without another query.
            Ins.cmd.CommandText = "select id,xm, mm from yhmmb";
            Ins.reader = Ins.cmd.ExecuteReader();
            while (Ins.reader.Read())
            {
                cmb_user.Items.Add(new UserPassword(global::System.Convert.ToInt32(Ins.reader.GetValue(0)), global::System.Convert.ToString(Ins.reader.GetValue(1)), global::System.Convert.ToString(Ins.reader.GetValue(2))));
            }
            Ins.reader.Close();
            // If no entry matches Operator.Id, nothing is selected and SelectedIndex stays -1,
            // which btn_login_Click rejects.
            foreach (UserPassword item in cmb_user.Items)
            {
                if (item.Id == Operator.Id)
                {
                    cmb_user.SelectedItem = item;
                    break;
                }
            }
            Theme.ColorChanged += new System.EventHandler(Theme_ColorChanged);
            SetTheme();
        }

        private void Theme_ColorChanged(object sender, EventArgs e)
        {
            SetTheme();
        }

        public void SetTheme()
        {
            this.label3.BackColor = Theme.C_主色调;
            this.BackColor = Theme.C_浅色调;
        }

        private void btn_login_Click(object sender, global::System.EventArgs e)
        {
            if (cmb_user.SelectedIndex == -1)
            {
                MessageBox.Show("请选择操作员！", "Excel服装进销存", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                cmb_user.Focus();
            }
            else if (CheckPassword())
            {
                // Permissions have just changed, so open child windows such as frmSales enable or
                // disable their buttons for the new operator.
                foreach (global::System.Windows.Forms.Control control in Ins.FMain.MdiChildren)
                {
                    if (control is IAuthority)
                    {
                        (control as IAuthority).SetAuthority();
                    }
                }
                Close();
            }
            else
            {
                MessageBox.Show("密码错误，请重新输入密码！", "Excel服装进销存", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txt_password.SelectAll();
                txt_password.Focus();
            }
        }

        public bool CheckPassword()
        {
            UserPassword userPassword = (UserPassword)cmb_user.SelectedItem;
            // String.Equals is an exact, case-sensitive comparison with the text typed in the box.
            if (userPassword.Password.Equals(txt_password.Text))
            {
                Ins.cmd.CommandText = "select qx from yhmmb where id = " + userPassword.Id;
                Ins.reader = Ins.cmd.ExecuteReader();
                if (Ins.reader.Read())
                {
                    try
                    {
                        // qx is read as a byte array; a value of any other type becomes null
                        // through the as cast before TranslateToAuts receives it.
                        byte[] buffer = Ins.reader.GetValue(0) as byte[];
                        Operator.Authorities = Operator.TranslateToAuts(buffer);
                        Operator.Id = userPassword.Id;
                        Operator.Name = userPassword.Name;
                        Ins.FMain.lbl_login.Text = "操作员：" + Operator.Name;
                    }
                    catch
                    {
                        // Any exception while translating or applying the permissions is reported
                        // to the caller as a failed login.
                        Ins.reader.Close();
                        return false;
                    }
                    Ins.reader.Close();
                }
                return true;
            }
            return false;
        }

        private void btn_exit_Click(object sender, global::System.EventArgs e)
        {
            Close();
        }

        private void cmb_user_KeyPress(object sender, global::System.Windows.Forms.KeyPressEventArgs e)
        {
            // Every key press is marked handled and the text is cleared, so typed characters are
            // discarded.
            cmb_user.Text = null;
            e.Handled = true;
        }

        private void cmb_user_SelectedIndexChanged(object sender, global::System.EventArgs e)
        {
            // Choosing a user moves the caret to the password box; this also fires when Load
            // preselects the current operator.
            if (cmb_user.SelectedIndex > -1)
            {
                txt_password.Select();
                txt_password.Focus();
            }
        }
    }
}
