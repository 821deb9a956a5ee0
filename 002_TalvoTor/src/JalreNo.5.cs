using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using SerialCommHandler;
using LoggerExtension;
using BitFactory.Logging;
using TalvoTor;

namespace TalvoTor
{
	public sealed partial class JalreNo : InstrumentControl
	{
		#region virtual properties

		/// <summary>
		/// Read the serial number of the controller board
		/// </summary>
		public override string ControllerBoardSerialNumber
		{
			get
			{
				return _controllerBoardSerialNumber;
			}
			set
			{
				if (UserHasFactoryServiceRights())
				{
					WriteCmdAndIgnoreHandling("SVB", value);

					// Update the stored value
					_controllerBoardSerialNumber = ReadControllerBoardSerialNumber();
				}
			}
		}

		/// <summary>
		/// Read the firmware revision of the power board
		/// </summary>
		public override string PowerBoardFirmwareRevision
		{
			get
			{
				return _powerBoardFirmwareRevision;
			}
		}

		/// <summary>
		/// Read the serial number of the power board
		/// </summary>
		public override string PowerBoardSerialNumber
		{
			get
			{
				return _powerBoardSerialNumber;
			}
			set
			{
				if (UserHasFactoryServiceRights())
				{
					WriteCmdAndIgnoreHandling("BSss", value);

					// Update the stored value
					_powerBoardSerialNumber = ReadPowerBoardSerialNumber();
				}
			}
		}

