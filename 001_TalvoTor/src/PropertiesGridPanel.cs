/*
 * Lays out name/value pairs as side-by-side columns on a double-buffered panel, with each column's
 * name cell drawn above its value cell. AddProperty and RemoveProperty keep the pairs in a
 * NameValueCollection that is created on the first add, and keep optional value colours in a
 * separate dictionary keyed by name. OnPaint fills the background and passes the pairs to
 * DrawNameValueStrings. That method measures each pair, draws it centred in its cells, and then
 * sets the panel's Width to the total column width. GetPreferredSize measures the same pairs by
 * its own margin rule, and none of the mutators repaint, so changes show at the next paint.
 */
namespace TalvoTor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Creates control that displays information
    /// </summary>
    /// <remarks><see cref="http://stackoverflow.com/questions/5933260/displaying-text-on-a-custom-control-using-property-grid"/></remarks>
    public class PropertiesGridPanel
        : Panel
    {
        /// <summary>
        /// Contains all properties names and values
        /// </summary>
        private NameValueCollection _properties = null;

        /// <summary>
        /// Indicates if the grid should be drawn along with the
        /// name/value strings
        /// </summary>
        private bool _showGridLines = true;

        /// <summary>
        /// Indicates the color of the gird lines
        /// </summary>
        private Color _gridLineColor = Color.LightGray;

        /// <summary>
        /// Describes the margin around the text contained in the grid cells
        /// </summary>
        private int _cellMargins = 3;

        /// <summary>
        /// Collection of properties color
        /// </summary>
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        /// <summary>
        /// Initializes new instance of the <see cref="PropertiesGridPanel"/> class.
        /// </summary>
        public PropertiesGridPanel()
        {
            // Every paint refills the whole client area and redraws all cells, so double buffering
            // hides the repeated repaints that follow size changes.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="PropertiesGridPanel"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false
        /// to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // _properties is still null if no property was ever added, hence the check.
            if (_properties != null)
                _properties.Clear();
        }

        /// <summary>
        /// Add new property to the grid
        /// </summary>
        /// <param name="name">Header/name of the information</param>
        /// <param name="value">The actual information</param>
        public void AddProperty(string name, string value)
        {
            // The collection is created on first use, and every reader checks for null rather than
            // relying on an empty instance.
            if (_properties == null)
                _properties = new NameValueCollection();
            // NameValueCollection.Add appends rather than replaces: adding "Temp" with "20" and
            // then "21" keeps one key whose indexer returns "20,21", so both values share one
            // column.
            _properties.Add(name, value);
        }

        /// <summary>
        /// Add new property to the grid
        /// </summary>
        /// <param name="name">Header/name of the information</param>
        /// <param name="value">The actual information</param>
        /// <param name="color">Color of the property</param>
        public void AddProperty(string name, string value, Color color)
        {
            // Creation and appending work as in the two-argument overload; the colour step below
            // is the only addition.
            if (_properties == null) _properties = new NameValueCollection();
            _properties.Add(name, value);

            // Each name keeps one colour: a repeated add overwrites the earlier colour instead of
            // throwing, as Dictionary.Add would for a duplicate key.
            if (_colors.ContainsKey(name))
                _colors[name] = color;
            else
                _colors.Add(name, color);
        }

        /// <summary>
        /// Removes the specified property from the grid
        /// </summary>
        /// <param name="name">The name/header of the property to remove</param>
        public void RemoveProperty(string name)
        {
            // Remove drops the key together with every value appended under it; an unknown name,
            // or any name before the first add, changes nothing.
            if (_properties != null) _properties.Remove(name);

            if (_colors.ContainsKey(name))
                _colors.Remove(name);
        }

        /// <summary>
        /// Clears all of the properties from the grid
        /// </summary>
        public void ClearProperties()
        {
            // The collection instance is kept, so later adds reuse it, and nothing is repainted
            // here.
            if (_properties != null) _properties.Clear();
        }

        /// <summary>
        /// Gets or sets whether or not the grid or headers (if visible)
        /// should be shown
        /// </summary>
        public bool ShowGridLines
        {
            get { return _showGridLines; }
            // Like GridLineColor and CellMargins, this setter does not invalidate the panel, so
            // the new value takes effect at the next paint.
            set { _showGridLines = value; }
        }

        /// <summary>
        /// Gets or sets the color of the grid lines
        /// </summary>
        public Color GridLineColor
        {
            get { return _gridLineColor; }
            set { _gridLineColor = value; }
        }

        /// <summary>
        /// Gets or sets the margin around the text contained in the grid cells
        /// </summary>
        public int CellMargins
        {
            get { return _cellMargins; }
            // Drawing adds this once to each cell's width and height, while GetPreferredSize adds
            // it twice per cell.
            set { _cellMargins = value; }
        }

        /// <summary>
        /// Indicates the control is changing its size
        /// </summary>
        /// <param name="e"> An System.EventArgs that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Refresh repaints at once, and painting itself sets Width, which raises this method
            // again when the width changes; the second paint computes the same width, so the cycle
            // stops.
            Refresh();
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e"> A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The whole client rectangle is filled on every paint, so cells of removed properties
            // do not linger.
            using (Brush bkBrush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(bkBrush, ClientRectangle);

            // With _properties null, only the background is drawn.
            DrawNameValueStrings(e.Graphics, _properties);
        }

        /// <summary>
        /// Determines the preferred size of the control based on the
        /// text it is responsible for rendering
        /// </summary>
        /// <param name="proposedSize">The proposed max size of the control
        /// based on its parent control.</param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Size.Empty is returned when nothing was ever added, and an emptied collection also
            // yields zero because the loop never runs.
            Size desired = Size.Empty;
            if (_properties == null)
                return desired;

            // Reading Handle creates the window handle if it does not exist yet, so the measuring
            // uses the control's own device context.
            Graphics g = Graphics.FromHwnd(this.Handle);

            // Keys yields each distinct name once, in first-add order, and the indexer joins its
            // values with commas.
            foreach (string key in _properties.Keys)
            {
                SizeF nameSize = g.MeasureString(key, this.Font);
                SizeF valueSize = g.MeasureString(_properties[key], this.Font);

                /* 
                 * get the width of the larger string value, which will
                 * either be from the property name or the property value
                 * 
                 * then add to it the cell margins on both sides.
                 */

                if (nameSize.Width >= valueSize.Width)
                {
                    // Each pair adds its wider string, truncated to whole pixels, plus a margin on
                    // both sides. With CellMargins 3, a name 40.6 px wide and a value 55.2 px wide
                    // add 55 + 6 = 61.
                    desired.Width = desired.Width +
                        (int)nameSize.Width + (2 * CellMargins);
                }
                else
                {
                    desired.Width = desired.Width +
                        (int)valueSize.Width + (2 * CellMargins);
                }

                /*
                 * then add to it the height of the both strings
                 * plus the vertical and horizontal margins
                 */

                desired.Height = ((int)nameSize.Height + (2 * CellMargins)) +
                                ((int)valueSize.Height + (2 * CellMargins));
            }

            // Height is reassigned, not summed, on each pass, so it comes from the last pair: a
            // name and value each 13 px high with margin 3 give 13 + 6 + 13 + 6 = 38.
            return desired;
        }

        /// <summary>
        /// Draws the text on the grid
        /// </summary>
        /// <param name="graphics">Object on which the text is drawn</param>
        /// <param name="properties">
        /// Collection of strings containing the header and its value
        /// </param>
        private void DrawNameValueStrings(Graphics graphics, NameValueCollection properties)
        {
            // With no property ever added, nothing is drawn and Width stays unchanged.
            if (properties == null) return;

            // Used to determine where to draw the current string that
            // represents either the name or value of the current property
            Point paintToPixel = Point.Empty;

            // Columns start inside the left and top padding; only X advances afterwards, so all
            // pairs share one row of cells.
            paintToPixel.X = Padding.Left;
            paintToPixel.Y = Padding.Top;

            // Used to center the text in the cell (box) in which they are drawn
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // Row heights come from this fixed sample string rather than from each text, so every
            // cell has the same height whatever it contains.
            SizeF fontSize = graphics.MeasureString("WWW", this.Font);

            // Calculate the maximum width possible, which will determine the
            // width the grid in order to show all the data that can be provided
            int maxWidth = paintToPixel.X;

            // One ForeColor brush draws every name and every uncoloured value, and it is disposed
            // after the loop.
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                // Pairs are drawn left to right in first-add order.
                foreach (string key in properties.Keys)
                {
                    Rectangle nameRect = Rectangle.Empty;
                    Rectangle valueRect = Rectangle.Empty;

                    SizeF nameSize = graphics.MeasureString(key, Font);
                    SizeF valueSize = graphics.MeasureString(properties[key], Font);

                    // Set the width of the rectangles
                    if (nameSize.Width >= valueSize.Width)
                    {
                        // The name cell and the value cell share the wider measured width plus one
                        // CellMargins. For example, a name 40.6 px wide and a value 55.2 px wide
                        // with margin 3 give both cells 55 + 3 = 58 px.
                        nameRect.Width = (int)nameSize.Width + CellMargins;
                        valueRect.Width = (int)nameSize.Width + CellMargins;
                    }
                    else
                    {
                        nameRect.Width = (int)valueSize.Width + CellMargins;
                        valueRect.Width = (int)valueSize.Width + CellMargins;
                    }

                    // Calculate the point at which we'll start drawing the information
                    nameRect.X = paintToPixel.X;
                    nameRect.Y = paintToPixel.Y;
                    // With a sample height of 15 px and margin 3, each cell is 18 px high, so the
                    // value cell starts 18 px below its name cell.
                    nameRect.Height = (int)fontSize.Height + CellMargins;

                    /* Then set valueRect's coordinates based on
                     * the values that have already been set for nameRect
                     */

                    valueRect.X = paintToPixel.X;
                    valueRect.Y = nameRect.Y + nameRect.Height;
                    valueRect.Height = (int)fontSize.Height + CellMargins;


                    // Draw the name of the property
                    graphics.DrawString(key, Font, textBrush,
                                        nameRect, sf);

                    // Draw the value of the property
                    Brush colorBrush = textBrush; // set to normal color
                    // A coloured key gets its own brush for its value alone; names are always
                    // drawn in ForeColor.
                    if (_colors.ContainsKey(key))
                        colorBrush = new SolidBrush(_colors[key]); // define color
                    // Draw value
                    graphics.DrawString(properties[key], Font, colorBrush,
                                        valueRect, sf);

                    // Only a brush created above is disposed here, because textBrush is still
                    // needed for later keys.
                    if (colorBrush != textBrush)
                        colorBrush.Dispose();

                    // Draw the sheet if inferred we should
                    if (_showGridLines)
                    {
                        // A new pen is made for each pair, and it outlines the same rectangles the
                        // text was centred in, so the lines frame the text exactly.
                        using (Pen p = new Pen(_gridLineColor))
                        {
                            Rectangle rect = new Rectangle();
                            rect.X = nameRect.X;
                            rect.Y = nameRect.Y;
                            rect.Width = nameRect.Width;
                            rect.Height = nameRect.Height;

                            graphics.DrawRectangle(p, rect);

                            rect.X = valueRect.X;
                            rect.Y = valueRect.Y;
                            rect.Width = valueRect.Width;
                            rect.Height = valueRect.Height;

                            graphics.DrawRectangle(p, rect);
                        }
                    }

                    // Columns are placed edge to edge, and DrawRectangle includes the right edge,
                    // so neighbouring columns share a border line.
                    paintToPixel.X = paintToPixel.X + nameRect.Width; // Y remains the same
                    // maxWidth starts at Padding.Left and grows by each column width, so after the
                    // loop it equals the final X. The Width set from it raises OnSizeChanged when
                    // it differs.
                    maxWidth += nameRect.Width;

                } // foreach (string key in properties.Keys)
            } // textBrush

            /*
             * Ensure the width is set correctly so that the proper
             * scroll bars appear when needed.
             */
            Width = maxWidth + 5;
        }
    }
}
