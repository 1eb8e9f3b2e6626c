/*
 * Sets up the MTabStrip base on construction: no top line, header percent 1.8, and
 * AlwaysShowMenuGlyph turned off.
 */
using HaierLib.Controls;

namespace ExcelPlus
{
    public partial class MyMTabStrip : MTabStrip
    {
       public MyMTabStrip()
        {
            InitializeComponent();
            this.IsDispalyTopLine = false;
            this.HeaderPercent = 1.8f;
            this.AlwaysShowMenuGlyph = false;
        }
    }
}
