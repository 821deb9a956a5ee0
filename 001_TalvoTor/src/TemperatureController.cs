/*
 * Holds the set point, the PID gains and the readings and limits for temperature regulation. The
 * set point, gains and limits can always be written. Every reading setter keeps its value only
 * while SimulateInstrument is true and otherwise silently ignores the write, so SimulateInstrument
 * must be turned on before simulated readings are assigned.
 */
namespace TalvoTor
{
	public class TemperatureController
	{
		/// <summary>
		/// The backing fields are protected, so subclasses can change readings directly without
		/// going through the simulation check.
		/// </summary>
		protected double _treatmentPower;
		protected double _minTemperature;
		protected double _maxTemperature;
		protected double _resMinTemperature;
		protected double _resMaxTemperature;
		protected double _faultMinTemperature;
		protected double _faultMaxTemperature;
		protected double _temperature;
		protected double _error;
		protected double _updateRate;
		protected double _command;
		protected double _integratorSum;
		protected double _derivative;
		protected bool _regulated;

		#region Control Parameters
		/// <summary>
		/// Unlike the readings below, the set point and the gains Kp, Ki and Kd are not gated by
		/// SimulateInstrument.
		/// </summary>
		private double _setPoint;
		public virtual double SetPoint
		{
			get { return _setPoint; }
			set { _setPoint = value; }
		}

		private double _kp;
		public virtual double Kp
		{
			get { return _kp; }
			set { _kp = value; }
		}

		private double _ki;
		public virtual double Ki
		{
			get { return _ki; }
			set { _ki = value; }
		}

		private double _kd;
		public virtual double Kd
		{
			get { return _kd; }
			set { _kd = value; }
		}
		#endregion // #region Control Parameters

		#region Control Process Variables
		/// <summary>
		/// A write outside simulation is dropped without an error, and the getter keeps returning
		/// the previous value.
		/// </summary>
		public virtual double Temperature
		{
			get { return _temperature; }
			set { if (SimulateInstrument) _temperature = value; }
		}

		public virtual double Error
		{
			get { return _error; }
			set { if (SimulateInstrument) _error = value; }
		}

		public virtual double UpdateRate
		{
			get { return _updateRate; }
			set { if (SimulateInstrument) _updateRate = value; }
		}

		public virtual double Command
		{
			get { return _command; }
			set { if (SimulateInstrument) _command = value; }
		}

		public virtual double IntegratorSum
		{
			get { return _integratorSum; }
			set { if (SimulateInstrument) _integratorSum = value; }
		}

		public virtual double Derivative
		{
			get { return _derivative; }
			set { if (SimulateInstrument) _derivative = value; }
		}
		#endregion // #region Control Process Variables

		public virtual double TreatmentPower
		{
			get { return _treatmentPower; }
			set { if (SimulateInstrument) _treatmentPower = value; }
		}
		// temperature limit switch operation:
		public virtual double MinimumTemperature
		{
			get { return _minTemperature; }
			set { _minTemperature = value; }
		}
		public virtual double MaximumTemperature
		{
			get { return _maxTemperature; }
			set { _maxTemperature = value; }
		}

		public virtual double ResumeMinimumTemperature
		{
			get { return _resMinTemperature; }
			set { _resMinTemperature = value; }
		}

		public virtual double ResumeMaximumTemperature
		{
			get { return _resMaxTemperature; }
			set { _resMaxTemperature = value; }
		}

		public virtual double FaultMinimumTemperature
		{
			get { return _faultMinTemperature; }
			set { _faultMinTemperature = value; }
		}

		public virtual double FaultMaximumTemperature
		{
			get { return _faultMaxTemperature; }
			set { _faultMaxTemperature = value; }
		}

		public virtual bool Regulated
		{
			get { return _regulated; }
			set { if (SimulateInstrument) _regulated = value; }
		}

		private bool _simulateInstrument;
		/// <summary>
		/// Turning simulation off does not reset values set while it was on; it only blocks further
		/// writes.
		/// </summary>
		public virtual bool SimulateInstrument
		{
			get { return _simulateInstrument; }
			set { _simulateInstrument = value; }
		}
	}
}
