using System.Windows.Forms;
using FlexCell;

namespace ExcelPlus
{
    /// <summary>
    /// 单据窗口：接收快捷输入法选好的商品，每个商品一行（编号、单价、数量）
    /// </summary>
    public class qwetagv : qweaar
    {
        internal Grid grid1;

        public qwetagv(qwerqi id, string title)
            : base(id)
        {
            Text = title;
            grid1 = new Grid();
            grid1.Dock = DockStyle.Fill;
            grid1.Rows = 1;
            grid1.Cols = 4;
            grid1.Cell(0, 1).Text = "商品编号";
            grid1.Cell(0, 2).Text = "单价";
            grid1.Cell(0, 3).Text = "数量";
            Controls.Add(grid1);
        }

        public void InputHelper(fgsfdgs args)
        {
            for (int i = 0; i < args.Id.Count; i++)
            {
                grid1.Rows++;
                int row = grid1.Rows - 1;
                grid1.Cell(row, 1).Text = args.Id[i].ToString();
                grid1.Cell(row, 2).Text = args.Price[i].ToString();
                grid1.Cell(row, 3).Text = args.Quantity[i].ToString();
            }
        }
    }

    public class qwetm : qwetagv
    {
        public qwetm() : base(qwerqi.pic销售订单, "销售订单") { }
    }

    public class qwetn : qwetagv
    {
        public qwetn() : base(qwerqi.pic销售出库单, "销售出库单") { }
    }

    public class qwerqk : qwetagv
    {
        public qwerqk() : base(qwerqi.pic收银, "POS销售") { }
    }

    public class qwetagq : qwetagv
    {
        public qwetagq() : base(qwerqi.pic销售退货单, "销售退货单") { }
    }

    public class qwerql : qwetagv
    {
        public qwerql() : base(qwerqi.pic进货订单, "进货订单") { }
    }

    public class qwerqx : qwetagv
    {
        public qwerqx() : base(qwerqi.pic进货单, "进货单") { }
    }

    public class qwerqc : qwetagv
    {
        public qwerqc() : base(qwerqi.pic进货退货单, "进货退货单") { }
    }

    public class qwetag : qweaar
    {
        public qwetag() : base(qwerqi.pic销售收款单) { Text = "销售收款单"; }
    }

    public class qwetf : qweaar
    {
        public qwetf() : base(qwerqi.pic商品库存) { Text = "商品库存"; }
    }
}
