// Stand-in for the HaierLib tab strip control used by ExcelPlus (written for this project).
using System.Drawing;
using System.Windows.Forms;

namespace HaierLib.Controls
{
    /// <summary>A plain TabControl that keeps the three settings the callers set.</summary>
    public class MTabStrip : TabControl
    {
        private float headerPercent = 1f;
        private readonly int baseHeight;

        public MTabStrip()
        {
            baseHeight = ItemSize.Height > 0 ? ItemSize.Height : 18;
        }

        /// <summary>Whether a line is drawn above the tabs (stored only).</summary>
        public bool IsDispalyTopLine { get; set; } = true;

        /// <summary>Whether the menu glyph is always shown (stored only).</summary>
        public bool AlwaysShowMenuGlyph { get; set; } = true;

        /// <summary>Tab header height as a multiple of the default height.</summary>
        public float HeaderPercent
        {
            get { return headerPercent; }
            set
            {
                headerPercent = value > 0 ? value : 1f;
                ItemSize = new Size(ItemSize.Width, (int)(baseHeight * headerPercent));
            }
        }
    }
}
