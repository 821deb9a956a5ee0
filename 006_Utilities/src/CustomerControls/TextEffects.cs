/*
 * Draws a string into a rectangle with one of several looks: plain, a soft drop shadow, an
 * embossed edge or a chiseled edge. Callers fill an EffectsProperties object with the effect,
 * opacity, blur factor, offset and a centered StringFormat, then pass it to DrawEffects.
 * DrawEffects saves the Graphics state, hands off to the matching private painter, and restores
 * the state afterwards. Every painter finishes by drawing the text in the plain foreground color
 * over whatever it drew first.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Utilities.CustomerControls
{
    class TextEffects
    {
        public class EffectsProperties : IDisposable
        {
            /// <summary>
            /// The switch in DrawEffects compares whole enum values, so any value it does not list
            /// is drawn as plain text.
            /// </summary>
            [Flags]
            public enum EffectsFlags
            {
                None = 0x00,
                DropShadow = 0x01,
                Emboss = 0x02,
                Chisel = 0x03,
            }
            public EffectsFlags Effects
            {
                get { return effects_; }
                set { effects_ = value; }
            }

            private EffectsFlags effects_ = EffectsFlags.None;

            /// <summary>
            /// Both alignments are centered, so every painter places its text in the middle of the
            /// rectangle it is given; the shifted copies in the emboss and chisel effects rely on
            /// this.
            /// </summary>
            public EffectsProperties()
            {
                format_.Alignment = StringAlignment.Center;
                format_.LineAlignment = StringAlignment.Center;
            }

            /// <summary>
            /// Used as the alpha channel of the shadow and bevel colors, so the default of 128 is
            /// about half opaque. There is no range check here; a value outside 0–255 makes
            /// Color.FromArgb throw when drawing starts.
            /// </summary>
            private int alpha_ = 128;
            public int Alpha
            {
                get { return alpha_; }
                set { alpha_ = value; }
            }

            /// <summary>
            /// The shadow bitmap is this many times smaller than the target and is then stretched
            /// back up, so larger values give a blurrier shadow. Values below 1 are ignored because
            /// they would make the bitmap larger than the target.
            /// </summary>
            private float fuzzFactor_ = 2.0f;
            public float FuzzFactor
            {
                get { return fuzzFactor_; }
                set { if (value >= 1.0f) fuzzFactor_ = value; }
            }

            /// <summary>
            /// The setter keeps the old value unless both components are strictly positive, so a
            /// shadow can only fall down and to the right. Emboss and chisel truncate these to
            /// whole pixels, so the default gives dx = 0 and dy = 1.
            /// </summary>
            private SizeF shadowOffset_ = new SizeF(0.5f, 1.0f);
            public SizeF ShadowOffset
            {
                get { return shadowOffset_; }
                set
                {
                    if (shadowOffset_.Width != value.Width ||
                        shadowOffset_.Height != value.Height)
                    {
                        if (value.Width > 0.0f && value.Height > 0.0f)
                        {
                            shadowOffset_ = value;
                        }
                    }
                }
            }

            /// <summary>
            /// EffectsProperties owns this instance and disposes it in Dispose. There is no setter,
            /// so callers change the alignment through the returned object.
            /// </summary>
            private StringFormat format_ = new StringFormat();
            public StringFormat Format
            {
                get { return format_; }
            }

            #region IDisposable Members
            public void Dispose()
            {
                if (format_ != null)
                    format_.Dispose();
                GC.SuppressFinalize(this);
            }
            #endregion IDisposable Members
        }

        /// <summary>
        /// Draws the text scaled down into a small bitmap, stretches that bitmap over the target
        /// with bicubic filtering, and then draws sharp text on top. Scaling down and back up is
        /// what blurs the shadow.
        /// </summary>
        private static void DrawDropShadow(Graphics dstGraphics, Rectangle dstRect,
                                   string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            // Drawing gets real slow, as a bitmap gets larger.  So we draw
            // the shadow text using a bitmap that is smaller than the final
            // rectangle of the target.  The bitmap will be stretched to fill
            // the target rectangle.
            //
            float f = 1.0F / (float)effects.FuzzFactor;
            // The offsets are scaled by f because the matrix translation acts in bitmap pixels.
            // For example, FuzzFactor 2 and the default offset (0.5, 1.0) give f = 0.5 and a
            // translation of (0.25, 0.5). After the image is stretched by 2 this becomes (0.5,
            // 1.0) target pixels.
            float dx = f * effects.ShadowOffset.Width;
            float dy = f * effects.ShadowOffset.Height;

            // create the bitmap
            Bitmap image = new Bitmap((int)((float)dstRect.Width / effects.FuzzFactor), (int)((float)dstRect.Height / effects.FuzzFactor));
            // The matrix scales by f, so text laid out in dstRect coordinates fits into the
            // smaller bitmap. For example, a 200×100 target with FuzzFactor 2 is drawn into a
            // 100×50 bitmap. A rectangle narrower or shorter than FuzzFactor gives a zero bitmap
            // dimension, and the Bitmap constructor throws on that.
            using (Matrix tm = new Matrix(f, 0f, 0f, f, dx, dy))
            {
                // The shadow color comes from the foreground color through ColorSpaceConversion,
                // with Alpha as its opacity.
                Color color = Color.FromArgb(effects.Alpha, ColorSpaceConversion.ModifyHsl(fgColor, 1.0, .30, .05));
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    g.Transform = tm;
                    using (Brush br = new SolidBrush(color))
                    {
                        g.DrawString(Text, font, br, dstRect, effects.Format);
                    }
                }
            }
            // finally draw the text
            using (Brush br = new SolidBrush(fgColor))
            {
                dstGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                dstGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                // The whole small bitmap is mapped onto dstRect, and the bicubic interpolation set
                // just above smooths the enlarged pixels.
                dstGraphics.DrawImage(image, dstRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
                dstGraphics.DrawString(Text, font, br, dstRect, effects.Format);
            }

            image.Dispose();
        }

        /// <summary>
        /// Draws two shifted copies of the text, one up-left and one down-right, with different
        /// luminance factors applied to fgColor, then the true text between them. The offsets are
        /// ShadowOffset truncated to int, so fractional offsets below 1 become 0 and that copy
        /// lands under the final text.
        /// </summary>
        private static void DrawEmbossed(Graphics dstGraphics, Rectangle dstRect,
                                 string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            dstGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            dstGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // With the default offset (0.5, 1.0) this gives dx = 0 and dy = 1: the highlight moves
            // up 1 pixel, the second copy moves down 1 pixel, and no horizontal shift is applied.
            int dx = (int)effects.ShadowOffset.Width;
            int dy = (int)effects.ShadowOffset.Height;
            //
            // draw the highlight
            Rectangle bumpedRect = new Rectangle(dstRect.X - dx, dstRect.Y - dy, dstRect.Width - dx, dstRect.Height - dy);
            // The copy above and to the left uses luminance factor 1.25, and the copy below and to
            // the right uses 0.75; DrawChiseled swaps the two.
            Color color = Color.FromArgb(effects.Alpha, ColorSpaceConversion.ModifyLuminance(fgColor, 1.25));
            using (Brush br = new SolidBrush(color))
            {
                dstGraphics.DrawString(Text, font, br, (RectangleF)bumpedRect, effects.Format);
            }

            // draw the "engraved" text
            bumpedRect.X = dstRect.X + dx;
            bumpedRect.Y = dstRect.Y + dy;
            color = Color.FromArgb(effects.Alpha, ColorSpaceConversion.ModifyLuminance(fgColor, 0.75));
            using (Brush br = new SolidBrush(color))
            {
                dstGraphics.DrawString(Text, font, br, (RectangleF)bumpedRect, effects.Format);
            }

            // finally draw the text
            using (Brush br = new SolidBrush(fgColor))
            {
                dstGraphics.DrawString(Text, font, br, dstRect, effects.Format);
            }
        }

        /// <summary>
        /// Follows the same three-pass layout as DrawEmbossed with the luminance factors swapped.
        /// This gives 0.75 above and to the left and 1.25 below and to the right, so the edge reads
        /// as cut in rather than raised.
        /// </summary>
        private static void DrawChiseled(Graphics dstGraphics, Rectangle dstRect,
                                 string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            dstGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            dstGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            int dx = (int)effects.ShadowOffset.Width;
            int dy = (int)effects.ShadowOffset.Height;
            //
            // draw the highlight
            Rectangle bumpedRect = new Rectangle(dstRect.X - dx, dstRect.Y - dy, dstRect.Width - dx, dstRect.Height - dy);
            Color color = Color.FromArgb(effects.Alpha, ColorSpaceConversion.ModifyLuminance(fgColor, 0.75));
            using (Brush br = new SolidBrush(color))
            {
                dstGraphics.DrawString(Text, font, br, (RectangleF)bumpedRect, effects.Format);
            }

            // draw the "engraved" text
            bumpedRect.X = dstRect.X + dx;
            bumpedRect.Y = dstRect.Y + dy;
            color = Color.FromArgb(effects.Alpha, ColorSpaceConversion.ModifyLuminance(fgColor, 1.25));
            using (Brush br = new SolidBrush(color))
            {
                dstGraphics.DrawString(Text, font, br, (RectangleF)bumpedRect, effects.Format);
            }

            // finally draw the text
            using (Brush br = new SolidBrush(fgColor))
            {
                dstGraphics.DrawString(Text, font, br, dstRect, effects.Format);
            }
        }

        /// <summary>
        /// Draws the text in a single pass with the shared centered format and anti-aliasing, and
        /// adds no extra passes.
        /// </summary>
        private static void DrawSansEffects(Graphics dstGraphics, Rectangle dstRect,
                                     string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            using (Brush br = new SolidBrush(fgColor))
            {
                dstGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                dstGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                dstGraphics.DrawString(Text, font, br, dstRect, effects.Format);
            }
        }

        public static void DrawEffects(Graphics g, Rectangle dstRect,
                                       string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            // Every painter changes InterpolationMode and TextRenderingHint on the caller's
            // Graphics; saving here and restoring at the end keeps those changes from reaching
            // later drawing.
            GraphicsState graphicsState = g.Save();

            switch (effects.Effects)
            {
                case EffectsProperties.EffectsFlags.DropShadow:
                    DrawDropShadow(g, dstRect, Text, font, fgColor, effects);
                    break;
                case EffectsProperties.EffectsFlags.Chisel:
                    DrawChiseled(g, dstRect, Text, font, fgColor, effects);
                    break;
                case EffectsProperties.EffectsFlags.Emboss:
                    DrawEmbossed(g, dstRect, Text, font, fgColor, effects);
                    break;
                case EffectsProperties.EffectsFlags.None:
                default:
                    DrawSansEffects(g, dstRect, Text, font, fgColor, effects);
                    break;
            }
            g.Restore(graphicsState);
        }
    }
}
