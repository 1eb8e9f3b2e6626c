using System.Windows.Forms;

namespace ExcelPlus
{
    /// <summary>
    /// 无参数的委托，用于 Invoke 到界面线程
    /// </summary>
    public delegate void DEG();

    static class qwerty
    {
        /// <summary>
        /// 消息框的标题
        /// </summary>
        public static string a
        {
            get { return Application.ProductName; }
        }
    }
}
