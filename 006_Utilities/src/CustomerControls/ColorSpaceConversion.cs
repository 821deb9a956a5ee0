/*
 * Adjusts a System.Drawing color by converting it to HSL and back. Each public method converts the
 * input with RGB_to_HSL into a private Hsl holder, then sets or multiplies one or more of its
 * components, and rebuilds an opaque color with HSL_to_RGB. Hsl clamps every component to [0, 1]
 * when it is assigned, so scaled values stop at the limits instead of wrapping. The input's alpha
 * is not carried over.
 */
using System.Drawing;

namespace Utilities.CustomerControls
{
    public sealed class ColorSpaceConversion
    {
        /// <summary>
        /// The private constructor means no instances are made; every member is static.
        /// </summary>
        private ColorSpaceConversion() { }

        /// <summary>
        /// Set Luminance and return color
        /// </summary>
        public static Color SetLuminance(Color rgb, double luminance)
        {
            Hsl hsl = RGB_to_HSL(rgb);
            hsl.Luminance = luminance;
            return HSL_to_RGB(hsl);
        }

        /// <summary>
        /// Modify Luminance and return color
        /// </summary>
        public static Color ModifyLuminance(Color rgb, double luminance)
        {
            Hsl hsl = RGB_to_HSL(rgb);
            // Hsl clamps the product, so luminance 0.6 times 2.0 stores 1.0, and that renders as
            // white whatever the hue.
            hsl.Luminance *= luminance;
            return HSL_to_RGB(hsl);
        }

        /// <summary>
        /// Set Saturation and return color
        /// </summary>
        public static Color SetSaturation(Color rgb, double saturation)
        {
            Hsl hsl = RGB_to_HSL(rgb);
            hsl.Saturation = saturation;
            return HSL_to_RGB(hsl);
        }

        /// <summary>
        /// Modify Saturation and return color
        /// </summary>
        public static Color ModifySaturation(Color rgb, double saturation)
        {
            Hsl hsl = RGB_to_HSL(rgb);
            hsl.Saturation *= saturation;
            return HSL_to_RGB(hsl);
        }

        /// <summary>
        /// Set Hue and return color
        /// </summary>
        public static Color SetHue(Color rgb, double hue)
        {
            Hsl hsl = RGB_to_HSL(rgb);
            hsl.Hue = hue;
            return HSL_to_RGB(hsl);
        }

        /// <summary>
        /// Modify Hue and return color
        /// </summary>
        public static Color ModifyHue(Color rgb, double hue)
        {
            Hsl hsl = RGB_to_HSL(rgb);
            // Hue is multiplied, not rotated. Factors above 1 push it toward 1.0 and stop there
            // instead of wrapping round the colour wheel.
            hsl.Hue *= hue;
            return HSL_to_RGB(hsl);
        }

        /// <summary>
        /// Set Hue, Luminance, and Saturation. Return Color.
        /// </summary>
        public static Color SetHsl(double hue, double saturation, double luminance)
        {
            // Hue here is a fraction of a full turn, not degrees. Values outside [0, 1] are
            // clamped by Hsl.
            return HSL_to_RGB(new Hsl() { Hue = hue, Saturation = saturation, Luminance = luminance });
        }

        /// <summary>
        /// Modify Hue, Luminance, and Saturation. Return Color.
        /// </summary>
        public static Color ModifyHsl(Color rgb, double hue, double saturation, double luminance)
        {
            Hsl hsl = RGB_to_HSL(rgb);
            hsl.Hue *= hue;
            hsl.Saturation *= saturation;
            hsl.Luminance *= luminance;
            return HSL_to_RGB(hsl);
        }

