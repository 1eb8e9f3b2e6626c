/*
 * Custom-drawn WinForms control that paints a fixed, table-like layout: a filled title bar, three
 * headed sections, and rows of shaded label cells set in two columns. OnCreateControl derives the
 * drawing area xRect and the second column's left edge xCenter from the client size. OnPaint then
 * walks a running y coordinate down the control, drawing each heading, row and separator from that
 * geometry. It shares one StringFormat field and switches its horizontal alignment between
 * headings and labels, and all text is fixed in code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExcelPlus
{
    class StylePanel : Control
    {
        SolidBrush redBrush;
        SolidBrush lineBrush, stringBrush, bgBrush;
        Font titleFont;
        /// <summary>
        /// Layout sizes in pixels: each row is lineHeight tall, the title bar titleHeight tall, and
        /// each label cell itemWidth wide.
        /// </summary>
        int lineHeight = 23;
        int titleHeight = 30;
        int itemWidth = 88;
        /// <summary>
        /// xOffset is the left and right margin and yOffset the top margin, both set in the
        /// constructor.
        /// </summary>
        int xOffset, yOffset, xWidth;
        /// <summary>
        /// LineAlignment Far puts text at the bottom of its cell; Alignment is Far for labels,
        /// right-aligned against the cell border, and is switched to Near only while a section
        /// heading is drawn.
        /// </summary>
        StringFormat sformat;
        public StylePanel()
        {
            // UserPaint with AllPaintingInWmPaint has the whole control, background included,
            // painted in OnPaint, and OptimizedDoubleBuffer draws it off-screen first so redraws
            // do not flicker.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            titleFont = new Font("宋体", 12f, FontStyle.Bold);
            xOffset = 18;
            yOffset = 8;
            sformat = new StringFormat();
            sformat.LineAlignment = StringAlignment.Far;
            sformat.Alignment = StringAlignment.Far;
        }
        Rectangle xRect;
        protected override void OnCreateControl()
        {
            this.SizeChanged += new EventHandler(this.StylePanel_SizeChanged);
            // The drawing area keeps an xOffset margin on both sides and starts yOffset from the
            // top; xRect and xCenter are computed only here, from the client size at creation.
            xRect = new Rectangle(xOffset, yOffset, ClientRectangle.Width - 2 * xOffset, ClientRectangle.Height - yOffset);
            // The second column starts at 55% of the area width: a 500-pixel-wide control gives an
            // area 464 wide starting at 18, so xCenter = 18 + (int)(464 * 0.55) = 18 + 255 = 273.
            xCenter = xRect.Left + (int)(xRect.Width * 0.55);
            // Queues a repaint so the next paint uses the geometry just computed.
            Invalidate();
            base.OnCreateControl();
        }
        /// <summary>
        /// The handler body is empty, so resizing does not update xRect or xCenter.
        /// </summary>
        private void StylePanel_SizeChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// x and y are the running paint position, reset at the start of each OnPaint; fact is the
        /// row count of the current section and sets how far the vertical column separators reach.
        /// </summary>
        int x, y, xCenter, mx, fact;
        protected override void OnPaint(PaintEventArgs e)
        {
            x = xOffset;
            y = yOffset;
            // The side borders start at titleHeight and run to the bottom of xRect.
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(x, titleHeight), new Point(x, xRect.Bottom));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xRect.Right, titleHeight), new Point(xRect.Right, xRect.Bottom));
            // The title bar spans the area width at the top margin, and its text is drawn 10
            // pixels below the bar's top.
            e.Graphics.FillRectangle(Brushes.SteelBlue, xOffset, y, xRect.Width, titleHeight);

            e.Graphics.DrawString("以下项目带*的为必填项", titleFont, Brushes.White, x, y + 10);
            // With the default sizes y is now 8 + 30 = 38, the top of the first section heading.
            y += titleHeight;
            // This section has four rows, so its column separators reach 4 * 23 = 92 pixels down.
            fact = 4;
            // Headings are left-aligned; alignment goes back to Far right after, so the row labels
            // that follow are right-aligned.
            sformat.Alignment = StringAlignment.Near;
            e.Graphics.DrawString("基础项目", this.Font, Brushes.OliveDrab, new Rectangle(x, y, itemWidth, lineHeight), sformat);
            y += lineHeight;
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y), new Point(xRect.Right, y));
            sformat.Alignment = StringAlignment.Far;
            // Three vertical separators: the right edge of the left label cell, the left edge of
            // the right label cell at xCenter, and that cell's right edge; the areas beside the
            // label cells stay blank.
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset + itemWidth, y), new Point(xOffset + itemWidth, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xCenter, y), new Point(xCenter, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xCenter + itemWidth, y), new Point(xCenter + itemWidth, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y), new Point(xRect.Right, y));

            // Each label cell is filled one pixel inside its grid lines so the lines stay visible,
            // then its label is drawn at the cell's bottom right.
            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("品名：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("尺码组：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);

            // A horizontal line closes each row before y moves down to the next one.
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));
            y += lineHeight;
            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("款号(货号)：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("商品分类：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));

            y += lineHeight;
            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("单位：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("品牌：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));

            y += lineHeight;
            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("适应季节：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("供应商：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));

            y += lineHeight;
            // The stock section has a single row, so its separators reach only 23 pixels.
            fact = 1;
            sformat.Alignment = StringAlignment.Near;
            // This heading is laid out across the full control width, since its text is longer
            // than one label cell.
            e.Graphics.DrawString("库存量（在下面的表格中可以单独设置）", this.Font, Brushes.OliveDrab, new Rectangle(x, y, this.Width, lineHeight), sformat);
            y += lineHeight;
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y), new Point(xRect.Right, y));
            sformat.Alignment = StringAlignment.Far;
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset + itemWidth, y), new Point(xOffset + itemWidth, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xCenter, y), new Point(xCenter, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xCenter + itemWidth, y), new Point(xCenter + itemWidth, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y), new Point(xRect.Right, y));

            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("库存下限：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("库存上限：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));

            y += lineHeight;
            // The price section goes back to four rows.
            fact = 4;
            sformat.Alignment = StringAlignment.Near;
            e.Graphics.DrawString("参考价格", this.Font, Brushes.OliveDrab, new Rectangle(x, y, itemWidth, lineHeight), sformat);
            y += lineHeight;
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y), new Point(xRect.Right, y));
            // Restoring Far here also leaves sformat as the constructor set it when painting ends.
            sformat.Alignment = StringAlignment.Far;
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset + itemWidth, y), new Point(xOffset + itemWidth, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xCenter, y), new Point(xCenter, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xCenter + itemWidth, y), new Point(xCenter + itemWidth, fact * lineHeight + y));
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y), new Point(xRect.Right, y));

            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("进价：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("吊牌价：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));

            y += lineHeight;
            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("售价：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("所需积分：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));

            y += lineHeight;
            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("参与打折：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("最高进价：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));

            y += lineHeight;
            e.Graphics.FillRectangle(Brushes.AliceBlue, xOffset + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("参与积分：", this.Font, Brushes.Black, new Rectangle(x, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.FillRectangle(Brushes.AliceBlue, xCenter + 1, y + 1, itemWidth - 1, lineHeight - 1);
            e.Graphics.DrawString("最低售价：", this.Font, Brushes.Black, new Rectangle(xCenter, y, itemWidth, lineHeight + mx), sformat);
            e.Graphics.DrawLine(Pens.OliveDrab, new Point(xOffset, y + lineHeight), new Point(xRect.Right, y + lineHeight));
            // With the default sizes the last row ends at y = 314, while the side borders stop at
            // xRect.Bottom, which depends on the control's height.
            y += lineHeight;
            // base.OnPaint raises the Paint event after the drawing above, so Paint handlers draw
            // on top of it.
            base.OnPaint(e);
        }

    }
}
