/*
 * Base dialog form that, after its designer layout is applied, places itself in the centre of the
 * primary screen's working area; frmLogin derives from it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ExcelPlus
{
    public class FixedDialogBlack : global::ExcelPlusGDI.FormBase
    {
        private global::System.ComponentModel.IContainer components;

        public FixedDialogBlack()
        {
            InitializeComponent();
            Rectangle workingArea = global::System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Example: a working area 1920 wide and a form width of 400 gives X = (1920 - 400) / 2
            // = 760.
            base.Location = new global::System.Drawing.Point((workingArea.Width - base.Width) / 2, (workingArea.Height - base.Height) / 2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new global::System.Drawing.Size(393, 215);
            base.Location = new global::System.Drawing.Point(0, 0);
            base.Name = "FixedDialogBlack";
            base.ShowIcon = false;
            Text = "FixedDialogBlack";
            ResumeLayout(false);
        }
    }
}
