/*
 * Draws a running line chart inside a panel. Callers set the value window with MinX, MaxX, MinY
 * and MaxY, register horizontal and vertical limit values (optionally with colours), and append
 * points. A full repaint through OnPaint, triggered by Draw, Reset or Windows Forms itself,
 * recomputes the plot rectangle and the pixels-per-unit scales. It then draws the background,
 * border, limit lines, axis labels and ticks, and the whole polyline from the stored points.
 * Update appends a point and draws only the newest segment directly on a Graphics created for the
 * control. The point list and the two limit lists are the state that every drawing method reads.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Diagnostics;

using BitFactory.Logging;
using Utilities;

namespace TalvoTor
{
    /// <summary>
    /// Keeps every coordinate in data units and turns it into pixels only while drawing, using
    /// _horizontalGapSize and _verticalGapSize as pixels per unit on the X and Y axes.
    /// </summary>
    public class RunningPlotControl : Panel
    {
        #region Parameters and Objects

        /// <summary>
        /// Area inside the control where data is drawn. CalculateCoordinate recomputes it from the
        /// control size and the label spaces before every drawing pass.
        /// </summary>
        private RectangleF _plotRectangle = new RectangleF();

        //Axis parameters
        private float _xAxisLabelSpace = 0f;
        /// <summary>
        /// Together with _xAxisLabelSpace, these are the pixels reserved for labels to the left of
        /// the plot and below it. GetPlotRectangle takes this space only once at least one point
        /// exists.
        /// </summary>
        private float _yAxisLabelSpace = 0f;

        /// <summary>
        /// When true, Update redraws the horizontal limit lines after each new segment, so the
        /// segment and any fill under it do not cover them.
        /// </summary>
        public bool DrawHorLimitLinesOver { get; set; }
        /// <summary>
        /// The same for vertical limit lines.
        /// </summary>
        public bool DrawVerLimitLinesOver { get; set; }

        private bool _showXAxisMinMaxLabels = false;
        private bool _showYAxisMinMaxLabels = false;
        private bool _showXAxisPointLabels = false;
        private bool _showYAxisPointLabels = false;
        /// <summary>
        /// ShowXAxisLimitLabels controls both the text and the tick marks for vertical limit values
        /// below the plot; ShowYAxisLimitLabels does the same for horizontal limit values on the
        /// left.
        /// </summary>
        private bool _showXAxisLimitLabels = false;
        private bool _showYAxisLimitLabels = false;

        /// <summary>
        /// When set, each segment also fills the area beneath it, down to the bottom of the plot,
        /// with a vertical gradient running from colour 1 at the top of the plot rectangle to
        /// colour 2 at its bottom.
        /// </summary>
        private bool _fillPlotPointArea = false;
        private Color _plotPointAreaFillColor1 = Color.LightBlue;
        private Color _plotPointAreaFillColor2 = Color.Blue;

        //Limit line
        private Color _limitLineColor = Color.LightGray;

        //Window parameters
        private float _minXValue = 0f;
        private float _minYValue = 0f;
        /// <summary>
        /// The data window. MinX and MinY are subtracted from values before scaling, and the spans
        /// MaxX - MinX and MaxY - MinY are spread over the plot width and height.
        /// </summary>
        private float _maxXValue = 0f;
        private float _maxYValue = 0f;
        /// <summary>
        /// Pixels per data unit, set by CalculateCoordinate. For example, a plot 400 pixels wide
        /// with X from 0 to 200 gives _horizontalGapSize 2, so x = 50 lands 100 pixels right of the
        /// plot's left edge.
        /// </summary>
        private float _verticalGapSize = 0f;
        private float _horizontalGapSize = 0f;
        /// <summary>
        /// Length of axis ticks in pixels; it is also the gap between the bottom of the plot and
        /// the X limit labels.
        /// </summary>
        private float _tickSize = 3f;
        /// <summary>
        /// Format for Y limit labels of 1 or more; smaller values always use N3.
        /// </summary>
        public string NumberFormat { get; set; }

        //Plot line
        private Color _lineColor = Color.Black;
        /// <summary>
        /// Pen width used for every data segment.
        /// </summary>
        private int _lineThickness = 1;

        //Plot area background
        private Color _plotAreaBorderColor = SystemColors.ControlDark;
        private Color _plotAreaBackColor = SystemColors.Control;
        /// <summary>
        /// The border is drawn only when this is above zero; the pen itself is created with the
        /// default width of 1.
        /// </summary>
        private int _plotAreaBorderThickness = 1;

        private bool _showPlotAreaLeftBorder = true;
        private bool _showPlotAreaTopBorder = true;
        private bool _showPlotAreaRightBorder = true;
        private bool _showPlotAreaBottomBorder = true;

        //Data Plots
        private List<PointF> _plotPoints = new List<PointF>();
        /// <summary>
        /// Limit values in data units. The same value can be added more than once and is then drawn
        /// once per entry.
        /// </summary>
        private List<float> _horizontalLimitPoints = new List<float>();
        private List<float> _verticalLimitPoints = new List<float>();
        /// <summary>
        /// Optional colour per limit value, found by exact float equality; limits without an entry
        /// use _limitLineColor.
        /// </summary>
        private Dictionary<float, Color> _horLimitPointColors = new Dictionary<float, Color>();
        private Dictionary<float, Color> _verLimitPointColors = new Dictionary<float, Color>();

        #endregion

        #region Constructors
        /// <summary>
        /// Double buffering covers OnPaint only; Update draws outside the paint cycle through
        /// CreateGraphics, so that drawing is not buffered.
        /// </summary>
        public RunningPlotControl()
        {
            DoubleBuffered = true; //removes flicker
            // N2 gives two decimals with group separators, for example 1234.5 shows as 1,234.50
            // under an English culture.
            NumberFormat = "N2";
        }
        #endregion

        #region Methods

        // cleanup
        protected override void Dispose(bool disposing)
        {
            // The lists hold only values, so emptying them after the base dispose just drops the
            // stored data.
            base.Dispose(disposing);

            _horizontalLimitPoints.Clear();
            _verticalLimitPoints.Clear();
            _plotPoints.Clear();
        }

        /// <summary>
        /// Appends (x, y) and draws just the segment from the previous point to it, without
        /// clearing what is already on screen. The first point draws the frame instead, because
        /// there is no segment yet. MinX to MaxY should be set beforehand, because the scales are
        /// derived from them on every call.
        /// </summary>
        public void Update(float x, float y)
        {
            PlotCoordinate(x, y);
            // A fresh Graphics is needed because this runs outside OnPaint; it is disposed at the
            // end of the method.
            Graphics graphics = CreateGraphics();
            UpdatePoints(graphics);
            // Limit lines are drawn after the segment so they stay on top of it.
            if (DrawHorLimitLinesOver) DrawHorLimitLines(graphics, _plotRectangle, _verticalGapSize);
            if (DrawVerLimitLinesOver) DrawVerLimitLines(graphics, _plotRectangle, _horizontalGapSize);
            graphics.Dispose();
        }

        public void Draw()
        {
            // Refresh invalidates the control and repaints it at once, so OnPaint redraws
            // everything from _plotPoints.
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // With no points only the base panel background is painted, so a cleared chart shows
            // empty.
            if (_plotPoints.Count > 0)
            {
                CalculateCoordinate();
                DrawFrame(e.Graphics, _plotRectangle, _horizontalGapSize, _verticalGapSize);
                DrawPlotPoints(e.Graphics, _plotPoints, _plotRectangle, _horizontalGapSize, _verticalGapSize);
            }
        }

        /// <summary>
        /// Recomputes the plot rectangle and both scales. Example: Height 300, XAxisLabelSpace 20
        /// and a Y window from 20 to 100 give a plot 280 pixels high and _verticalGapSize 280 / 80
        /// = 3.5.
        /// </summary>
        private void CalculateCoordinate()
        {
            _plotRectangle = GetPlotRectangle();
            if (_maxXValue - _minXValue > 0)
                _horizontalGapSize = _plotRectangle.Width / (_maxXValue - _minXValue);
            if (_maxYValue - _minYValue > 0)
                _verticalGapSize = _plotRectangle.Height / (_maxYValue - _minYValue);
            // If a span is not positive, the previous scale is kept; only when no positive scale
            // was ever set does it fall back to 1 pixel per unit.
            _horizontalGapSize = _horizontalGapSize <= 0 ? 1 : _horizontalGapSize;
            _verticalGapSize = _verticalGapSize <= 0 ? 1 : _verticalGapSize;
        }

        /// <summary>
        /// Background first, then border and limit lines over it, then labels and ticks, which sit
        /// in the label space outside the rectangle.
        /// </summary>
        private void DrawFrame(Graphics g, RectangleF plotRectangle, float hGapSize, float vGapSize)
        {
            using (Brush brush = new SolidBrush(PlotAreaBackColor))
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

        /// <summary>
        /// Each side is drawn on the last pixel inside the rectangle (hence the - 1), so a
        /// rectangle at X 40 that is 360 wide gets its right border at 399.
        /// </summary>
        private void DrawFrameWithNoFill(Graphics g, RectangleF plotRectangle)
        {
            if (_plotAreaBorderThickness > 0)
            {
                using (Pen pen = new Pen(PlotAreaBorderColor))
                {
                    if (ShowPlotAreaLeftBorder)
                        g.DrawLine(pen, plotRectangle.X, plotRectangle.Y, plotRectangle.X, plotRectangle.Y + plotRectangle.Height - 1);
                    if (ShowPlotAreaTopBorder)
                        g.DrawLine(pen, plotRectangle.X, plotRectangle.Y, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y);
                    if (ShowPlotAreaRightBorder)
                        g.DrawLine(pen, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y + plotRectangle.Height - 1);
                    if (ShowPlotAreaBottomBorder)
                        g.DrawLine(pen, plotRectangle.X, plotRectangle.Y + plotRectangle.Height - 1, plotRectangle.X + plotRectangle.Width - 1, plotRectangle.Y + plotRectangle.Height - 1);
                }
            }
        }

        /// <summary>
        /// Starts from the control's full Width and Height at (0, 0) and takes the label spaces off
        /// the bottom and the left once points exist. Example: 400 x 300 with YAxisLabelSpace 40
        /// and XAxisLabelSpace 20 gives X 40, width 360 and height 280.
        /// </summary>
        protected RectangleF GetPlotRectangle()
        {
            RectangleF rectangle = RectangleF.Empty;
            rectangle.Width = Width;
            rectangle.Height = Height;

            if (XAxisLabelSpace > 0)
            {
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
            // Horizontal lines are positioned with the Y scale and vertical lines with the X
            // scale.
            DrawHorLimitLines(graphics, plotRectangle, vGapSize);
            DrawVerLimitLines(graphics, plotRectangle, hGapSize);
        }

        /// <summary>
        /// Maps each value to the pixel row Y + Height - (value - MinY) * vGapSize, so MinY lands
        /// on the bottom edge and larger values go up. Example: plot Y 0, height 280, MinY 20,
        /// scale 3.5 and limit 60 give row 280 - 140 = 140.
        /// </summary>
        protected void DrawHorLimitLines(Graphics graphics, RectangleF plotRectangle, float vGapSize)
        {
            foreach (var pt in _horizontalLimitPoints)
            {
                var value = (float)pt;
                PointF p1 = PointF.Empty;
                PointF p2 = PointF.Empty;
                // The line runs from one pixel inside the left edge to two pixels inside the right
                // edge.
                p1.X = plotRectangle.X + 2 - 1;
                p1.Y = plotRectangle.Y + plotRectangle.Height - (value - _minYValue) * vGapSize;
                p2.X = plotRectangle.X + plotRectangle.Width - 3 + 1;
                p2.Y = p1.Y;

                Color color = _limitLineColor;              // Set default color
                if (_horLimitPointColors.ContainsKey(value))
                    color = _horLimitPointColors[value];    // Set dictionary color if exists

                using (Pen pen = new Pen(color, 1))
                {
                    graphics.DrawLine(pen, p1, p2);
                }
            }
        }

        /// <summary>
        /// Maps each value to the column X + value * hGapSize and draws from the bottom edge up to
        /// the top edge of the plot.
        /// </summary>
        protected void DrawVerLimitLines(Graphics graphics, RectangleF plotRectangle, float hGapSize)
        {
            foreach (var pt in _verticalLimitPoints)
            {
                var value = (float)pt;
                PointF p1 = PointF.Empty;
                PointF p2 = PointF.Empty;
                p1.X = plotRectangle.X + value * hGapSize;
                p1.Y = plotRectangle.Y + plotRectangle.Height;
                p2.X = p1.X;
                p2.Y = plotRectangle.Y;

                Color color = _limitLineColor;              // Default color
                if (_verLimitPointColors.ContainsKey(value))
                    color = _verLimitPointColors[value];    // Dictionary color if exists

                using (Pen pen = new Pen(color, 1))
                {
                    graphics.DrawLine(pen, p1, p2);
                }
            }
        }

        /// <summary>
        /// Centres each vertical limit value, in its default ToString form, under its X position,
        /// _tickSize pixels below the plot, inside the strip reserved by XAxisLabelSpace.
        /// </summary>
        protected void DrawXAxisLabels(Graphics graphics, RectangleF plotRectangle, float hGapSize)
        {
            if (ShowXAxisLimitLabels)
            {
                foreach (var pt in _verticalLimitPoints)
                {
                    var value = (float)pt;
                    float x = plotRectangle.X + (value - _minXValue) * hGapSize;
                    float y = plotRectangle.Y + plotRectangle.Height + _tickSize;
                    // The text is measured so that half its width can be placed left of x,
                    // centring the label on the limit.
                    SizeF sizeSpace = graphics.MeasureString(value.ToString(), Font);
                    RectangleF rectangle = new RectangleF(x - sizeSpace.Width / 2, y, sizeSpace.Width, sizeSpace.Height);
                    using (Brush brush = new SolidBrush(ForeColor))
                    {
                        graphics.DrawString(value.ToString(),
                            Font,
                            brush,
                            rectangle);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a tick at each vertical limit's X position, from _tickSize pixels below the bottom
        /// edge up to the edge, under the same flag as the labels.
        /// </summary>
        protected void DrawXAxisTicks(Graphics graphics, RectangleF plotRectangle, float hGapSize)
        {
            // Logs and then asserts if the list is missing. The list is created with the field and
            // is not reassigned anywhere in the class.
            if (_verticalLimitPoints == null)               // Debugging
                Global.Logger.LogError("RunningPlotControl.DrawXAxisTicks()", "_verticalLimitPoints is null");
            Trace.Assert(_verticalLimitPoints != null);

            if (ShowXAxisLimitLabels)
            {
                foreach (var pt in _verticalLimitPoints)
                {
                    var value = (float)pt;
                    float x = plotRectangle.X + (value - _minXValue) * hGapSize;
                    float y = plotRectangle.Y + plotRectangle.Height + _tickSize;
                    PointF p1 = new PointF(x, y);
                    PointF p2 = new PointF(x, y - _tickSize);
                    using (Pen pen = new Pen(_plotAreaBorderColor))
                    {
                        graphics.DrawLine(pen, p1, p2);
                    }
                }
            }
        }

        /// <summary>
        /// Values below 1, negatives included, get three decimals (0.25 shows as 0.250); the rest
        /// use NumberFormat. Each label is vertically centred on its limit row, in a box
        /// YAxisLabelSpace wide that starts 3 pixels into the label space; with plot X 40 and space
        /// 40 the box starts at x 3.
        /// </summary>
        protected void DrawYAxisLabels(Graphics graphics, RectangleF plotRectangle, float vGapSize)
        {
            if (ShowYAxisLimitLabels)
            {
                foreach (var pt in _horizontalLimitPoints)
                {
                    var value = (float)pt;
                    string text = (value < 1) ? value.ToString("N3") : value.ToString(NumberFormat);
                    SizeF sizeSpace = graphics.MeasureString(text, Font);
                    float y = plotRectangle.Y + plotRectangle.Height - (value - _minYValue) * vGapSize;
                    RectangleF rectangle = new RectangleF(plotRectangle.X - YAxisLabelSpace + 3, y - sizeSpace.Height / 2, YAxisLabelSpace, sizeSpace.Height);
                    using (Brush brush = new SolidBrush(ForeColor))
                    {
                        graphics.DrawString(text, Font, brush, rectangle);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a tick at each horizontal limit row, from _tickSize pixels left of the plot edge
        /// to the edge.
        /// </summary>
        protected void DrawYAxisTicks(Graphics graphics, RectangleF plotRectangle, float vGapSize)
        {
            if (_horizontalLimitPoints == null)             // Debugging
                Global.Logger.LogError("RunningPlotControl.DrawYAxisTicks()", "_horizontalLimitPoints is null");
            Trace.Assert(_horizontalLimitPoints != null);

            if (ShowYAxisLimitLabels)
            {
                foreach (var pt in _horizontalLimitPoints)
                {
                    var value = (float)pt;
                    float x = plotRectangle.X - _tickSize;
                    float y = plotRectangle.Y + plotRectangle.Height - (value - _minYValue) * vGapSize;
                    PointF p1 = new PointF(x, y);
                    PointF p2 = new PointF(x + _tickSize, y);
                    using (Pen pen = new Pen(_plotAreaBorderColor))
                    {
                        graphics.DrawLine(pen, p1, p2);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one segment between two pixel points. With fill on, the area under the segment is
        /// painted first so the line ends up on top. The gradient spans the whole plot rectangle,
        /// so a segment's colour depends on its height in the plot, not on the segment itself.
        /// </summary>
        private void UpdatePlot(Graphics g, RectangleF plotRectangle, PointF point1, PointF point2)
        {
            if (FillPlotPointArea)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(plotRectangle,
                    PlotPointAreaFillColor1, PlotPointAreaFillColor2, LinearGradientMode.Vertical))
                {
                    // The right corners sit one pixel right of point2, so each fill overlaps the
                    // start of the next segment's fill by a pixel.
                    PointF[] points = new PointF[4] 
                    {point1, 
                     new PointF(point2.X + 1 , point2.Y), 
                     new PointF(point2.X + 1, plotRectangle.Y + plotRectangle.Height - 1),
                     new PointF(point1.X, plotRectangle.Y + plotRectangle.Height - 1)
                    };
                    g.FillPolygon(brush, points);
                }
            }

            using (Pen pen = new Pen(LineColor, LineThickness))
            {
				// Antialiasing is set on the Graphics passed in and stays on for anything drawn
				// with it afterwards, such as the limit lines that Update redraws.
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawLine(pen, point1, point2);
            }
        }

        /// <summary>
        /// Incremental drawing for Update. With one point, only the frame is drawn. Otherwise only
        /// the last two points are shifted by MinX and MinY, converted to pixels by
        /// HelpUtility.PointToScreen and joined. Earlier segments are not redrawn, so a changed
        /// window or size only shows after a full repaint.
        /// </summary>
        protected void UpdatePoints(Graphics graphics)
        {
            // Nothing to draw before the first point or after the points are cleared.
            if (_plotPoints == null || _plotPoints.Count == 0)
                return;
            CalculateCoordinate();
            if (_plotPoints.Count == 1)
            {
                DrawFrame(graphics, _plotRectangle, _horizontalGapSize, _verticalGapSize);
            }
            else
            {
                int pointIndex = _plotPoints.Count;
                PointF point1 = _plotPoints[pointIndex - 2];
                PointF point2 = _plotPoints[pointIndex - 1];
                point1.X -= _minXValue;
                point2.X -= _minXValue;
                point1.Y -= _minYValue;
                point2.Y -= _minYValue;
                point1 = HelpUtility.PointToScreen(point1, _plotRectangle, _horizontalGapSize, _verticalGapSize);
                point2 = HelpUtility.PointToScreen(point2, _plotRectangle, _horizontalGapSize, _verticalGapSize);
                UpdatePlot(graphics, _plotRectangle, point1, point2);
            }
        }

        /// <summary>
        /// Redraws the whole trace during OnPaint by joining consecutive points. Y values are
        /// shifted by MinY before HelpUtility.PointToScreen converts them. The first point is kept
        /// at least one pixel right of the left edge, and the last point no further right than the
        /// last pixel inside the plot.
        /// </summary>
        protected void DrawPlotPoints(Graphics graphics, List<PointF> points,
            RectangleF plotRectangle,
            float hGapSize, float vGapSize)
        {
            if (points == null || points.Count == 0)
                return;
            PointF prePoint = PointF.Empty;
            PointF curPoint = PointF.Empty;

            // The conversion below uses the hGapSize and vGapSize parameters, which OnPaint passes
            // from these same fields.
            _horizontalGapSize = _horizontalGapSize <= 0 ? 1 : _horizontalGapSize;
            _verticalGapSize = _verticalGapSize <= 0 ? 1 : _verticalGapSize;

            for (int index = 0; index < points.Count; index++)
            {
                PointF pt = points[index];
                pt.Y -= _minYValue;
                // A single point draws nothing; a segment needs a previous point.
                if (index == 0)
                {
                    prePoint = HelpUtility.PointToScreen(pt, plotRectangle, hGapSize, vGapSize);
                    prePoint.X = prePoint.X <= plotRectangle.X ? plotRectangle.X + 1 : prePoint.X;
                }
                else
                {
                    curPoint = HelpUtility.PointToScreen(pt, plotRectangle, hGapSize, vGapSize);
                    if (index == points.Count - 1)
                        curPoint.X = curPoint.X >= (plotRectangle.X + plotRectangle.Width) ? plotRectangle.X + plotRectangle.Width - 1 : curPoint.X;
                    UpdatePlot(graphics, plotRectangle, prePoint, curPoint);
                    prePoint = curPoint;
                }
            }
        }
        #endregion

        #region once off

        private delegate void PlotCoordinateDelegate(PointF coordinate);

        /// <summary>
        /// Only stores the point; nothing is drawn until Update's incremental step or the next
        /// repaint. Points are kept in call order and never trimmed, so the list grows until
        /// ClearCoordinates or Reset.
        /// </summary>
        public void PlotCoordinate(PointF coordinate)
        {
            _plotPoints.Add(coordinate);
        }

        public void PlotCoordinate(float x, float y)
        {
            PointF point = new PointF(x, y);
            PlotCoordinate(point);
        }

        /// <summary>
        /// Records the value as X with Y set to 0.
        /// </summary>
        public void PlotXValue(float value)
        {
            PointF point = new PointF(value, 0);
            PlotCoordinate(point);
        }

        /// <summary>
        /// Records the value as Y with X set to 0.
        /// </summary>
        public void PlotYValue(float value)
        {
            PointF point = new PointF(0, value);
            PlotCoordinate(point);
        }

        /// <summary>
        /// The limit is stored in data units and drawn on the next repaint, or on each Update when
        /// DrawHorLimitLinesOver is set.
        /// </summary>
        public void AddHorizontalLimit(float limit)
        {
            if (_horizontalLimitPoints == null)             // Debugging
                Global.Logger.LogError("RunningPlotControl.AddHorizontalLimit()", "_horizontalLimitPoints is null");
            Trace.Assert(_horizontalLimitPoints != null);

            _horizontalLimitPoints.Add(limit);
        }

        /// <summary>
        /// The limit is stored in data units and drawn on the next repaint, or on each Update when
        /// DrawVerLimitLinesOver is set.
        /// </summary>
        public void AddVerticalLimit(float limit)
        {
            if (_verticalLimitPoints == null)               // Debugging
                Global.Logger.LogError("RunningPlotControl.AddVerticalLimit()", "_verticalLimitPoints is null");
            Trace.Assert(_verticalLimitPoints != null);

            _verticalLimitPoints.Add(limit);
        }
        #endregion

        #region extensions 
        // Overloads of AddHorizontalLimit and AddVerticalLimit with a line color
        public void AddHorizontalLimit(float limit, Color color)
        {
            // The value is added to the list on every call, while the dictionary holds one colour
            // per value. Adding the same limit twice therefore draws two lines, both in the latest
            // colour.
            AddHorizontalLimit(limit);
            if (_horLimitPointColors.ContainsKey(limit))
                _horLimitPointColors[limit] = color;
            else
                _horLimitPointColors.Add(limit, color);
        }

        public void AddVerticalLimit(float limit, Color color)
        {
            // Same rule as the horizontal overload: one list entry per call, with the latest
            // colour for that value.
            AddVerticalLimit(limit);
            if (_verLimitPointColors.ContainsKey(limit))
                _verLimitPointColors[limit] = color;
            else
                _verLimitPointColors.Add(limit, color);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Changes take effect at the next CalculateCoordinate, which runs on the next Update or
        /// repaint.
        /// </summary>
        public float XAxisLabelSpace
        {
            get { return _xAxisLabelSpace; }
            set { _xAxisLabelSpace = value; }
        }

        public float YAxisLabelSpace
        {
            get { return _yAxisLabelSpace; }
            set { _yAxisLabelSpace = value; }
        }

        public bool ShowXAxisMinMaxLabels
        {
            get { return _showXAxisMinMaxLabels; }
            set { _showXAxisMinMaxLabels = value; }
        }

        public bool ShowYAxisMinMaxLabels
        {
            get { return _showYAxisMinMaxLabels; }
            set { _showYAxisMinMaxLabels = value; }
        }

        public bool ShowXAxisPointLabels
        {
            get { return _showXAxisPointLabels; }
            set { _showXAxisPointLabels = value; }
        }

        public bool ShowYAxisPointLabels
        {
            get { return _showYAxisPointLabels; }
            set { _showYAxisPointLabels = value; }
        }

        public bool ShowXAxisLimitLabels
        {
            get { return _showXAxisLimitLabels; }
            set { _showXAxisLimitLabels = value; }
        }

        public bool ShowYAxisLimitLabels
        {
            get { return _showYAxisLimitLabels; }
            set { _showYAxisLimitLabels = value; }
        }

        public bool FillPlotPointArea
        {
            get { return _fillPlotPointArea; }
            set { _fillPlotPointArea = value; }
        }

        /// <summary>
        /// The window setters do not repaint; call Draw to see a new window.
        /// </summary>
        public float MinXValue
        {
            get { return _minXValue; }
            set { _minXValue = value; }
        }

        public float MinYValue
        {
            get { return _minYValue; }
            set { _minYValue = value; }
        }

        public float MaxXValue
        {
            get { return _maxXValue; }
            set { _maxXValue = value; }
        }

        public float MaxYValue
        {
            get { return _maxYValue; }
            set { _maxYValue = value; }
        }

        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }

        }

        public int LineThickness
        {
            get { return _lineThickness; }
            set { _lineThickness = value; }
        }


        public Color PlotAreaBorderColor
        {
            get { return _plotAreaBorderColor; }
            set { _plotAreaBorderColor = value; }
        }

        public Color PlotAreaBackColor
        {
            get { return _plotAreaBackColor; }
            set { _plotAreaBackColor = value; }
        }

        public Color PlotPointAreaFillColor1
        {
            get { return _plotPointAreaFillColor1; }
            set { _plotPointAreaFillColor1 = value; }
        }

        public Color PlotPointAreaFillColor2
        {
            get { return _plotPointAreaFillColor2; }
            set { _plotPointAreaFillColor2 = value; }
        }

        /// <summary>
        /// Only zero or less versus positive matters to drawing; the border pen always has the
        /// default width.
        /// </summary>
        public int PlotAreaBorderThickness
        {
            get { return _plotAreaBorderThickness; }
            set { _plotAreaBorderThickness = value; }
        }

        public bool ShowPlotAreaLeftBorder
        {
            get { return _showPlotAreaLeftBorder; }
            set { _showPlotAreaLeftBorder = value; }
        }

        public bool ShowPlotAreaTopBorder
        {
            get { return _showPlotAreaTopBorder; }
            set { _showPlotAreaTopBorder = value; }
        }

        public bool ShowPlotAreaRightBorder
        {
            get { return _showPlotAreaRightBorder; }
            set { _showPlotAreaRightBorder = value; }
        }

        public bool ShowPlotAreaBottomBorder
        {
            get { return _showPlotAreaBottomBorder; }
            set { _showPlotAreaBottomBorder = value; }
        }

        #endregion

        /// <summary>
        /// Clears the limits, the horizontal limit colours and the points, then repaints. Because
        /// OnPaint draws nothing without points, the chart area is blank afterwards.
        /// </summary>
        public void Reset()
        {
            _verticalLimitPoints.Clear();
            _horizontalLimitPoints.Clear();
            _horLimitPointColors.Clear();
            ClearCoordinates();
        }

        /// <summary>
        /// Keeps the limits and window settings, so a new run can be plotted on the same axes.
        /// </summary>
        public void ClearCoordinates()
        {
            _plotPoints.Clear();
            Draw();
        }
    }
}
