/*
 * Draws a live line plot of (x, y) values on a Windows Forms panel, either by a full repaint or by
 * adding only the newest segment. PlotCoordinate appends points to a list, and Update then draws
 * the last segment straight onto the panel; OnPaint, Draw, ClearCoordinates and Redraw instead
 * redraw the frame and every segment. Both paths call CalculateCoordinate first, which caches the
 * plot rectangle and the pixels-per-unit scale in fields that the drawing helpers then share. The
 * frame is the background, the borders, the coloured limit lines, and the axis ticks and labels;
 * it appears only once at least one point exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Utilities;
using BitFactory.Logging;

namespace TalvoTor
{
    public class RunningPlotControl2 : Panel
    {
        /// <summary>
        /// When true, Update redraws the horizontal limit lines after each new segment, so they
        /// stay on top of the fresh line and fill.
        /// </summary>
        public bool DrawHorLimitLinesOver { get; set; }
        /// <summary>
        /// When true, Update redraws the vertical limit lines after each new segment, so they stay
        /// on top of the fresh line and fill.
        /// </summary>
        public bool DrawVerLimitLinesOver { get; set; }

        /// <summary>
        /// Format string for Y limit labels of 1 or more; values below 1 always use three decimals
        /// instead.
        /// </summary>
        public string NumberFormat { get; set; }

        /// <summary>
        /// Pixels taken off the bottom of the control for X labels, but only while points exist.
        /// </summary>
        private float _xAxisLabelSpace = 0;
        /// <summary>
        /// Pixels taken off the left of the control for Y labels, but only while points exist.
        /// </summary>
        private float _yAxisLabelSpace = 0;

        private bool _showXAxisMinMaxLabels = false;
        private bool _showYAxisMinMaxLabels = false;

        private bool _showXAxisPointLabels = false;
        private bool _showYAxisPointLabels = false;

        private bool _showXAxisLimitLabels = false;
        private bool _showYAxisLimitLabels = false;

        private bool _fillPlotPointArea = false;

        private Color _plotPointAreaFillColor1 = Color.LightBlue;

        private Color _plotPointAreaFillColor2 = Color.Blue;

        private Color _limitLineColor = Color.LightGray;

        /// <summary>
        /// Axis range; CalculateCoordinate divides the plot size by Max minus Min, and drawing
        /// subtracts Min before scaling.
        /// </summary>
        private float _minXValue = 0;
        private float _minYValue = 0;
        private float _maxXValue = 0;
        private float _maxYValue = 0;

        /// <summary>
        /// Pixels per Y unit. It stays at its previous value when the Y range is not positive, and
        /// it is forced to at least 1.
        /// </summary>
        private float _verticalGapSize = 0;
        /// <summary>
        /// Pixels per X unit. It stays at its previous value when the X range is not positive, and
        /// it is forced to at least 1.
        /// </summary>
        private float _horizontalGapSize = 0;

        /// <summary>
        /// Length of the axis ticks in pixels, and the gap between the plot bottom and the X
        /// labels.
        /// </summary>
        private float _tickSize = 3;

        private Color _lineColor = Color.Black;
        private int _lineThickness = 1;
        private Color _plotAreaBorderColor = SystemColors.ControlDark;
        private Color _plotAreaBackColor = SystemColors.Control;
        private int _plotAreaBorderThickness = 1;
        private bool _showPlotAreaLeftBorder = true;
        private bool _showPlotAreaTopBorder = true;
        private bool _showPlotAreaRightBorder = true;
        private bool _showPlotAreaBottomBorder = true;

        /// <summary>
        /// Every point plotted so far, in arrival order. It grows with each PlotCoordinate call
        /// until ClearCoordinates or Reset.
        /// </summary>
        private List<PointF> _plotPoints = new List<PointF>();
        /// <summary>
        /// Y values of horizontal limit lines; duplicates are kept and drawn again.
        /// </summary>
        private List<float> _horizontalLimitPoints = new List<float>();
        private List<float> _verticalLimitPoints = new List<float>();
        /// <summary>
        /// Per-limit colours keyed by the exact float passed in; a lookup matches only the same
        /// value, and unmatched limits use _limitLineColor.
        /// </summary>
        private Dictionary<float, Color> _horLimitPointColors = new Dictionary<float, Color>();
        private Dictionary<float, Color> _verLimitPointColors = new Dictionary<float, Color>();

        public RunningPlotControl2()
        {
            //对图像处理优化
            this.DoubleBuffered = true;
            // Default format for Y limit labels, giving two decimals with group separators in the
            // current culture.
            NumberFormat = "N2";
            // Together with ResizeRedraw, these handlers make any size change repaint the whole
            // control, so the plot rectangle and scale are recomputed.
            this.Resize += new EventHandler(RunningPlotControl2_Resize);
            this.SizeChanged += new EventHandler(RunningPlotControl2_SizeChanged);
            this.ResizeRedraw = true;
        }

        private void RunningPlotControl2_SizeChanged(object sender, EventArgs e)
        {
            this.Invalidate(true);
        }

        private void RunningPlotControl2_Resize(object sender, EventArgs e)
        {
            this.Invalidate(true);
        }

        protected override void Dispose(bool disposing)
        {
            // The collected points and limit lines are dropped once the base disposal has run.
            base.Dispose(disposing);
            _horizontalLimitPoints.Clear();
            _verticalLimitPoints.Clear();
            _plotPoints.Clear();
        }

        /// <summary>
        /// Incremental path: it stores the point, then draws only the newest segment onto the live
        /// surface instead of repainting everything.
        /// </summary>
        public void Update(float x, float y)
        {
            PlotCoordinate(x, y);
            Graphics gr = this.CreateGraphics();
            // UpdatePoints must run before the limit lines, because it calls CalculateCoordinate,
            // which refreshes _plotRectangle and the gap sizes used next.
            UpdatePoints(gr);
            if (DrawHorLimitLinesOver)
                DrawHorLimitLines(gr, _plotRectangle, _verticalGapSize);
            if (DrawVerLimitLinesOver)
                DrawVerLimitLines(gr, _plotRectangle, _horizontalGapSize);
            // The Graphics from CreateGraphics is released here; anything drawn this way is lost
            // on the next full paint unless the points are redrawn by OnPaint.
            gr.Dispose();
        }

        public void Draw()
        {
            // Refresh invalidates the control and paints it synchronously, so OnPaint redraws the
            // frame and all segments from _plotPoints.
            Refresh();
        }

        /// <summary>
        /// The OnPaint override for simple drawing.
        /// </summary>
        /// <param name="e">The paint event args.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                // The layout is recomputed on every paint, so size or range changes take effect
                // without any other call.
                CalculateCoordinate();
                // With no points, nothing is drawn beyond the base panel background.
                if (_plotPoints.Count > 0)
                {
                    DrawFrame(e.Graphics, _plotRectangle, _horizontalGapSize, _verticalGapSize);
                    DrawPlotPoints(e.Graphics, _plotPoints, _plotRectangle, _horizontalGapSize, _verticalGapSize);
                }
            }
            catch (Exception exception)
            {
                // Any exception raised while painting is caught and its message is passed to the
                // logger, so the paint itself never throws.
                Global.Logger.LogInfo("OperationMonitorControl.OnPaint()", exception.Message);
            }
        }

        private delegate void PlotCoordinateDelegate(PointF coordinate);

        /// <summary>
        /// Caches the plot rectangle and both scales. For example, with a 400 x 300 plot area, X
        /// from 0 to 200 and Y from 0 to 150, it gives 2 pixels per X unit and 2 pixels per Y unit.
        /// </summary>
        private void CalculateCoordinate()
        {
            _plotRectangle = GetPlotRectangle();
            // A zero or negative range leaves the previous scale in place rather than dividing by
            // zero.
            if ((_maxXValue - _minXValue) > 0)
                _horizontalGapSize = _plotRectangle.Width / (_maxXValue - _minXValue);

            if ((_maxYValue - _minYValue) > 0)
                _verticalGapSize = _plotRectangle.Height / (_maxYValue - _minYValue);

            // A scale that was never set, or that came out non-positive, falls back to 1 pixel per
            // unit.
            _horizontalGapSize = _horizontalGapSize <= 0 ? 1 : _horizontalGapSize;
            _verticalGapSize = _verticalGapSize <= 0 ? 1 : _verticalGapSize;
        }

        /// <summary>
        /// The order matters: background first, then borders, then limit lines, then ticks and
        /// labels, so each later layer is drawn over the earlier ones.
        /// </summary>
        private void DrawFrame(Graphics g, RectangleF plotRectangle, float hGapSize, float vGapSize)
        {
            //fill with background color
            using (SolidBrush brush = new SolidBrush(_plotAreaBackColor))
            {
                g.FillRectangle(brush, plotRectangle);
            }

            DrawFrameWithNoFill(g, plotRectangle);

            DrawLimitLines(g, plotRectangle, hGapSize, vGapSize);

            DrawXAxisLabels(g, plotRectangle, hGapSize);
            DrawXAxisTicks(g, plotRectangle, hGapSize);

            DrawYAxisLabels(g, plotRectangle, vGapSize);
            DrawYAxisTicks(g, plotRectangle, vGapSize);
        }

        private void DrawFrameWithNoFill(Graphics g, RectangleF plotRectangle)
        {
            //draw plot area border
            if (_plotAreaBorderThickness > 0)
            {
                using (Pen borderPen = new Pen(_plotAreaBorderColor))
                {
                    // Each edge is drawn on the last pixel inside the rectangle (X + Width - 1 and
                    // Y + Height - 1), so the borders stay within the plot area.
                    if (ShowPlotAreaLeftBorder)
                        g.DrawLine(borderPen, plotRectangle.X, plotRectangle.Y, plotRectangle.X, plotRectangle.Y + plotRectangle.Height - 1);
                    if (ShowPlotAreaTopBorder)
                        g.DrawLine(borderPen, plotRectangle.X, plotRectangle.Y, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y);
                    if (ShowPlotAreaRightBorder)
                        g.DrawLine(borderPen, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y + plotRectangle.Height - 1);
                    if (ShowPlotAreaBottomBorder)
                        g.DrawLine(borderPen, plotRectangle.X, plotRectangle.Y + plotRectangle.Height - 1, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y + plotRectangle.Height - 1);
                }
            }
        }

        /// <summary>
        /// Gets the plot area rectangle.  This area excludes the area for the axis labels ( <see cref="XAxisLabelSpace"/> and <see cref="YAxisLabelSpace"/>).
        /// </summary>
        /// <returns>The plot area rectangle.</returns>
        protected RectangleF GetPlotRectangle()
        {
            // The rectangle starts at the client origin with the full control size.
            RectangleF rectangle = RectangleF.Empty;
            rectangle.Width = Width;
            rectangle.Height = Height;
            if (XAxisLabelSpace > 0)
            {
                // The label space is reserved only while points exist, so an empty control uses
                // its whole area. For example, a 500 x 320 control with label spaces of 50 and 20
                // gives X = 50, Width = 450 and Height = 300.
                if (_plotPoints.Count > 0)
                    rectangle.Height -= XAxisLabelSpace;
            }
            if (YAxisLabelSpace > 0)
            {
                if (_plotPoints.Count > 0)
                {
                    rectangle.X += YAxisLabelSpace;
                    rectangle.Width -= YAxisLabelSpace;
                }
            }
            return rectangle;
        }


        protected void DrawLimitLines(Graphics graphics, RectangleF plotRectangle, float hGapSize, float vGapSize)
        {
            DrawHorLimitLines(graphics, plotRectangle, vGapSize);
            DrawVerLimitLines(graphics, plotRectangle, hGapSize);
        }

        protected void DrawHorLimitLines(Graphics graphics, RectangleF plotRectangle, float vGapSize)
        {
            if (_horizontalLimitPoints == null)
                return;

            foreach (float limit in _horizontalLimitPoints)
            {
                float limitCopy = limit;

                PointF limitStart = PointF.Empty;
                PointF limitEnd = PointF.Empty;
                // The line runs from X + 1 to X + Width - 2, so it stays between the left and
                // right border lines drawn at X and X + Width - 1.
                limitStart.X = plotRectangle.X + 1;
                // The value is flipped so that larger values sit higher. With a plot top of 0, a
                // height of 300, MinY 0 and 2 pixels per unit, a limit of 100 lands at y = 100.
                limitStart.Y = plotRectangle.Y + plotRectangle.Height - (limitCopy - _minYValue) * vGapSize;
                limitEnd.X = plotRectangle.X + plotRectangle.Width - 2;
                limitEnd.Y = limitStart.Y;
                Color limitColor = _limitLineColor;
                // A colour is used only when the exact same float was registered through
                // AddHorizontalLimit with a colour.
                if (_horLimitPointColors.ContainsKey(limitCopy))
                    limitColor = _horLimitPointColors[limitCopy];
                using (Pen limitPen = new Pen(limitColor, 1))
                {
                    graphics.DrawLine(limitPen, limitStart, limitEnd);
                }
            }
        }

        protected void DrawVerLimitLines(Graphics graphics, RectangleF plotRectangle, float hGapSize)
        {
            if (_verticalLimitPoints == null)
                return;

            foreach (float limit in _verticalLimitPoints)
            {
                float limitCopy = limit;
                PointF limitStart = PointF.Empty;
                PointF limitEnd = PointF.Empty;
                // The X position is the plot's left edge plus the limit times pixels per X unit.
                limitStart.X = plotRectangle.X + limitCopy * hGapSize;
                // The line spans the full plot height, from the bottom edge up to the top edge.
                limitStart.Y = plotRectangle.Y + plotRectangle.Height;
                limitEnd.X = limitStart.X;
                limitEnd.Y = plotRectangle.Y;
                Color limitColor = _limitLineColor;
                if (_verLimitPointColors.ContainsKey(limitCopy))
                    limitColor = _verLimitPointColors[limitCopy];
                using (Pen limitPen = new Pen(limitColor, 1))
                {
                    graphics.DrawLine(limitPen, limitStart, limitEnd);
                }
            }
        }

        protected void DrawXAxisLabels(Graphics graphics, RectangleF plotRectangle, float hGapSize)
        {
            // These labels belong to the vertical limit lines and are shown only when
            // ShowXAxisLimitLabels is set.
            if (_verticalLimitPoints == null)
                return;

            if (ShowXAxisLimitLabels)
            {
                foreach (float limit in _verticalLimitPoints)
                {
                    float limitCopy = limit;
                    // The label is centred on the limit's X position. With the plot left at 50,
                    // MinX 0, 2 pixels per unit and a limit of 50, x is 150; a 20-pixel-wide
                    // string then starts at 140.
                    float x = plotRectangle.X + ((limitCopy - _minXValue) * hGapSize);
                    // The label sits one tick length below the plot, inside the space reserved by
                    // XAxisLabelSpace.
                    float y = plotRectangle.Y + plotRectangle.Height + _tickSize;
                    // The default float ToString is used here, not NumberFormat.
                    SizeF sizeF = graphics.MeasureString(limitCopy.ToString(), Font);
                    RectangleF rectf = new RectangleF(x - sizeF.Width / 2, y, sizeF.Width, sizeF.Height);
                    using (Brush stringBrush = new SolidBrush(ForeColor))
                    {
                        graphics.DrawString(limitCopy.ToString(), Font, stringBrush, rectf);
                    }
                }
            }
        }

        protected void DrawXAxisTicks(Graphics graphics, RectangleF plotRectangle, float hGapSize)
        {
            if (_verticalLimitPoints == null)
                return;

            // The ticks share the ShowXAxisLimitLabels switch with their labels, so the two appear
            // or vanish together.
            if (ShowXAxisLimitLabels)
            {
                foreach (float limit in _verticalLimitPoints)
                {
                    float limitCopy = limit;
                    float x = plotRectangle.X + ((limitCopy - _minXValue) * hGapSize);
                    float y = plotRectangle.Y + plotRectangle.Height + _tickSize;
                    // Each tick runs from one tick length below the plot bottom up to the bottom
                    // edge.
                    PointF tick1 = new PointF(x, y);
                    PointF tick2 = new PointF(x, y - _tickSize);
                    using (Pen tickPen = new Pen(_plotAreaBorderColor))
                    {
                        graphics.DrawLine(tickPen, tick1, tick2);
                    }
                }
            }
        }

        protected void DrawYAxisLabels(Graphics graphics, RectangleF plotRectangle, float vGapSize)
        {
            if (_horizontalLimitPoints == null)
                return;

            // These labels belong to the horizontal limit lines and appear only when
            // ShowYAxisLimitLabels is set.
            if (ShowYAxisLimitLabels)
            {
                foreach (float limit in _horizontalLimitPoints)
                {
                    float limitCopy = limit;
                    // Values below 1 get three decimals and the rest use NumberFormat; for
                    // example, 0.25 gives "0.250" and 12.5 gives "12.50" with the default N2.
                    string labelText = limitCopy < 1 ? limitCopy.ToString("N3") : limitCopy.ToString(NumberFormat);
                    SizeF sizeF = graphics.MeasureString(labelText, Font);
                    float y = plotRectangle.Y + plotRectangle.Height - (limitCopy - _minYValue) * vGapSize;
                    // The label box starts 3 pixels into the left label space, spans
                    // YAxisLabelSpace in width, and is centred vertically on the limit line.
                    RectangleF rectf = new RectangleF(plotRectangle.X - YAxisLabelSpace + 3, y - (sizeF.Height / 2), YAxisLabelSpace, sizeF.Height);
                    using (SolidBrush stringBrush = new SolidBrush(ForeColor))
                    {
                        graphics.DrawString(labelText, Font, stringBrush, rectf);
                    }
                }
            }
        }

        protected void DrawYAxisTicks(Graphics graphics, RectangleF plotRectangle, float vGapSize)
        {
            if (_horizontalLimitPoints == null)
                return;

            if (ShowYAxisLimitLabels)
            {
                foreach (float limit in _horizontalLimitPoints)
                {
                    float limitCopy = limit;
                    // Each tick runs from one tick length left of the plot's left edge to the edge
                    // itself, at the limit's height.
                    float x = plotRectangle.X - _tickSize;
                    float y = plotRectangle.Y + plotRectangle.Height - (limitCopy - _minYValue) * vGapSize;
                    PointF tick1 = new PointF(x, y);
                    PointF tick2 = new PointF(x + _tickSize, y);
                    using (Pen tickPen = new Pen(_plotAreaBorderColor))
                    {
                        graphics.DrawLine(tickPen, tick1, tick2);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one segment between two screen points, with the optional gradient fill drawn under
        /// it first so the line stays on top.
        /// </summary>
        private void UpdatePlot(Graphics g, RectangleF plotRectangle, PointF point1, PointF point2)
        {
            if (FillPlotPointArea)
            {
                //create background for the line ( where it should exits // inside the plot area ).
                using (Brush pathbrush = new LinearGradientBrush(plotRectangle, PlotPointAreaFillColor1, PlotPointAreaFillColor2, LinearGradientMode.Vertical))
                {
                    PointF[] polypoints = new PointF[4];
                    polypoints[0] = point1;
                    // The right side is pushed one pixel further so that the fills of neighbouring
                    // segments overlap and leave no seam.
                    polypoints[1] = new PointF(point2.X + 1, point2.Y);
                    // The polygon reaches down to the last pixel row of the plot area, filling the
                    // space between the segment and the bottom.
                    polypoints[2] = new PointF(point2.X + 1, plotRectangle.Y + plotRectangle.Height - 1);
                    polypoints[3] = new PointF(point1.X, plotRectangle.Y + plotRectangle.Height - 1);
                    g.FillPolygon(pathbrush, polypoints);
                }
            }

            //draw the line between the points
            using (Pen linePen = new Pen(LineColor, LineThickness))
            {
                // Anti-aliasing is set on the Graphics passed in, so later drawing on that same
                // Graphics is smoothed too.
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawLine(linePen, point1, point2);
            }
        }

        /// <summary>
        /// Draws only what the newest point adds: the frame for the first point, or else the
        /// segment from the second-to-last point to the last.
        /// </summary>
        protected void UpdatePoints(Graphics graphics)
        {
            if (_plotPoints == null || _plotPoints.Count == 0)
                return;

            // The layout is refreshed here because the control may have been resized since the
            // last paint.
            CalculateCoordinate();
            if (_plotPoints.Count == 1)
            {
                // A single point has no segment yet, so only the frame is drawn; this is when the
                // frame first appears on the incremental path.
                DrawFrame(graphics, _plotRectangle, _horizontalGapSize, _verticalGapSize);
                return;
            }

            int count = _plotPoints.Count;

            PointF point1 = _plotPoints[count - 2];
            PointF point2 = _plotPoints[count - 1];
            // Both points are shifted so the axis minimum maps to the plot origin. With MinX 10
            // and MinY 0, the points (10, 5) and (11, 7) become (0, 5) and (1, 7) before
            // conversion.
            point1.X = point1.X - _minXValue;
            point2.X = point2.X - _minXValue;
            point1.Y = point1.Y - _minYValue;
            point2.Y = point2.Y - _minYValue;
            point1 = HelpUtility.PointToScreen(point1, _plotRectangle, _horizontalGapSize, _verticalGapSize);
            point2 = HelpUtility.PointToScreen(point2, _plotRectangle, _horizontalGapSize, _verticalGapSize);

            UpdatePlot(graphics, _plotRectangle, point1, point2);
        }

        /// <summary>
        /// Full redraw path: every consecutive pair of points becomes one segment drawn through
        /// UpdatePlot.
        /// </summary>
        protected void DrawPlotPoints(Graphics graphics, List<PointF> points, RectangleF plotRectangle, float hGapSize, float vGapSize)
        {
            if (points == null || points.Count == 0)
                return;

            PointF point1 = PointF.Empty;
            PointF point2 = PointF.Empty;
            // Only the shared fields are clamped to at least 1 here; the conversions below use the
            // hGapSize and vGapSize arguments.
            _horizontalGapSize = _horizontalGapSize <= 0 ? 1 : _horizontalGapSize;
            _verticalGapSize = _verticalGapSize <= 0 ? 1 : _verticalGapSize;

            for (int i = 0; i < points.Count; i++)
            {
                PointF p = points[i];
                // Only Y is shifted by MinYValue before conversion on this path.
                p.Y = p.Y - _minYValue;

                if (i == 0)
                {
                    point1 = HelpUtility.PointToScreen(p, plotRectangle, hGapSize, vGapSize);
                    // The first point is kept at least one pixel right of the plot's left edge, so
                    // the line never covers the left border.
                    point1.X = point1.X <= plotRectangle.X ? plotRectangle.X + 1 : point1.X;
                    continue;
                }

                point2 = HelpUtility.PointToScreen(p, plotRectangle, hGapSize, vGapSize);

                if (i == points.Count - 1)
                    point2.X = point2.X >= plotRectangle.X + plotRectangle.Width ? plotRectangle.X + plotRectangle.Width - 1 : point2.X;
                UpdatePlot(graphics, plotRectangle, point1, point2);
                // Each segment's end becomes the start of the next, so each point is converted
                // only once.
                point1 = point2;
            }
        }

        /// <summary>
        /// Plots a coordinate.
        /// </summary>
        /// <param name="coordinate">The coordinate to plot.</param>
        public void PlotCoordinate(PointF coordinate)
        {
            // The point is only stored; nothing is drawn until Update, Draw or a repaint.
            _plotPoints.Add(coordinate);
        }
        /// <summary>
        /// Plots a coordinate.
        /// </summary>
        /// <param name="x">The x axis value.</param>
        /// <param name="y">The y axis value.</param>
        public void PlotCoordinate(float x, float y)
        {
            PointF point = new PointF(x, y);
            PlotCoordinate(point);
        }
        /// <summary>
        /// Plots an x value.
        /// </summary>
        /// <param name="value">The x axis value.</param>
        public void PlotXValue(float value)
        {
            // The y value is always 0 for points added this way.
            PointF point = new PointF(value, 0);
            PlotCoordinate(point);
        }
        /// <summary>
        /// Plots an y value.
        /// </summary>
        /// <param name="value">The y axis value.</param>
        public void PlotYValue(float value)
        {
            // The x value is always 0 for points added this way.
            PointF point = new PointF(0, value);
            PlotCoordinate(point);
        }
        /// <summary>
        /// Adds a horizontal limit line.
        /// </summary>
        /// <param name="limit">The limit.</param>
        public void AddHorizontalLimit(float limit)
        {
            // Duplicates are not checked, so adding the same limit twice draws its line and label
            // twice.
            if (_horizontalLimitPoints != null)
                _horizontalLimitPoints.Add(limit);
        }
        /// <summary>
        /// Adds a vertical limit line.
        /// </summary>
        /// <param name="limit">The limit.</param>
        public void AddVerticalLimit(float limit)
        {
            if (_verticalLimitPoints != null)
                _verticalLimitPoints.Add(limit);
        }
        /// <summary>
        /// Adds a horizontal limit line.
        /// </summary>
        /// <param name="limit">The limit.</param>
        /// <param name="color">The limit line color.</param>
        public void AddHorizontalLimit(float limit, System.Drawing.Color color)
        {
            // A repeated value replaces the stored colour, and the new colour then applies to
            // every copy of that limit in the list.
            AddHorizontalLimit(limit);
            if (_horLimitPointColors.ContainsKey(limit))
                _horLimitPointColors[limit] = color;
            else
                _horLimitPointColors.Add(limit, color);
        }
        /// <summary>
        /// Adds a vertical limit line.
        /// </summary>
        /// <param name="limit">The limit.</param>
        /// <param name="color">The limit line color.</param>
        public void AddVerticalLimit(float limit, System.Drawing.Color color)
        {
            AddVerticalLimit(limit);
            if (_verLimitPointColors.ContainsKey(limit))
                _verLimitPointColors[limit] = color;
            else
                _verLimitPointColors.Add(limit, color);
        }
        /// <summary>
        /// Clears coordinates from the plot.
        /// </summary>
        public void ClearCoordinates()
        {
            // After clearing, the repaint draws nothing, because OnPaint skips the frame when
            // there are no points.
            _plotPoints.Clear();
            Draw();
        }
        /// <summary>
        /// Resets the points and limits of the plot.
        /// </summary>
        public void Reset()
        {
            // The limit lists are emptied before ClearCoordinates, so the repaint it triggers
            // draws no limit lines.
            _verticalLimitPoints.Clear();
            _horizontalLimitPoints.Clear();
            _horLimitPointColors.Clear();
            ClearCoordinates();
        }

        /// <summary>
        /// Gets or sets the x-axis label space where axis min, max, point, and limit labels will be displayed.  This value will subtract from the plot area size.
        /// </summary>
        /// <value>The x axis label space for the label space.</value>
        public float XAxisLabelSpace
        {
            get
            {
                return _xAxisLabelSpace;
            }
            set
            {
                // Stored only; nothing is repainted here, so the new space takes effect at the
                // next layout calculation.
                _xAxisLabelSpace = value;
            }
        }

        /// <summary>
        /// Gets or sets the y-axis label space where axis min, max, point, and limit labels will be displayed.  This value will subtract from the plot area size.
        /// </summary>
        /// <value>The y axis label space for the label space.</value>
        public float YAxisLabelSpace
        {
            get
            {
                return _yAxisLabelSpace;
            }
            set
            {
                _yAxisLabelSpace = value;
            }
        }

        /// <summary>
        /// Indicates whether to show the min and max labels for the x-axis.
        /// </summary>
        /// <value><c>true</c> if show the x-axis min and max labels; otherwise, <c>false</c>.</value>
        public bool ShowXAxisMinMaxLabels
        {
            get
            {
                return _showXAxisMinMaxLabels;
            }
            set
            {
                _showXAxisMinMaxLabels = value;
            }
        }
        /// <summary>
        /// Indicates whether to show the min and max labels for the y-axis.
        /// </summary>
        /// <value><c>true</c> if show the y-axis min and max labels; otherwise, <c>false</c>.</value>
        public bool ShowYAxisMinMaxLabels
        {
            get
            {
                return _showYAxisMinMaxLabels;
            }
            set
            {
                _showYAxisMinMaxLabels = value;
            }
        }

        /// <summary>
        /// Indicates whether to show the x-axis labels for the plot points.
        /// </summary>
        /// <value><c>true</c> if show the x-axis labels; otherwise, <c>false</c>.</value>
        public bool ShowXAxisPointLabels
        {
            get
            {
                return _showXAxisPointLabels;
            }
            set
            {
                _showXAxisPointLabels = value;
            }
        }
        /// <summary>
        /// Indicates whether to show the y-axis labels for the plot points.
        /// </summary>
        /// <value><c>true</c> if show the y-axis labels; otherwise, <c>false</c>.</value>
        public bool ShowYAxisPointLabels
        {
            get
            {
                return _showYAxisPointLabels;
            }
            set
            {
                _showYAxisPointLabels = value;
            }
        }

        /// <summary>
        /// Indicates whether to show the x-axis labels for the vertical limit lines.
        /// </summary>
        /// <value><c>true</c> if show the limit labels; otherwise, <c>false</c>.</value>
        public bool ShowXAxisLimitLabels
        {
            get
            {
                return _showXAxisLimitLabels;
            }
            set
            {
                // This switch also controls the X-axis ticks, not just the labels.
                _showXAxisLimitLabels = value;
            }
        }
        /// <summary>
        /// Indicates whether to show the y-axis labels for the horizontal limit lines.
        /// </summary>
        /// <value><c>true</c> if show the limit labels; otherwise, <c>false</c>.</value>
        public bool ShowYAxisLimitLabels
        {
            get
            {
                return _showYAxisLimitLabels;
            }
            set
            {
                // This switch also controls the Y-axis ticks, not just the labels.
                _showYAxisLimitLabels = value;
            }
        }


        /// <summary>
        /// Indicates whether to fill the plot point area with a gradient color.
        /// </summary>
        /// <value><c>true</c> if the plot point area should be filled with a gradient color; otherwise, <c>false</c>.</value>
        public bool FillPlotPointArea
        {
            get
            {
                return _fillPlotPointArea;
            }
            set
            {
                // When true, UpdatePlot fills the area under each segment with the vertical
                // gradient before drawing the line.
                _fillPlotPointArea = value;
            }
        }


        /// <summary>
        /// Gets or sets the min x value.
        /// </summary>
        /// <value>The min XValue.</value>
        public float MinXValue
        {
            get
            {
                return _minXValue;
            }
            set
            {
                // Besides setting the scale, MinXValue is subtracted from limit-label positions
                // and from points on the incremental path.
                _minXValue = value;
            }
        }
        /// <summary>
        /// Gets or sets the min y value.
        /// </summary>
        /// <value>The min YValue.</value>
        public float MinYValue
        {
            get
            {
                return _minYValue;
            }
            set
            {
                // MinYValue is subtracted from every plotted Y and every horizontal limit before
                // scaling, so it maps to the plot's bottom edge.
                _minYValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the max x value.
        /// </summary>
        /// <value>The max XValue.</value>
        public float MaxXValue
        {
            get
            {
                return _maxXValue;
            }
            set
            {
                // When MaxXValue is not above MinXValue, CalculateCoordinate keeps the previous X
                // scale, or 1 pixel per unit.
                _maxXValue = value;
            }
        }
        /// <summary>
        /// Gets or sets the max y.
        /// </summary>
        /// <value>The max YValue.</value>
        public float MaxYValue
        {
            get
            {
                return _maxYValue;
            }
            set
            {
                // When MaxYValue is not above MinYValue, CalculateCoordinate keeps the previous Y
                // scale, or 1 pixel per unit.
                _maxYValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the line color.
        /// </summary>
        /// <value>The color of the line.</value>
        public Color LineColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                _lineColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the line thickness.
        /// </summary>
        /// <value>The line thickness.</value>
        public int LineThickness
        {
            get
            {
                return _lineThickness;
            }
            set
            {
                // Used as the pen width for every plotted segment.
                _lineThickness = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the plot area border.
        /// </summary>
        /// <value>The color of the plot area border.</value>
        public Color PlotAreaBorderColor
        {
            get
            {
                return _plotAreaBorderColor;
            }
            set
            {
                // Also used for the axis tick pens, not just the borders.
                _plotAreaBorderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the plot area.
        /// </summary>
        /// <value>The color of the plot area.</value>
        public Color PlotAreaBackColor
        {
            get
            {
                return _plotAreaBackColor;
            }
            set
            {
                _plotAreaBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the first fill color for the plot area.
        /// </summary>
        /// <value>The first fill color for the plot color area.</value>
        public Color PlotPointAreaFillColor1
        {
            get
            {
                return _plotPointAreaFillColor1;
            }
            set
            {
                _plotPointAreaFillColor1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the second fill color for the plot area.
        /// </summary>
        /// <value>The second fill color for the plot color area.</value>
        public Color PlotPointAreaFillColor2
        {
            get
            {
                return _plotPointAreaFillColor2;
            }
            set
            {
                _plotPointAreaFillColor2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the plot area border.
        /// </summary>
        /// <value>The thickness of the plot area border.</value>
        public int PlotAreaBorderThickness
        {
            get
            {
                return _plotAreaBorderThickness;
            }
            set
            {
                // DrawFrameWithNoFill only checks this for greater than zero.
                _plotAreaBorderThickness = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to show the left border of the plot area.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the left border should be shown; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPlotAreaLeftBorder
        {
            get
            {
                return _showPlotAreaLeftBorder;
            }
            set
            {
                _showPlotAreaLeftBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to show the top border of the plot area.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the top border should be shown; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPlotAreaTopBorder
        {
            get
            {
                return _showPlotAreaTopBorder;
            }
            set
            {
                _showPlotAreaTopBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to show the right border of the plot area.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the right border should be shown; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPlotAreaRightBorder
        {
            get
            {
                return _showPlotAreaRightBorder;
            }
            set
            {
                _showPlotAreaRightBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to show the bottom border of the plot area.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the bottom border should be shown; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPlotAreaBottomBorder
        {
            get
            {
                return _showPlotAreaBottomBorder;
            }
            set
            {
                _showPlotAreaBottomBorder = value;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }

        public void Redraw()
        {
            // Does nothing in design mode, so no drawing happens inside the designer.
            if (this.DesignMode || HelpUtility.DesignMode) return;
            using (Graphics graphics = CreateGraphics())
            {
                // OnPaint is called directly on a fresh Graphics, so the plot is painted at once
                // without waiting for an invalidation.
                OnPaint(new PaintEventArgs(graphics, ClientRectangle));
            }
        }

        /// <summary>
        /// Set by CalculateCoordinate and read by Update when it redraws limit lines after a
        /// segment; it is the whole client area until points exist.
        /// </summary>
        private RectangleF _plotRectangle = RectangleF.Empty;
    }
}
