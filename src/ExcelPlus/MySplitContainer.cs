using System.Windows.Forms;

namespace ExcelPlus
{
    /// <summary>
    /// 快捷输入法窗口的分隔容器
    /// </summary>
    public class MySplitContainer : SplitContainer
    {
    }
}
