/*
 * Builds and maintains one row of a run-step list: SetObject picks labels, icons, height and a
 * one-row or wrapped property grid from the step's concrete type and the host width, and
 * UpdateObject later refreshes the same view from the step, and also refreshes a partner panel
 * and, recursively, the parent panel. Peak and average power are checked against limits taken from
 * the instrument capabilities, so Capabilities should be set before SetObject or UpdateObject run.
 * Mouse, button, combo and edit-control activity is not acted on here; each is turned into one of
 * the public events carrying this panel, and the host does the actual selecting, editing, removing
 * or moving. PanelEvents controls whether combo and edit-control changes are forwarded at all.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using BitFactory.Logging;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.Runtime.CompilerServices;

namespace TalvoTor
{
	public partial class RunningStepPanel : UserControl
	{
		/// <summary>
		/// Power limits used to colour values red; these defaults stay in force until Capabilities
		/// is assigned a non-null value.
		/// </summary>
		public double MaxPIP = 500;		// W
		public double MaxAIP = 250;		// W

		// Left Indent amount to create sub-step appearance
		// Note that this is specific to the contained contorl placement
		protected int INDENT_LEFT = 43;
		protected int NO_INDENT_LEFT = 23;

		/// <summary>
		/// Opacity given to the four action buttons when the pointer moves over the background
		/// instead of a button.
		/// </summary>
		private const double opacity_ = 0.5;

		// run step associated with this panel
		protected RunStep _existingStep = null;
		/// <summary>
		/// Panel whose duration label UpdateObject overwrites with the sample count of a process
		/// step.
		/// </summary>
		protected RunningStepPanel _partnerPanel = null;

		// allowed user action 
		protected bool _isSelectable = false;
		protected bool _isEditable = false;
		protected bool _isDeletable = false;
		protected bool _isMovable = false;

		// current method step state
		protected bool _isSelected = false;

		// properties/states of the panel
		protected bool _isCollapsed = false;

		// Caps of the instrument
		private Capabilities _caps;

		/// <summary>
		/// When set, UpdateObject on this panel also updates the parent, so changes travel up the
		/// chain until a panel with no parent.
		/// </summary>
		private RunningStepPanel _parentPanel;

		private System.ComponentModel.IContainer components = null;

		private RadPanel radPanel1;
		private System.Windows.Forms.PictureBox pictureBoxLoopLine;
		private RadLabel radLabelIndicator;
		private RadLabel radLabelDurationIcon;
		private System.Windows.Forms.PictureBox pictureBoxLoopBottom;
		private System.Windows.Forms.PictureBox pictureBoxLoopTop;
		private RadLabel radLabelDuration;
		private RadLabel radLabelName;
		private CenteredLayoutPanel centeredLayoutPanelButtons;
		private RadButton radButtonDelete;
		private CenteredLayoutPanel centeredLayoutPanelProperties1;
		private PropertiesGridPanel propertiesGridPanel1;
		private RadPanel radPanel2;
		private RadButton radButtonMoveDown;
		private RadButton radButtonMoveUp;
		private RadButton radButtonEdit;
		private CenteredLayoutPanel centeredLayoutPanelType;
		private System.Windows.Forms.ComboBox comboBoxGroupType;
		private RoundRectShape roundRectShape1;
		private Telerik.WinControls.Themes.MiscellaneousTheme miscellaneousTheme1;
		private CenteredLayoutPanel centeredLayoutPanelProperties2;
		private PropertiesGridPanel propertiesGridPanel2;
		private MethodStepEditControl methodStepEditControl1;


		/// <summary>
		/// All events pass this panel as the sender so the host can reach the step through Step;
		/// the click events also pass the sub-control that was hit.
		/// </summary>
		public event StepClickHandler StepClicked;
		public event StepRightClickHandler StepRightClicked;
		public event StepEditHandler StepEdited;

		public event StepPropertyEditHandler StepPropertyEdited;

		public event StepRemoveHandler StepRemoved;
		public event StepMoveUpHandler StepMovedUp;
		public event StepMoveDownHandler StepMovedDown;
		public event StepDoubleClickHandler StepDoubleClick;
		public event StepChangeGroupTypeHandler StepChangeGroupType;

		/// <summary>
		/// Caps of the Instrument
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public Capabilities Capabilities
		{
			get
			{
				return _caps;
			}
			// Forwards the capabilities to the embedded edit control and copies its power limits
			// into MaxPIP and MaxAIP; assigning null keeps the previous limits.
			set
			{
				_caps = value;
				this.methodStepEditControl1.Capabilities = _caps;
				if (_caps != null)
				{
					this.MaxPIP = _caps.MaxPeakIncidentPower;
					this.MaxAIP = _caps.MaxAverageIncidentPower;
				}

			}
		}
		private bool _shortLengthMode = false;

		#region Constructor

		/// <summary>
		/// Wires the tooltips, places the name at the unindented position and subscribes to combo
		/// and edit-control changes through PanelEvents.
		/// </summary>
		public RunningStepPanel()
		{
			InitializeComponent();

			// tooltips
			this.radButtonEdit.ButtonElement.ToolTipText = "Edit this step";
			this.radButtonDelete.ButtonElement.ToolTipText = "Remove this step";
			this.radButtonMoveUp.ButtonElement.ToolTipText = "Move this step up in the list";
			this.radButtonMoveDown.ButtonElement.ToolTipText = "Move this step down in the list";

			IndentLabel(false);

			PanelEvents = true;
		}

		/// <summary>
		/// Sets the name label to a fixed X (43 indented, 23 not), shows the loop line only when
		/// indented, then reflows the duration and edit controls to the right of the name.
		/// </summary>
		public void IndentLabel( bool bIndent)
		{
			if (bIndent)
			{
				Point newPos = Point.Empty;

				newPos.X = INDENT_LEFT;
				newPos.Y = radLabelName.Location.Y;

				radLabelName.Location = newPos;

				this.pictureBoxLoopLine.Visible = true;
			}
			else
			{
				Point newPos = Point.Empty;

				newPos.X = NO_INDENT_LEFT;
				newPos.Y = radLabelName.Location.Y;

				radLabelName.Location = newPos;
				this.pictureBoxLoopLine.Visible = false;
			}

			moveControls();
		}

		/// <summary>
		/// Creates an extra vertical loop line, 2 px wide, named with the depth suffix; the caller
		/// replaces its location and height.
		/// </summary>
		private PictureBox CreateLoopLine(int depth)
		{
			PictureBox pb = new System.Windows.Forms.PictureBox()
			{
				Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))),
				BackColor = System.Drawing.Color.Transparent,
				BackgroundImage = global::TalvoTor.Properties.Resources.loop_middle,
				Location = new System.Drawing.Point(27 , 0),
				Margin = new System.Windows.Forms.Padding(0),
				Name = "pictureBoxLoopLine" + depth.ToString(),
				Size = new System.Drawing.Size(2, 65),
				TabStop = false,
				Visible = true
			};
			return pb;
		}
		/// <summary>
		/// Shifts the name, loop edges, duration icon and label and group-type panel right by 23 px
		/// per depth level, added to their current positions rather than set absolutely, so calling
		/// it a second time moves them again. Example: depth 2 moves each by 46 px. Any exception
		/// is shown in a message box and the controls are still reflowed afterwards.
		/// </summary>
		public void IndentLabel(bool bIndent, int depth)
		{
			try
			{
				if (bIndent && depth > 0)
				{
					int LEFT_INDENT = NO_INDENT_LEFT;
					Point newPos = Point.Empty;

					// step name
					newPos.Y = radLabelName.Location.Y;
					newPos.X = radLabelName.Location.X + LEFT_INDENT * depth;
					radLabelName.Location = newPos;

					// edge lines
					newPos.X = pictureBoxLoopTop.Location.X + LEFT_INDENT * depth;
					newPos.Y = pictureBoxLoopTop.Location.Y;
					pictureBoxLoopTop.Location = newPos;
					newPos.X = pictureBoxLoopBottom.Location.X + LEFT_INDENT * depth;
					newPos.Y = pictureBoxLoopBottom.Location.Y;
					pictureBoxLoopBottom.Location = newPos;

					// duration icon
					newPos.X = radLabelDurationIcon.Location.X + LEFT_INDENT * depth;
					newPos.Y = radLabelDurationIcon.Location.Y;
					radLabelDurationIcon.Location = newPos;

					// duration label
					newPos.X = radLabelDuration.Location.X + LEFT_INDENT * depth;
					newPos.Y = radLabelDuration.Location.Y;
					radLabelDuration.Location = newPos;

					// group type
					newPos.X = centeredLayoutPanelType.Location.X + LEFT_INDENT * depth;
					newPos.Y = centeredLayoutPanelType.Location.Y;
					centeredLayoutPanelType.Location = newPos;

					this.pictureBoxLoopLine.Visible = true;

					// add left side lines
					for (int i = 1; i < depth; i++)
					{
						PictureBox pb = CreateLoopLine(i);
						newPos.X = this.pictureBoxLoopLine.Location.X + LEFT_INDENT * i;
						newPos.Y = this.pictureBoxLoopLine.Location.Y;
						pb.Location = newPos;
						pb.Height = this.pictureBoxLoopLine.Height;
						this.pictureBoxLoopLine.Parent.Controls.Add(pb);
					}

					// show second properties control
					newPos.X = radLabelName.Location.X + 20;
					newPos.Y = radLabelName.Location.Y + 20;
					this.centeredLayoutPanelProperties2.Location = newPos;

				}
				else
				{
					// Depth 0 or no indent returns the name to X 23 and hides the loop line; the
					// other controls keep their current positions.
					Point newPos = Point.Empty;

					newPos.X = NO_INDENT_LEFT;
					newPos.Y = radLabelName.Location.Y;

					radLabelName.Location = newPos;
					this.pictureBoxLoopLine.Visible = false;
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
			}

			moveControls();
		}


		#endregion

		/// <summary>
		/// Configures the panel for a step; step must be non-null. parentWidth chooses the layout:
		/// 683 gives the single-row grid at height 46, while 680 or less gives the wrapped grid at
		/// height 70.
		/// </summary>
		public void SetObject(RunStep step, int parentWidth)
		{
			// Step stays null while the panel is being filled, so the edit control's value-changed
			// handler ignores changes made during setup; it is assigned only at the end.
			_existingStep = null;

			if (step == null)
				Global.Logger.LogError("RunningStepPanel.SetObject()", "step is null");

			System.Diagnostics.Trace.Assert(step != null);

			string typeStr = step.TypeString;
			string msgString = string.Empty;

			// Steps whose type text is "Other" or "Process" are labelled "Begin Process".
			if (typeStr.CompareTo("Other") == 0 || typeStr.CompareTo("Process") == 0)
				typeStr = "Begin Process";

			// step name
			this.Label = typeStr;
			this.LabelImage = step.GetTreeImage();

			_shortLengthMode = (parentWidth <= 680);	// TreePanel Width = 683

			if (step is TreatmentRunStep)
			{
				this.DurationLabelVisible = true;
				this.DurationLabelImage = Properties.Resources.step_timer;

				TreatmentRunStep tStep = step as TreatmentRunStep;

				// validate values to show in red if out of range
				bool bAIP_OK = (tStep.AveragePower <= this.MaxAIP);
				bool bPIP_OK = (tStep.PeakPower <= this.MaxPIP);

				// properties control 1 - single row
				if (_shortLengthMode == false)
				{
					// Single-row mode puts all four values, including average power, in the first
					// grid and hides the second.
					_shortLengthMode = false;

					if (bPIP_OK)
						this.propertiesGridPanel1.AddProperty("Peak Power", tStep.PeakPowerString, SystemColors.ControlText);
					else
						this.propertiesGridPanel1.AddProperty("Peak Power", tStep.PeakPowerString, Color.Red);

					this.propertiesGridPanel1.AddProperty("Duty Factor", tStep.DutyFactorString);
					this.propertiesGridPanel1.AddProperty("Cycles/Burst", tStep.CyclesPerBurst.ToString());

					if (bAIP_OK)
						this.propertiesGridPanel1.AddProperty("Avg. Power", tStep.AveragePower.ToString("N1"), SystemColors.ControlText);
					else
						this.propertiesGridPanel1.AddProperty("Avg. Power", tStep.AveragePower.ToString("N1"), Color.Red);

					this.centeredLayoutPanelProperties1.Visible = true;
					this.centeredLayoutPanelProperties2.Visible = false;

					// reset column to y/w style
					this.radLabelDuration.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
					this.radLabelDuration.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
					this.radLabelDurationIcon.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
					this.radLabelDurationIcon.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
					radLabelName.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
					radLabelName.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;

					this.Height = 46;
				}
				// WRAPPED MODE
				else
				{
					// Wrapped mode fills the second grid with three values and no average power,
					// and anchors it top-left under the name so it does not stretch with the
					// panel.
					_shortLengthMode = true;

					if (bPIP_OK)
						this.propertiesGridPanel2.AddProperty("Peak Power", tStep.PeakPowerString, SystemColors.ControlText);
					else
						this.propertiesGridPanel2.AddProperty("Peak Power", tStep.PeakPowerString, Color.Red);

					this.propertiesGridPanel2.AddProperty("Duty Factor", tStep.DutyFactorString);
					this.propertiesGridPanel2.AddProperty("Cycles/Burst", tStep.CyclesPerBurst.ToString());

					// SHOW THE SECOND PROPERTIES PANEL
					Point newPos = Point.Empty;
					newPos.X = radLabelName.Location.X + 20;
					newPos.Y = radLabelName.Location.Y + 20;
					this.centeredLayoutPanelProperties2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
					this.centeredLayoutPanelProperties2.Location = newPos;
					// The panel is made 20 px wider than its grid, giving room for the 20 px
					// offset.
					this.centeredLayoutPanelProperties2.Width = this.propertiesGridPanel2.Width + 20;
					this.centeredLayoutPanelProperties2.Visible = true;
					this.centeredLayoutPanelProperties1.Visible = false;

					// reset column to y/w style
					this.radLabelDuration.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
					this.radLabelDuration.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;
					this.radLabelDurationIcon.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
					this.radLabelDurationIcon.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;
					radLabelName.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
					radLabelName.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;

					this.Height = 70;
				}

				// Duration is the step's own value in seconds, for example 30 gives "30 sec".
				this.Duration = step.Duration.ToString() + " sec";

				if (!bPIP_OK || !bAIP_OK)
				{
					this.StepIndicatorImage = Properties.Resources.status_fail;
					this.StepIndicatorVisible = true;
				}
				else
				{
					this.StepIndicatorImage = null;
					this.StepIndicatorVisible = false;
				}
			}
			else if (step is DelayRunStep)
			{
				this.DurationLabelVisible = true;
				this.DurationLabelImage = Properties.Resources.step_timer;
				this.Duration = step.Duration.ToString() + " sec";

				this.Height = 30;
			}

			else if (step is MessagePromptRunStep)
			{
				this.DurationLabelVisible = false;

				this.Height = 30;
			}
			else if (step is GroupRunStep)
			{
				GroupRunStep gStep = step as GroupRunStep;
				// A process step is a group step, so it is tested before the iteration check; a
				// process with several iterations is still labelled Begin Process.
				if (step is ProcessRunStep)
				{
					ProcessRunStep pStep = step as ProcessRunStep;

					this.Label = "Begin Process";
					this.LabelImage = Properties.Resources.loop_connector;

					this.DurationLabelVisible = true;
					this.DurationLabelImage = Properties.Resources.timer_small;
					// A process shows its total duration over its contents, and the label is
					// widened to 120 px to fit longer totals.
					this.Duration = gStep.TotalDuration.ToString() + " sec";
					this.radLabelDuration.Width = 120;		// room for long duration string options

					// indicator conditions
					if (!(pStep.Samples.Count > 0))
					{
						this.StepIndicatorImage = Properties.Resources.warning_round;
						this.StepIndicatorVisible = true;
					}
					else if (!InstrumentControl.ValidateDitherSettings(pStep, pStep.Plate, ref msgString))
					{
						this.StepIndicatorImage = Properties.Resources.status_fail;
						this.StepIndicatorVisible = true;
					}
					else
					{
						this.StepIndicatorImage = null;
						this.StepIndicatorVisible = false;
					}
				}
				else if (gStep.Iterations > 1)
				{
					this.Label = "Begin Repeat";
					this.LabelImage = Properties.Resources.loop_connector;

					this.DurationLabelVisible = true;
					this.DurationLabelImage = Properties.Resources.step_loop;
					this.Duration = ((GroupRunStep)step).Iterations.ToString();
				}
				else
				{
					this.Label = "Begin Group";
					this.LabelImage = Properties.Resources.loop_connector;

					this.DurationLabelVisible = false;
				}

				// Every group kind uses the short height and shows the bottom loop edge that
				// closes the bracket.
				this.Height = 30;
				LoopBottomVisible = true;
			}

			// Docking to the top stacks the step panels in the order the host adds them.
			this.Dock = DockStyle.Top;

			_existingStep = step;
		}


		/// <summary>
		/// Rebuilds the displayed values from Step after it has changed; does nothing when Step is
		/// null. The first grid is cleared before values are re-added, so repeated calls do not
		/// duplicate rows.
		/// </summary>
		public virtual void UpdateObject()
		{
			if (this.Step == null)
				return;

			// Written for every step type first; group branches below replace it with their own
			// text.
			Duration = Step.Duration.ToString() + " sec";

			string msgString = string.Empty;

			if (Step is TreatmentRunStep)
			{
				TreatmentRunStep tStep = Step as TreatmentRunStep;
				// Validate values to show in red if out of range
				bool bAIP_OK = (tStep.AveragePower <= this.MaxAIP);
				bool bPIP_OK = (tStep.PeakPower <= this.MaxPIP);

				this.propertiesGridPanel1.ClearProperties();
				if (bPIP_OK)
					this.propertiesGridPanel1.AddProperty("Peak Power", tStep.PeakPowerString, SystemColors.ControlText);
				else
					this.propertiesGridPanel1.AddProperty("Peak Power", tStep.PeakPowerString, Color.Red);

				this.propertiesGridPanel1.AddProperty("Duty Factor", tStep.DutyFactorString);
				this.propertiesGridPanel1.AddProperty("Cycles/Burst", tStep.CyclesPerBurst.ToString());

				if (bAIP_OK)
					this.propertiesGridPanel1.AddProperty("Avg. Power", tStep.AveragePower.ToString("N1"), SystemColors.ControlText);
				else
					this.propertiesGridPanel1.AddProperty("Avg. Power", tStep.AveragePower.ToString("N1"), Color.Red);

				// also update the edit panel
				this.methodStepEditControl1.IgnoreValidation = true;
				// The double is narrowed to float precision before becoming a decimal, so the edit
				// control receives the float-rounded peak power.
				this.methodStepEditControl1.PeakPower = (decimal)(float)tStep.PeakPower;
				this.methodStepEditControl1.DutyFactor = tStep.DutyFactor;
				this.methodStepEditControl1.CyclesPerBurst = tStep.CyclesPerBurst;
				this.methodStepEditControl1.Duration = tStep.Duration;
				this.methodStepEditControl1.IgnoreValidation = false;

				if (!bPIP_OK || !bAIP_OK)
				{
					this.StepIndicatorImage = Properties.Resources.status_fail;
					this.StepIndicatorVisible = true;
				}
				else
				{
					this.StepIndicatorImage = null;
					this.StepIndicatorVisible = false;
				}
			}
			else if (Step is GroupRunStep)
			{
				GroupRunStep gStep = Step as GroupRunStep;

				if (gStep is ProcessRunStep)
				{
					ProcessRunStep pStep = gStep as ProcessRunStep;

					this.Label = "Begin Process";
					this.LabelImage = Properties.Resources.loop_connector;

					this.DurationLabelVisible = true;
					this.DurationLabelImage = Properties.Resources.timer_small;
					this.Duration = pStep.TotalDuration.ToString() + " sec";

					int sampleCount = pStep.Samples.Count;
					string sampleStr = string.Empty;
					if (sampleCount == 0)
					{
						sampleStr = " no samples(!)";
					}
					else
					{
						sampleStr = sampleCount.ToString();
						// One sample gives 1 / 10 = 0.1 and the text "1 sample"; three give "3
						// samples"; zero gives " no samples(!)".
						double numrev = (double)sampleCount / (double)10;
						if (numrev == 0.1)
							sampleStr += " sample";
						else
							sampleStr += " samples";
					}

					// The sample count is shown on the partner panel, with a yellow ball icon,
					// instead of on this one.
					if (PartnerPanel != null)
					{
						PartnerPanel.DurationLabelVisible = true;
						PartnerPanel.DurationLabelImage = Properties.Resources.ball_yellow_small;
						PartnerPanel.Duration = sampleStr;
					}


					// indicator conditions
					if (!(pStep.Samples.Count > 0))
					{
						this.StepIndicatorImage = Properties.Resources.warning_round;
						this.StepIndicatorVisible = true;
					}
					else if (!InstrumentControl.ValidateDitherSettings(pStep, pStep.Plate, ref msgString))
					{
						this.StepIndicatorImage = Properties.Resources.status_fail;
						this.StepIndicatorVisible = true;
					}
					else
					{
						this.StepIndicatorImage = null;
						this.StepIndicatorVisible = false;
					}
				}
				else if (gStep.Iterations > 1)
				{
					this.Label = "Begin Repeat";
					this.LabelImage = Properties.Resources.loop_connector;

					this.DurationLabelVisible = true;
					this.DurationLabelImage = Properties.Resources.step_loop;
					this.Duration = gStep.Iterations.ToString();
				}
				else
				{
					this.Label = "Begin Group";
					this.LabelImage = Properties.Resources.loop_connector;

					this.DurationLabelVisible = false;

				}
			}

			// Recursive update of the parent panel; a cycle of parent links would recurse without
			// end.
			if( this.ParentPanel != null)
				this.ParentPanel.UpdateObject();

			this.Invalidate();
			// Pumps pending window messages so the invalidated panel repaints before returning;
			// queued input handlers can run during this call.
			Application.DoEvents();
		}

		/// <summary>
		/// Reset to original Duration based on the data structure
		/// </summary>
		public void ResetDuration()
		{
			// Restores the duration text and icon from the stored step. Message-prompt steps match
			// no branch and keep their current text.
			if (_existingStep is TreatmentRunStep)
			{
				this.DurationLabelImage = Properties.Resources.step_timer;
				this.Duration = _existingStep.Duration.ToString() + " sec";
			}
			else if (_existingStep is DelayRunStep)
			{
				this.DurationLabelImage = Properties.Resources.step_timer;
				this.Duration = _existingStep.Duration.ToString() + " sec";
			}

			else if (_existingStep is GroupRunStep)
			{
				GroupRunStep gStep = _existingStep as GroupRunStep;

				// A group repeated more than once shows its count; otherwise it shows its own
				// Duration in seconds, for example "12 sec" with the small timer icon.
				if (gStep.Iterations > 1)
				{
					this.DurationLabelImage = Properties.Resources.step_loop;
					this.Duration = gStep.Iterations.ToString();
				}
				else
				{
					this.DurationLabelImage = Properties.Resources.timer_small;
					this.Duration = ((GroupRunStep)_existingStep).Duration.ToString() + " sec";
				}
			}
		}

		public string Label
		{
			get { return radLabelName.Text; }
			set { radLabelName.Text = value; }
		}

		/// <summary>
		/// Sets/Gets the background panel opacity 
		/// </summary>
		public double PanelOpacity
		{
			get { return radPanel1.RootElement.Opacity; }
			set { radPanel1.RootElement.Opacity = value; }
		}

		/// <summary>
		/// Sets/Gets the step name label opacity 
		/// </summary>
		public double LabelOpacity
		{
			get { return radLabelName.RootElement.Opacity; }
			set { radLabelName.RootElement.Opacity = value; }
		}

		public Image LabelImage
		{
			get { return this.radLabelName.Image; }
			set { this.radLabelName.Image = value; }
		}

		public bool LabelBold
		{
			get
			{
				return this.radLabelName.Font.Bold;
			}
			set
			{
				// The new font takes the current face and size but only the chosen style, so any
				// italic or underline is dropped.
				if (value)
					this.radLabelName.Font = new Font(this.radLabelName.Font, FontStyle.Bold);
				else
					this.radLabelName.Font = new Font(this.radLabelName.Font, FontStyle.Regular);
			}
		}

		public bool LoopTopVisible
		{
			get { return this.pictureBoxLoopTop.Visible; }
			set { this.pictureBoxLoopTop.Visible = value; }
		}

		public bool LoopBottomVisible
		{
			get { return this.pictureBoxLoopBottom.Visible; }
			set { this.pictureBoxLoopBottom.Visible = value; }
		}

		public bool StepIndicatorVisible
		{
			get { return this.radLabelIndicator.Visible; }
			set { this.radLabelIndicator.Visible = value; }
		}

		public Image StepIndicatorImage
		{
			get { return this.radLabelIndicator.Image; }
			set { this.radLabelIndicator.Image = value; }
		}

		public bool DurationLabelVisible
		{
			get { return this.radLabelDuration.Visible; }
			set
			{
				// Icon and text are always shown or hidden together; the getter reports the text
				// label only.
				this.radLabelDurationIcon.Visible = value;
				this.radLabelDuration.Visible = value;
			}
		}

		public Image DurationLabelImage
		{
			get { return this.radLabelDurationIcon.Image; }
			set { this.radLabelDurationIcon.Image = value; }
		}

		public double DurationLabelOpacity
		{
			get { return this.radLabelDuration.RootElement.Opacity; }
			set
			{
				this.radLabelDurationIcon.RootElement.Opacity = value;
				this.radLabelDuration.RootElement.Opacity = value;
			}
		}


		public bool DurationLabelBold
		{
			get
			{
				return this.radLabelDuration.Font.Bold;
			}
			set
			{
				if (value)
					this.radLabelDuration.Font = new Font(this.radLabelDuration.Font, FontStyle.Bold);
				else
					this.radLabelDuration.Font = new Font(this.radLabelDuration.Font, FontStyle.Regular);
			}
		}

		public string Duration
		{
			get { return this.radLabelDuration.Text; }
			set
			{
				// Null text is ignored, leaving the previous duration in place.
				if (value != null && radLabelDuration != null)
					this.radLabelDuration.Text = value;
			}
		}

		/// <summary>
		/// Assigning Step directly skips the layout done by SetObject; callers then use
		/// UpdateObject to refresh the view.
		/// </summary>
		public RunStep Step
		{
			get { return _existingStep; }
			set { _existingStep = value; }
		}

		public RunningStepPanel PartnerPanel
		{
			get { return _partnerPanel; }
			set { _partnerPanel = value; }
		}

		[ReadOnly(true)]
		[Browsable(false)]
		public RunningStepPanel ParentPanel
		{
			get { return _parentPanel; }
			set { _parentPanel = value; }
		}

		/// <summary>
		/// Gets/sets the selection state
		/// </summary>
		public bool IsSelectable
		{
			get { return _isSelectable; }
			set { _isSelectable = value; }
		}

		/// <summary>
		/// Gets/sets the editable state
		/// </summary>
		public bool IsEditable
		{
			get { return _isEditable; }
			set
			{
				// The flag, enabled state and visibility are kept in step; the delete and move
				// properties below follow the same rule.
				_isEditable = value;
				radButtonEdit.Enabled = value;
				radButtonEdit.Visible = value;
			}
		}

		/// <summary>
		/// Gets/sets the deletable state
		/// </summary>
		public bool IsDeletable
		{
			get { return _isDeletable; }
			set
			{
				_isDeletable = value;
				radButtonDelete.Enabled = value;
				radButtonDelete.Visible = value;
			}
		}

		/// <summary>
		/// Gets/sets the movable state
		/// </summary>
		public bool IsMovable
		{
			get { return _isMovable; }
			set
			{
				_isMovable = value;
				radButtonMoveUp.Enabled = value;
				radButtonMoveDown.Enabled = value;
				radButtonMoveUp.Visible = value;
				radButtonMoveDown.Visible = value;
			}
		}

		/// <summary>
		/// Gets/sets the selection state
		/// </summary>
		public bool Selected
		{
			get { return _isSelected; }
			set { _isSelected = value; }
		}

		/// <summary>
		/// Gets/sets the collapsed state
		/// </summary>
		public bool Collapsed
		{
			get { return _isCollapsed; }
			set { _isCollapsed = value; }
		}

		#region Control Appearance Methods

		/// <summary>
		/// Uses the same image and logic as ShowIndicator, so hiding one hides the other's icon
		/// too.
		/// </summary>
		public void ShowExpandIcon(bool bShow)
		{
			this.radLabelIndicator.Image = Properties.Resources.step_indicator;
			this.radLabelIndicator.Visible = bShow;
		}

		public void ShowIndicator(bool bShow)
		{
			this.radLabelIndicator.Image = Properties.Resources.step_indicator;
			this.radLabelIndicator.Visible = bShow;
		}

		public void ShowGroupTypeCombo(bool bShow)
		{
			this.centeredLayoutPanelType.Visible = bShow;
		}

		public void SetGroupType(string type)
		{
			if (comboBoxGroupType.Items.Contains(type))
				comboBoxGroupType.Text = type;
		}

		

		/// <summary>
		/// Stores the flag, then picks the selected or default background.
		/// </summary>
		public void SetSelected(bool bSelected)
		{
			Selected = bSelected;
			if (bSelected)
			{
				SetSelectedBackground();
			}
			else
				SetDefaultBackground();
		}


		public void SetBackground(bool bActive)
		{
			if (bActive)
				SetHighlightedBackground();
			else
				SetDefaultBackground();
		}

		/// <summary>
		/// Active means highlighted background, bold name and duration, and the step indicator icon
		/// shown.
		/// </summary>
		public void SetActive(bool bActive)
		{
			SetBackground(bActive);

			this.DurationLabelBold = bActive;
			this.LabelBold = bActive;
			ShowIndicator(bActive);
		}

		public void SetActiveWithoutHighlighting(bool bActive)
		{
			SetDefaultBackground();

			this.DurationLabelBold = bActive;
			this.LabelBold = bActive;
			ShowIndicator(bActive);
		}

		/// <summary>
		/// Same as the overload above, but the indicator visibility is chosen separately from the
		/// bold state.
		/// </summary>
		public void SetActiveWithoutHighlighting(bool bActive, bool showIndicator)
		{
			SetDefaultBackground();

			this.DurationLabelBold = bActive;
			this.LabelBold = bActive;
			ShowIndicator(showIndicator);
		}

		/// <summary>
		/// On failure the indicator keeps whatever image it already had and is only made visible.
		/// </summary>
		public void SetCompleted(bool bSuccessful)
		{
			this.LabelBold = true;
			this.DurationLabelBold = true;

			SetDefaultBackground();

			if (bSuccessful)
				this.radLabelIndicator.Image = Properties.Resources.step_success;

			this.radLabelIndicator.Visible = true;
		}

		/// <summary>
		/// Step must be non-null. Steps repeated more than once show their count, others their
		/// duration in seconds.
		/// </summary>
		public void SetToDefault()
		{
			this.LabelBold = true;
			this.DurationLabelBold = false;

			// update 'Duration'
			if (this.Step.Iterations > 1)
				this.Duration = this.Step.Iterations.ToString();
			else
				this.Duration = this.Step.Duration.ToString() + " sec";

			SetDefaultBackground();

			ShowIndicator(false);
		}

		#endregion

		#region Event Handlers

		#region Panel / Label / Button Event Handlers

		/// <summary>
		/// Left button raises StepClicked and right button StepRightClicked, with the label as
		/// click target; other buttons are ignored. The handlers below for the other sub-controls
		/// work the same way, so a click anywhere on the row reaches the host.
		/// </summary>
		private void radLabelName_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(radLabelName_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		/// <summary>
		/// A double click on the name is forwarded without the mouse details.
		/// </summary>
		private void radLabelName_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDoubleClickDelegate(radLabelName_MouseDoubleClick), new object[] { sender, e });
				return;
			}

			if (StepDoubleClick != null)
				StepDoubleClick(this);
		}


		private void radLabelDurationIcon_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(radLabelDurationIcon_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		private void radLabelDuration_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(radLabelDuration_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		private void centeredLayoutPanel2_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(centeredLayoutPanel2_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}
		private void propertiesGridPanel1_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(propertiesGridPanel1_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		private void centeredLayoutPanel1_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(centeredLayoutPanel1_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		private void radLabelIndicator_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(radLabelIndicator_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		private void radPanel1_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(radPanel1_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		/// <summary>
		/// Hovering over a visible button brings it to full opacity; moving back over the
		/// background dims it again.
		/// </summary>
		private void radButton_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseMoveDelegate(radButton_MouseMove));
				return;
			}
			RadButton b = sender as RadButton;
			if (b.Visible)
				b.ButtonElement.Opacity = 1.0;
		}

		private void backPanel_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseMoveDelegate(backPanel_MouseMove));
				return;
			}
			// All four buttons are dimmed together, based only on whether the edit button is
			// visible.
			if (this.radButtonEdit.Visible)
			{
				this.radButtonEdit.ButtonElement.Opacity = opacity_;
				this.radButtonDelete.ButtonElement.Opacity = opacity_;
				this.radButtonMoveUp.ButtonElement.Opacity = opacity_;
				this.radButtonMoveDown.ButtonElement.Opacity = opacity_;
			}
		}
		/// <summary>
		/// The panel does no editing itself; the host reacts to StepEdited. Delete and move buttons
		/// below likewise only raise their events.
		/// </summary>
		private void radButtonEdit_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ClickDelegate(radButtonEdit_Click));
				return;
			}
			System.Diagnostics.Trace.Assert(sender is Telerik.WinControls.UI.RadButton);
			Telerik.WinControls.UI.RadButton b = sender as Telerik.WinControls.UI.RadButton;

			if (StepEdited != null)
				StepEdited(this);
		}

		private void radButtonDelete_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ClickDelegate(radButtonDelete_Click));
				return;
			}
			System.Diagnostics.Trace.Assert(sender is Telerik.WinControls.UI.RadButton);
			Telerik.WinControls.UI.RadButton b = sender as Telerik.WinControls.UI.RadButton;

			if (StepRemoved != null)
			{
				StepRemoved(this);
			}
		}

		private void radButtonMoveUp_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ClickDelegate(radButtonMoveUp_Click));
				return;
			}
			System.Diagnostics.Trace.Assert(sender is Telerik.WinControls.UI.RadButton);
			Telerik.WinControls.UI.RadButton b = sender as Telerik.WinControls.UI.RadButton;

			if (StepMovedUp != null)
			{
				StepMovedUp(this);
			}
		}

		private void radButtonMoveDown_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ClickDelegate(radButtonMoveDown_Click));
				return;
			}
			System.Diagnostics.Trace.Assert(sender is Telerik.WinControls.UI.RadButton);
			Telerik.WinControls.UI.RadButton b = sender as Telerik.WinControls.UI.RadButton;
			if (StepMovedDown != null)
			{
				StepMovedDown(this);
			}
		}

		#endregion

		/// <summary>
		/// Sends the newly selected item text to the host; it is only reached while PanelEvents is
		/// true.
		/// </summary>
		private void comboBoxGroupType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new SelectedIndexChangedDelegate(comboBoxGroupType_SelectedIndexChanged));
				return;
			}

			if (StepChangeGroupType != null)
			{
				string value = (string)comboBoxGroupType.SelectedItem;
				StepChangeGroupType(this, value);
			}
		}

		/// <summary>
		/// Moves component controls after changing the label size.
		/// </summary>
		private void moveControls()
		{
			// move duration controls
			int left = radLabelName.Bounds.X + radLabelName.Width + 20;
			int top = radLabelDurationIcon.Bounds.Y;
			int width = radLabelDurationIcon.Bounds.Width;
			int height = radLabelDurationIcon.Bounds.Height;

			radLabelDurationIcon.SetBounds(left, top, width, height);

			left = radLabelDurationIcon.Bounds.X + radLabelDurationIcon.Bounds.Width;
			top = radLabelDuration.Bounds.Y;
			width = radLabelDuration.Bounds.Width;
			height = radLabelDuration.Bounds.Height;

			radLabelDuration.SetBounds(left, top, width, height);

			// move edit panel controls
			left = radLabelDurationIcon.Bounds.X + radLabelDurationIcon.Bounds.Width;
			// Centres the edit control vertically: a 46 px panel with a 30 px control gives top 8.
			// It starts at the same X as the duration text.
			top = (this.Height - this.methodStepEditControl1.Height)/2;
			width = this.methodStepEditControl1.Width;
			height = this.methodStepEditControl1.Height;
			this.methodStepEditControl1.SetBounds(left, top, width, height);
		}

		private void methodStepEditControl1_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseDownDelegate(radLabelName_MouseDown));
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (StepClicked != null)
					StepClicked(this, sender, e);
			}

			else
			{
				if (e.Button == MouseButtons.Right)
				{
					if (StepRightClicked != null)
						StepRightClicked(this, sender, e);
				}
			}
		}

		/// <summary>
		/// Copies the edited values from the edit control into the existing step, then raises
		/// StepPropertyEdited. Skipped when no step is attached or when the static flag is set.
		/// </summary>
		private void methodStepEditControl1_ValueChanged(object sender, EventArgs args)
		{
			if (_existingStep == null || IgnoreValueChangedEvent)
				return;

			RunStep step = this.methodStepEditControl1.GetObject();
			_existingStep.CopyProperties(step);

			if (StepPropertyEdited != null)
				StepPropertyEdited(this);

		}

		/// <summary>
		/// Static, so setting it silences value-changed handling on every panel at once until it is
		/// cleared.
		/// </summary>
		public static bool IgnoreValueChangedEvent = false;	// set to true when we need to ignore events that would mark document as changed
		bool _events = false;
		/// <summary>
		/// Subscribes or unsubscribes the combo and edit-control handlers. The early return on an
		/// unchanged value prevents a second subscription, which would make each change fire twice;
		/// removal works with a new delegate because delegates with the same target and method
		/// compare equal.
		/// </summary>
		public bool PanelEvents
		{
			get { return _events; }
			set
			{
				if (_events == value)
					return;

				_events = value;
				if (_events)
				{
					comboBoxGroupType.SelectedIndexChanged += new EventHandler(comboBoxGroupType_SelectedIndexChanged);
					this.methodStepEditControl1.ValueChanged += new ValueChangedDelegate( methodStepEditControl1_ValueChanged);
				}
				else
				{
					comboBoxGroupType.SelectedIndexChanged -= new EventHandler(comboBoxGroupType_SelectedIndexChanged);
					this.methodStepEditControl1.ValueChanged -= new ValueChangedDelegate(methodStepEditControl1_ValueChanged);
				}
			}
		}

		bool _dragging = false;
		private void RunningStepPanel_DragEnter(object sender, DragEventArgs e)
		{
			_dragging = true;
		}

		/// <summary>
		/// Every drag over the panel is offered the Copy effect, whatever data it carries.
		/// </summary>
		private void RunningStepPanel_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}

		private void RunningStepPanel_DragLeave(object sender, EventArgs e)
		{
			_dragging = false;
		}

		private void RunningStepPanel_DragDrop(object sender, DragEventArgs e)
		{
			_dragging = false;
		}

		/// <summary>
		/// A double click on the panel background raises the same event as one on the name.
		/// </summary>
		private void RunningStepPanel_DoubleClick(object sender, EventArgs e)
		{
            if (StepDoubleClick!=null)
				StepDoubleClick(this);
		}

		#endregion

		/// <summary>
		/// Disposes the designer-created components along with the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


        /// <summary>
        /// Handler signatures for the panel's events; the click handlers receive the sub-control
        /// that was hit as clickTarget.
        /// </summary>
        public delegate void StepChangeGroupTypeHandler(RunningStepPanel stepPanel, String type);
        public delegate void StepClickHandler(RunningStepPanel stepPanel, object clickTarget, MouseEventArgs e);
        public delegate void StepDoubleClickHandler(RunningStepPanel stepPanel);
        public delegate void StepEditHandler(RunningStepPanel stepPanel);
        public delegate void StepMoveDownHandler(RunningStepPanel stepPanel);
        public delegate void StepMoveUpHandler(RunningStepPanel stepPanel);
        public delegate void StepPropertyEditHandler(RunningStepPanel stepPanel);
        public delegate void StepRemoveHandler(RunningStepPanel stepPanel);
        public delegate void StepRightClickHandler(RunningStepPanel stepPanel, object clickTarget, MouseEventArgs e);
	}
}
