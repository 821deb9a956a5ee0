/*
 * A base Windows Forms control that holds a method's temperature setpoint, its tolerance band,
 * over- and under-temperature limits, resume values and responses. Derived controls override the
 * virtual properties and UpdateLayout, and call FireOnSettingsChangedEvent when the user edits a
 * value. Values come in from an XmlMethod or another TemperatureSettings through InitializeFrom.
 * UpdateData copies them between this control and the linked Settings object in either direction.
 * RaiseEvents gates OnSettingsChanged and is turned off during every bulk copy, so copying never
 * fires the event.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;


using WelriNia;   
using TalvoTor;
using SerialCommHandler;

using Utilities;
using BitFactory.Logging;


namespace TalvoTor
{
    public class TemperatureSettings : System.Windows.Forms.UserControl
    {
        public event VoidDelegate OnSettingsChanged;

        protected Capabilities _caps;

        /// <summary>
        /// This flag is static, so setting it affects every TemperatureSettings control at once,
        /// not just this one.
        /// </summary>
        private static bool _ignoreValueChangedEvent = false;
        private decimal maxTemperature;
        private decimal minTemperature;        
        private decimal setpoint;
        private decimal setpointMaxTemperature;
        private decimal setpointMinTemperature;        
        private decimal maxTemperatureResumeValue;
        private decimal minTemperatureResumeValue;
        private bool resumeWhenSafe;
        private ResponseAction maxTemperatureAction;
        private ResponseAction minTemperatureAction;
        /// <summary>
        /// It starts as false, so OnSettingsChanged stays silent until a caller turns RaiseEvents
        /// on.
        /// </summary>
        private bool _raiseEvents;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {            
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.None;            
        }

        #endregion

        #region public data
        #endregion

        #region private and protected data

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This is the linked settings object: UpdateData(true) pushes this control's values into
        /// it, and UpdateData(false) loads this control from it.
        /// </summary>
        protected TemperatureSettings _settings = null;
        #endregion


        #region constructors
        /// <summary>
        /// default contructor, sets up all data
        /// </summary>
        public TemperatureSettings()
        {
            InitializeComponent();

            // Defaults are a 20 setpoint with a 19.5 to 20.5 band, limits of 25 and 5, resume
            // values equal to the limits, and no automatic resume. Both actions keep their enum
            // default.
            this.MaxTemperature = 25;
            this.MinTemperature = 5;
            this.MaxTemperatureResumeValue = 25;
            this.MinTemperatureResumeValue = 5;
            this.SetPoint = 20;
            this.SetPointMaxTemperature = 20.5m;
            this.SetPointMinTemperature = 19.5m;
            this.ResumeWhenSafe = false;
        }

        public TemperatureSettings (XmlMethod method)
        {
            InitializeComponent();
            // Nothing is defaulted first, so a null method leaves every value at zero or false.
            InitializeFrom(method);
        }
        #endregion

        #region technique settings


        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public Capabilities Capabilities
        {
            get
            {
                return _caps;
            }
            set
            {
                _caps = value;

                // A null value is replaced by a default Capabilities("M220"), so the getter never
                // returns null after a set.
                if (_caps == null)
                    _caps = new Capabilities("M220");

                if (_caps.RequiresTemperatureControl)
                {
                    // Limits are re-centred ±2 on the current setpoint, and the resume values are
                    // set to match. For example, setpoint 20 gives limits 22 and 18. This
                    // overwrites any limits loaded earlier, so assigning Capabilities after
                    // loading replaces them.
                    this.MaxTemperature = SetPoint + 2.0m;
                    this.MinTemperature = SetPoint - 2.0m;
                    this.MaxTemperatureResumeValue = MaxTemperature;
                    this.MinTemperatureResumeValue = MinTemperature;
                }

                // UpdateLayout runs on every assignment, including the null case.
                UpdateLayout();
            }
        }
        #endregion

        #region required data summary

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public virtual decimal MaxTemperature
        {
            get { return maxTemperature; }
            set { maxTemperature = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public virtual decimal MinTemperature
        {
            get { return minTemperature; }
            set { minTemperature = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public virtual decimal SetPoint
        {
            get { return setpoint; }
            set { setpoint = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public virtual decimal SetPointMaxTemperature
        {
            get { return setpointMaxTemperature; }
            set { setpointMaxTemperature = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public virtual decimal SetPointMinTemperature
        {
            get { return setpointMinTemperature; }
            set { setpointMinTemperature = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public virtual decimal MaxTemperatureResumeValue
        {
            get { return maxTemperatureResumeValue; }
            set { maxTemperatureResumeValue = value; }
        }
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public virtual decimal MinTemperatureResumeValue
        {
            get { return minTemperatureResumeValue; }
            set { minTemperatureResumeValue = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public virtual bool ResumeWhenSafe
        {
            get { return resumeWhenSafe; }
            set { resumeWhenSafe = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public virtual ResponseAction MaxTemperatureAction
        {
            get { return maxTemperatureAction; }
            set { maxTemperatureAction = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public virtual ResponseAction MinTemperatureAction
        {
            get { return minTemperatureAction; }
            set { minTemperatureAction = value; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public bool RaiseEvents { get => _raiseEvents; set => _raiseEvents = value; }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public TemperatureSettings Settings 
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;

                // A null value is replaced by a new control with the constructor defaults, and the
                // display is then loaded from that object.
                if (_settings == null)
                    _settings = new TemperatureSettings();

                UpdateData(false);
            }
        }


        #endregion
        #region public functions
        /// <summary>
        /// Position and height are kept, and only the width changes.
        /// </summary>
        protected void SetWidth (int width)
        {
            int X = this.Bounds.X;
            int Y = this.Bounds.Y;
            int H = this.Bounds.Height;

            this.SetBounds(X, Y, width, H);
        }

        public static bool IgnoreValueChangedEvent
        {
            get => _ignoreValueChangedEvent;
            set => _ignoreValueChangedEvent = value;
        }        

        public void InitializeFrom (TemperatureSettings settings)
        {
            if (settings == null)
                return;

            // The caller's RaiseEvents is saved and restored, so FireOnSettingsChangedEvent stays
            // silent during the copy.
            bool raiseEvents = RaiseEvents;
            RaiseEvents = false;

            this.SetPoint = settings.SetPoint;
            this.SetPointMaxTemperature = settings.SetPointMaxTemperature;
            this.SetPointMinTemperature = settings.SetPointMinTemperature;

            this.MaxTemperature = settings.MaxTemperature;
            this.MinTemperature = settings.MinTemperature;
            
            this.MaxTemperatureResumeValue = settings.MaxTemperatureResumeValue;
            this.MinTemperatureResumeValue = settings.MinTemperatureResumeValue;
            this.ResumeWhenSafe = settings.ResumeWhenSafe;
            this.MaxTemperatureAction = settings.MaxTemperatureAction;
            this.MinTemperatureAction = settings.MinTemperatureAction;

            RaiseEvents = raiseEvents;
        }

        public void InitializeFrom(XmlMethod method)
        {
            if (method == null)
                return;

            bool raiseEvents = RaiseEvents;
            RaiseEvents = false;

            this.SetPoint = method.TemperatureSetpoint;
            // The setpoint band is not read from the method but derived as ±2 around its setpoint.
            // For example, 37 gives 35 to 39.
            this.SetPointMaxTemperature = this.SetPoint + 2.0m;
            this.SetPointMinTemperature = this.SetPoint - 2.0m;

            this.MaxTemperature = method.MaxTemperature;
            this.MinTemperature = method.MinTemperature;

            this.MaxTemperatureResumeValue = method.MaxTemperatureResumeValue;
            this.MinTemperatureResumeValue = method.MinTemperatureResumeValue;
            this.ResumeWhenSafe = method.ResumeWhenSafe;

            this.MaxTemperatureAction = method.MaxTemperatureAction;
            this.MinTemperatureAction = method.MinTemperatureAction; 
            
            RaiseEvents = raiseEvents;

        }
        #endregion
        #region protected functions
        protected void UpdateData (bool save)
        {
            if (save)
            {
                if (_settings != null)
                {
                    // The target's own event flag is suspended during the push and then restored.
                    bool raiseEvents = _settings.RaiseEvents;
                    _settings.RaiseEvents = false;

                    _settings.SetPoint = this.SetPoint;
                    _settings.SetPointMaxTemperature = this.SetPointMaxTemperature;
                    _settings.SetPointMinTemperature = this.SetPointMinTemperature;

                    _settings.MaxTemperature = this.MaxTemperature;
                    _settings.MinTemperature = this.MinTemperature;
                    _settings.MaxTemperatureResumeValue = this.MaxTemperatureResumeValue;
                    _settings.MinTemperatureResumeValue = this.MinTemperatureResumeValue;
                    _settings.ResumeWhenSafe = this.ResumeWhenSafe;
                    _settings.MaxTemperatureAction = this.MaxTemperatureAction;
                    _settings.MinTemperatureAction = this.MinTemperatureAction;

                    _settings.RaiseEvents = raiseEvents;
                }
            }
            else
            {
                // build display from stored settings
                IgnoreValueChangedEvent = true;
                // IgnoreValueChangedEvent is set around the reload, and InitializeFrom returns at
                // once if _settings is null.
                InitializeFrom(this._settings);
                IgnoreValueChangedEvent = false;
            }
        }

        /// <summary>
        /// called by derived to fire event upon data change
        /// </summary>
        protected void FireOnSettingsChangedEvent()
        {
            // The event fires only when there is a subscriber and RaiseEvents is true.
            if (this.OnSettingsChanged != null && RaiseEvents)
                this.OnSettingsChanged();
        }
        #endregion

        #region virtual functions
        /// <summary>
        /// This empty hook is called from the Capabilities setter, so derived controls can
        /// rearrange themselves for the new capabilities.
        /// </summary>
        protected virtual void UpdateLayout() {
        }

        #endregion
    }
}
