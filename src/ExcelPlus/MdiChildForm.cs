using System.Windows.Forms;

namespace ExcelPlus
{
    /// <summary>
    /// 窗口编号，每个编号同时只开一个窗口
    /// </summary>
    public enum WindowId
    {
        nav销售,
        pic销售订单,
        pic销售出库单,
        pic收银,
        pic销售退货单,
        pic销售收款单,
        pic商品库存,
        pic商品资料,
        pic进货订单,
        pic进货单,
        pic进货退货单
    }

    /// <summary>
    /// 主窗口的 MDI 子窗口，知道自己的编号
    /// </summary>
    public class MdiChildForm : Form
    {
        /// <summary>
        /// Id is set once here and its setter is private, so a window's number never changes
        /// afterwards.
        /// </summary>
        public MdiChildForm(WindowId id)
        {
            Id = id;
            MdiParent = Ins.FMain;
        }

        public WindowId Id { get; private set; }
    }
}