        /// <summary>
        /// HSL to RGB
        /// </summary>
        private static Color HSL_to_RGB(Hsl hsl)
        {
            double r = 0, g = 0, b = 0;
            // Zero luminance gives black whatever the hue or saturation.
            if (hsl.Luminance == 0) { r = g = b = 0; }
            else
            {
                // With no saturation the result is a grey whose three channels all equal the
                // luminance.
                if (hsl.Saturation == 0) { r = g = b = hsl.Luminance; }
                else
                {
                    // temp2 and temp1 are the highest and lowest channel levels. For example, L
                    // 0.5 and S 1 give temp2 = 1 and temp1 = 0.
                    double temp2 = ((hsl.Luminance <= 0.5) ? hsl.Luminance * (1.0 + hsl.Saturation) : hsl.Luminance + hsl.Saturation - (hsl.Luminance * hsl.Saturation));
                    double temp1 = 2.0 * hsl.Luminance - temp2;
                    // Red, green and blue sample the hue a third of a turn ahead of the input hue,
                    // at it, and a third behind it.
                    double[] t3 = new double[] { hsl.Hue + (1.0 / 3.0), hsl.Hue, hsl.Hue - (1.0 / 3.0) };
                    double[] clr = new double[] { 0, 0, 0 };
                    for (int i = 0; i < 3; i++)
                    {
                        // This wraps each sample back into [0, 1]. One step is enough because Hsl
                        // keeps the hue within [0, 1].
                        if (t3[i] < 0) t3[i] += 1.0;
                        if (t3[i] > 1) t3[i] -= 1.0;
                        // The ramp rises over the first sixth, stays at temp2 up to one half,
                        // falls until two thirds, then stays at temp1. With hue 0, temp2 1 and
                        // temp1 0, red samples 1/3 and gets 1, green samples 0 and gets 0, and
                        // blue samples 2/3 and gets 0, which is pure red.
                        if (6.0 * t3[i] < 1.0) clr[i] = temp1 + (temp2 - temp1) * t3[i] * 6.0;
                        else if (2.0 * t3[i] < 1.0) clr[i] = temp2;
                        else if (3.0 * t3[i] < 2.0) clr[i] = (temp1 + (temp2 - temp1) * ((2.0 / 3.0) - t3[i]) * 6.0);
                        else clr[i] = temp1;
                    }
                    r = clr[0]; g = clr[1]; b = clr[2];
                }
            }
            // The channels stay within [0, 1], so the results lie in 0..255. The cast truncates,
            // so 0.5 becomes 127.
            return Color.FromArgb((int)(255 * r), (int)(255 * g), (int)(255 * b));
        }

        /// <summary>
        /// RGB to HSL
        /// </summary>
        private static Hsl RGB_to_HSL(Color c)
        {
            // GetHue reports degrees, so dividing by 360 maps it into [0, 1). GetBrightness and
            // GetSaturation already return HSL lightness and saturation in [0, 1].
            return new Hsl() { Hue = c.GetHue() / 360.0, Luminance = c.GetBrightness(), Saturation = c.GetSaturation() };
        }


        #region Classes

        /// <summary>
        /// Color representation in the HSL mode
        /// </summary>
        private sealed class Hsl
        {
            private double _h;
            private double _s;
            private double _l;

            /// <summary>
            /// Color tone. Ranging from [0, 1]
            /// </summary>
            public double Hue
            {
                get { return _h; }
                set
                {
                    _h = value;
                    // Out-of-range values are clamped, not rejected: anything above 1 becomes 1
                    // and anything below 0 becomes 0.
                    _h = (_h > 1) ? 1 : (_h < 0) ? 0 : _h;
                }
            }

            /// <summary>
            /// Color saturation. Ranging from [0, 1]
            /// </summary>
            public double Saturation
            {
                get { return _s; }
                set
                {
                    _s = value;
                    _s = (_s > 1) ? 1 : (_s < 0) ? 0 : _s;
                }
            }

            /// <summary>
            /// Brightness. Ranging from [0, 1]
            /// </summary>
            public double Luminance
            {
                get { return _l; }
                set
                {
                    _l = value;
                    _l = (_l > 1) ? 1 : (_l < 0) ? 0 : _l;
                }
            }
        }
        #endregion
    }
}
