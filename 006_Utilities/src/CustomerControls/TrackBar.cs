/*
 * Draws a horizontal slider bar into an off-screen bitmap: a shaded column with toothed tick
 * edges, optional ruler marks and plus and minus glyphs. It then copies that bitmap, layers a
 * two-colour fill and a cursor bitmap on the copy, and blits the copy to the caller's Graphics.
 * Several setters raise a dirty flag, and Draw rebuilds the geometry and the static bar image only
 * while that flag is set; fill and cursor are redrawn on every Draw with a non-empty DrawingRect.
 * RelativeValue and RelativeLocation map values to pixels with the range inset by ZeroOffset at
 * both ends, and ValueAtLocation inverts that mapping. The caller drives tracking: StartTracking
 * records a grab offset when the point hits the cursor, UpdateTrackingValues moves the value, and
 * StopTracking clears the offset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Utilities.CustomerControls
{
    /// <summary>
    /// Owns the cursor bitmap passed in and every sketch it creates, and releases them in Dispose.
    /// It derives from no Control, so a host sets DrawingRect, calls Draw and passes pointer
    /// positions to the tracking methods.
    /// </summary>
    class TrackBar : IDisposable
    {
        /// <summary>
        /// Geometry and cached bitmap for one bar layout, filled in by ComputeSketch. The reference
        /// members stay null until ComputeSketch runs with a non-zero DrawingRect.
        /// </summary>
        private class BarSketch : IDisposable
        {
            /// <summary>
            /// Outline of the column plus its top and bottom tick teeth, in bitmap coordinates.
            /// </summary>
            public GraphicsPath path;
            /// <summary>
            /// FocusScales for the path gradient brushes, produced by ComputeFocus.
            /// </summary>
            public PointF focus;
            public Region region;
            /// <summary>
            /// Clip region from ComputeClipPath covering the top strip and left end of the column;
            /// DrawBar uses it for the second shading pass.
            /// </summary>
            public Region ulRegion;
            /// <summary>
            /// 1-based index assigned by AddSketch; GetSketch looks sketches up by this value.
            /// </summary>
            public int position;
            /// <summary>
            /// columnBounds inset by ZeroOffset on both sides, so its left and right edges sit at
            /// the locations of RangeMin and RangeMax.
            /// </summary>
            public RectangleF rulerBounds;
            /// <summary>
            /// Bounds of the path without the teeth, which is the body of the bar.
            /// </summary>
            public RectangleF columnBounds;
            public GraphicsPath columnPath;
            /// <summary>
            /// columnBounds shrunk by 1.5 pixels per side and truncated to integers; this is the
            /// area blurred by ApplyGaussian.
            /// </summary>
            public Rectangle gaussRect;
            /// <summary>
            /// Static bar artwork sized to DrawingRect; DrawCursorAndFill copies it each frame, so
            /// per-frame drawing leaves it unchanged.
            /// </summary>
            public Bitmap image;

            #region IDisposable Implementation

            /// <summary>
            /// Disposes each GDI+ object that was created; a member still null because no layout
            /// was computed is skipped.
            /// </summary>
            public void Dispose()
            {
                if (path != null) path.Dispose();
                if (region != null) region.Dispose();
                if (ulRegion != null) ulRegion.Dispose();
                if (columnPath != null) columnPath.Dispose();
                if (image != null) image.Dispose();
                GC.SuppressFinalize(this);
            }

            #endregion 
        }

        /// <summary>
        /// One level of ruler graduations: lines at precision_ + 1 evenly spaced positions, each
        /// sizeScale_ of the ruler height long.
        /// </summary>
        private class RulerMark
        {
            #region Construction

            public RulerMark(float sizeScale, float penWidth, int precision, Color color)
            {
                sizeScale_ = sizeScale;
                penWidth_ = penWidth;
                precision_ = precision;
                color_ = color;
            }

            #endregion 

            #region Utility Methods

            /// <summary>
            /// Draws precision_ + 1 lines across rect. TransformPoints rewrites pts in place, so
            /// the first pass applies the caller's starting translation and each later pass adds
            /// one more step; resetting before Translate keeps each move relative. With a rect
            /// width of 280 and precision 8, step is 35 and lines fall at 0, 35, ..., 280 from the
            /// start point.
            /// </summary>
            private static void DrawMarks(Graphics g, RectangleF rect, TrackBar.RulerMark mark, Matrix m)
            {
                float step = rect.Width / mark.precision_;
                PointF[] pts = new PointF[]{
                    new PointF(0.0f, 0.0f),
                    new PointF(0.0f, rect.Height * mark.sizeScale_) };
                using (Pen pen = new Pen(mark.color_, mark.penWidth_))
                {
                    for (int i = 0; i <= mark.precision_; ++i)
                    {
                        m.TransformPoints(pts);
                        g.DrawLine(pen, pts[0], pts[1]);
                        m.Reset();
                        m.Translate(step, 0.0f);
                    }
                }

            }

            /// <summary>
            /// Marks hang down from the ruler's top edge, starting one pixel below it.
            /// </summary>
            public static void DrawTopMarks(Graphics g, RectangleF rect, TrackBar.RulerMark mark)
            {
                using (Matrix m = new Matrix())
                {
                    m.Translate(rect.X, rect.Y);
                    m.Translate(0.0f, 1.0f);
                    DrawMarks(g, rect, mark, m);
                }
            }

            /// <summary>
            /// Marks rise toward the bottom edge. Each line starts sizeScale_ of the height above
            /// the bottom and is lifted one pixel, so for scale 1/3 and height 20 a line runs from
            /// about y + 12.33 to y + 19.
            /// </summary>
            public static void DrawBottomMarks(Graphics g, RectangleF rect, TrackBar.RulerMark mark)
            {
                using (Matrix m = new Matrix())
                {
                    m.Translate(rect.X, rect.Y);
                    m.Translate(0.0f, rect.Height * (1.0f - mark.sizeScale_));
                    m.Translate(0.0f, -1.0f);
                    DrawMarks(g, rect, mark, m);
                }
            }

            #endregion 

            #region Member Variables

            public float sizeScale_;
            public float penWidth_;
            public int precision_;
            public Color color_;

            #endregion 
        }

        #region Construction

        /// <summary>
        /// Takes ownership of cursor, which Dispose releases, and creates the single sketch at
        /// position 1 that every drawing method reads.
        /// </summary>
        public TrackBar(Bitmap cursor)
        {
            Cursor = cursor;
            AddSketch();
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Releases the cursor bitmap passed to the constructor and each sketch's GDI+ objects.
        /// </summary>
        public void Dispose()
        {
            Cursor.Dispose();
            foreach (BarSketch p in allSketchs_)
            {
                p.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        #endregion 

        #region Properties

        public float ColumnScale
        {
            get { return columnScale_; }
        }

        /// <summary>
        /// Column body height in pixels: with the default scale of 1/3, a 60 pixel cursor gives a
        /// 20 pixel column.
        /// </summary>
        public float ColumnHeight
        {
            get { return Cursor.Height * ColumnScale; }
        }

        /// <summary>
        /// Number of teeth along each long edge. Negative values are ignored, and a change forces
        /// the layout to be rebuilt on the next Draw.
        /// </summary>
        public int Ticks
        {
            get { return ticks_; }
            set
            {
                if (ticks_ != value && value >= 0)
                {
                    ticks_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Passed through HelpUtility.Clamp with the range bounds before being stored. It does not
        /// mark the drawing dirty, because Draw repaints fill and cursor on every call anyway.
        /// </summary>
        [Browsable(false)]
        public float CursorValue
        {
            get { return CursorValue_; }
            set
            {
                float newVal = HelpUtility.Clamp<float>(value, RangeMin, RangeMax);
                if (CursorValue_ != newVal)
                    CursorValue_ = newVal;
            }
        }

        public float RangeMin
        {
            get { return rangeMin_; }
            set { rangeMin_ = value; }
        }

        public float RangeMax
        {
            get { return rangeMax_; }
            set { rangeMax_ = value; }
        }

        public float Precision
        {
            get { return precision_; }
        }

        /// <summary>
        /// Value per precision step; with the defaults (0 to 100, precision 100) it is 1.
        /// </summary>
        public float Delta
        {
            get { return (RangeMax - RangeMin) / Precision; }
        }

        /// <summary>
        /// Inverts RelativeLocation for an offset measured from the ruler's start; the denominator
        /// equals DrawingRect.Width - 2 * ZeroOffset. With width 300 and ZeroOffset 10 the span is
        /// 280, so x = 140 gives 140 * 100 / 280 = 50 on the default range. Results are then
        /// limited to the range.
        /// </summary>
        public float ValueAtLocation(float x)
        {
            float v = x * (RangeMax - RangeMin) / (RelativeLocation(RangeMax) - RelativeLocation(RangeMin)) + RangeMin;
            return Math.Min(Math.Max(RangeMin, v), RangeMax);
        }

        public float TickScale
        {
            get { return tickScale_; }
        }

        /// <summary>
        /// Height of each tick tooth: a sixth of the column height by default, about 3.33 pixels
        /// for a 20 pixel column.
        /// </summary>
        public float TickHeight
        {
            get { return ColumnHeight * TickScale; }
        }

        public Color TickColor
        {
            get { return tickColor_; }
        }

        /// <summary>
        /// Divides the column height to give the bezel depth used by ComputeFocus. A changed value
        /// goes through HelpUtility.Clamp with 0.5 and 10 before being stored.
        /// </summary>
        public float FocusFactor
        {
            get { return focusFactor_; }
            set
            {
                if (focusFactor_ != value)
                {
                    focusFactor_ = HelpUtility.Clamp<float>(value, 0.5f, 10.0f);
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Turns the three-level ruler drawn by DrawRulerMarks on or off; toggling it rebuilds the
        /// bar image.
        /// </summary>
        public bool DrawMarks
        {
            get { return drawMarks_; }
            set
            {
                if (value != drawMarks_)
                {
                    drawMarks_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public Color BarColor
        {
            get { return barColor_; }
            set { barColor_ = value; }
        }

        public Color PassColor
        {
            get { return passColor_; }
            set { passColor_ = value; }
        }

        public Color FailColor
        {
            get { return failColor_; }
            set { failColor_ = value; }
        }

        public Color HiliteColor
        {
            get { return hiliteColor_; }
        }

        /// <summary>
        /// When true, DrawHiliteCursor tints the cursor rectangle with the faint HiliteColor.
        /// </summary>
        public bool HiliteCursor
        {
            get { return hiLiteCursor_; }
            set { hiLiteCursor_ = value; }
        }

        /// <summary>
        /// Moves the cursor's hot spot away from the bitmap centre; it feeds ZeroOffset and
        /// CursorCenter, and so every value-to-pixel mapping.
        /// </summary>
        public PointF CursorCenterOffset
        {
            get { return cursorCenterOffset_; }
            set { cursorCenterOffset_ = value; }
        }

        /// <summary>
        /// Accepted only when non-negative; a change marks the drawing dirty.
        /// </summary>
        public float BezelDepth
        {
            get { return bezelDepth_; }
            set
            {
                if (value != bezelDepth_ && value >= 0.0f)
                {
                    bezelDepth_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Accepted only within 0 to 360 inclusive; a change marks the drawing dirty.
        /// </summary>
        public float SpecularAngle
        {
            get { return specularAngle_; }
            set
            {
                if (value != specularAngle_ && value >= 0.0f && value <= 360.0f)
                {
                    specularAngle_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Area of the host surface the bar occupies. Its size sets the bitmap size, and its
        /// location is where Draw places that bitmap; a change forces a full rebuild.
        /// </summary>
        [Browsable(false)]
        public Rectangle DrawingRect
        {
            get { return drawingRect_; }
            set
            {
                if (value != drawingRect_)
                {
                    drawingRect_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Pixel inset of the RangeMin position from the bitmap's left edge: half the cursor width
        /// plus the horizontal centre offset. For a 20 pixel cursor with no offset it is 10.
        /// </summary>
        private float ZeroOffset
        {
            get { return CursorCenterOffset.X + Cursor.Width / 2.0f; }
        }

        /// <summary>
        /// Clamped fraction from 0 to 1 of x along the range. A reversed range, with RangeMax below
        /// RangeMin, is handled by negating both terms: for min 100 and max 0, x = 25 gives (100 -
        /// 25) / 100 = 0.75.
        /// </summary>
        private float RelativeValue(float x)
        {
            float v = x - RangeMin;
            float r = RangeMax - RangeMin;
            if (r < 0.0f)
            {
                r *= -1.0f;
                v *= -1.0f;
            }
            return Math.Min(Math.Max(0.0f, v), r) / r;
        }

        /// <summary>
        /// Pixel x in bitmap coordinates for value v, between ZeroOffset and Width - ZeroOffset.
        /// With width 300 and ZeroOffset 10, value 50 of 0..100 lands at 0.5 * 280 + 10 = 150.
        /// </summary>
        private float RelativeLocation(float v)
        {
            return RelativeValue(v) * (DrawingRect.Width - 2 * ZeroOffset) + ZeroOffset;
        }

        private Bitmap Cursor
        {
            get { return cursor_; }
            set { cursor_ = value; }
        }

        /// <summary>
        /// Cursor bitmap rectangle in bitmap coordinates, placed so its hot spot sits at the
        /// value's location horizontally and at the middle of the sketch path vertically. Because
        /// ZeroOffset equals CursorCenter.X, X works out to RelativeValue * (Width - 2 *
        /// ZeroOffset), for example 140 at value 50 with a span of 280.
        /// </summary>
        private RectangleF CursorRect
        {
            get
            {
                RectangleF bnds = GetSketch(1).path.GetBounds();
                PointF cCtr = CursorCenter;

                float x = RelativeLocation(CursorValue) - cCtr.X;
                float y = bnds.Y + bnds.Height / 2.0f - cCtr.Y;
                return new RectangleF(x, y, Cursor.Width, Cursor.Height);
            }
        }

        private PointF CursorCenter
        {
            get { return new PointF(Cursor.Width / 2.0f + CursorCenterOffset.X, Cursor.Height / 2.0f + CursorCenterOffset.Y); }
        }

        /// <summary>
        /// Dirty flag for the static artwork. Several setters and AddSketch set it, and Draw clears
        /// it after the rebuild.
        /// </summary>
        private bool UpdateDrawing
        {
            get { return updateDrawing_; }
            set { updateDrawing_ = value; }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Appends a sketch whose position is the new list count, so the first one is 1, and
        /// requests a rebuild.
        /// </summary>
        private void AddSketch()
        {
            BarSketch sketch = new BarSketch();
            allSketchs_.Add(sketch);
            sketch.position = allSketchs_.Count;
            UpdateDrawing = true;
        }

        /// <summary>
        /// Finds the sketch with the given position. If none matches, it returns a new empty sketch
        /// with null reference members, which is not added to the list.
        /// </summary>
        private BarSketch GetSketch(int position)
        {
            foreach (BarSketch bs in allSketchs_)
                if (position == bs.position)
                    return bs;

            return new BarSketch();
        }

        #endregion 

        #region Tracking

        /// <summary>
        /// Jumps the value to a point. Subtracting ZeroOffset turns a bitmap x into an offset from
        /// the ruler start, so the cursor's hot spot centres on x: x = 150 with ZeroOffset 10 and
        /// span 280 gives 50.
        /// </summary>
        public void UpdateValueToPoint(int x)
        {
            CursorValue = ValueAtLocation(x - ZeroOffset);
        }

        /// <summary>
        /// Drag update. Adding the grab offset recovers the cursor's new left edge, which is the
        /// offset ValueAtLocation expects, so the cursor keeps the same spot under the pointer.
        /// </summary>
        public void UpdateTrackingValues(int x)
        {
            CursorValue = ValueAtLocation(x + hitOffset_);
        }

        public bool Tracking
        {
            get { return tracking_; }
        }

        /// <summary>
        /// Begins a drag only if pt falls inside the cursor rectangle. pt is compared with
        /// CursorRect directly, so it must be in bitmap coordinates; hitOffset_ remembers how far
        /// the cursor's left edge lies from the pointer.
        /// </summary>
        public void StartTracking(Point pt)
        {
            if (CursorRegion.IsVisible(pt))
            {
                hitOffset_ = CursorRect.X - pt.X;
                tracking_ = true;
            }
        }

        public void StopTracking()
        {
            hitOffset_ = 0;
            tracking_ = false;
        }

        public bool IsHit(Point p)
        {
            return CursorRegion.IsVisible(p);
        }

        /// <summary>
        /// Builds a new path and Region around CursorRect on each read.
        /// </summary>
        public Region CursorRegion
        {
            get
            {
                GraphicsPath gp = new GraphicsPath();
                gp.AddRectangle(CursorRect);
                return new Region(gp);
            }
        }

        #endregion

        #region Private Properties

        private Bitmap Image
        {
            get { return image_; }
            set { image_ = value; }
        }

        #endregion

        #region Private Drawing Helpers

        /// <summary>
        /// FocusScales for a path gradient: the fraction of each dimension left after removing a
        /// depth-pixel bezel on both sides plus one pixel. For a 280 by 20 column with depth 8, a =
        /// 1 - 17/280 ≈ 0.94 and b = 1 - 17/20 = 0.15.
        /// </summary>
        private static PointF ComputeFocus(float depth, RectangleF rect)
        {
            float a = 1.0f - (2.0f * depth + 1.0f) / rect.Width;
            float b = 1.0f - (2.0f * depth + 1.0f) / rect.Height;
            return new PointF(a, b);
        }

        /// <summary>
        /// Polygon over the top and left parts of r: both top corners, two inner points half the
        /// shorter side in from the edges, and the bottom-left corner. For a 280 by 20 rectangle
        /// the points are (0,0), (280,0), (270,10), (10,10) and (0,20) before the move to r's
        /// origin; for a tall rectangle the inner points swap roles.
        /// </summary>
        private static GraphicsPath ComputeClipPath(RectangleF r)
        {
            float corner = Math.Min(r.Width, r.Height) / 2.0f;
            PointF[] pts = {
                new PointF(0.0f, 0.0f),
                new PointF(r.Width, 0.0f),
                new PointF(r.Width   < r.Height ? corner : r.Width - corner, 
                    r.Width < r.Height ? corner : r.Height - corner),
                new PointF(r.Width < r.Height ? r.Width - corner : corner, 
                    r.Width < r.Height ? r.Height- corner : corner),
                new PointF(0.0f, r.Height) };

            using (Matrix m = new Matrix())
            {
                m.Translate(r.X, r.Y);
                m.TransformPoints(pts);
            }

            byte[] buffer = { 1, 1, 1, 1, 1 };
            return new GraphicsPath(pts, buffer);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Rebuilds every sketch, but only when DrawingRect has a non-zero width and height.
        /// </summary>
        private void ComputeAllSketchs()
        {
            if (DrawingRect.Width != 0 && DrawingRect.Height != 0)
            {
                foreach (BarSketch sketch in allSketchs_)
                {
                    ComputeSketch(sketch);
                }
            }
        }

        /// <summary>
        /// Builds a toothed outline as one closed loop: Ticks teeth along the top from left to
        /// right, the right edge, Ticks teeth along the bottom from right to left, then the left
        /// edge. Teeth are tkW square, centred on the RangeMin and RangeMax locations and spaced
        /// tkStep apart. The outline is then centred vertically, and every derived rectangle,
        /// region and bitmap is taken from it.
        /// </summary>
        private BarSketch ComputeSketch(BarSketch sketch)
        {
            if (DrawingRect.Width == 0 || DrawingRect.Height == 0)
                return sketch;

            sketch.path = new GraphicsPath();
            float w = DrawingRect.Width;
            float colH = Cursor.Height * ColumnScale;
            float tkW = colH * TickScale;

            PointF[] top = {
                new PointF(0.0f, 0.0f),
                new PointF(0.0f, -tkW),
                new PointF(tkW, -tkW),
                new PointF(tkW, 0.0f)};

            PointF[] bottom = {
                new PointF(tkW, 0.0f),
                new PointF(tkW, tkW),
                new PointF(0.0f, tkW), 
                new PointF(0.0f, 0.0f)};

            PointF[] right = {
                new PointF(w, 0.0f),
                new PointF(w, colH)};

            PointF[] left = {
                new PointF(0.0f, colH),
                new PointF(0.0f, 0.0f)};

            // Tooth spacing spans the ruler. With a span of 280 and 9 ticks the step is 35, the
            // same spacing as the 8-division ruler marks.
            float tkStep = (RelativeLocation(RangeMax) - RelativeLocation(RangeMin)) / (Ticks - 1);

            using (Matrix m = new Matrix())
            {
                // TransformPoints updates top in place, so this first translation places tooth one
                // and each later pass adds one tkStep to the previous tooth's position.
                m.Translate(ZeroOffset - tkW / 2.0f, 0.0f);
                for (int i = 0; i < Ticks; ++i)
                {
                    m.TransformPoints(top);
                    sketch.path.AddLines(top);
                    m.Reset();
                    m.Translate(tkStep, 0.0f);
                }

                sketch.path.AddLines(right);

                m.Reset();
                // Bottom teeth start at the RangeMax end and step leftwards, keeping the outline
                // continuous.
                m.Translate(w - ZeroOffset - tkW / 2.0f, colH);
                for (int i = 0; i < Ticks; ++i)
                {
                    m.TransformPoints(bottom);
                    sketch.path.AddLines(bottom);
                    m.Reset();
                    m.Translate(-tkStep, 0.0f);
                }

                sketch.path.AddLines(left);
                sketch.path.CloseFigure();

                m.Reset();
                // Centres the outline vertically: a 20 pixel column with 3.33 pixel teeth gives a
                // path about 26.67 high, so in a 40 pixel DrawingRect it moves down about 6.67.
                m.Translate(0.0f, (DrawingRect.Height - sketch.path.GetBounds().Height) / 2.0f);
                sketch.path.Transform(m);

                sketch.columnBounds = sketch.path.GetBounds();
                // Removing a tooth height from the top and bottom leaves just the column body.
                sketch.columnBounds.Y += tkW;
                sketch.columnBounds.Height -= 2 * tkW;

                sketch.rulerBounds = sketch.columnBounds;
                sketch.rulerBounds.X += ZeroOffset;
                sketch.rulerBounds.Width -= 2 * ZeroOffset;

                // With the default FocusFactor of 2.5, a 20 pixel column gives a bezel depth of 8.
                sketch.focus = ComputeFocus(sketch.columnBounds.Height / FocusFactor, sketch.columnBounds);
                sketch.region = new Region(sketch.path);

                sketch.columnPath = new GraphicsPath();
                sketch.columnPath.AddRectangle(sketch.columnBounds); 
                sketch.columnPath.CloseFigure();

                GraphicsPath clipPath = ComputeClipPath(sketch.columnBounds);

                sketch.ulRegion = new Region(clipPath);

                RectangleF gaussRect = RectangleF.Inflate(sketch.columnBounds, -1.5f, -1.5f);
                sketch.gaussRect = new Rectangle((int)gaussRect.X, (int)gaussRect.Y,
                    (int)gaussRect.Width, (int)gaussRect.Height);

                // The old bitmap is released before a new one sized to DrawingRect replaces it.
                if (sketch.image != null)
                    sketch.image.Dispose();

                sketch.image = new Bitmap(DrawingRect.Width, DrawingRect.Height, 
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                return sketch;
            }
        }

        /// <summary>
        /// Draws a plus near the column's right end and a minus near its left end, each centred
        /// half the column height in from the end. Unit glyph points are scaled first and
        /// translated second, because TransformPoints rewrites the arrays in place; a 20 pixel
        /// column gives arms reaching 5 pixels either side of the centre.
        /// </summary>
        private void DrawPlusAndMinus()
        {
            BarSketch sketch = GetSketch(1);

            using (Graphics g = Graphics.FromImage(sketch.image))
            {
                GraphicsState gs = g.Save();

                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                PointF[] plus = {
                                new PointF(-1.0f, 0.0f),
                                new PointF(1.0f, 0.0f),
                                new PointF(0.0f, -1.0f),
                                new PointF(0.0f, 1.0f) };

                PointF[] minus = {
                                new PointF(-1.0f, 0.0f),
                                new PointF(1.0f, 0.0f)};

                RectangleF cRect = sketch.columnBounds;
                float r = cRect.Height / 2.0f;
                float s = cRect.Height / 4.0f;

                using (Matrix m = new Matrix())
                {
                    m.Scale(s, s);
                    m.TransformPoints(plus);

                    m.Reset();
                    m.Translate(cRect.X + cRect.Width - r, cRect.Y + r);
                    m.TransformPoints(plus);

                    m.Reset();
                    m.Scale(s, s);
                    m.TransformPoints(minus);

                    m.Reset();
                    m.Translate(cRect.X + r, cRect.Y + r);
                    m.TransformPoints(minus);
                }

                using (Pen barPen = new Pen(BarColor, 3.0f))
                {
                    g.DrawLine(barPen, plus[0], plus[1]);
                    g.DrawLine(barPen, plus[2], plus[3]);
                    g.DrawLine(barPen, minus[0], minus[1]);
                }

                g.Restore(gs);
            }
        }

        /// <summary>
        /// Draws each RulerMark level at both the top and the bottom of rulerBounds onto the bar
        /// bitmap. The default levels are 8 full-height divisions, 16 at one-third height and 32 at
        /// two-ninths height.
        /// </summary>
        private void DrawRulerMarks()
        {
            BarSketch sketch = GetSketch(1);

            using (Graphics g = Graphics.FromImage(sketch.image))
            {
                GraphicsState gs = g.Save();

                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                foreach (TrackBar.RulerMark mark in defaultRuling_)
                {
                    TrackBar.RulerMark.DrawTopMarks(g, sketch.rulerBounds, mark);
                    TrackBar.RulerMark.DrawBottomMarks(g, sketch.rulerBounds, mark);
                }

                g.Restore(gs);
            }
        }

        /// <summary>
        /// Copies the static bar bitmap and disposes the previous copy. It then paints fill, cursor
        /// and the optional highlight on the copy, in that order, so the cursor lies over the fill.
        /// </summary>
        private void DrawCursorAndFill()
        {
            BarSketch sketch = GetSketch(1);
            if (Image != null)
                Image.Dispose();
            Image = (Bitmap)sketch.image.Clone();

            using (Graphics g = Graphics.FromImage(Image))
            {
                GraphicsState gs = g.Save();
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                DrawFill(g);
                DrawCursor(g);
                DrawHiliteCursor(g);

                g.Restore(gs);
            }
        }

        private void DrawHiliteCursor(Graphics g)
        {
            if (HiliteCursor)
            {
                using (Brush b = new SolidBrush(HiliteColor))
                {
                    g.FillRectangle(b, CursorRect);
                }
            }
        }

        private void DrawCursor(Graphics g)
        {
            g.DrawImage(Cursor, CursorRect);
        }

        /// <summary>
        /// Splits the column at the cursor's location: the part to the left in PassColor and the
        /// rest in FailColor, both at alpha 165, so the shaded column shows through.
        /// </summary>
        private void DrawFill(Graphics g)
        {
            BarSketch sketch = GetSketch(1);
            float cursorXPos = RelativeLocation(CursorValue);
            RectangleF colRect = sketch.columnBounds;

            Color passClr = Color.FromArgb(165, PassColor);
            Color failClr = Color.FromArgb(165, FailColor);

            using (Brush brushx = new SolidBrush(passClr))
            {
                RectangleF passRect = new RectangleF(colRect.X, colRect.Y, cursorXPos, colRect.Height);
                g.FillRectangle(brushx, passRect);
            }

            using (Brush brushx = new SolidBrush(failClr))
            {
                RectangleF failRect = new RectangleF(cursorXPos, colRect.Y, colRect.Width - cursorXPos, colRect.Height);
                g.FillRectangle(brushx, failRect);
            }
        }

        /// <summary>
        /// Paints the static artwork. The outline is filled in TickColor, and the column fills then
        /// cover it except at the teeth. A white-centred path gradient goes over the column, then a
        /// second gradient with a different edge shade clipped to ulRegion. A Gaussian pass over
        /// gaussRect comes last, and Restore undoes the clip.
        /// </summary>
        private void DrawBar()
        {
            Color cc = Color.FromArgb(240, CustomColor.CoolGrey240);
            Color cc1 = ColorSpaceConversion.ModifyLuminance(cc, 0.95f);
            Color cc2 = ColorSpaceConversion.ModifyLuminance(cc, 0.30f); 
            Color cc3 = Color.White;

            BarSketch sketch = GetSketch(1);

            using (Graphics g = Graphics.FromImage(sketch.image))
            {
                GraphicsState gs = g.Save();
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (Brush b = new SolidBrush(TickColor))
                {
                    g.FillPath(b, sketch.path);
                }

                using (PathGradientBrush br = new PathGradientBrush(sketch.columnPath))
                {
                    br.SurroundColors = new Color[] { cc2 };
                    br.CenterColor = cc3; 
                    br.FocusScales = sketch.focus;
                    g.FillPath(br, sketch.columnPath);
                }

                using (PathGradientBrush br = new PathGradientBrush(sketch.columnPath))
                {
                    br.SurroundColors = new Color[] { cc1 };
                    br.CenterColor = cc3;
                    br.FocusScales = sketch.focus;
                    g.Clip = sketch.ulRegion;
                    g.FillPath(br, sketch.columnPath);
                }

                ImageEffects.ApplyGaussian(sketch.image, sketch.gaussRect);
                g.Restore(gs);
            }
        }

        /// <summary>
        /// Rebuilds the layout and static image only while the dirty flag is set, then redraws fill
        /// and cursor and copies the part of the bitmap inside clipRectangle. srcRect is destRect
        /// moved into bitmap coordinates: with DrawingRect at (10,5), a destination pixel at
        /// (30,20) is read from (20,15). A null g still refreshes the cached Image.
        /// </summary>
        public void Draw(Graphics g, Rectangle clipRectangle)
        {
            if (DrawingRect.Width > 0 && DrawingRect.Height > 0)
            {
                if (UpdateDrawing)
                {
                    ComputeAllSketchs();
                    DrawBar();
                    if (DrawMarks)
                        DrawRulerMarks();
                    DrawPlusAndMinus();
                    UpdateDrawing = false;
                }

                Rectangle destRect = Rectangle.Intersect(clipRectangle, DrawingRect);
                Rectangle srcRect = destRect;
                srcRect.Offset(-DrawingRect.X, -DrawingRect.Y);
                DrawCursorAndFill();

                if (g != null)
                {
                    g.DrawImage(Image, destRect, srcRect, GraphicsUnit.Pixel);
                }
            }
        }
        #endregion 

        #region Member Variables

        /// <summary>
        /// Column height as a fraction of the cursor height.
        /// </summary>
        private float columnScale_ = 1 / 3.0f;
        /// <summary>
        /// Current value, written only through the CursorValue setter.
        /// </summary>
        private float CursorValue_;
        private float rangeMin_;
        private float rangeMax_ = 100;
        /// <summary>
        /// Divisor for Delta.
        /// </summary>
        private float precision_ = 100;
        private int ticks_ = 9;
        /// <summary>
        /// Tooth size as a fraction of the column height.
        /// </summary>
        private float tickScale_ = 1 / 6.0f;
        private Color tickColor_ = Color.DarkGray;
        private float focusFactor_ = 2.5f;
        private bool drawMarks_ = false;
        private Color barColor_ = CustomColor.LcdBlue;
        private Color passColor_ = Color.Green;
        private Color failColor_ = Color.Red; 
        /// <summary>
        /// Alpha of 20, so the highlight only lightly tints the cursor.
        /// </summary>
        private Color hiliteColor_ = Color.FromArgb(20, Color.LightYellow);
        private bool hiLiteCursor_;
        private PointF cursorCenterOffset_;
        private float bezelDepth_ = 3.0f;
        private float specularAngle_ = 55.0f;
        private Bitmap cursor_;
        private Rectangle drawingRect_ = new Rectangle();
        /// <summary>
        /// Holds the sketches. The constructor adds one, at position 1, and all drawing reads that
        /// one.
        /// </summary>
        private List<BarSketch> allSketchs_ = new List<BarSketch>();
        private bool updateDrawing_;
        private bool tracking_;
        /// <summary>
        /// Cursor left edge minus the grab point's x; StartTracking sets it and StopTracking zeroes
        /// it.
        /// </summary>
        private float hitOffset_;

        /// <summary>
        /// Ruler levels, drawn in order: coarse and long first, then finer, shorter and thinner
        /// ones.
        /// </summary>
        private RulerMark[] defaultRuling_ = new RulerMark[]{
            new RulerMark(1.0f, 2.5f, 8, Color.FromArgb(75, CustomColor.LcdBlue)),
            new RulerMark(1.0f / 3.0f, 1.5f, 16, Color.FromArgb(100, CustomColor.LcdBlue)),
            new RulerMark(2.0f / 9.0f, 1.0f, 32, Color.FromArgb(90, CustomColor.LcdBlue)),
            };

        /// <summary>
        /// Per-frame composite copied from the sketch bitmap and drawn to the caller's Graphics; it
        /// is replaced on every Draw.
        /// </summary>
        private Bitmap image_;
        #endregion 
    }
}
