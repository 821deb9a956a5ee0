/*
 * Shows a running operation as a progress bar with status text, numeric power and temperature
 * labels, and two running plots with horizontal limit lines. A caller sets SetPoint, calls
 * StartOperation to scale the temperature axis and draw its limits, then calls Initialize to scale
 * the power plot. Initialize reads the temperature axis bounds that StartOperation leaves, so it
 * must come second. During the run, SetPower and SetTemperature with a duration add plot points,
 * and SetProgressBarValue advances progress from any thread; a value of 0 returns the display to
 * idle.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Telerik.WinControls.UI;
using Telerik.WinControls.Themes;


namespace TalvoTor
{
 public partial class OperationMonitorControl : UserControl
 {
  private System.ComponentModel.IContainer components;
  private RadProgressBar radProgressBar1;
  private RunningPlotControl2 runningPlotControlTemperature;
  private RunningPlotControl2 runningPlotControlPower;
  private BreezeTheme breezeTheme1;
  private Office2007SilverTheme office2007SilverTheme1;
  private PictureBox pictureBox1;
  private PictureBox pictureBox2;
  private Label labelTemp;
  private Label labelPower;
  private VerticalLabel verticalLabelPower;
  private VerticalLabel verticalfLabelTemp;
  private Panel panel1;
  private Panel panel2;
  private Panel panel3;
  private Panel panel4;
  private CenteredPanel centeredPanel1;
  private CenteredPanel centeredPanel3;
  private RadPanel radPanel1;
  private TableLayoutPanel tablePlots;
  private Panel panel6;
  private Panel panel5;
  private Panel panel8;
  private Panel panel7;

  public OperationMonitorControl()
  {
   InitializeComponent();
  }

  protected override void Dispose(bool disposing)
  {
   if(disposing && components != null)
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  private delegate void AddPowerChartValueDelegate(int value);
  private delegate void AddTemperatureChartValueDelegate(int value);

  private void OperationMonitorControl_SizeChanged(object sender, EventArgs e)
  {
   OnResize();
  }

  private void OperationMonitorControl_Resize(object sender, EventArgs e)
  {
   OnResize();
  }

  /// <summary>
  /// Invalidate(true) repaints the child plots and labels as well as this control, so both size
  /// events redraw everything.
  /// </summary>
  private void OnResize()
  {
   Invalidate(true);
  }

  [ReadOnly(true)]  
  [Browsable(false)]
  public int ProgressMinimum
  {
   get
   {return radProgressBar1.Minimum;}
   set
   {radProgressBar1.Minimum = value;}
  }

  [ReadOnly(true)]  
  [Browsable(false)]
  public int ProgressMaximum
  {
   get
   {return radProgressBar1.Maximum;}
   set
   {radProgressBar1.Maximum = value;}
  }

  [ReadOnly(true)]  
  [Browsable(false)]
  public bool FillPlotArea
  {
   set
   {
    runningPlotControlPower.FillPlotPointArea = value;
    runningPlotControlTemperature.FillPlotPointArea = value;
   }
  }

  private delegate void SetProgressBarValueDelegate(int value);

  public void SetProgressBarText(string desc)
  {
   if(desc != null )
    radProgressBar1.Text = desc;
  }

  /// <summary>
  /// Method for thread safe setting of the progress bar value and text
  /// </summary>
  /// <param name="value"></param>
  public void SetProgressBarValue(int value)
  {
   // BeginInvoke queues the call on the UI thread and returns at once, so the value is applied
   // later, in call order. The other public setters touch controls directly and must be called on
   // the UI thread.
   if(this.InvokeRequired) // For cross-thread calling
   {
    // Execute the same method, but this time on the main thread
    this.BeginInvoke(new SetProgressBarValueDelegate(SetProgressBarValue), value);
   }
   else
   {
    radProgressBar1.Value1 = value;
    // Zero means idle: the text is replaced and both plots are reset, so the next run starts with
    // empty plots.
    if(value == 0)
    {
     radProgressBar1.Text = "Machine is Idle";
     runningPlotControlPower.Reset();
     runningPlotControlTemperature.Reset();
    }
    else
    {
     // The percent is truncated from Value1/Maximum. For example, 450 of 600 gives 75, and the
     // text reads "Operation in Progress (75 of 100%)". Maximum is the total duration set by
     // StartOperation.
     double ratio = (double)radProgressBar1.Value1 / (double)radProgressBar1.Maximum;
     int percent = (int)(ratio * 100.0);

     string desc = "Operation in Progress";
     
     desc += " (" + percent.ToString();
     desc += " of 100%)";
     radProgressBar1.Text = desc;
	}
   }
  }

  [ReadOnly(true)] 
  [Browsable(false)]
  public float SetPoint
  {
      get { return dr; }
      set { dr = value; }
  }
  /// <summary>
  /// Backing value for SetPoint; it is 0 until set. StartOperation and Initialize read it when they
  /// draw the set-point line, so set it before calling them.
  /// </summary>
  private float dr = 0; 

  public void Initialize(float averagePower, float maxTemp, float minTemp, int duration )
  {
    if (averagePower < 1.0f)
    {
      runningPlotControlPower.YAxisLabelSpace = 35.0f;
      runningPlotControlTemperature.YAxisLabelSpace = 35.0f;
    }
    else
    {
      runningPlotControlPower.YAxisLabelSpace = 25.0f;
      runningPlotControlTemperature.YAxisLabelSpace = 25.0f;
    }

    // Power Plot
    runningPlotControlPower.MaxYValue = 4.0f * averagePower / 3.0f;
    runningPlotControlPower.MaxXValue = duration;
    runningPlotControlPower.Reset();
    // With the top of the axis at 4/3 of the average, these lines mark quarters of it. For
    // example, averagePower 12 gives a top of 16 and lines at 3, 6, 9 and 12.
    runningPlotControlPower.AddHorizontalLimit(averagePower / 4.0f);
    runningPlotControlPower.AddHorizontalLimit(averagePower / 2.0f);
    runningPlotControlPower.AddHorizontalLimit(3.0f * averagePower / 4.0f);
    runningPlotControlPower.AddHorizontalLimit(averagePower );

    // Temperature Plot
    runningPlotControlTemperature.MaxXValue = duration;
    runningPlotControlTemperature.Reset();
    runningPlotControlTemperature.AddHorizontalLimit(maxTemp);
    runningPlotControlTemperature.AddHorizontalLimit(minTemp);
    bool temperatureControl = Global.Instrument.Capabilities.RequiresTemperatureControl;
    // Extra lines go halfway between each limit and the axis edge, but only when that gap exceeds
    // 4 degrees, using the bounds StartOperation set. For example, an axis of 19 to 51 with limits
    // 30 and 40 adds 45, truncated from (51-1+40)/2, and 25, rounded from (30+19+1)/2.
    if (temperatureControl && runningPlotControlTemperature.MaxYValue - maxTemp > 4.0f)
      runningPlotControlTemperature.AddHorizontalLimit((float)Math.Truncate((double)((runningPlotControlTemperature.MaxYValue - 1.0f + maxTemp) / 2.0f)));
    if (temperatureControl && minTemp - runningPlotControlTemperature.MinYValue > 4.0f)
      runningPlotControlTemperature.AddHorizontalLimit((float)Math.Round((double)((minTemp + runningPlotControlTemperature.MinYValue + 1.0f) / 2.0f)));
    if (temperatureControl)
      runningPlotControlTemperature.AddHorizontalLimit(SetPoint);
  }


  // Indicates the total duration of the operation
  public void StartOperation(float minTemperature, float maxTemperature, int totalDuration)
  {
   radProgressBar1.Minimum = 0;
   radProgressBar1.Maximum = totalDuration;

   runningPlotControlPower.YAxisLabelSpace = 25.0f;
   runningPlotControlTemperature.YAxisLabelSpace = 25.0f;

       // Temperature power plot

       float range = maxTemperature - minTemperature;
       // The span is at least 16, and half of it pads each side of the limits before rounding.
       if (range < 16.0f)
           range = 16.0f;

       if (Global.Instrument.Capabilities.RequiresTemperatureControl)
       {
           runningPlotControlTemperature.MinYValue = Math.Max(0.0f, minTemperature - range / 2.0f);
           runningPlotControlTemperature.MaxYValue = Math.Min(100.0f, maxTemperature + range / 2.0f);

           // The top is rounded to the nearest ten plus 1 and raised another ten if that leaves
           // under 5 degrees above maxTemperature. The bottom is truncated to a ten minus 1 and
           // lowered another ten if within 5 degrees, but only when it is at least 10. For
           // example, limits 30 and 40 give a span of 16, a raw axis of 22 to 48, and a final axis
           // of 19 to 51.
           float limit = 10.0f * (float)Math.Round((double)(runningPlotControlTemperature.MaxYValue / 10.0f)) + 1.0f;
           if (limit - maxTemperature < 5.0f)
               limit += 10.0f;
           runningPlotControlTemperature.MaxYValue = limit;

           limit = 10.0f * (float)Math.Truncate((double)(runningPlotControlTemperature.MinYValue / 10.0f)) - 1.0f;
           if (minTemperature - limit < 5.0f && limit >= 10.0f)
               limit -= 10.0f;
           runningPlotControlTemperature.MinYValue = limit;
       }
       else
       {
           runningPlotControlTemperature.MinYValue = 0; // Temperature can't be negative 
           runningPlotControlTemperature.MaxYValue = maxTemperature + 10f;
       }

       runningPlotControlTemperature.AddHorizontalLimit(maxTemperature);
       runningPlotControlTemperature.AddHorizontalLimit(minTemperature);
       if (Global.Instrument.Capabilities.RequiresTemperatureControl)
           runningPlotControlTemperature.AddHorizontalLimit(SetPoint, Color.DarkGreen);

       // end Temperature

  }

  public void PauseOperation(string desc)
  {
   radProgressBar1.Text = "Operation is Paused";
   // Detail is appended except for the plain pause-button text or any reason that mentions a
   // disconnect. The standard pause prefix is dropped and line breaks become commas, so the text
   // stays on one line.
   if(desc != null && desc != "The Pause Button was Pressed" && !desc.Contains("disconnect"))
   {
    desc = desc.Replace("Method has been paused.\r\n", "");
    desc = desc.Replace("\r\n", ", ");
    desc = desc.Replace("\n", ", ");
    radProgressBar1.Text += " (" + desc + ")";
   }
  }

  public void ResumeOperation(string desc)
  {
   radProgressBar1.Text = "Resume Operation from Pause";
   if(desc != null )
    radProgressBar1.Text += " (" + desc.Replace('\n', ' ') +")"; // we can't have a new line char
  }

  public void SetPower(float power)
  {
      // Above 1 W the value shows two decimals, otherwise three; for example, 0.5 shows as "0.500
      // W". The N format also adds group separators for the current culture.
      if (power > 1.0f)
          labelPower.Text = power.ToString("N2") + " W";
      else
          labelPower.Text = power.ToString("N3") + " W";
  }

  public void SetPower(float power, float duration)
  {
      SetPower(power);
      // The duration is the x coordinate of the new point, on the same scale as the MaxXValue that
      // Initialize sets.
      runningPlotControlPower.Update(duration, power);
  }

  public void SetTemperature(float temp)
  {
      labelTemp.Text = temp.ToString("F1") + " °C";
  }

  public void SetTemperature(float temp, float duration)
  {
      labelTemp.Text = temp.ToString("F1") + " °C";
      runningPlotControlTemperature.Update(duration, temp);
  }

  /// <summary>
  /// Replaces the power axis scale set by Initialize; this method does not call Reset or touch the
  /// limit lines.
  /// </summary>
  public void SetMaxPowerPlot(int maxX, float maxY)
  {
      runningPlotControlPower.MaxYValue = maxY;
      runningPlotControlPower.MaxXValue = maxX;
  }

  public void SetPowerPlotHorizontalLimit(float limit)
  {
      runningPlotControlPower.AddHorizontalLimit(limit);
  }
}
}
