namespace TalvoTor
{
    using WelriNia;

    /// <summary>
    /// This is the closest thing we have to an interface class for controlling the Talvotor
    /// </summary>
    public sealed partial class JalreNo : InstrumentControl
    {
        #region INSTRUMENT_45002 parameters
        /// <summary>
        /// Intensity (IP) = (Intensity / 50)
        /// </summary>
        private static int INTENSITY_TO_PIP = 50;
        #endregion INSTRUMENT_45002

        #region Query and set Instrument parameters

        /// <summary>
        /// Query the instrument for the current sweep excursion value
        /// </summary>
        public override sealed double ReadFrequencySweepExcursion()
        {
            double val = 0.5;
            if (InstrumentMode == InstrumentModeOption.DisConnected)
            {
                _frequencySweepExcursion = val;
            }
            else
            {
                _frequencySweepExcursion = ReadCmdAndIgnoreHandling("vs", ref val);
            }

            return _frequencySweepExcursion;
        }

        /// <summary>
        /// Call the instrument to find out if the firmware is out of date.  If true, then the instrument will not operate
        /// to prevent damage to the instrument
        /// </summary>
        public sealed override bool ReadFirmwareOutOfDate()
        {
            if (CommPortIsOpen == false || SimulateInstrument)
            {
                return false;
            }

            else
            {
                ReadPowerBoardFirmwareRevision();
                ReadControllerFirmwareRevision();

                int highestRev = GetHighestInstalledRevisionNumber();

                int powerBoardRev = 0;
                int controllerRev = 0;

                int.TryParse(_powerBoardFirmwareRevision, out powerBoardRev);
                int.TryParse(_controllerFirmwareRevision, out controllerRev);

                bool powerBoardIsOld = powerBoardRev < highestRev;
                bool controllerIsOld = (controllerRev < highestRev);

                _firmwareOutOfDate = powerBoardIsOld || controllerIsOld;

                return _firmwareOutOfDate;
            }
        }

        /// <summary>
        /// Queries the instrument for the model number
        /// </summary>
        /// <param name="modelForSimulation">Model Number to use if SimulateInstrument is True</param>
        public sealed override string ReadInstrumentModel(string modelForSimulation)
        {
            if (string.IsNullOrEmpty(modelForSimulation))
            {
                modelForSimulation = _lastConnectedModel;
            }

            if (InstrumentMode == InstrumentModeOption.DisConnected)
            {
                _instrumentModel = _disconnected;
            }
            else if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                _instrumentModel = modelForSimulation;
            }
            else
            {
                _instrumentModel = ReadCmdAndIgnoreHandling("SU", ref modelForSimulation);
            }

            return _instrumentModel;
        }

        /// <summary>
        /// Queries the instrument for the model number
        /// </summary>
        public sealed override string ReadInstrumentModel()
        {
            if (InstrumentMode == InstrumentModeOption.DisConnected)
            {
                _instrumentModel = _disconnected;
            }
            else if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                _instrumentModel = _lastConnectedModel;
            }
            else
            {
                _instrumentModel = ReadCmdAndIgnoreHandling("SU", ref _disconnected);
            }

            _appSettings.Settings["InstrumentModel"].Value = _instrumentModel;
            _configChanged = true;
            Capabilities.Model = _instrumentModel;
            return _instrumentModel;

        }

        /// <summary>
        /// Query the instrument for the current temperature control setting
        /// </summary>
        public sealed override double ReadTemperatureControlSetpoint()
        {
            if (InstrumentMode == InstrumentModeOption.DisConnected)
            {
                _temperatureControlSetpoint = 20;
            }
            else if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                double val = 20.0;
                _temperatureControlSetpoint = ReadCmdAndIgnoreHandling("TCS", ref val);
            }
            else
            {
                double val = 20.0;
                _temperatureControlSetpoint = ReadCmdAndIgnoreHandling("TCS", ref val);
            }

            return _temperatureControlSetpoint;
        }

        #endregion

        #region Implement the Instrument Command/Reply protocols

        /// <summary>
        /// Sends a command and any parameters to the instrument
        /// </summary>
        protected sealed override bool SendPowerBoardRaw(string value)
        {
            // Trim the command string to the maximum allowed 20 characters
            int length = value.Length;
            if (length > 20) length = 20;

            return WriteCmdAndIgnoreHandling("TO", value.Substring(0, length)) == value;
        }

        /// <summary>
        /// Receives the reply from the instrument
        /// </summary>
        /// <returns></returns>
        protected sealed override string RecvPowerBoardRaw()
        {
            string noReply = "No Reply";
            string ans = ReadCmdAndIgnoreHandling("TI", ref noReply);
            return ans;
        }

        #endregion

        #region Add methods

        /// <summary>
        /// Adds IMotionStep that tells the instrument to perform a motion.
        /// </summary>
        protected sealed override void AddMotionStepSupport()
        {

            if (_motionStep != null)
            {
                return;
            }

            _motionStep = new SampleProcessingStep(this);
            SampleProcessingStep sampleStep = (SampleProcessingStep)_motionStep;
            sampleStep.PlateList = this._platesCollection;
            _theScriptEngine.AddStep(_motionStep);
        }

        /// <summary>
        /// Removes IMotionStep that tells the instrument to perform a motion.
        /// </summary>
        protected sealed override void RemoveMotionStepSupport()
        {
            if (_motionStep != null)
            {
                _theScriptEngine.RemoveStep(this._motionStep);
                this._motionStep = null;
            }
        }

        protected sealed override void AddE220MotionSupport()
        {
            if (_e220_Motion == null)
            {
                _e220_Motion = new E220_Motion();
                MotionFactory.Factory.Add(_e220_Motion);
            }
        }

        protected sealed override void AddLE220MotionSupport()
        {
            if (_le220_Motion == null)
            {
                _le220_Motion = new LE220_Motion();
                MotionFactory.Factory.Add(_le220_Motion);
            }
        }

        #endregion


        #region Write parameters to the Instrument

        protected sealed override void WriteDoorLightOn(bool onOff)
        {
            _doorLightOn = onOff;

            if (!_simulateInstrument)
            {
                _doorLightOn = WriteCmdAndIgnoreHandling("DL", _doorLightOn);
            }
        }


        #endregion
    }
}
