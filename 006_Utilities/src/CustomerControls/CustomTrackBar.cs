/*
 * Provides a fixed-height WinForms control that draws a caption and a slider column. Range, cursor
 * value, colors and the drawing itself are handed to an inner TrackBar object held in bar_. Most
 * property setters forward to bar_ and call Invalidate, so the next OnPaint redraws. OnPaint may
 * first copy the parent's pixels, then draws the text, then gives bar_ the column rectangle worked
 * out from TextAlign and Padding and asks it to draw. Mouse down, move and up drive the cursor
 * value and an optional tooltip, and the sizing and scaling overrides hold the height at
 * FixedHeight.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Utilities.CustomerControls
{
    [Designer(typeof(HorizontalResizeDesigner))]
    public class CustomTrackBar : Control
    {
        /// <summary>
        /// Owns the range, cursor value, colors, tick count and the actual drawing; this control
        /// mostly forwards to it and repaints.
        /// </summary>
        TrackBar bar_;
        /// <summary>
        /// Backing delegates for the custom event accessors below; OnCursorValueChanged and
        /// OnMaxCursorValueChanged invoke them.
        /// </summary>
        EventHandler CursorValueChangedEvent;
        EventHandler MaxCursorValueChangedEvent;
        /// <summary>
        /// Only the vertical part matters: DrawText and DrawingRect switch on the Top and Bottom
        /// rows, and Middle values fall through with no offset at all.
        /// </summary>
        ContentAlignment textAlign_ = ContentAlignment.TopLeft;

        bool showToolTip_ = false;        
        /// <summary>
        /// Multiplies the cursor value before rounding for the tooltip text; value 12.4 with factor
        /// 10 shows 124.
        /// </summary>
        float toolTipValueScalingFactor_ = 1;
        System.Windows.Forms.ToolTip tip_ = new System.Windows.Forms.ToolTip();

        /// <summary>
        /// When true, mouse down, up, hover and leave return early, so the value can't be changed
        /// with the mouse; OnMouseMove still runs and can show the tooltip.
        /// </summary>
        private bool m_readOnly = false;
        /// <summary>
        /// When true, OnPaint first paints the parent's background and content under this control
        /// before drawing anything else.
        /// </summary>
        private bool m_enableFixBackground = false;
        

        //-----------------------------------------------------------------------
        // Constructor
        //-----------------------------------------------------------------------
        public CustomTrackBar()
        {
            // OptimizedDoubleBuffer is required for flicker free drawing.

            SetStyle(ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint |                
                ControlStyles.OptimizedDoubleBuffer, true);

            // Applies the style bits set above to the window handle right away.
            UpdateStyles();

            // The same image is read again by FixedHeight and DrawingRect, so its height sets both
            // the control's layout and the column area.
            bar_ = new TrackBar(Utilities.Properties.Resources.sliderwd);
                        

            // Set default properties
            bar_.SpecularAngle = 55F;            
            bar_.BezelDepth = 3.0F;
            bar_.RangeMin = -100F;
            bar_.RangeMax = 100F;
            bar_.CursorValue = -50F;
            bar_.Ticks = 9;
            bar_.CursorCenterOffset = new PointF(-0.5F, -2.0F);
        }


        //-----------------------------------------------------------------------
        // Public methods
        //-----------------------------------------------------------------------
        //
        // Dispose
        //
        protected override void Dispose(bool disposing)
        {
            // bar_ is released only on explicit disposal, not on the finalizer path.
            if (disposing)
            {
                bar_.Dispose();
            }
            base.Dispose(disposing);
        }

        //
        // Properties
        //
        [Description("Color displayed when above threshold"), Category("Custom")]
        public Color BarColor
        {
            get
            {
                return bar_.BarColor;
            }

            set
            {
                // Assigning an equal color skips Invalidate, so no repaint happens.
                if (value != bar_.BarColor)
                {
                    bar_.BarColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Exposed as HighColor but stored in bar_'s PassColor; LowColor likewise maps to
        /// FailColor.
        /// </summary>
        [Description("Color displayed when out of tolerance"), Category("Custom")]
        public Color HighColor
        {
            get
            {
                return bar_.PassColor;
            }

            set
            {
                if (value != bar_.PassColor)
                {
                    bar_.PassColor = value;
                    Invalidate();
                }
            }
        }

        [Description("Color displayed when within tolerance"), Category("Custom")]
        public Color LowColor
        {
            get
            {
                return bar_.FailColor;
            }

            set
            {
                if (value != bar_.FailColor)
                {
                    bar_.FailColor = value;
                    Invalidate();
                }
            }
        }
        [Description("Whether draw the detailed marks or not"), Category("Custom")]
        [DefaultValue(false)]
        public bool DrawMarks
        {
            get
            {
                return bar_.DrawMarks;
            }
            set
            {
                if (value != bar_.DrawMarks)
                {
                    bar_.DrawMarks = value;
                    Invalidate();
                }
            }
        }

        [Description("The value effects the 3D looks of the control"), Category("Custom")]
        [DefaultValue(2.5)]
        public float FocusFactor
        {
            get
            {
                return bar_.FocusFactor;
            }

            set
            {
                if (value != bar_.FocusFactor)
                {
                    bar_.FocusFactor = value;
                    Invalidate();
                }
            }
        }

        [Description("Number of tick marks on the column"), Category("Custom")]
        [DefaultValue(9)]
        public int Ticks
        {
            get
            {
                return bar_.Ticks;
            }

            set
            {
                // Unlike the color setters, Ticks, Minimum and Maximum always invalidate, even for
                // an unchanged value, and pass the value to bar_ with no range check here.
                bar_.Ticks = value;
                Invalidate();
            }
        }

        [Description("Value associated with the 1st tick accessible to the cursor"), Category("Custom")]
        [DefaultValue(-100F)]
        public float Minimum
        {
            get
            {
                return bar_.RangeMin;
            }

            set
            {
                bar_.RangeMin = value;
                Invalidate();
            }
        }

        [Description("Value associated with the last tick accessible to the cursor"), Category("Custom")]
        [DefaultValue(100F)]
        public float Maximum
        {
            get
            {
                return bar_.RangeMax;
            }

            set
            {
                bar_.RangeMax = value;
                Invalidate();
            }
        }

        [Description("Indicate if it is read only"), Category("Custom")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return this.m_readOnly;
            }
            set
            {
                // Only stores the flag; no repaint, and an active drag isn't stopped.
                this.m_readOnly = value;
            }
        }
        [Description("Indicate if display fix background"), Category("Custom")]
        [DefaultValue(false)]
        public bool EnableFixBackground
        {
            get
            {
                return this.m_enableFixBackground;
            }
            set
            {
                this.m_enableFixBackground = value;
            }
        }

        [Description("Value associated with the column level"), Category("Custom")]
        [DefaultValue(0F)]
        public float Value
        {
            get
            {
                return bar_.CursorValue;
            }

            set
            {
                // Setting Value from code raises CursorValueChanged every time, even when the
                // value is unchanged; this setter doesn't clamp to Minimum and Maximum.
                bar_.CursorValue = value;
                Invalidate();
                OnCursorValueChanged();
            }
        }

        /// <summary>
        /// Height the control forces on itself: vertical padding plus the larger of the image
        /// height and the text height plus half of column, tick and image heights plus 3 pixels.
        /// Example: image 20, column 10, tick 6, text 15, no padding gives ceil(36/2)=18, then
        /// 15+18+3=36, and max(20,36)=36.
        /// </summary>
        private int FixedHeight
        {
            get
            {
                int resHeight = Properties.Resources.sliderwd.Height;
        
                // the middle of the cursor will be align with the center of the column area
                int valueHeight = (int)Math.Ceiling((bar_.ColumnHeight+bar_.TickHeight+resHeight) / 2.0F);

                Size textSize = TextRenderer.MeasureText(this.Text, Font);

                return Padding.Vertical +  Math.Max(resHeight, textSize.Height + valueHeight + 3);
            }
        }

        //
        // Fixed control height
        //
        protected override void SetClientSizeCore(int x, int y)
        {
            // Ignore y - we are fixed height
            base.SetClientSizeCore(x, FixedHeight);
        }

        //
        // Text
        //
        [DefaultValue("")]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                if (value != this.Text)
                {
                    // The text must be stored before the resize because FixedHeight measures
                    // this.Text.
                    base.Text = value;

                    // Changing text value may change our height
                    base.SetClientSizeCore(this.ClientSize.Width, FixedHeight);
                    Invalidate();
                }
            }
        }

        [Description("Matches native control")]
        [DefaultValue(typeof(ContentAlignment), "ContentAlignment.TopLeft")]
        public ContentAlignment TextAlign
        {
            get
            {
                return textAlign_;
            }

            set
            {
                if (value != textAlign_)
                {
                    textAlign_ = value;
                    Invalidate();
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool isHit = false;
            // Mouse moves are handled even when ReadOnly, since this method doesn't check it.
            bool showToolTip = (ShowToolTip && !bar_.DrawingRect.IsEmpty);  // Don't show tool tip if we're empty

            // Check hit for mouse up tool tips
            if (showToolTip)
                isHit = bar_.CursorRegion.IsVisible(e.Location);

            if (bar_.Tracking)
            {
                // Track mouse position
                // If value changes fire value changed event
                float oldValue = bar_.CursorValue;
                // Only X is passed, so vertical movement during a drag doesn't change the value.
                bar_.UpdateTrackingValues(e.X);
                if (bar_.CursorValue != oldValue)
                {
                    // A change counts as a hit, so the tooltip stays visible during a drag even
                    // after the pointer leaves the cursor region.
                    isHit = true;                    
                    OnCursorValueChanged();
                    Invalidate();
                }
            }

            if (showToolTip && isHit)
            {
                tip_.Active = true;                
                // A zero delay makes the tooltip appear as soon as the pointer is over the cursor.
                tip_.InitialDelay = 0;
                // Example: -37.6 with factor 1 gives -38; Math.Round uses banker's rounding, so
                // 2.5 becomes 2.
                string toolTipString = Math.Round(bar_.CursorValue * ToolTipValueScalingFactor).ToString(CultureInfo.CurrentUICulture);
                // Skipping identical text avoids resetting the tooltip on every mouse move.
                if (tip_.GetToolTip(this) != toolTipString) tip_.SetToolTip(this,toolTipString);
            }
            else
            {
                tip_.Active = false;                
            }

            base.OnMouseMove(e);
        }

        public bool ShowToolTip
        {
            get { return showToolTip_; }
            set { showToolTip_ = value; }
        }

        public float ToolTipValueScalingFactor
        {
            get { return toolTipValueScalingFactor_; }
            set { toolTipValueScalingFactor_ = value; }
        }


        /// <summary>
        /// A click away from the cursor first jumps the value to the click's X; in both cases
        /// tracking then starts at the press point, so a drag follows the pointer.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (ReadOnly)
                return;
            float oldValue = bar_.CursorValue;
            base.OnMouseDown(e);

            if (!bar_.IsHit(e.Location))
            {
                bar_.UpdateValueToPoint(e.X);
                if (bar_.CursorValue != oldValue)
                {
                    OnCursorValueChanged();
                    Invalidate();
                }
            }
            bar_.StartTracking(e.Location);
        }

        /// <summary>
        /// At the end of any drag CursorValueChanged fires once more, whether or not the value
        /// moved, and then tracking stops.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (ReadOnly)
                return;
            if (bar_.Tracking)
            {
                if (bar_.Tracking)
                {
                    OnCursorValueChanged();
                }
                bar_.StopTracking();
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            if (ReadOnly)
                return;
            // Hover highlights the cursor, and Invalidate makes the highlight visible.
            bar_.HiliteCursor = true;
            base.OnMouseHover(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (ReadOnly)
                return;
            bar_.HiliteCursor = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        //-----------------------------------------------------------------------
        // Event handling
        //-----------------------------------------------------------------------
        //
        // CursorValueChanged
        //
        public event EventHandler CursorValueChanged
        {
            // Synchronized locks the instance during add and remove, so concurrent subscriptions
            // don't lose handlers.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                CursorValueChangedEvent += value;
            }

            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                CursorValueChangedEvent -= value;
            }
        }

        /// <summary>
        /// Calls subscribers synchronously on the caller's thread with EventArgs.Empty; handlers
        /// read Value to get the new position.
        /// </summary>
        protected virtual void OnCursorValueChanged()
        {
            if (CursorValueChangedEvent != null)
                CursorValueChangedEvent(this, EventArgs.Empty);
        }
        //
        // MaxCursorValueChanged
        //
        public event EventHandler MaxCursorValueChanged
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                MaxCursorValueChangedEvent += value;
            }

            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                MaxCursorValueChangedEvent -= value;
            }
        }

        protected virtual void OnMaxCursorValueChanged()
        {
            if (MaxCursorValueChangedEvent != null)
                MaxCursorValueChangedEvent(this, EventArgs.Empty);
        }



        

        //-----------------------------------------------------------------------
        // Painting
        //-----------------------------------------------------------------------
        private void FixBackground(Graphics g)
        {
            // We copy the pixels from our parent surrounding us that is the same
            // size as us. Allows us to have transparent background areas.

            // We must call InvokePaintBackground on the parent first
            // so we get the background, border, etc paints from the parent.
            GraphicsState gs = g.Save();
            // The rectangle is in the parent's coordinates, built from this control's location and
            // size.
            Rectangle r = new Rectangle(this.Location, this.Size);

            PaintEventArgs pe = new PaintEventArgs(g, r);

            // Move the graphics origin so it matches what we expect from external methods. Specifically InvokePaint
            g.TranslateTransform(-this.Location.X, -this.Location.Y);
            InvokePaintBackground(Parent, pe);
            InvokePaint(Parent, pe);
            // Restoring undoes the translation, so the text and column draw in this control's own
            // coordinates.
            g.Restore(gs);
        }

        /// <summary>
        /// Text goes at the left padding, either at the top padding or one font line above the
        /// bottom padding; the horizontal part of TextAlign isn't applied here.
        /// </summary>
        private void DrawText(Graphics g)
        {

            Point location = ClientRectangle.Location;

            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    location.Offset(Padding.Left, Padding.Top);
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    location.Offset(Padding.Left,
                        ClientRectangle.Height -
                        Padding.Bottom -
                        (int)Font.GetHeight());
                    break;
            }

            // The drawing box is sized to the measured text at the given location.
            Size textSize = TextRenderer.MeasureText(g, Text, Font); 
                        
            TextRenderer.DrawText(g, Text, Font, new Rectangle(location,
                 textSize), ForeColor);
        }


        /// <summary>
        /// Column area: full client width and image height tall, placed at the bottom when text is
        /// on top and at the top when text is at the bottom. Example: client height 40, bottom
        /// padding 2 and image 20 give Y = 40-2-20 = 18.
        /// </summary>
        private Rectangle DrawingRect
        {
            get
            {
                int resHeight = Properties.Resources.sliderwd.Height;

                Rectangle columnArea = ClientRectangle;
                
                columnArea.Height = resHeight;

                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        columnArea.Y += ClientRectangle.Height - Padding.Bottom - resHeight;
                        break;

                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        columnArea.Y += Padding.Top;
                        break;
                }

                return columnArea;
            }
        }


        //
        // OnPaint
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.EnableFixBackground)
                FixBackground(e.Graphics);
            DrawText(e.Graphics);

            // The rectangle is pushed to bar_ on every paint, so resizing or a new TextAlign takes
            // effect on the next draw; OnMouseMove reads the same rectangle to decide on tooltips.
            bar_.DrawingRect = this.DrawingRect; // Area where we should draw the column
            // Draw column
            bar_.Draw(e.Graphics, e.ClipRectangle);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Don't scale height - we won't look right
            factor.Height = 1.0F;
            // A height factor of 1 lets width scale with DPI or font changes while height stays at
            // FixedHeight.
            base.ScaleControl(factor, specified);
        }

    }
}
