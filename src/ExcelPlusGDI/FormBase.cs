using System.Windows.Forms;

namespace ExcelPlusGDI
{
    /// <summary>
    /// 窗口基类：位置由窗口自己设定（FixedDialogBlack 居中，快捷输入法回到上次的位置）
    /// </summary>
    public class FormBase : Form
    {
        public FormBase()
        {
            // Manual, so the Location each derived form sets is kept.
            StartPosition = FormStartPosition.Manual;
        }
    }
}
