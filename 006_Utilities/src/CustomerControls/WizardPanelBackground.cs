/*
 * Paints the beveled background of a wizard panel that has a rectangular notch at the upper left
 * for a banner. ComputeBezel turns the drawing size, bezel radius and Cutout into three polygons
 * (whole panel, notched upper-left outline, notch) plus a diagonal clip path. DrawBezelBitmap
 * fills those polygons with path-gradient brushes in a fixed order and reads only the fields
 * ComputeBezel sets, so ComputeBezel must run first. CreateBitmap makes a new image, draws the
 * bezel, then softens its edges with a Gaussian.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Utilities.CustomerControls {

    #region BackgroundPanel

    /// <summary>
    /// <see cref="BeveledSurface"/> derived object designed for use in a wizards.
    /// Intended to be embedded in the background of a wizard layout, it has a 
    /// cutout for a wizard banner.
    /// </summary>
    internal class WizardPanelBackground : BeveledSurface
    {
        /// <summary>
        /// Width and height of the banner notch, measured from the top-left corner.
        /// </summary>
        private PointF cutout_ = new PointF(0,0); // assumes 0,0 is upper left
        private PointF[] cutoutPoints_; // imaging data for cutout beveling
        private PointF cutoutFocus_; // imaging data for cutout beveling
        protected PointF[] lrPoints_; // imaging data for the lower right quadrant

        /// <summary>
        /// The setter flags UpdateDrawing only when the value really changes, so assigning the same
        /// point again has no effect.
        /// </summary>
        public PointF Cutout
        {
            get
            {
                return cutout_;
            }
            set
            {
                if (value != cutout_)
                {
                    cutout_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Notch area grown by BezelDepth in both directions so its own bevel reaches past the
        /// notch edge, e.g. Cutout (120,40) with BezelDepth 4 gives a 124x44 rectangle at the
        /// origin.
        /// </summary>
        private Rectangle CutoutRect
        {
            get
            {
                return new Rectangle( new Point(0,0), 
                    new Size((int) (Cutout.X + BezelDepth), (int) (Cutout.Y + BezelDepth)));
            }
        }

        /// <summary>
        /// Overrides the <see cref="BeveledSurface"/>'s method of computing the
        /// points and bezel imaging data.
        /// </summary>
        protected override void ComputeBezel()
        {
            // A zero width or height would divide by zero in the focus scales below, so the
            // previous point arrays and clip path are kept.
            if (DrawingRect.Width == 0 || DrawingRect.Height == 0) return;

            // Focus scale shrinks the gradient's solid centre by the bezel on both sides; width
            // 200 and BezelDepth 4 give 1 - 9/200 = 0.955.
            float focusX = 1.0f - (2f*BezelDepth + 1f)/DrawingRect.Width;
            float focusY = 1.0f - (2f*BezelDepth + 1f)/DrawingRect.Height;
            focus_ = new PointF(focusX, focusY);

            float cfocusX = 1.0f - (BezelDepth + 1f) / CutoutRect.Width;
            float cfocusY = 1.0f - (BezelDepth + 1f) / CutoutRect.Height;
            cutoutFocus_ = new PointF(cfocusX, cfocusY);

            float width  = DrawingRect.Width;
            float height = DrawingRect.Height;
            // The outer radius, not the depth, sets how far each corner is cut off.
            float BD = BezelOuterRadius;
            float cwidth = CutoutRect.Width;
            float cheight = CutoutRect.Height;

            // sets the points for the upper left (two-sided) bezel
            if (BD > 0)
            {
                // Outline of the panel minus the notch: it starts at the notch's right edge, runs
                // round the cut corners and returns through the notch's inner corner (Cutout.X,
                // Cutout.Y).
                ulPoints_ = new PointF[9] {
                                   new PointF(Cutout.X,0),
                                   new PointF(width-BD+1,0),
                                   new PointF(width,BD),
                                   new PointF(width,height-BD+1),

                                   new PointF(width-BD+1,height),
                                   new PointF(BD,height),
                                   new PointF(0,height-BD+1),
                                   new PointF(0,Cutout.Y),
                                   new PointF(Cutout.X,Cutout.Y) };

                lrPoints_ = new PointF[8] {
                                   new PointF(BD,0),
                                   new PointF(width-BD+1,0), 
                                   new PointF(width,BD), 
                                   new PointF(width,height-BD+1),
                                   new PointF(width-BD+1,height),
                                   new PointF(BD,height),
                                   new PointF(0,height-BD+1),
                                   new PointF(0,BD)};

                // Same cut-corner shape as the full panel, but sized to the notch rectangle.
                cutoutPoints_ = new PointF[8] {
                                   new PointF(BD,0),
                                   new PointF(cwidth-BD+1,0), 
                                   new PointF(cwidth,BD), 
                                   new PointF(cwidth,cheight-BD+1),
                                   new PointF(cwidth-BD+1,cheight),
                                   new PointF(BD,cheight),
                                   new PointF(0,cheight-BD+1),
                                   new PointF(0,BD)};
                // use for cutout
            }
            else
            {
                // With no radius the outlines are plain rectangles, and the upper-left outline is
                // an L shape around the notch.
                ulPoints_ = new PointF[6]{ 
                                   new PointF(Cutout.X,0),
                                   new PointF(width,0),
                                   new PointF(width,height),
                                   new PointF(0,height),
                                   new PointF(0,Cutout.Y),
                                   new PointF(Cutout.X,Cutout.Y)
                                   };

                lrPoints_ = new PointF[4] {
                                   new PointF(0,0),
                                   new PointF(width,0), 
                                   new PointF(width,height), 
                                   new PointF(0,height)};

                cutoutPoints_ = new PointF[4] {
                                   new PointF(0,0),
                                   new PointF(cwidth,0), 
                                   new PointF(cwidth,cheight), 
                                   new PointF(0,cheight)} ;
            }

            // Clip polygon covers the top and left edges; for 200x100, minDim is 50 and the points
            // are (0,0), (200,0), (150,50), (50,50), (0,100).
            float minDim = Math.Min(width, height) / 2;
            PointF[] clip = new PointF[5]{ 
                                   new PointF(0,0),
                                   new PointF(width,0), 
                                   new PointF( width < height ? minDim : width - minDim,
                                               width < height ? minDim : height - minDim ),
                                   new PointF( width < height ? width-minDim : minDim,
                                               width < height ? height-minDim : minDim ),
                                   new PointF(0,height)
                                   };
            byte[] types = new byte[5]{(byte)PathPointType.Line, (byte)PathPointType.Line, 
                                       (byte)PathPointType.Line, (byte)PathPointType.Line, (byte)PathPointType.Line};
            // Each of the five points is a plain line vertex, so the path is a straight-sided
            // polygon.
            clipPath_ = new GraphicsPath(clip, types);
        }

        /// <summary>
        /// Overrides the <see cref="BeveledSurface"/>'s method of computing its drawing 
        /// for a wizard, which includes a cutout for the banner.
        /// </summary>
        protected override void DrawBezelBitmap(Color ulSurround, Color ulCenter, 
            Color lrSurround, Color lrCenter)
        {
            // Painting happens on Image itself, so NewImage must have produced it first, as
            // CreateBitmap does.
            Graphics g = Graphics.FromImage(Image);
            g.PixelOffsetMode = PixelOffsetMode.HighSpeed;

            // The whole panel is filled first with the lower-right colours; the later fills cover
            // the rest, leaving these colours visible only on the bottom and right.
            using (PathGradientBrush lrBrush = new PathGradientBrush(lrPoints_))
            {
                lrBrush.SurroundColors = new Color[1]{lrSurround};
                lrBrush.CenterColor = lrCenter;
                lrBrush.FocusScales = focus_;
                g.FillPolygon(lrBrush,lrPoints_);
            }

            // The notch takes the upper-left surround colour with the lower-right centre colour
            // and its own focus scale.
            PathGradientBrush clBrush = new PathGradientBrush(cutoutPoints_);
            try
            {
                clBrush.SurroundColors = new Color[1]{ulSurround};
                clBrush.CenterColor = lrCenter;
                clBrush.FocusScales = cutoutFocus_;
                g.FillPolygon(clBrush,cutoutPoints_);
            }
            finally
            {
                if (clBrush != null) ((IDisposable)clBrush).Dispose();
            }

            // The last fill is clipped to the diagonal region, so the upper-left colours replace
            // the first fill only along the top and left edges.
            PathGradientBrush ulBrush = new PathGradientBrush(ulPoints_);
            try
            {
                ulBrush.SurroundColors = new Color[1]{ulSurround};
                ulBrush.CenterColor = ulCenter;
                ulBrush.FocusScales = focus_;
                Region clip = new Region(clipPath_); 

                try
                {
                    g.Clip = clip;
                    g.FillPolygon(ulBrush,ulPoints_);
                }
                finally
                {
                    // The region is disposed right after the fill while g.Clip still refers to it,
                    // so no later drawing on g may rely on that clip.
                    if (clip   != null) ((IDisposable)clip).Dispose();
                }
            }
            finally
            {
                if (ulBrush != null) ((IDisposable)ulBrush).Dispose();
            }

        }

        /// <summary>
        /// Panel area below the notch, inset by 2 + BezelDepth on each side; for 200x100, Cutout.Y
        /// 30 and BezelDepth 4 it is (6,36,188,58).
        /// </summary>
        private RectangleF NoGaussRect
        {
            get
            {
                float two = 2 + BezelDepth;
                // rectangle inside which the gaussian is not applied
                RectangleF rect = new RectangleF(0, Cutout.Y, DrawingRect.Width, DrawingRect.Height - Cutout.Y);
                rect.Inflate(-two, -two);
                return rect;
            }
        }

        /// <summary>
        /// Creates an image of bezel for the panel background.
        /// </summary>
        protected override void CreateBitmap()
        {
            // Nothing is created for an empty drawing area, which matches ComputeBezel's early
            // return.
            if (DrawingRect.Width > 0 && DrawingRect.Height > 0)
            {
                NewImage();
                // The order matters: the bezel must be drawn before the edge blur, which leaves
                // the NoGaussRect interior sharp.
                DrawBezelBitmap(BezelStartColor, SurfaceEndColor, BezelEndColor, SurfaceEndColor);
                ImageEffects.ApplyGaussianToEdges(Image, NoGaussRect);
            }
        }
    }

    #endregion
}
