using System;
using System.Drawing;

namespace ExcelPlus
{
    /// <summary>
    /// 以色相（度）、饱和度和亮度（0 到 1）表示的颜色，与 Color.GetHue、GetSaturation、GetBrightness 相同。
    /// 色相超出 0 到 360 时绕回，饱和度和亮度限制在 0 到 1 之间
    /// </summary>
    class HsbColor
    {
        public HsbColor(Color color)
            : this((decimal)color.GetHue(), (decimal)color.GetSaturation(), (decimal)color.GetBrightness())
        {
        }

        public HsbColor(decimal hue, decimal saturation, decimal brightness)
        {
            // Adding 360 before the second modulo brings negatives into range: -30 gives (-30 +
            // 360) % 360 = 330.
            Hue = (hue % 360 + 360) % 360;
            Saturation = Math.Min(1m, Math.Max(0m, saturation));
            Brightness = Math.Min(1m, Math.Max(0m, brightness));
        }

        public decimal Hue { get; private set; }

        public decimal Saturation { get; private set; }

        public decimal Brightness { get; private set; }

        public Color ToRGB()
        {
            double h = (double)Hue / 360, s = (double)Saturation, l = (double)Brightness;
            // q and p are the upper and lower channel values. For Brightness 0.5 and Saturation 1,
            // q = 1 and p = 0.
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;
            return Color.FromArgb(Channel(p, q, h + 1.0 / 3), Channel(p, q, h), Channel(p, q, h - 1.0 / 3));
        }

        static int Channel(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            double v = t < 1.0 / 6 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6 : p;
            // p and q stay within 0 to 1, so v does too, and FromArgb gets 0 to 255.
            return (int)Math.Round(v * 255);
        }
    }
}
