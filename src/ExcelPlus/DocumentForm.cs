using System.Windows.Forms;
using FlexCell;

namespace ExcelPlus
{
    /// <summary>
    /// 单据窗口：接收快捷输入法选好的商品，每个商品一行（编号、单价、数量）
    /// </summary>
    public class DocumentForm : MdiChildForm
    {
        internal Grid grid1;

        public DocumentForm(WindowId id, string title)
            : base(id)
        {
            Text = title;
            grid1 = new Grid();
            grid1.Dock = DockStyle.Fill;
            // Row 0 is the header and column 0 is left empty; items go in columns 1 to 3.
            grid1.Rows = 1;
            grid1.Cols = 4;
            grid1.Cell(0, 1).Text = "商品编号";
            grid1.Cell(0, 2).Text = "单价";
            grid1.Cell(0, 3).Text = "数量";
            Controls.Add(grid1);
        }

        public void InputHelper(InputHelperArgs args)
        {
            // Appends one row per item. Id, Price and Quantity are read at the same index, so
            // Price and Quantity need at least Id.Count entries. An empty Id adds nothing.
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

    public class frmSalesOrder : DocumentForm
    {
        public frmSalesOrder() : base(WindowId.pic销售订单, "销售订单") { }
    }

    public class frmSalesDelivery : DocumentForm
    {
        public frmSalesDelivery() : base(WindowId.pic销售出库单, "销售出库单") { }
    }

    public class frmCashier : DocumentForm
    {
        public frmCashier() : base(WindowId.pic收银, "POS销售") { }
    }

    public class frmSalesReturn : DocumentForm
    {
        public frmSalesReturn() : base(WindowId.pic销售退货单, "销售退货单") { }
    }

    public class frmPurchaseOrder : DocumentForm
    {
        public frmPurchaseOrder() : base(WindowId.pic进货订单, "进货订单") { }
    }

    public class frmPurchase : DocumentForm
    {
        public frmPurchase() : base(WindowId.pic进货单, "进货单") { }
    }

    public class frmPurchaseReturn : DocumentForm
    {
        public frmPurchaseReturn() : base(WindowId.pic进货退货单, "进货退货单") { }
    }

    public class frmSalesReceipt : MdiChildForm
    {
        public frmSalesReceipt() : base(WindowId.pic销售收款单) { Text = "销售收款单"; }
    }

    public class frmStock : MdiChildForm
    {
        public frmStock() : base(WindowId.pic商品库存) { Text = "商品库存"; }
    }
}
