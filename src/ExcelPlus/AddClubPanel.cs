/*
 * Draws a fixed, two-column entry-form grid on a custom-painted control: a filled title bar, then
 * three headed sections whose rows each hold two shaded label cells. The constructor turns on user
 * painting with double buffering and builds the shared StringFormat. OnCreateControl derives the
 * layout rectangle xRect and the right-column edge xCenter from the client size. OnPaint then
 * moves a running y cursor down through the sections, switching the StringFormat between
 * left-aligned headings and right-aligned labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace ExcelPlus
{
	/// <summary>
	/// Summary description for AddClubPanel.
	/// </summary>
	internal class AddClubPanel : System.Windows.Forms.Control
	{
		private SolidBrush redBrush;
		private SolidBrush lineBrush;
		private SolidBrush stringBrush;
		private SolidBrush bgBrush;
		/// <summary>
		/// Height in pixels of every section heading and every row; each step down in OnPaint
		/// advances y by this amount.
		/// </summary>
		private int lineHeight = 23;
		/// <summary>
		/// Height of the title bar; the left and right borders also start at this y value.
		/// </summary>
		private int titleHeight=30;
		private Font titleFont;
		/// <summary>
		/// Width of each label cell; the inner dividers sit at xOffset+itemWidth and at
		/// xCenter+itemWidth.
		/// </summary>
		private int itemWidth=80;
		private int xOffset;
		private int yOffset;
		private int xWidth;
		/// <summary>
		/// A single instance is shared by all DrawString calls, so OnPaint must set its Alignment
		/// before each group of text it draws.
		/// </summary>
		private StringFormat sformat;	
		/// <summary>
		/// Layout area, inset by xOffset on the left and right and by yOffset at the top; it is set
		/// only in OnCreateControl.
		/// </summary>
		private Rectangle xRect;
		private int x;
		private int y;	
		/// <summary>
		/// Left edge of the right-hand column, the horizontal midpoint of xRect.
		/// </summary>
		private int xCenter;
		private int mx;	
		/// <summary>
		/// Number of rows in the section being drawn; each vertical divider is drawn
		/// fact*lineHeight pixels tall.
		/// </summary>
		private int fact;
		public AddClubPanel()
		{
			SetStyle(ControlStyles.UserPaint,true);		
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			titleFont=new Font("宋体",12,FontStyle.Bold);
			xOffset=18;yOffset=8;
			sformat=new StringFormat();
			// With Far on both axes, labels sit at the right and bottom of their cells, next to
			// the value column.
			sformat.LineAlignment=StringAlignment.Far;
			sformat.Alignment=StringAlignment.Far;
			
		}
		protected override void OnCreateControl()
		{			
			this.SizeChanged+=new EventHandler(StylePanel_SizeChanged);
			// For a 400x300 client area this gives xRect = (18, 8, 364, 292), so Right = 382 and
			// Bottom = 300, and xCenter = 18 + 182 = 200.
			xRect=new Rectangle(xOffset,yOffset,this.ClientRectangle.Width-2*xOffset,this.ClientRectangle.Height-yOffset);
			xCenter=xRect.Left+(int)(xRect.Width*0.5);
			// Requests a repaint so the first paint uses the layout just computed.
			this.Invalidate();
			base.OnCreateControl ();
		}
		private void StylePanel_SizeChanged(object sender, EventArgs e)
		{
			
		}
		protected override void OnPaint(PaintEventArgs e)
		{				
			// x and y are fields that keep their values between paints, so they are reset here
			// before the cursor walk starts.
			x=xOffset;
			y=yOffset;
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(x,titleHeight),new Point(x,xRect.Bottom));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xRect.Right,titleHeight),new Point(xRect.Right,xRect.Bottom));
			e.Graphics.FillRectangle(Brushes.SteelBlue,xOffset,y,xRect.Width,titleHeight);
			e.Graphics.DrawString("以下项目带*的为必填项",this.titleFont,Brushes.White,x,y+10);			
			// y is now 38 (8 + 30); the first section heading starts below the title bar.
			y+=titleHeight;
			// The basic section has two rows, so its dividers run from y = 61 down to 61 + 2*23 =
			// 107.
			fact=2;			
			// Section headings are left-aligned; alignment is set back to Far before the labels
			// are drawn.
			sformat.Alignment=StringAlignment.Near;
			e.Graphics.DrawString("基础项目",this.Font,Brushes.OliveDrab,new Rectangle(x,y,itemWidth,lineHeight),sformat);
			y+=lineHeight;
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y),new Point(xRect.Right,y));
			sformat.Alignment=StringAlignment.Far;
			// These three dividers separate label and value cells in both columns for the whole
			// height of the section.
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset+itemWidth,y),new Point(xOffset+itemWidth,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xCenter,y),new Point(xCenter,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xCenter+itemWidth,y),new Point(xCenter+itemWidth,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y),new Point(xRect.Right,y));
			
			// The fill is inset by one pixel so it does not cover the grid lines around the cell.
			e.Graphics.FillRectangle(Brushes.AliceBlue,xOffset+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("会员卡号：",this.Font,Brushes.Black,new Rectangle(x,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.FillRectangle(Brushes.AliceBlue,xCenter+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("会员名称：",this.Font,Brushes.Black,new Rectangle(xCenter,y,itemWidth,lineHeight+mx),sformat);
			

			// Closes the current row before y moves down to the next one.
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y+lineHeight),new Point(xRect.Right,y+lineHeight));
			y+=lineHeight;
			e.Graphics.FillRectangle(Brushes.AliceBlue,xOffset+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("会员类型：",this.Font,Brushes.Black,new Rectangle(x,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.FillRectangle(Brushes.AliceBlue,xCenter+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("预付款：",this.Font,Brushes.Black,new Rectangle(xCenter,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y+lineHeight),new Point(xRect.Right,y+lineHeight));
			y+=lineHeight;


		
			// The detail section has three rows; its heading starts at y = 107 and its rows at
			// 130, 153 and 176.
			fact=3;			
			sformat.Alignment=StringAlignment.Near;
			e.Graphics.DrawString("详细信息",this.Font,Brushes.OliveDrab,new Rectangle(x,y,itemWidth,lineHeight),sformat);
			y+=lineHeight;
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y),new Point(xRect.Right,y));
			sformat.Alignment=StringAlignment.Far;
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset+itemWidth,y),new Point(xOffset+itemWidth,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xCenter,y),new Point(xCenter,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xCenter+itemWidth,y),new Point(xCenter+itemWidth,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y),new Point(xRect.Right,y));
			e.Graphics.FillRectangle(Brushes.AliceBlue,xOffset+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("会员生日：",this.Font,Brushes.Black,new Rectangle(x,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.FillRectangle(Brushes.AliceBlue,xCenter+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("身份证号：",this.Font,Brushes.Black,new Rectangle(xCenter,y,itemWidth,lineHeight+mx),sformat);
			

			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y+lineHeight),new Point(xRect.Right,y+lineHeight));
			y+=lineHeight;
			e.Graphics.FillRectangle(Brushes.AliceBlue,xOffset+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("手机号码：",this.Font,Brushes.Black,new Rectangle(x,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.FillRectangle(Brushes.AliceBlue,xCenter+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("电话号码：",this.Font,Brushes.Black,new Rectangle(xCenter,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y+lineHeight),new Point(xRect.Right,y+lineHeight));
			y+=lineHeight;
			e.Graphics.FillRectangle(Brushes.AliceBlue,xOffset+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("电子邮件：",this.Font,Brushes.Black,new Rectangle(x,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.FillRectangle(Brushes.AliceBlue,xCenter+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("QQ号：",this.Font,Brushes.Black,new Rectangle(xCenter,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y+lineHeight),new Point(xRect.Right,y+lineHeight));
			y+=lineHeight;


			// The last section has one row; its heading is at y = 199 and the row spans 222 to
			// 245, so content shorter than this is clipped.
			fact=1;			
			sformat.Alignment=StringAlignment.Near;
			e.Graphics.DrawString("其他",this.Font,Brushes.OliveDrab,new Rectangle(x,y,itemWidth,lineHeight),sformat);
			y+=lineHeight;
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y),new Point(xRect.Right,y));
			sformat.Alignment=StringAlignment.Far;
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset+itemWidth,y),new Point(xOffset+itemWidth,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xCenter,y),new Point(xCenter,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xCenter+itemWidth,y),new Point(xCenter+itemWidth,fact*lineHeight+y));
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y),new Point(xRect.Right,y));
			e.Graphics.FillRectangle(Brushes.AliceBlue,xOffset+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("居住地址：",this.Font,Brushes.Black,new Rectangle(x,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.FillRectangle(Brushes.AliceBlue,xCenter+1,y+1,itemWidth-1,lineHeight-1);
			e.Graphics.DrawString("备注：",this.Font,Brushes.Black,new Rectangle(xCenter,y,itemWidth,lineHeight+mx),sformat);
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,y+lineHeight),new Point(xRect.Right,y+lineHeight));
			y+=lineHeight;
			// The bottom border is drawn one pixel above xRect.Bottom so it stays inside the
			// client area.
			e.Graphics.DrawLine(Pens.OliveDrab,new Point(xOffset,xRect.Bottom-1),new Point(xRect.Right,xRect.Bottom-1));
			// Calls the base method after the custom drawing so any Paint handlers draw on top of
			// the grid.
			base.OnPaint (e);
		}
	}
}
