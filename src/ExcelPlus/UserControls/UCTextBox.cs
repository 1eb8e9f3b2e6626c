/*
 * Wraps a borderless TextBox in a user control that draws a black underline, passes colors, font
 * and text to the inner box, and guards its content. Setting Id records the current text. On
 * leaving the box, unless CancelValidateText is set, different text is put back to that recorded
 * value, and the setText flag keeps TextChangedEvent from firing for that reset. ProcessCmdKey
 * hides ObjectControl with Esc or focuses it with the down key while it is visible, and otherwise
 * moves focus on Enter.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ExcelPlus.UserControls
{
    class UCTextBox : UserControl
    {
        private Control objectControl;

        private string textByAutoSelected;

        private TextBox textBox1;

        public bool CancelValidateText
        {
            get { return cancelValidateText; }
            set { cancelValidateText = value; }
        }

        /// <summary>
        /// These styles, including transparent back-color support, are set before
        /// InitializeComponent assigns Color.Transparent to BackColor; without that style, Control
        /// throws on a transparent back color.
        /// </summary>
        public UCTextBox()
        {
            //双缓冲控件使之不发生闪烁
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            //可设置透明背景
            SetStyle(
                System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();


            textBox1.Font = this.Font;
            // The control cannot shrink below the inner box, which is 22 by 21 after
            // InitializeComponent.
            this.MinimumSize = textBox1.Size;
            // The border is removed because OnPaint draws an underline instead.
            textBox1.BorderStyle = BorderStyle.None;
        }
        /// <summary>
        /// 是否取消文本的验证
        /// </summary>
        private bool cancelValidateText;

        /// <summary>
        /// 可自定义的控件
        /// </summary>
        public Control ObjectControl
        {
            get { return objectControl; }
            set { objectControl = value; }
        }

        /// <summary>
        /// 在文本改变时发生
        /// </summary>
        [System.ComponentModel.Description("ExcelPlus:在文本改变时发生")]
        public event TextChangedEventHandler TextChangedEvent;

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Only the reset made in Leave is suppressed; typing or setting the Text property
            // still raises the event.
            if (!setText && TextChangedEvent != null)
                TextChangedEvent(this, e);
        }

        /// <summary>
        /// 是否已经设置了文本的标志
        /// </summary>
        private bool setText;

        private void textBox1_Leave(object sender, EventArgs e)
        {
            // If Id was never set, the recorded text is null, Equals(null) is false, and leaving
            // clears the box.
            if (!cancelValidateText && !textBox1.Text.Equals(textByAutoSelected))
            {
                setText = true;
                textBox1.Text = textByAutoSelected;
                setText = false;
            }
        }

        /// <summary>
        /// 文本框的文本字体颜色
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                textBox1.ForeColor = value;
            }
        }

        /// <summary>
        /// 文本框的背景颜色
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                // A TextBox does not accept a transparent back color, so the inner box falls back
                // to the system Control color while the outer control stays transparent.
                if (value != Color.Transparent)
                {
                    textBox1.BackColor = value;
                }
                else
                {
                    textBox1.BackColor = Color.FromKnownColor(KnownColor.Control);
                }
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                textBox1.Font = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return textBox1.ReadOnly;
            }
            set
            {
                textBox1.ReadOnly = value;
            }
        }

        public TextBox TextBox1
        {
            get { return textBox1; }
            set { textBox1 = value; }
        }

        /// <summary>
        /// 文本框的文本
        /// </summary>
        public override string Text
        {
            get
            {
                return textBox1.Text;
            }
            set
            {
                textBox1.Text = value;
            }
        }

        private long dateTime;

        public long DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }

        public string StringDateTime
        {
            // dateTime is taken as ticks, so the default 0 shows the earliest DateTime value.
            get { return new System.DateTime(dateTime).ToShortDateString(); }
        }

        /// <summary>
        /// 设置Id值时会将当前文本记录为自动选定的文本
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                // The recorded text is whatever the box holds at this moment, so set the text
                // before setting Id.
                textByAutoSelected = textBox1.Text;
            }
        }
        private int id;


        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (objectControl != null && objectControl.Visible)
            {
                if (keyData == Keys.Escape)
                {
                    //Esc隐藏自定义控件
                    objectControl.Visible = false;
                }
                else if ((int)msg.WParam == 40)
                {
                    //下光标键，将光标移到自定义控件上
                    objectControl.Focus();
                }
            }
            else if (keyData == Keys.Return)
            {
                // Moves to the next tab stop on the parent form, going into nested containers and
                // wrapping at the end.
                this.ParentForm.SelectNextControl(this, true, true, true, true);
            }
            // The base call runs for every key, so keys handled above are still passed on to the
            // base processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // The line sits at the inner box's height: 21 pixels, inside the control's default
            // height of 26.
            e.Graphics.DrawLine(Pens.Black, new Point(0, textBox1.Height), new Point(this.Width, textBox1.Height));

            base.OnPaint(e);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(22, 21);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.Leave += new System.EventHandler(this.textBox1_Leave);
            // 
            // UCTextBox
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.textBox1);
            this.Font = new System.Drawing.Font("宋体", 9F);
            this.Name = "UCTextBox";
            this.Size = new System.Drawing.Size(22, 26);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// 文本改变之后发生事件的类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void TextChangedEventHandler(object sender, EventArgs e);
    }
}
