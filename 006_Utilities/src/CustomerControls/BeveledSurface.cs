using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Utilities.CustomerControls
{
    /******************************************************************
     * BeveledSurface: Draws a beveled surface (gradient + bezel)
     *****************************************************************/
    class BeveledSurface : IDisposable
    {
        #region data members

        /***************************************************************
         * Unexposed data members.
         **************************************************************/

        // some data members that other data members are dependent upon
        private bool updateDrawing_;

        // derived info
        protected PointF[] ulPoints_;
        protected PointF focus_;
        protected GraphicsPath clipPath_;

        // cached image
        private Bitmap image_;

        /***************************************************************
         * Exposed data members.
         **************************************************************/

        // inner gradient colors
        private Color surfaceStartColor_ = CustomColor.CoolGrey210;
        private Color surfaceEndColor_ = CustomColor.BackgroundColor;

        // bezel colors
        private Color bezelStartColor_ = ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor,
                                                                        1.0, 1.5, 1.5);
        private Color bezelEndColor_ = ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor,
                                                                      1.0, 1.0, 0.4f);

        // outer and inner radii of the bezel, in pixels
        private float bezelOuterRadius_ = 1;
        private float bezelInnerRadius_ = 3;

        // bezel depth in pixels
        private float bezelDepth_ = 5;

        // angle of specular highlight
        private float specularAngle_ = 55.0f;

        // defines the drawing rectangle
        private Rectangle drawingRect_ = new Rectangle();

        #endregion

        #region properties

        /// <summary>
        /// Gets and sets the outer color of the inner gradient on the beveled surface.
        /// </summary>
        public Color SurfaceStartColor
        {
            get
            {
                return surfaceStartColor_;
            }
            set
            {
                if (surfaceStartColor_ != value)
                {
                    surfaceStartColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Gets and sets the inner end color of the inner gradient on the bazeled surface
        /// </summary>
        public Color SurfaceEndColor
        {
            get
            {
                return surfaceEndColor_;
            }
            set
            {
                if (surfaceEndColor_ != value)
                {
                    surfaceEndColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        //
        // Object properties: Bezel colors
        //

        /// <summary>
        /// Color of the bezel (looking down on the surface) at the top and left portions of the bezel.
        /// </summary>
        public Color BezelStartColor
        {
            get
            {
                return bezelStartColor_;
            }
            set
            {
                if (bezelStartColor_ != value)
                {
                    bezelStartColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Color of the bezel (looking down on the surface) at the bottom and right portions of the bezel.
        /// </summary>
        public Color BezelEndColor
        {
            get
            {
                return bezelEndColor_;
            }
            set
            {
                if (bezelEndColor_ != value)
                {
                    bezelEndColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        //
        // Object properties: various measurements
        //

        /// <summary>
        /// Outer radius in pixels of the edge of the bezel.
        /// </summary>
        public float BezelOuterRadius
        {
            get
            {
                return bezelOuterRadius_;
            }
            set
            {
                if ((value != bezelOuterRadius_) &
                    (value >= 0.0f))
                {
                    bezelOuterRadius_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Inner radius in pixels of the edge of the bezel.
        /// </summary>
        public float BezelInnerRadius
        {
            get
            {
                return bezelInnerRadius_;
            }
            set
            {
                if ((value != bezelInnerRadius_) &&
                    (value >= 0.0f))
                {
                    bezelInnerRadius_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Distance that the corner of the bezel is indented from the edge of the object.
        /// </summary>
        public float BezelDepth
        {
            get
            {
                return bezelDepth_;
            }
            set
            {
                if ((value != bezelDepth_) &&
                    (value >= 0.0f))
                {
                    bezelDepth_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Angle of the specular highlight in degrees.
        /// </summary>
        public float SpecularAngle
        {
            get
            {
                return specularAngle_;
            }
            set
            {
                if ((value != specularAngle_) &&
                    (value >= 0.0f) &&
                    (value <= 360.0f))
                {
                    specularAngle_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Forcibly updates the drawing with the drawing rectangle when set
        /// </summary>
        public Rectangle DrawingRect
        {
            get
            {
                return drawingRect_;
            }
            set
            {
                if (value != drawingRect_)
                {
                    drawingRect_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Updates drawings when something changes in teh drawing
        /// </summary>
        protected bool UpdateDrawing
        {
            get { return updateDrawing_; }
            set { updateDrawing_ = value; }
        }

        /// <summary>
        /// Get the bitmap image object ( a native Bitmap class )
        /// </summary>
        protected Bitmap Image
        {
            get { return image_; }
        }

        /// <summary>
        /// Resets the image based on the drawing rectangle
        /// </summary>
        protected void NewImage()
        {
            image_ = new Bitmap(DrawingRect.Width,
                                DrawingRect.Height,
                                PixelFormat.Format32bppArgb);
        }
        #endregion

        #region Static methods
        // Internal functions: static methods

        /// <summary>
        /// Computes focus, a vector specifying the location of the
        /// brightest spot of a gradient relative to the whole gradient.
        /// </summary> 
        protected static PointF ComputeFocus(float depth, Rectangle rect)
        {
            float x = 1 - (2 * depth + 1) / rect.Width,
                  y = 1 - (2 * depth + 1) / rect.Height;

            return new PointF(x, y);
        }

        /// <summary>
        /// Computes the clip path for the given drawing rectangle.
        /// The clip path is the region within the bevel that is
        /// drawn.
        /// </summary>
        protected static GraphicsPath ComputeClipPath(RectangleF r)
        {
            float min_d = Math.Min(r.Width, r.Height) / 2;

            PointF[] points =
            {
                new PointF(0, 0),
                new PointF(r.Width, 0),
                new PointF((r.Width < r.Height) ? min_d : (r.Width - min_d),
                           (r.Width < r.Height) ? min_d : (r.Height - min_d)),
                new PointF((r.Width < r.Height) ? (r.Width - min_d) : min_d,
                           (r.Width < r.Height) ? (r.Height - min_d) : min_d),
                new PointF(0, r.Height)
            };
            Matrix matrix = new Matrix();
            matrix.Translate(r.X, r.Y);
            matrix.TransformPoints(points);
            matrix.Dispose();
            
            byte[] types = 
            {
                1, 1, 1, 1, 1
            };

            return new GraphicsPath(points, types);
        }
        #endregion

        #region Instance methods

        /// <summary>
        /// Computes all data members that don't directly represent properties of the object.
        /// </summary>
        protected virtual void ComputeDrawingData()
        {
            ComputeBezel();

            clipPath_ = ComputeClipPath(DrawingRect);
            focus_ = ComputeFocus(BezelDepth, DrawingRect);
        }

        /// <summary>
        /// Computes the points in the bezel.
        /// </summary>
        protected virtual void ComputeBezel()
        {
            if (BezelOuterRadius > 0.0f)
            {
                float d_w = BezelOuterRadius / DrawingRect.Width;
                float d_h = BezelOuterRadius / DrawingRect.Height;

                ulPoints_ = new PointF[]
                {
                    new PointF(d_w,     0.0f),
                    new PointF(1.0f - d_w, 0.0f),
                    new PointF(1.0f,     d_h),
                    new PointF(1.0f, 1.0f - d_h),
                    new PointF(1.0f - d_w, 1.0f),
                    new PointF(d_w,     1.0f),
                    new PointF(0.0f, 1.0f - d_h),
                    new PointF(0.0f,     d_h)
                };
            }
            else
            {
                ulPoints_ = new PointF[]
                {
                    new PointF(0.0f, 0.0f),
                    new PointF(1.0f, 0.0f),
                    new PointF(1.0f, 1.0f),
                    new PointF(0.0f, 1.0f)
                };
            }

            Matrix m = new Matrix();
            try
            {
                m.Scale(DrawingRect.Width, DrawingRect.Height);
                m.TransformPoints(ulPoints_);
            }
            finally
            {
                if (m != null)
                    m.Dispose();
            }
        }

        /// <summary>
        /// The size of the region that has no gaussian blur applied to it.
        /// </summary>
        private RectangleF NoGaussRect
        {
            get
            {
                float d = 2.0f + BezelDepth;
                if (((2 * d) < DrawingRect.Width) &&
                    ((2 * d) < DrawingRect.Height))
                {
                    return RectangleF.Inflate(DrawingRect, -d, -d);
                }
                else
                {
                    return DrawingRect;
                }
            }
        }

        /// <summary>
        /// Creates a whole bitmap out of the beveled surface.
        /// </summary> 
        protected virtual void CreateBitmap()
        {
            NewImage();

            DrawBezelBitmap(BezelStartColor, SurfaceEndColor,
                            BezelEndColor, SurfaceEndColor);

            ImageEffects.ApplyGaussianToEdges(Image,
                                              NoGaussRect);
        }

        /// <summary>
        /// Draws the bezel in a bitmap.
        /// </summary> 
        protected virtual void DrawBezelBitmap(Color ulSurround,
                                               Color ulCenter,
                                               Color lrSurround,
                                               Color lrCenter)
        {
            Graphics gr = Graphics.FromImage(image_);
            gr.PixelOffsetMode = PixelOffsetMode.HighSpeed;

            using (PathGradientBrush brush = new PathGradientBrush(ulPoints_))
            {
                // draw the lower right brush
                brush.SurroundColors = new Color[] { lrSurround };
                brush.CenterColor = lrCenter;
                brush.FocusScales = focus_;

                gr.FillPolygon(brush,
                               ulPoints_);

                // draw the upper left brush
                brush.SurroundColors = new Color[] { ulSurround };                
                brush.CenterColor = ulCenter;                
                using (Region region = new Region(clipPath_))
                {
                    gr.Clip = region;

                    gr.FillPolygon(brush,
                                   ulPoints_);
                }
            }
        }

        /// <summary>
        /// Draws itself onto graphics
        /// </summary>
        public virtual void Draw(Graphics g, Rectangle clipRectangle)
        {
            if ((DrawingRect.Width > 0) &&
                (DrawingRect.Height > 0))
            {
                if (UpdateDrawing)
                {
                    ComputeDrawingData();
                    CreateBitmap();
                    UpdateDrawing = false;
                }

                Rectangle r = Rectangle.Intersect(clipRectangle, DrawingRect);

                Rectangle clipRect = r;
                clipRect.Offset(-DrawingRect.X, -DrawingRect.Y);

                g.DrawImage(Image,
                            r,
                            clipRect,
                            GraphicsUnit.Pixel);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Cleanup
        /// </summary>
        public void Dispose()
        {
            if (image_ != null)
                image_.Dispose();

            GC.SuppressFinalize(this);
        }

        #endregion
        #endregion
    }
}
