/*
 * Holds one process-wide colour scheme: a base colour given to SetThemeColor is spread by SetColor
 * into six derived colours, and each colour has a matching SolidBrush that painting code reads
 * through the B_ properties. The static constructor creates the brushes, and SetColor later
 * recolours whichever brush objects the fields hold instead of creating new ones. After a real
 * change of the base colour the ColorChanged event fires so listeners can repaint. The C_ and B_
 * setters write the fields directly; they derive nothing and raise no event.
 */
namespace ExcelPlus
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    internal class Theme
    {
        /// <summary>
        /// Backing delegate for ColorChanged; the add and remove accessors are Synchronized, which
        /// for static members locks on the Theme type, so subscriptions from different threads do
        /// not overwrite each other.
        /// </summary>
        private static EventHandler colorChanged;
        private static SolidBrush b_主色调;
        private static SolidBrush b_深色调;
        private static SolidBrush b_次色调;
        private static SolidBrush b_浅色调;
        private static SolidBrush b_渐变色;
        private static SolidBrush b_A区;
        private static SolidBrush b_B区;
        /// <summary>
        /// Brush for selected backgrounds; SetColor resets it to white at alpha 80 of 255, so its
        /// colour never follows the base colour.
        /// </summary>
        private static SolidBrush bgBrush;
        private static Color c_主色调;
        private static Color c_深色调;
        private static Color c_A区;
        private static Color c_B区;
        private static Color c_渐变色;
        private static Color c_次色调;
        private static Color c_浅色调;

        public static event EventHandler ColorChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                colorChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                colorChanged -= value;
            }
        }

        public static SolidBrush B_深色调
        {
            get
            {
                return b_深色调;
            }
            set
            {
                b_深色调 = value;
            }
        }

        public static SolidBrush B_次色调
        {
            get
            {
                return b_次色调;
            }
            set
            {
                b_次色调 = value;
            }
        }

        public static SolidBrush B_浅色调
        {
            get
            {
                return b_浅色调;
            }
            set
            {
                b_浅色调 = value;
            }
        }

        public static SolidBrush B_主色调
        {
            get
            {
                return b_主色调;
            }
            set
            {
                b_主色调 = value;
            }
        }

        public static SolidBrush B_渐变色
        {
            get
            {
                return b_渐变色;
            }
            set
            {
                b_渐变色 = value;
            }
        }

        public static SolidBrush B_A区
        {
            get
            {
                return b_A区;
            }
            set
            {
                b_A区 = value;
            }
        }

        public static SolidBrush B_B区
        {
            get
            {
                return b_B区;
            }
            set
            {
                b_B区 = value;
            }
        }

        /// <summary>
        /// Read-only, because the base colour may change only through SetThemeColor, which keeps
        /// the derived colours and brushes in step with it.
        /// </summary>
        public static Color C_主色调
        {
            get
            {
                return c_主色调;
            }
        }

        /// <summary>
        /// A value set here does not reach its brush and is overwritten by the next SetColor run;
        /// the same holds for the other C_ setters.
        /// </summary>
        public static Color C_深色调
        {
            get
            {
                return c_深色调;
            }
            set
            {
                c_深色调 = value;
            }
        }

        public static Color C_A区
        {
            get
            {
                return c_A区;
            }
            set
            {
                c_A区 = value;
            }
        }

        public static Color C_B区
        {
            get
            {
                return c_B区;
            }
            set
            {
                c_B区 = value;
            }
        }

        public static Color C_渐变色
        {
            get
            {
                return c_渐变色;
            }
            set
            {
                c_渐变色 = value;
            }
        }

        public static Color C_次色调
        {
            get
            {
                return c_次色调;
            }
            set
            {
                c_次色调 = value;
            }
        }

        public static Color C_浅色调
        {
            get
            {
                return c_浅色调;
            }
            set
            {
                c_浅色调 = value;
            }
        }

        public static SolidBrush SelectedBgBrush
        {
            get
            {
                return bgBrush;
            }
            set
            {
                bgBrush = value;
            }
        }

        /// <summary>
        /// The colour fields have not been assigned when this runs, so the brushes get scheme
        /// colours only once SetThemeColor reaches SetColor.
        /// </summary>
        static Theme()
        {
            b_主色调 = new SolidBrush(c_主色调);
            b_深色调 = new SolidBrush(c_深色调);
            b_次色调 = new SolidBrush(c_次色调);
            b_浅色调 = new SolidBrush(c_浅色调);
            b_渐变色 = new SolidBrush(c_渐变色);
            b_A区 = new SolidBrush(c_A区);
            b_B区 = new SolidBrush(c_B区);
            bgBrush = new SolidBrush(Color.FromArgb(80, Color.White));
        }

        public static void SetThemeColor(Color c)
        {
            SetThemcolorValue(c);
        }

        /// <summary>
        /// Resolves the known colour to a Color and then takes the same path as the Color overload.
        /// </summary>
        public static void SetThemeColor(KnownColor c)
        {
            SetThemcolorValue(Color.FromKnownColor(c));
        }

        private static void SetThemcolorValue(Color value)
        {
            // System.Drawing Color equality compares the name and known-colour state as well as
            // ARGB, so Color.Red and an ARGB colour with the same components count as different
            // and still trigger recalculation and the event.
            if (c_主色调 != value)
            {
                c_主色调 = value;
                // Derived colours and brushes are updated before the event is raised, so handlers
                // reading Theme already see the new scheme.
                SetColor();
                if (colorChanged != null)
                {
                    // Handlers receive null for both sender and args and must read the new values
                    // from Theme.
                    colorChanged(null, null);
                }
            }
        }

        private static void SetColor()
        {
            // Each derived colour takes the base colour's hue, saturation and brightness, shifts
            // or replaces them, and converts the result back to RGB.
            HsbColor baseColor = new HsbColor(c_主色调);
            // This line and the next three apply fixed offsets to all three base components, so
            // these colours move together with the base colour instead of staying fixed.
            c_深色调 = new HsbColor(baseColor.Hue - 0.226607496931024m, baseColor.Saturation - 0.000698080279232m, baseColor.Brightness - 0.125490196078431m).ToRGB();
            c_A区 = new HsbColor(baseColor.Hue - 1.10112359550499m, baseColor.Saturation + 0.002781413612565m, baseColor.Brightness + 0.249019607843137m).ToRGB();
            c_B区 = new HsbColor(baseColor.Hue - 0.351123595505982m, baseColor.Saturation + 0.004619648906683m, baseColor.Brightness + 0.174509803921569m).ToRGB();
            c_渐变色 = new HsbColor(baseColor.Hue - 1.17008911274698m, baseColor.Saturation - 0.000727944676205m, baseColor.Brightness + 0.007843137254902m).ToRGB();
            // Keeps hue and saturation but sets brightness to 0.7 whatever the base brightness is.
            c_次色调 = new HsbColor(baseColor.Hue, baseColor.Saturation, 0.7m).ToRGB();
            // Cuts saturation to two thirds and sets brightness to 0.9; for example, a base
            // saturation of 0.6 gives 0.4.
            c_浅色调 = new HsbColor(baseColor.Hue, baseColor.Saturation * 2m / 3m, 0.9m).ToRGB();
            // Recolours the existing brush objects in place, so brush references held elsewhere
            // show the new scheme without being fetched again.
            b_主色调.Color = c_主色调;
            b_深色调.Color = c_深色调;
            b_次色调.Color = c_次色调;
            b_浅色调.Color = c_浅色调;
            b_渐变色.Color = c_渐变色;
            b_A区.Color = c_A区;
            b_B区.Color = c_B区;
            bgBrush.Color = Color.FromArgb(80, Color.White);
        }
    }
}
