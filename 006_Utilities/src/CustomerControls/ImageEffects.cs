/*
 * Blurs rectangular regions of a Bitmap in place with a 3x3 weighted kernel, working directly on
 * locked pixel memory through unsafe pointers. ApplyGaussian with an integer rectangle does the
 * work: it clones the region, then for each pixel and each of four byte channels asks Gaussian for
 * the weighted average of the clone's neighbours and writes that into the original. The RectangleF
 * and whole-image overloads only round or build a rectangle and forward to it.
 * ApplyGaussianToEdges and ApplyGaussianToCorners split an image into strips or corner blocks
 * around an inner rectangle and blur each block separately, so only those parts change unless a
 * size check falls back to blurring the whole image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Utilities.CustomerControls
{
    class ImageEffects
    {
        /// <summary>
        ///  Private constructor. This class cannot be instantiated.
        /// </summary>
        ImageEffects()
        {
        }

        // Finds the Gaussian-weighted average of the pixel color channels.

        unsafe static byte Gaussian(byte * p,
                                    int rx,
                                    int cx,
                                    int borderFlags)
        {
            const byte MAX_8 = 0xFF;
            byte result;

            // borderFlags is a bit set built by ApplyGaussian: 1 for the top row, 2 for the left
            // column, 4 for the bottom row and 8 for the right column. p points at one channel
            // byte, rx is the row stride in bytes and cx the byte step between pixels, so p[-rx]
            // is the same channel one row up and p[cx] the same channel one pixel right. Each case
            // drops the neighbours that would fall outside the region and divides by the sum of
            // the weights that remain.
            switch (borderFlags)
            {
                // The full kernel weights corners 1, edge neighbours 2 (the << 1) and the centre 4
                // (the << 2), summing to 16, and adding 8 before >> 4 rounds to nearest; a centre
                // of 200 with all eight neighbours at 100 gives (400 + 800 + 800 + 8) >> 4 = 125.
                case 0:
                    // pixel not on an edge
                    result = (byte)((p[-rx - cx] +
                                     p[-rx + cx] +
                                     p[rx - cx] +
                                     p[rx + cx] +
                                     ((p[-rx] +
                                       p[-cx] +
                                       p[cx] +
                                       p[rx]) << 1) +
                                     (*p <<
                                      2) + 8) >>
                                    4);
                    break;
                // Without the row above, the remaining weights are 1 and 1 for the lower corners,
                // 2 each for left, right and below, and 4 for the centre, which sum to 12; unlike
                // case 0 the border cases add no rounding term, so they truncate.
                case 1:
                    // row = 0
                    result = (byte)((p[rx - cx] +
                                     p[rx + cx] +
                                     2 * (p[-cx] +
                                          p[cx] +
                                          p[rx]) +
                                     4 * *p) / 12);
                    break;
                case 2:
                    // col = 0
                    result = (byte)((p[-rx + cx] +
                                     p[rx + cx] +
                                     2 * (p[-rx] +
                                          p[cx] +
                                          p[rx]) +
                                     4 * *p) / 12);
                    break;
                // A corner pixel keeps one diagonal (1), two edge neighbours (2 each) and the
                // centre (4), so the divisor is 9; cases 6, 9 and 12 apply the same pattern to the
                // other corners.
                case 3:
                    // row = 0, col = 0
                    result = (byte)((p[rx + cx] +
                                     2 * (p[cx] +
                                          p[rx]) +
                                     4 * *p) / 9);
                    break;
                case 4:
                    // row = bottom bound
                    result = (byte)((p[-rx - cx] +
                                     p[-rx + cx] +
                                     2 * (p[-rx] +
                                          p[-cx] +
                                          p[cx]) +
                                     4 * *p) / 12);
                    break;
                case 6:
                    // row = bottom bound, col = 0
                    result = (byte)((p[-rx + cx] +
                                     2 * (p[-rx] +
                                          p[cx]) +
                                     4 * *p) / 9);
                    break;
                case 8:
                    // col = right bound
                    result = (byte)((p[-rx - cx] +
                                     p[rx - cx] +
                                     2 * (p[-rx] +
                                          p[-cx] +
                                          p[rx]) +
                                     4 * *p) / 12);
                    break;
                case 9:
                    // row = 0, col = right bound
                    result = (byte)((p[rx - cx] +
                                     2 * (p[-cx] +
                                          p[rx]) +
                                     4 * *p) / 9);
                    break;
                case 12:
                    // row = bottom bound, col = right bound
                    result = (byte)((p[-rx - cx] +
                                     2 * (p[-rx] +
                                          p[-cx]) +
                                     4 * *p) / 9);
                    break;

                // Any other combination, such as 5 (top and bottom at once in a one-row region) or
                // 10 (a one-column region), leaves the channel value as it is.
                default:
                    result = *p;
                    break;
            }
            return result > MAX_8 ? MAX_8 : result;
        }

        // Applies a Gaussian blur effect to the image in the given bitmap.

        public unsafe static void ApplyGaussian(Bitmap image,
                                                Rectangle r)
		{
			// If the rectangle is smaller than 1x1, return
			if ((image.Width <= 0 || image.Height <= 0 || r.Width <= 0 || r.Height <= 0))
			{
				return;
			}
			else
			{
				// The pointer walk assumes four bytes per pixel, one per channel, so the bitmap is
				// expected to use a 32-bit format such as the Format32bppArgb bitmap
				// BeveledSurface creates.
				const int CHANNELS = 4;
                // Only the requested rectangle is locked, so Scan0 is its top-left pixel and
                // consecutive locked rows are Stride bytes apart.
                BitmapData image_data = image.LockBits(r, ImageLockMode.ReadWrite, image.PixelFormat);
                byte * image_ptr = (byte *)(void *)image_data.Scan0;
                // Stride can exceed the bytes the pixels need; this padding is skipped after each
                // row so image_ptr lands on the first pixel of the next row.
                int image_padding = image_data.Stride -
                                    image_data.Width * CHANNELS;
                // Reads come from this copy and writes go to the original, so every output pixel
                // is averaged from unblurred neighbours; reading from the image being written
                // would feed already-blurred values into later pixels.
                Bitmap tmp_image = image.Clone(r, image.PixelFormat);
                int tmp_width = tmp_image.Width;
                int tmp_height = tmp_image.Height;
                Rectangle tmp_r = new Rectangle(0,
                                                0,
                                                tmp_width,
                                                tmp_height);
                BitmapData tmp_image_data = tmp_image.LockBits(tmp_r,
                                                               ImageLockMode.ReadWrite,
                                                               image.PixelFormat);
                byte * tmp_image_ptr = (byte *)(void *)tmp_image_data.Scan0;
                int tmp_image_stride = tmp_image_data.Stride;
                int tmp_image_padding = tmp_image_stride -
                                        tmp_image_data.Width * CHANNELS;
                // Bounds come from the clone, so a pixel on the rectangle's edge is treated as a
                // border pixel even when the bitmap continues beyond it, and Gaussian never reads
                // outside the copy.
                int tmp_r_bound = tmp_width - 1,
                    tmp_b_bound = tmp_height - 1;
                int border_flags;

                for (int row = 0; row < tmp_height; row++)
                {
                    for (int col = 0; col < tmp_width; col++)
                    {
                        // In a 3x3 region, for example, the pixel at row 0, col 2 gets 1 + 8 = 9
                        // and uses the top-right kernel, while the centre pixel gets 0 and the
                        // full kernel.
                        border_flags = ((row == 0) ? 1 : 0) +
                                       ((col == 0) ? 2 : 0) +
                                       ((row == tmp_b_bound) ? 4 : 0) +
                                       ((col == tmp_r_bound) ? 8 : 0);
                        // The four channels are filtered independently, each reading the clone at
                        // the same pixel offset by its own byte index.
                        image_ptr[0] = Gaussian(tmp_image_ptr,
                                                tmp_image_stride,
                                                CHANNELS,
                                                border_flags);
                        image_ptr[1] = Gaussian(tmp_image_ptr + 1,
                                                tmp_image_stride,
                                                CHANNELS,
                                                border_flags);
                        image_ptr[2] = Gaussian(tmp_image_ptr + 2,
                                                tmp_image_stride,
                                                CHANNELS,
                                                border_flags);
                        image_ptr[3] = Gaussian(tmp_image_ptr + 3,
                                                tmp_image_stride,
                                                CHANNELS,
                                                border_flags);
                        tmp_image_ptr += CHANNELS;
                        image_ptr += CHANNELS;
                    }
                    // Each pointer skips its own padding, since the clone and the locked region of
                    // the original are separate buffers with their own strides.
                    tmp_image_ptr += tmp_image_padding;
                    image_ptr += image_padding;
                }
                tmp_image.UnlockBits(tmp_image_data);
                image.UnlockBits(image_data);
            }
        }

        public static void ApplyGaussian(Bitmap image, RectangleF r)
        {
            // Rounding X and Y up and the size down keeps the integer rectangle from starting
            // before the float one; (5.5, 5.5, 10.7, 10.7) becomes (6, 6, 10, 10).
            Rectangle rectc = new Rectangle((int)Math.Ceiling(r.X),
                                            (int)Math.Ceiling(r.Y),
                                            (int)Math.Floor(r.Width),
                                            (int)Math.Floor(r.Height));
            ApplyGaussian(image,
                          rectc);
        }

        public static void ApplyGaussian(Bitmap image)
        {
            Rectangle rect = new Rectangle(0,
                                           0,
                                           image.Width,
                                           image.Height);
            ApplyGaussian(image,
                          rect);
        }

        // Applies gaussian blur to the edges of the image that are
        // defined by the given rectangle. Expects unscaled coordinates.

        public static void ApplyGaussianToEdges(Bitmap image,
                                                RectangleF r)
        {
            int image_w = image.Width,
                image_h = image.Height;

            // Images under 25 pixels wide or high are blurred whole instead of strip by strip.
            if (image_w < 25 || image_h < 25)
            {
                ApplyGaussian(image);
                return;
            }
            else
            {
                Rectangle rect = new Rectangle();
                int rx = (int)Math.Ceiling(r.X),
                    ry = (int)Math.Ceiling(r.Y),
                    r_width = (int)Math.Floor(r.Width),
                    r_height = (int)Math.Floor(r.Height);

                // An inner rectangle under 10 pixels in either dimension after rounding also falls
                // back to blurring the whole image.
                if (r_width < 10 || r_height < 10)
                {
                    ApplyGaussian(image);
                    return;
                }

                // top edge
                rect.X = 0;
                rect.Y = 0;
                rect.Width = image_w;
                // Top and bottom strips span the full width and so include the corners, while the
                // left and right strips cover only the inner rectangle's rows, so no pixel is
                // blurred twice; a 100x60 image with inner rectangle (7, 7, 86, 46) gives (0, 0,
                // 100, 7), (0, 53, 100, 7), (0, 7, 7, 46) and (93, 7, 7, 46).
                rect.Height = ry;
                ApplyGaussian(image,
                              rect);

                // bottom edge
                rect.X = 0;
                rect.Y = ry + r_height;
                rect.Width = image_w;
                // When the inner rectangle touches an image edge this height is zero, and
                // ApplyGaussian returns early for that strip.
                rect.Height = image_h - (ry + r_height);
                ApplyGaussian(image,
                              rect);

                // left edge
                rect.X = 0;
                rect.Y = ry;
                rect.Width = rx;
                rect.Height = r_height;
                ApplyGaussian(image,
                              rect);

                // right edge
                rect.X = rx + r_width;
                // Each strip is blurred as its own region, so pixels on the boundary between
                // strips use the border kernels instead of reading across into the neighbouring
                // strip or the inner rectangle.
                rect.Y = ry;
                rect.Width = image_w - (rx + r_width);
                rect.Height = r_height;
                ApplyGaussian(image,
                              rect);
            }
        }

        public static void ApplyGaussianToCorners(Bitmap image,
                                                  RectangleF r)
        {
            // Corner blocks are built from the unrounded float rectangle and are rounded only
            // inside the RectangleF overload; the strips between corners stay unblurred, so for a
            // 100x60 image and (7, 7, 86, 46) only (0, 0, 7, 7), (0, 53, 7, 7), (93, 0, 7, 7) and
            // (93, 53, 7, 7) change.
            int image_w = image.Width,
                image_h = image.Height;

            // top-left corner
            RectangleF ul_rect = new RectangleF(0,
                                                0,
                                                r.X,
                                                r.Y);

            // bottom-left corner;
            RectangleF bl_rect = new RectangleF(0,
                                                r.Y + r.Height,
                                                r.X,
                                                image_h -
                                                (r.Y + r.Height));

            // top-right corner;
            RectangleF ur_rect = new RectangleF(r.X + r.Width,
                                                0,
                                                image_w -
                                                (r.X + r.Width),
                                                r.Y);

            // bottom-right corner
            RectangleF br_rect = new RectangleF(r.X + r.Width,
                                                r.Y + r.Height,
                                                image_w -
                                                (r.X + r.Width),
                                                image_h -
                                                (r.Y + r.Height));

            ApplyGaussian(image,
                          ul_rect);

            ApplyGaussian(image,
                          bl_rect);

            ApplyGaussian(image,
                          ur_rect);

            ApplyGaussian(image,
                          br_rect);
        }
    }
}
