/*
 * Simulates a four-axis motion controller entirely in memory. Positions, velocities and encoder
 * counts live in local arrays, and the base-class indexers read and write them through
 * unit-scaling overlay methods. Move records the goal and starts MoveThread on a new thread, which
 * turns the goal into a per-cycle step for each axis. The thread advances the positions every 100
 * ms, checks soft limits after each step and raises position-update and error events. Stop, or
 * anything else that clears the Moving flag, ends the stepping loop early; only a loop that runs
 * its full cycle count sets Status to Idle and snaps each axis to its goal. Home places every axis
 * at a soft limit or at zero, and program runs and variables are only recorded in two
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Utilities;

namespace WelriNia
{
    /// <summary>
    /// This simulator controller was designed to be totally separate from the parent class
    /// and have no critical links back to the parent class functions.  The fields are 
    /// overlayed with methods, but all values are stored locally.
    /// </summary>
    [Serializable]
    public class Simulator : MotionController
    {
        /// <summary>
        /// Scales the simulated time per cycle in MoveThread, while the 100 ms sleep stays fixed; a
        /// factor of 2 halves the cycle count and doubles each step, so a move finishes in half the
        /// wall-clock time.
        /// </summary>
        protected double _speedFactor = 1.0;
        /// <summary>
        /// Working copy of the goal for the running move; MoveThread converts it in place, and
        /// MoveIsDone and LimitCheck() take their axis count from its Length, so they need a move
        /// to have been started.
        /// </summary>
        protected MotionPoint _moveGoal = null;
        protected bool _abort = false;
        /// <summary>
        /// Variables stored by SetVariable; each name can be added only once.
        /// </summary>
        protected Dictionary<string, object> _variables = new Dictionary<string, object>();
        /// <summary>
        /// Maps program name to a running flag; ExecuteProgram pads it with placeholder entries so
        /// a program sits at the position of its thread, and ExecutingProgram clears the flags as
        /// it counts them.
        /// </summary>
        protected Dictionary<string, bool> _programList = new Dictionary<string,bool>();

        /// <summary>
        /// Raw per-axis values in controller units, sized 4 to match the axis count passed to the
        /// base constructor; the overlay methods below scale values into and out of these arrays.
        /// </summary>
        protected double[] _encoder = new double[4];
        protected double[] _position = new double[4];
        protected double[] _velocity = new double[4];

        #region Constructors
        /// <summary>
        /// Default instance, as registered by MotionFactory; it only initializes and neither loads
        /// a config file nor connects.
        /// </summary>
        public Simulator()
            : base("Simulator", 4, "Simulator.cfg")
        {
            Initialize();
        }

        public Simulator(string configFile, bool autoLoad)
            : base("temp", 4, configFile)
        {
            Initialize();

            if (autoLoad)
            {
                Load(configFile);

                // Initialize has already set _connectionPort, so Connect is called with that value
                // unless Load replaced it with null.
                if (_connectionPort != null)
                {
                    Connect(_connectionPort);
                }
            }
        }

        /// <summary>
        /// Deserialization path: Initialize is not called here, so ObjectType is the only thing
        /// this class sets.
        /// </summary>
        public Simulator(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            ObjectType = "Simulator";
        }

        /// <summary>
        /// Builds the base-class indexers for the simulated axes; Position, Velocity and
        /// PositionFeedback receive the overlay methods below, so their values live in _position,
        /// _velocity and _encoder, while the other indexers are plain ones sized by Axes.Length.
        /// </summary>
        protected void Initialize()
        {
            // In the designer nothing is built, and every indexer stays unset.
            if (HelpUtility.DesignMode)
                return;

            //Motion Parameters
            MotorType = new ArrayIndexer<MotorTypeEnum>(Axes.Length);

            //Current Parameters
            PositionFeedback = new ArrayIndexer<double>(Axes.Length, encoder, encoder, false);
            Position = new ArrayIndexer<double>(Axes.Length, position, position, false);
            Velocity = new ArrayIndexer<double>(Axes.Length, velocity, velocity, false);
            Acceleration = new ArrayIndexer<double>(Axes.Length);
            Deceleration = new ArrayIndexer<double>(Axes.Length);
            TorqueLimit = new ArrayIndexer<double>(Axes.Length);
            CurrentLimit = null;
            MotorEnabled = new ArrayIndexer<bool>(_motorEnabled);

            //Future Parameters
            PositionCommand = new ArrayIndexer<double>(Axes.Length);
            VelocityCommand = new ArrayIndexer<double>(Axes.Length);

            //Limits
            ForwardLimitSwitch = new ArrayIndexer<bool>(Axes.Length);
            ReverseLimitSwitch = new ArrayIndexer<bool>(Axes.Length);
            ForwardSoftLimit = new ArrayIndexer<double>(Axes.Length);
            ReverseSoftLimit = new ArrayIndexer<double>(Axes.Length);

            ObjectType = "Simulator";
            // A non-null port is what lets the config-file constructor go on to Connect.
            _connectionPort = "Simulator";
        }

        /// <summary>
        /// Factory hook: the requested name is used as the config file to load, with autoLoad on.
        /// </summary>
        public override FactoryClass Create(string name)
        {
            return new Simulator(name, true);
        }
        #endregion

        #region Motion Controller specific public properties and methods

        //Controller Identification Properties
        public override string ControllerModel { get { return "Simulator"; } }
        public override string ControllerVersion { get { return "1.0"; } }
        public override string ControllerSerialNumber { get { return "00000"; } }

        //Private methods for overlays
        protected double encoder(int axis)
        {
            // Values are stored multiplied by the encoder-unit scale factor and divided by it
            // again on read, so a round trip returns the written value; with a factor of 1000,
            // writing 2.5 stores 2500.
            return _encoder[axis] / UnitScaleFactor(axis, PositionFeedbackUnits.Encoder);
        }

        protected void encoder(int axis, double value)
        {
            _encoder[axis] = value * UnitScaleFactor(axis, PositionFeedbackUnits.Encoder);
        }

        protected double position(int axis)
        {
            // Position and velocity use the factor for the current FeedbackMode, so changing
            // FeedbackMode changes what the indexers report for the same stored value.
            return _position[axis] / UnitScaleFactor(axis, FeedbackMode);
        }

        protected void position(int axis, double value)
        {
            _position[axis] = value * UnitScaleFactor(axis, FeedbackMode);
        }

        protected double velocity(int axis)
        {
            return _velocity[axis] / UnitScaleFactor(axis, FeedbackMode);
        }

        protected void velocity(int axis, double value)
        {
            _velocity[axis] = value * UnitScaleFactor(axis, FeedbackMode);
        }

        /// <summary>
        /// Ends a move by zeroing Velocity on each axis of the current goal and recording the error
        /// that a blocking Move returns.
        /// </summary>
        protected void MoveIsDone(MotionError theError)
        {
            for (int i = 0; i < _moveGoal.Length; i++)
            {
                Velocity[i] = 0;
            }

            _motionError = theError;
        }

        /// <summary>
        /// Compares one axis with its soft limits: a position strictly above the forward limit or
        /// below the reverse limit sets the matching switch and error, and coming back inside the
        /// band clears a switch that was set. When both tests fire, ReverseLimit is returned
        /// because it is assigned last.
        /// </summary>
        protected MotionError LimitCheck(int i)
        {
            MotionError iError = MotionError.NoError;
			//Limit switch is reached or exceeded
            if (Position[i] > ForwardSoftLimit[i])
            {
                ForwardLimitSwitch[i] = true;
                iError = MotionError.ForwardLimit;
            }
            else if (ForwardLimitSwitch[i] && Position[i] <= ForwardSoftLimit[i])
            {
				ForwardLimitSwitch[i] = false;
            }

            if (Position[i] < ReverseSoftLimit[i])
            {
				ReverseLimitSwitch[i] = true;
                iError = MotionError.ReverseLimit;
            }
            else if (ReverseLimitSwitch[i] && Position[i] >= ReverseSoftLimit[i])
            {
				ReverseLimitSwitch[i] = false;
            }
            // The error event is raised on every call, including when iError is NoError.
            FireMotionError(this, new MotionEventArgs(_status, iError));
            return iError;
        }

        /// <summary>
        /// Checks axes in order and returns the first error found, so later axes are not checked
        /// once one fails.
        /// </summary>
        protected MotionError LimitCheck()
        {
            MotionError iError = MotionError.NoError;
            for (int i = 0; i < _moveGoal.Length; i++)
            {
                if ((iError = LimitCheck(i)) != MotionError.NoError)
                {
                    return iError;
                }
            }

            return iError;
        }

		/// <summary>
		/// Body of the thread started by Move; with SpeedFactor 1 (timeStep 0.1), a relative move
		/// of 10 at VelocityCommand 5 gives a time of 2, 20 cycles and a step of 0.5 per cycle.
		/// </summary>
		protected void MoveThread()
		{
            int i;
            // numAxes and the raw goal values are read before UnitsToSteps, which takes _moveGoal
            // by ref and may replace it.
            int numAxes = _moveGoal.Length;

            double[] time = new double[numAxes];            //Time required to execute each move
            double[] delta = new double[numAxes];           //change in displacement per simulation loop
            double[] trueGoal = new double[numAxes];        //Goal in motion control units
            double T = 0;                                   //travel time

            int loops = 0;                                  //number of loops through the feedback loop
            double timeStep = 0.1 * SpeedFactor;            //For the NewPortControl Simulation, the time-step is the Sleep cycle.

            //Convert move goal to displacement and true goal
            for (i = 0; i < numAxes; i++)
            {
                delta[i] = _moveGoal[i];
            }

            UnitsToSteps(ref _moveGoal);

			// Absolute goals become a displacement from the current position, while relative and
			// jog goals already are displacements and their target is the current position plus
			// that displacement. Any other type ends here with InvalidMotionType and the Error
			// status, before the loop is entered.
			switch (_moveGoal.Type)
			{
				case MotionType.Absolute:
					for (i = 0; i < numAxes; i++)
					{
                        trueGoal[i] = delta[i];
                        delta[i] = delta[i] - Position[i];
					}
					break;
				case MotionType.Relative:
				case MotionType.Jog:
					for (i = 0; i < numAxes;i++)
					{
						trueGoal[i] = Position[i] + delta[i];
					}
					break;
				default:
					_motionError = MotionError.InvalidMotionType;

                    //System is not idle, is not moving, and is in an error condition
                    Status = (Status & ~MotionStatus.Idle) | MotionStatus.Error;
                    FireMotionError(this, new MotionEventArgs(_status, _motionError));
					return;
			}

            //Calculate execution time;
            for (i = 0; i < numAxes; i++)
            {
                Velocity[i] = VelocityCommand[i];
                PositionCommand[i] = trueGoal[i];

                // Each axis gets its own travel time and per-cycle step; an axis whose rounded
                // cycle count is 0 gets a step of 0 and only reaches its goal in the final snap.
                time[i] = System.Math.Abs(delta[i]) / VelocityCommand[i];

                loops = (int)Math.Round(time[i]/timeStep);
                if (loops == 0) delta[i] = 0;
                else delta[i] = delta[i] / loops;

                if (time[i] > T)
                {
                    T = time[i];
                }
            }
            // The loop runs for the longest axis time; times of 2 and 0.5 give 20 cycles, and the
            // second axis stops stepping once elapsedTime reaches 0.5.
            loops = (int)Math.Round(T / timeStep);

			MotionError stopError = MotionError.NoError;
            MotionPoint thisPoint = new MotionPoint("Current", (double[])Position);

            int cycleCount = 0;
            // Moving is set here as well as in Move; clearing it from another thread, as Stop does
            // by setting Idle, is what ends the loop early.
            Status |= MotionStatus.Moving;
			while (((Status & MotionStatus.Moving) == MotionStatus.Moving) && (cycleCount < loops))
            {
                // Any exception thrown while stepping is caught, and the cycle counter still
                // advances.
                try
                {
                    double elapsedTime = cycleCount * timeStep;
                    for (i = 0; i < numAxes; i++)
                    {
                        // An axis steps only while its own travel time has not elapsed.
                        if (elapsedTime < time[i])
                        {
                            //Position is in step-count
                            Position[i] = Position[i] + delta[i];
                            // Feedback is derived from the stepped position through the unit
                            // factor and the ratio of encoder counts to steps per revolution.
                            PositionFeedback[i] = (Position[i] * UnitScaleFactor(i) * EncoderCountsPerRev[i] / StepsPerRev[i]);
                            Velocity[i] = VelocityCommand[i];
                            // thisPoint is rebuilt from Position through the implicit conversion,
                            // so each event carries a copy of every axis at this step.
                            thisPoint = Position;

                            // On a limit hit the step that crossed the limit is undone, the move
                            // ends with the limit error and an Error update is sent, and the
                            // remaining cycles are skipped.
                            if ((stopError = LimitCheck(i)) != MotionError.NoError)
                            {
                                Position[i] = Position[i] - delta[i];
                                PositionFeedback[i] = Position[i] * UnitScaleFactor(i) * EncoderCountsPerRev[i] / StepsPerRev[i];
                                MoveIsDone(stopError);
                                FirePositionUpdate(this, new MotionEventArgs(thisPoint, MotionStatus.Error, stopError));
                                return;
                            }
                            FirePositionUpdate(this, new MotionEventArgs(thisPoint, MotionStatus.Moving, MotionError.NoError));
                            Application.DoEvents();
                        }
                    }
                }
                catch (Exception)
                {
                }
                Application.DoEvents();
				// The real sleep stays at 100 ms whatever timeStep is, so SpeedFactor changes only
				// the wall-clock duration.
				Thread.Sleep(100);
                cycleCount++;
            }

            //If the move is paused, resumed or aborted because the cycle
            //count was not met, then simply return, otherwise, this is the
            //completion of the move, so ensure the status is removed.
            if (((Status & MotionStatus.Resume) == MotionStatus.Resume) ||
                ((Status & MotionStatus.Paused) == MotionStatus.Paused) ||
                ((Status & MotionStatus.Aborted) == MotionStatus.Aborted) ||
                (cycleCount < loops))
                return;

            //Otherwise, we can assume the move finished for some reason and was not aborted, paused
            //or resumed.  Remove the the statuses.
            Status = MotionStatus.Idle;

            //Set the tool to its true goal position.
            for (i = 0; i < numAxes; i++)
            {
                // Snapping to trueGoal removes any remainder left by rounding the cycle counts
                // into per-cycle steps.
                Position[i] = trueGoal[i];
                PositionFeedback[i] = Position[i]*UnitScaleFactor(i)*EncoderCountsPerRev[i]/StepsPerRev[i];
            }

            MoveIsDone(MotionError.NoError);
        }

        /// <summary>
        /// Only absolute moves require homing; relative and jog moves also run on a controller that
        /// has not been homed.
        /// </summary>
        public override MotionError Move(MotionPoint goal, ExecutionMode mode)
        {
            //Cannot do the move bc the controller has not been homed, so return HomingFailed
            if ((goal.Type == MotionType.Absolute) && (IsHomed == false))
            {
                FireMotionError(this, new MotionEventArgs(_status, MotionError.AxisNotHomed));
                return MotionError.AxisNotHomed;
            }
            else  //Execute the move.
            {
				// Two copies are made so the caller's point is left unchanged when MoveThread
				// converts _moveGoal.
				_moveGoal = new MotionPoint(goal);
                _currentGoal = new MotionPoint(goal);
                // A new move starts without the last move's error, which the monitor takes as a fault.
                _motionError = MotionError.NoError;

                // Moving is set before the thread starts, so the blocking wait below cannot see an
                // earlier Idle status and return at once.
                Status |= MotionStatus.Moving;

                Thread aThread = new Thread(MoveThread);
                aThread.Start();

                if (mode == ExecutionMode.NonBlocking)
                {
                    return MotionError.NoError;
                }
                else
                {
                    // Blocking mode polls every 100 ms, pumping window messages, until neither
                    // Moving nor Paused is set, then returns _motionError, which MoveIsDone sets
                    // when the thread completes or hits a limit.
                    while (((Status & MotionStatus.Moving) == MotionStatus.Moving) ||
                        ((Status & MotionStatus.Paused) == MotionStatus.Paused))
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }

                    return _motionError;
                }
            }
        }

        /// <summary>
        /// Homes all axes at once and returns when done; mode is not consulted. Each axis goes to
        /// the forward soft limit when that is negative, else to the reverse soft limit when that
        /// is positive, else to 0; a forward limit of -2 with a reverse limit of -10 puts the axis
        /// at -2.
        /// </summary>
        public override MotionError Home(ExecutionMode mode)
        {
            //Set status to Homing
            Status |= MotionStatus.Homing;
            _motionError = MotionError.NoError;

            //Set the positions to 0
            for (int i = 0; i < Axes.Length; i++)
            {

                if (ForwardSoftLimit[i] < 0)    //If the forward limit is smaller or "on the other side of
                    Position[i] = ForwardSoftLimit[i];  //the origin than the reverse limit, move to the forward limit
                else if (ReverseSoftLimit[i] > 0)   //If the reverse limit is smaller on the other side of
                    Position[i] = ReverseSoftLimit[i];  //the origin, move to the reverse limit
                else
                    Position[i] = 0;    //Or move to the origin.

                // Feedback is set equal to the position here, without the scaling MoveThread
                // applies.
                PositionFeedback[i] = Position[i];
                Homed[i] = true;
                // LimitCheck runs for its switch updates and error event; its return value is not
                // used, and Status is reset to Idle afterwards.
                LimitCheck(i);
            }

            //Clear error status
            Status = MotionStatus.Idle;

            FirePositionUpdate(this, new MotionEventArgs(Position, _status, _motionError));

            //Return Status Code
            return _motionError;
        }

        /// <summary>
        /// The axis argument is not used; any status other than exactly Paused is replaced by Idle,
        /// which clears Moving and makes a running MoveThread leave its loop without snapping to
        /// the goal.
        /// </summary>
        public override MotionError Stop(int axis)
        {
            //Set status to idle
            if (_status != MotionStatus.Paused)
                Status = MotionStatus.Idle;

            //Return Status Code
            return MotionError.NoError;
        }

		/// <summary>
		/// True only when no status flag at all is set.
		/// </summary>
		public override bool MoveComplete
		{
            get
            {
                return (Status == MotionStatus.Idle);
            }
		}

        public override string LastError
        {
            get { return Error.ToString(); }
        }

        public double SpeedFactor
        {
            get { return _speedFactor; }
            set { _speedFactor = value; }
        }


        public override bool ReadDigitalInput(int which)
        {
            return true;
        }

        #endregion

        #region I/O methods

        /// <summary>
        /// Puts program at the position given by thread, padding with placeholder entries named
        /// void plus the current count; an empty list and thread 2 give void0, void1, then program,
        /// with only program set true. When the list is already long enough, an existing program
        /// key is just set true, and adding a name that already exists throws and returns false.
        /// </summary>
        public override bool ExecuteProgram(string program, int thread)
        {
            try
            {
                while (_programList.Count <= thread)
                {
                    if (_programList.Count == thread)
                        _programList.Add(program, true);
                    else
                        _programList.Add("void" + _programList.Count, false);
                }

                if (_programList.ContainsKey(program))
                    _programList[program] = true;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the entries marked running and clears each one as it is counted, so a program
        /// reports as running only on the first call after ExecuteProgram.
        /// </summary>
        public override bool ExecutingProgram()
        {
            int i = 0;
            try
            {
                // The keys are copied to a list first because values are assigned while iterating.
                foreach (string theKey in new List<string>(_programList.Keys))
                {
                    if (_programList[theKey])
                    {
                        i++;
                        
                        //Automatically clear it so the user can happily 
                        //shortcut the program?
                        _programList[theKey] = false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            if (i==0)
                return false;

            return true;
        }

        /// <summary>
        /// Walks the keys counting from 1 and clears the entry whose count equals thread; it
        /// returns false when thread is 0 or larger than the number of entries.
        /// </summary>
        public override bool HaltProgramExecution(int thread)
        {
            int i = 0;
            bool r = false;
            try
            {
                foreach (string theKey in _programList.Keys)
                {

                    i++;
                    if (i == thread)
                    {
                        _programList[theKey] = false;
                        r = true;
                        // Breaking right after the assignment ends the enumeration before the
                        // changed dictionary is read again.
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return r;
        }

        /// <summary>
        /// Dictionary.Add throws on an existing name, so a variable keeps its first value and later
        /// calls for that name return false.
        /// </summary>
        public override bool SetVariable(string variable, object value)
        {
            try
            {
                _variables.Add(variable, value);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing name throws KeyNotFoundException, which becomes a false return with value left
        /// null.
        /// </summary>
        public override bool GetVariable(string variable, out object value)
        {
            value = null;
            try
            {
                value = _variables[variable];
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