		public override bool SimulateInstrument
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => _simulateInstrument;
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (_simulateInstrument != value)
				{
					if (value && Connected)
					{
						if (_appSettings != null)
						{
							_appSettings.Settings["InstrumentModel"].Value = _instrumentModel;
							_configChanged = true;
						}
						ComPort = "";
					}

					if (_appSettings != null)
					{
						_appSettings.Settings["SimulateInstrument"].Value = Convert.ToString(value);
						_configChanged = true;
					}
					_simulateInstrument = value;

					if (_simulateInstrument)
					{
						_lastInstrumentErrorNumber = 0;
						_lastInstrumentErrorEnum = InstrumentErrorNumber.None;
						_lastInstrumentError = InstrumentErrorClass.SafeToRun;
						_instrumentModel = _lastConnectedModel;
						_caps = new Capabilities(_instrumentModel);
						FireDeviceConnectedEvent();
					}

				}
			}
		}

		public override string ComPort
		{
			get => _comPort;
			set
			{
				uint numBytes = 0;

				if (value == null)
					value = "";

				string response;
				string targetReplySettingString = "SVR5";


				//***********************************
				// First take care of closing the port
				//***********************************
				if (!SimulateInstrument && !string.IsNullOrEmpty(_comPort) && value == "")
				{

					FireDeviceDisconnectingEvent();
					_lastConnectedModel = _instrumentModel;
					if (_instrumentComm != null)
					{
						_useMonitorThread = false;

						if (_theMotionController != null)
							MotionCleanup();

						if(_instrumentPort != null && _instrumentPort.IsOpen)
						{
							_logger.LogInfo("Restore instrument to the original host communications mode setting");
							if (_originalTargetReplySetting.Contains("SVR") &&
								!(_originalTargetReplySetting.Contains("SVR5") || _originalTargetReplySetting.Contains("SVR13")))
							{
								response = SendCommand(_originalTargetReplySetting);
							}
							else
							{
								response = SendCommand("SVR1");
							}
							if (!response.Contains("SVR"))
							{
								response = SendCommand("SVR1");
							}
							Logger.LogInfo("Restore Instrument to Old SonoLab Compatibility Mode");

							// revert back to SonoLab compatibility mode
							SendCommand("SE0");
							DoorLight = true;
						}

						_logger.LogInfo("ComPort Disconnect Request");
						if (_instrumentComm != null)
						{
							_instrumentComm.Disconnect();
							_instrumentComm = null;
						}
						_logger.LogInfo("ComPort is Disconnected");

						InstrumentMode = InstrumentModeOption.Disconnected;
						InstrumentModel = InstrumentControl._disconnected;
						_caps = new Capabilities(_instrumentModel);
					}

					// always close and clear the "comPort" property
					_comPort = value;

					if(!_isDisposing)
					{
						if (_readInstrumentInfoOnConnect)
							ReadInstrumentInfo();
						FireDeviceDisconnectedEvent();
					}
				}

					// if not disconnecting the instrument via a null setting of the Comport, then it must be a reconnect request
				else
				{
					if (!string.IsNullOrEmpty(value))
						FireDeviceConnectingEvent();

					MonitorInstrumentStatus = false;
					BaudRate = 9600;

					//Wait until the monitor thread is safely paused before changing comport otherwise we could end up with a
					//mismatch in TryToMatchBaud baud settings
                    while (!Monitor.TryEnter(_monitorThreadBusy, 50))
					{
						System.Windows.Forms.Application.DoEvents();
					}

					//
					// decide what device to connect to and attempt to connect
					//
					if (!string.IsNullOrEmpty(value) && !_simulateInstrument)
					{
						//************************
						//   Open the port
						//************************

						if (value == _comPort && InstrumentMode == InstrumentModeOption.Ready)
						{
							_logger.LogInfo("Request to open the same port again (" + _comPort + ")");
						}
						else
						{
							_instrumentModel = "";

							if (_instrumentComm != null)
							{
								_instrumentComm.ClosePort();
							}
							else
							{
								// comm object does not exist, create it
								_instrumentComm = new SCommHdlr(_logger);
							}

							if (_instrumentPort != null)
							{
								_instrumentPort.DtrEnable = false;

								if (_instrumentPort.IsOpen)
								{
									_instrumentPort.Close();
								}

								_instrumentPort = null;
							}

							_logger.LogInfo("Open Comport to port " + value);
							if (_comPort != value)
							{
								// anytime we deviate from the port that is an extreme odd event
								_logger.LogWarning("ComPort property: Set Comport to a different port. Orig was " + _comPort + " new is " + value);
								_comPort = value;
								_appSettings.Settings["ComPort"].Value = _comPort;
								_configChanged = true;
							}
							_instrumentPort = new SerialPort(_comPort, (int)_baudRate);
							_instrumentPort.ReadTimeout = 5000;

							// if we are not in programmed mode do not handshake with the instrument.  Just open the port
							if(_connectionMode == ConnectionModeOption.UnProgrammed)
							{
								_instrumentComm.OpenPort(_instrumentPort);
								_logger.LogInfo("Open the Instrument Port in UnProgrammed Mode");
								Monitor.Exit(_monitorThreadBusy);
								return;
							}

							//**************************************
							// See if it is an instrument and if it
							// is a Legacy or new style instrument
							//**************************************

							int attempts = 0;

							// loop until we get a reply or tried 3 times.
							bool saveUseProtocol = _useProtocol;
							eProtocol saveRTProtocol = _rtProtocol;
							_useProtocol = true;
							_rtProtocol = eProtocol.VSSP1;
							do
							{
								attempts++;

								try
								{
									// first set the port up for VSSP
									_instrumentPort.ReadTimeout = 250;
									if (_instrumentComm.OpenPort(_instrumentPort))
									{
										// Set the protocol before entering programmed mode because                                       
										// the protocol must go through VSSP1 Protocol filter before receiving SVR command
										// Otherwise we would get <SVR:010>. The filter knows to inject a carriage return for Legacy
										//                           Instruments
										_instrumentComm.SetProtocol(_rtProtocol);
										_instrumentComm.SetRetries(0);

										// in NoPowerBoard mode, send the handshake to instrument board
										if(_connectionMode == ConnectionModeOption.NoPowerBoard)
										{
											targetReplySettingString = "SVR 13";
											response = SendCommand(targetReplySettingString);
											if (!response.Contains("13"))
												_logger.LogWarning("Incorrect reply to SVR 13 in NoPowerBoard Mode");
										}

										response = SendCommand("CW");
										if (response.Contains("CW"))
											_logger.LogInfo("Successfully clear watchdog");
										else
										{
											_logger.LogWarning("No Response to watchdog clear");
											// wait some time for the reply
											if (string.IsNullOrEmpty(response) || response.Contains("No Reply"))
											{
												_logger.LogWarning("Wait longer for reply to CW");
												Thread.Sleep(500);
												if (_instrumentPort.BytesToRead > 0)
												{
													_instrumentComm.SetReplyTimeout(5000);
													_instrumentComm.ReceiveMessage(ref response, ref numBytes);
												}
											}

											if(!response.Contains("CW"))
												_logger.LogError("Could not clear watchdog!!!");
										}
										_instrumentComm.SetReplyTimeout(1000);

										response = SendCommand("SVR");
										if (response.Contains("SVR"))
											_originalTargetReplySetting = response;

										if (response.Contains("10") || response.Contains("9") || response.Contains("13"))
										{
											targetReplySettingString = "SVR13";
										}


										response = SendCommand(targetReplySettingString);
										if (response.Contains("CF"))
										{
											response = SendCommand("CW");
											response = SendCommand(targetReplySettingString);  //this line was added after a report that is some cases it is necessary to clear the ALC ERROR before performing this step
										}
										else if(!response.Contains(targetReplySettingString.Substring(3)))
										{
											throw new Exception($"No Reply from {targetReplySettingString} Command");
										}
									}
									else
									{
										_logger.LogError("Unable to open port " + _comPort);
										// allow some time for altered pin states to settle down
										for (int j = 0; j < 20; j++)
											Thread.Sleep(50);
									}
								}
								catch (Exception exc)
								{
									_logger.LogWarning(exc.Message);
									_logger.LogWarning("Exception attempting to open port " + _comPort + " with Baud Rate " + _baudRate);
									_logger.LogWarning("Try changing the baud rate to " + _baudRate);
									_instrumentComm.ClosePort();
									if (_baudRate == 9600)
									{
										_baudRate = 115200;
									}
									else
									{
										_baudRate = 9600;
									}
									_instrumentPort = new SerialPort(_comPort, (int)_baudRate);
								}
							} while (!_instrumentComm.IsPortOpen() && attempts < 3);

							_useProtocol = saveUseProtocol;
							_rtProtocol = saveRTProtocol;

							if (!_instrumentComm.IsPortOpen())
							{

								_logger.LogInfo("Failed Multiple Tries at opening the port");
								_logger.LogWarning("Unable to open port " + _comPort + " with Baud Rate " + _baudRate);
								_instrumentPort = null;
							}
							else
							{
								try
								{
									// reset the normally high timeout value for rt communications
									_instrumentComm.SetReplyTimeout(1000);
									_instrumentPort.DtrEnable = false;

									//*************************
									//   Read the device model
									//*************************

									_logger.LogInfo("open Port " + _comPort + " with Baud Rate " + _baudRate);
									if (_useProtocol)
									{
										_rtProtocol = eProtocol.VSSP1;
										_instrumentComm.SetRetries(3);

										_logger.LogInfo("Set protocol to VSSP1");
									}
									else
									{
										_rtProtocol = eProtocol.Binary;

										_logger.LogInfo("Set protocol to Binary");
									}
									_instrumentComm.SetProtocol(_rtProtocol);

									//***********************************
									// Bring the COMM16 object into proper mode
									//***********************************

									// inform the instrument to place for a programmed comms maintenance session 
									// (repply to SVR command always with carriage return)
									SendCommand(targetReplySettingString);

                                    //***********************************
                                    // Force these commands to be legacy legacy
                                    //***********************************

                                    // Get the instrument type
                                    SendCommand("SE1");
									ReadInstrumentModel();

									// Fill in the dictionary with proper instrument commands. 
									string modelPrefix = _instrumentModel.Length > 0 ? _instrumentModel.Substring(0, 1) : "S";
									BuildLegacyCommandTable(modelPrefix);

									// Read the firmware revision
									string firmware = ControllerFirmwareRevision;

									// after reading defaults from the instrument, clear any legacy errors
									_logger.LogInfo("Send ClearError Request to Instrument");
									ClearError();

									// Set up the "host communications mode" to send carriage returns with each reply
									_logger.LogInfo("Set up Instrument to send a <Carriage Return> with each reply");
									SendCommand(targetReplySettingString);

									// Configure Instrument to fail on Watchdog Error
									_logger.LogInfo("Configure Instrument to fail on Watchdog Error");
									SendCommand("SE1");

									_logger.LogInfo("Check Instrument Status.");


								}
								catch (Exception exc)
								{
									_logger.LogError("Error - " + exc.Message + " opening port " + _comPort);
									if (!SimulateInstrument)
									{
										_instrumentComm.Disconnect();
										_instrumentComm = null;

										if (_theMotionController != null)
											MotionCleanup();
									}
									else
									{
										_instrumentComm.ClosePort();
									}
									_instrumentModel = "";
								}
							}
						}
					}
					else if(SimulateInstrument)
					{
						InstrumentMode = InstrumentModeOption.Simulation;
						if (_theMotionController != null)
							MotionCleanup();

						if (_instrumentComm != null)
							_instrumentComm.ClosePort();

						if (_readInstrumentInfoOnConnect)
							ReadInstrumentInfo();
						InstrumentLight = true;
						if (_currentMethod != null)
							SetTemperatureFromMethod(ref _currentMethod);


						if (!Capabilities.HasMotion && Capabilities.RequiresDegas)
						{
							DegasPump = true;
						}

						MonitorInstrumentStatus = true;
						FireDeviceConnectedEvent();
					}
			
					if(_instrumentComm != null && _instrumentComm.IsPortOpen())
					{

						Logger.LogInfo("Done Setting up Com Port " + value);
						InstrumentMode = InstrumentModeOption.Connect;
						FirePortOpenEvent();
						_instrumentComm.PortClosedEvent += InstrumentControl_OnPortClosed;

						if (value != _lastConnectedPort)
						{
							_lastConnectedPort = value;
						}
						_lastConnectedModel = _instrumentModel;
						_comPort = value;
						_lastConnectedPort = _comPort;
						if (_appSettings.Settings["ComPort"].Value != _comPort)
						{
							_appSettings.Settings["ComPort"].Value = _comPort;
							_configChanged = true;
						}

						if (_readInstrumentInfoOnConnect)
						{
							ReadInstrumentInfo();
						}
						else
						{
							ReadInstrumentModel();
							_caps = new Capabilities(_instrumentModel);
						}
						InstrumentLight = true;
						if (_currentMethod != null)
							SetTemperatureFromMethod(ref _currentMethod);


						if (!Capabilities.HasMotion && Capabilities.RequiresDegas && SafeToTurnDegasOn)
						{
							DegasPump = true;
						}

						MonitorInstrumentStatus = true;
						FireDeviceConnectedEvent();
					}


					Monitor.Exit(_monitorThreadBusy);
				}
			}
		}

		#endregion


		#region instrument properties

		public override bool Connected
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => (_instrumentPort != null && _instrumentPort.IsOpen) ? true : false;
		}

		public sealed override void SetWatchdogHaltThreshold(int threshold) { }

		//////////////////////////////////////////////////////////////////////////
		//  Helper methods to clip properties to permitted limits
		//////////////////////////////////////////////////////////////////////////


		protected sealed override double Clip(double value, double min, double max)
		{
			value = Math.Min(max, Math.Max(min, value));
			return value;
		}

		protected sealed override int Clip(int value, int min, int max)
		{
			value = Math.Min(max, Math.Max(min, value));
			return value;
		}

		#endregion

		#region base class properties

		public override double Duration
		{
			get => _duration;
			set
			{
				double newDuration = Clip(value, _durationMinValue, _durationMaxValue);
				WriteCmdAndIgnoreHandling("SWT", newDuration);
				_duration = ReadCmdAndIgnoreHandling("SWT", ref newDuration);
			}
		}

		public override double DurationMinValue
		{
			get => _durationMinValue;
			set
			{
				if (UserHasDevelopmentRights())
					_durationMinValue = value;
			}
		}

		public override double DurationMaxValue
		{
			get => _durationMaxValue;
			set
			{
				if (UserHasDevelopmentRights())
					_durationMaxValue = value;
			}
		}

		public override double Intensity
		{
			get => _intensity;
			set
			{
				double newIntensity = Clip(value, _intensityMinValue, _intensityMaxValue);
				WriteCmdAndIgnoreHandling("SWI", newIntensity);
				_intensity = newIntensity;
				_peakIncidentPower = _intensity * 50.0;
			}
		}

		public override double IntensityMinValue
		{
			get => _intensityMinValue;
			set
			{
				if (UserHasDevelopmentRights())
					_intensityMinValue = value;
			}
		}

		public override double IntensityMaxValue
		{
			get => _intensityMaxValue;
			set
			{
				if (UserHasDevelopmentRights())
					_intensityMaxValue = value;
			}
		}

		public override double PeakIncidentPower
		{
			get => _peakIncidentPower;
			set
			{
				double newPIP = Clip(value, _peakIncidentPowerMinValue, _peakIncidentPowerMaxValue);
				double estimatedAipAchieved = newPIP * DutyFactor / 100.0;
				if (estimatedAipAchieved > _averageIncidentPowerMaxValue)
				{
					newPIP = 100.0 * _averageIncidentPowerMaxValue / (DutyFactor);
				}
				WriteCmdAndIgnoreHandling("SWP", newPIP);
				_peakIncidentPower = newPIP;
			}
		}

		public override double PeakIncidentPowerMinValue
		{
			get => _peakIncidentPowerMinValue;
			set
			{
				if (UserHasDevelopmentRights())
					_peakIncidentPowerMinValue = value;
			}
		}

		public override double PeakIncidentPowerMaxValue
		{
			get => _peakIncidentPowerMaxValue;
			set
			{
				if (UserHasDevelopmentRights())
					_peakIncidentPowerMaxValue = value;
			}
		}

		public override double CyclesPerBurst
		{
			get => _cyclesPerBurst;
			set
			{
				double val = Clip(value, _cyclesPerBurstMinValue, _cyclesPerBurstMaxValue);
				WriteCmdAndIgnoreHandling("SWC", val);
				_cyclesPerBurst = val;
			}
		}

		public override double CyclesPerBurstMinValue
		{
			get => _cyclesPerBurstMinValue;
			set
			{
				if (UserHasDevelopmentRights())
					_cyclesPerBurstMinValue = value;
			}
		}

		public override double CyclesPerBurstMaxValue
		{
			get => _cyclesPerBurstMaxValue;
			set
			{
				if (UserHasDevelopmentRights())
					_cyclesPerBurstMaxValue = value;
			}
		}

		public override double DutyFactor
		{
			get => _dutyFactor;
			set
			{
				double newDutyFactor = Clip(value, _dutyFactorMinValue, _dutyFactorMaxValue);
				Logger.LogStatus("Duty Factor: Value passed = " + value + " | Clipped value = " + newDutyFactor);
				double estimatedAipAchieved = PeakIncidentPower * newDutyFactor / 100.0;
				Logger.LogStatus("Expected AIP: " + estimatedAipAchieved);
				if (estimatedAipAchieved > _averageIncidentPowerMaxValue)
				{
					// this assumes that peak power has increased so we are going to set duty factor down
					newDutyFactor = 100.0 * _averageIncidentPowerMaxValue / PeakIncidentPower;
					Logger.LogError("AIP exceeded max value of " + _averageIncidentPowerMaxValue + ". Setting to duty factor to " + newDutyFactor);
				}
				WriteCmdAndIgnoreHandling("SWD", newDutyFactor);
				_dutyFactor = newDutyFactor;
			}
		}

		public override double DutyFactorMinValue
		{
			get => _dutyFactorMinValue;
			set
			{
				if (UserHasDevelopmentRights())
					_dutyFactorMinValue = value;
			}
		}

		public override double DutyFactorMaxValue
		{
			get => _dutyFactorMaxValue;
			set
			{
				if (UserHasDevelopmentRights())
					_dutyFactorMaxValue = value;
			}
		}

		public override double Power
		{
			get
			{
				// slam the value to zero if the instrument is not connected.
				if (InstrumentMode == InstrumentModeOption.Disconnected)
					_power = 0.0;
				return _power;
			}
			set
			{
				if (UserHasDevelopmentRights() || SimulateInstrument)
					_power = value;
			}
		}

		public override double BathTemperature
		{
			get
			{
				// slam the value to zero if the instrument is not connected.
				if (InstrumentMode == InstrumentModeOption.Disconnected)
					_bathTemperature = 0.0;

				return _bathTemperature;
			}
		}

		public override uint Status => _status;

		public override uint InstrumentErrorCodeNumber
		{
			get
			{
				getInstrumentError();
				return _lastInstrumentErrorNumber;
			}
		}

		#endregion

	}
}
