/*
 * Loads the application's executable configuration and copies each known appSettings key into the
 * instrument-control fields. ReadConfigurationFile opens the file, or falls back to an empty
 * in-memory section if opening fails. It then walks the keys in a fixed order, parsing each value
 * that is present and adding a default entry for each one that is missing. Most default branches
 * set _configChanged, so the flag shows whether the section now holds entries the file lacked. The
 * cycles-per-burst maximum depends on the minimum, so the minimum is read first. A small helper
 * cuts a version token out of a string between ':' and a later '$'.
 */
using System;
using System.Configuration;
using LoggerExtension;
using BitFactory.Logging;

namespace TalvoTor
{
    public sealed partial class JalreNo: InstrumentControl
    {
        #region Private Methods

        protected sealed override int ReadConfigurationFile()
        {
            Logger.LogInfo("Read the Configuration File");
            try
            {
                // ConfigurationUserLevel.None opens the configuration file that sits beside the
                // executable, not a per-user file.
                _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                _appSettings = (AppSettingsSection)_config.GetSection("appSettings");
                // Clearing the flag only on a successful open means the fallback path below keeps
                // whatever value the flag already had.
                _configChanged = false;
            }
            catch (Exception ex)
            {
                // With _config null, the fallback section is not attached to any Configuration
                // object, so every default added below exists only in memory.
                _config = null;
                try
                {
                    _logger.LogWarning("Unable to open configuration file. Create a new one");
                    _logger.LogWarning(ex.Message);
                    // A brand-new section has no entries, so every key check below takes its
                    // default branch.
                    _appSettings = new AppSettingsSection();
                }
                catch (Exception ex2)
                {
                    _logger.LogError("Unable to create configuration file");
                    _logger.LogInfo(ex2.Message);
                    // Returning here skips all key handling, and every configuration field keeps
                    // its previous value.
                    return -1;
                }
            }
            Logger.LogInfo("Open Configuration File ");

            // Settings[key] returns null for an absent key. That is the test each block uses to
            // choose between parsing the stored text and writing a default into both the field and
            // the section.
            if (_appSettings.Settings["BaudRate"] == null)
            {
                // The current and last-used baud rates start out equal. A missing key yields 9600
                // for both.
                _lastBaudRate = 9600;
                _baudRate = _lastBaudRate;
                _appSettings.Settings.Add("BaudRate", Convert.ToString(_baudRate));
                _configChanged = true;
                Logger.LogInfo("Config File had no Baud Rate Setting. Set to " + _baudRate);
            }
            else
            {
                // ToUInt32 rejects negative or non-numeric text with an exception instead of
                // clamping it.
                _lastBaudRate = Convert.ToUInt32(_appSettings.Settings["BaudRate"].Value);
                _baudRate = _lastBaudRate;
                Logger.LogInfo("Config File had Baud Rate of " + _baudRate);
            }

            if (_appSettings.Settings["SimulateInstrument"] == null)
            {
                // Unlike the baud-rate default, adding this entry does not set _configChanged. The
                // same holds for InstrumentModel, UseProtocol and MonitorInstrumentStatus.
                _appSettings.Settings.Add("SimulateInstrument", Convert.ToString(false));
                _simulateInstrument = false;
                Logger.LogInfo("Config File had no Simulation Setting. Set to " + SimulateInstrument);
            }
            else
            {
                _simulateInstrument = Convert.ToBoolean(_appSettings.Settings["SimulateInstrument"].Value);
                Logger.LogInfo("Config File set to Simulation " + SimulateInstrument);
            }

            if (_appSettings.Settings["InstrumentModel"] == null)
            {
                // A missing model leaves the instrument marked as disconnected but records "S220"
                // as the last connected model. The section stores the disconnected value, not
                // "S220".
                _instrumentModel = InstrumentControl._disconnected;
                _lastConnectedModel = "S220";
                _appSettings.Settings.Add("InstrumentModel", _instrumentModel);
                Logger.LogInfo("Config File had no InstrumentModel Setting. Set to " + _instrumentModel);
            }
            else
            {
                try
                {
                    _instrumentModel = _appSettings.Settings["InstrumentModel"].Value;
                    _lastConnectedModel = _appSettings.Settings["InstrumentModel"].Value;
                    // An empty stored model is treated like a missing one for the fields. The
                    // empty entry stays in the section unchanged.
                    if (string.IsNullOrEmpty(_instrumentModel))
                    {
                        Logger.LogInfo("Config File contains empty instrument model. Setting model to 'Disconnected'.");
                        _instrumentModel = InstrumentControl._disconnected;
                        _lastConnectedModel = "S220";
                    }
                    else
                        Logger.LogInfo("Config File contains instrument model " + _instrumentModel);
                }
                catch (Exception ex)
                {
                    // If reading the model throws, the exception is only logged. Both model fields
                    // may then keep earlier values, and reading carries on with the next key.
                    Logger.LogWarning("Unable to set InstrumentModel. Error " + ex.Message);
                }
            }

            if (_appSettings.Settings["UseProtocol"] == null)
            {
                _appSettings.Settings.Add("UseProtocol", Convert.ToString(true));
                _useProtocol = true;
                Logger.LogInfo("Config File had no UseProtocol Setting. Set to " + _useProtocol);
            }
            else
            {
                _useProtocol = Convert.ToBoolean(_appSettings.Settings["UseProtocol"].Value);
                Logger.LogInfo("Config File set to UseProtocol " + _useProtocol);
            }

            if (_appSettings.Settings["MonitorInstrumentStatus"] == null)
            {
                _appSettings.Settings.Add("MonitorInstrumentStatus", Convert.ToString(true));
                _useMonitorThread = true;
                Logger.LogInfo("Config File had no MonitorInstrumentStatus Setting. Set to " + MonitorInstrumentStatus);
            }
            else
            {
                _useMonitorThread = Convert.ToBoolean(_appSettings.Settings["MonitorInstrumentStatus"].Value);
                Logger.LogInfo("Config File set to MonitorInstrumentStatus " + MonitorInstrumentStatus);
            }

            if (_appSettings.Settings["MonitorSampleRate"] == null)
            {
                // The default monitor sample rate is 250. Stored text is parsed as unsigned, so it
                // cannot go negative.
                _monitorSampleRate = 250;
                _appSettings.Settings.Add("MonitorSampleRate", Convert.ToString(_monitorSampleRate));
                _configChanged = true;
                Logger.LogInfo("Config File had no Monitor Sample Rate Setting. Set to " + _monitorSampleRate);
            }
            else
            {
                _monitorSampleRate = Convert.ToUInt32(_appSettings.Settings["MonitorSampleRate"].Value);
                Logger.LogInfo("Config File had Monitor Sample Rate of " + _monitorSampleRate);
            }

            if (_appSettings.Settings["TreatmentSampleRate"] == null)
            {
                // This rate is written into Treatment rather than into a field of this class, but
                // it follows the same default-or-parse pattern as the monitor rate.
                Treatment.TreatmentSampleRate = 250;
                _appSettings.Settings.Add("TreatmentSampleRate", Convert.ToString(Treatment.TreatmentSampleRate));
                _configChanged = true;
                Logger.LogInfo("Config File had no Treatment Sample Rate Setting. Set to " + Treatment.TreatmentSampleRate);
            }
            else
            {
                Treatment.TreatmentSampleRate = Convert.ToUInt32(_appSettings.Settings["TreatmentSampleRate"].Value);
                Logger.LogInfo("Config File had Treatment Sample Rate of " + Treatment.TreatmentSampleRate);
            }

            if (_appSettings.Settings["ConnectionMode"] == null)
            {
                _connectionMode = ConnectionModeOption.NormalMode;
                _appSettings.Settings.Add("ConnectionMode", _connectionMode.ToString());
                _configChanged = true;
                Logger.LogInfo("Config File had no ConnectionMode Setting. Set to " + _connectionMode.ToString());
            }
            else
            {
                // Matching uses case-sensitive substring tests in order, and the first hit wins. A
                // value containing none of the three substrings leaves _connectionMode at its
                // prior value, and that prior value is what gets logged.
                if (_appSettings.Settings["ConnectionMode"].Value.Contains("NormalMode"))
                {
                    _connectionMode = ConnectionModeOption.NormalMode;
                }
                else if (_appSettings.Settings["ConnectionMode"].Value.Contains("NoPowerBoard"))
                {
                    _connectionMode = ConnectionModeOption.NoPowerBoard;
                }
                else if (_appSettings.Settings["ConnectionMode"].Value.Contains("UnProgrammed"))
                {
                    _connectionMode = ConnectionModeOption.Unprogrammed;
                }
                Logger.LogInfo("Config File had ConnectionMode of " + _connectionMode.ToString());
            }
            if (_appSettings.Settings["InstrumentLogRecordLevel"] == null)
            {
                _instrumentLogLevel = LogSeverity.Status;
                _appSettings.Settings.Add("InstrumentLogRecordLevel", _instrumentLogLevel.ToString());
                _configChanged = true;
                Logger.LogInfo("Config File had no InstrumentLogRecordLevel Setting. Set to " + _instrumentLogLevel.ToString());
            }
            else
            {
                // These substring tests run in order, so a value such as "DebugInfo" resolves to
                // Debug. A value matching none of the seven names leaves _instrumentLogLevel
                // unchanged.
                if (_appSettings.Settings["InstrumentLogRecordLevel"].Value.Contains("Debug"))
                {
                    _instrumentLogLevel = LogSeverity.Debug;
                }
                else if (_appSettings.Settings["InstrumentLogRecordLevel"].Value.Contains("Info"))
                {
                    _instrumentLogLevel = LogSeverity.Info;
                }
                else if (_appSettings.Settings["InstrumentLogRecordLevel"].Value.Contains("Status"))
                {
                    _instrumentLogLevel = LogSeverity.Status;
                }
                else if (_appSettings.Settings["InstrumentLogRecordLevel"].Value.Contains("Warning"))
                {
                    _instrumentLogLevel = LogSeverity.Warning;
                }
                else if (_appSettings.Settings["InstrumentLogRecordLevel"].Value.Contains("Error"))
                {
                    _instrumentLogLevel = LogSeverity.Error;
                }
                else if (_appSettings.Settings["InstrumentLogRecordLevel"].Value.Contains("Critical"))
                {
                    _instrumentLogLevel = LogSeverity.Critical;
                }
                else if (_appSettings.Settings["InstrumentLogRecordLevel"].Value.Contains("Fatal"))
                {
                    _instrumentLogLevel = LogSeverity.Fatal;
                }
                Logger.LogInfo("Config File had InstrumentLogRecordLevel of " + _instrumentLogLevel.ToString());
            }

            if (_appSettings.Settings["MaxConsecutiveWatchdogErrors"] == null)
            {
                // Each of the five consecutive-error limits defaults to 3 when its key is absent.
                _maxConsecutiveWatchdogErrors = 3;
                _appSettings.Settings.Add("MaxConsecutiveWatchdogErrors", Convert.ToString(_maxConsecutiveWatchdogErrors));
                _configChanged = true;
                Logger.LogInfo("Config File had no Max Consecutive Watchdog Error Setting. Set to " + _maxConsecutiveWatchdogErrors);
            }
            else
            {
                // Parsing as unsigned makes negative text throw. The result is then cast to int
                // for the field.
                _maxConsecutiveWatchdogErrors = (int)Convert.ToUInt32(_appSettings.Settings["MaxConsecutiveWatchdogErrors"].Value);
                Logger.LogInfo("Config File had Max Consecutive Watchdog Errors of " + _maxConsecutiveWatchdogErrors);
            }

            if (_appSettings.Settings["MaxConsecutiveHeartbeatErrors"] == null)
            {
                _maxConsecutiveHeartbeatErrors = 3;
                _appSettings.Settings.Add("MaxConsecutiveHeartbeatErrors", Convert.ToString(_maxConsecutiveHeartbeatErrors));
                _configChanged = true;
                Logger.LogInfo("Config File had no Max Consecutive Heartbeat Error Setting. Set to " + _maxConsecutiveHeartbeatErrors);
            }
            else
            {
                _maxConsecutiveHeartbeatErrors = (int)Convert.ToUInt32(_appSettings.Settings["MaxConsecutiveHeartbeatErrors"].Value);
                Logger.LogInfo("Config File had Max Consecutive Heartbeat Errors of " + _maxConsecutiveHeartbeatErrors);
            }
            if (_appSettings.Settings["MaxConsecutiveRFCommErrors"] == null)
            {
                _maxConsecutiveRFCommErrors = 3;
                _appSettings.Settings.Add("MaxConsecutiveRFCommErrors", Convert.ToString(_maxConsecutiveRFCommErrors));
                _configChanged = true;
                Logger.LogInfo("Config File had no Max Consecutive RFComm Error Setting. Set to " + _maxConsecutiveRFCommErrors);
            }
            else
            {
                _maxConsecutiveRFCommErrors = (int)Convert.ToUInt32(_appSettings.Settings["MaxConsecutiveRFCommErrors"].Value);
                Logger.LogInfo("Config File had Max Consecutive RFComm Errors of " + _maxConsecutiveRFCommErrors);
            }

            if (_appSettings.Settings["MaxConsecutiveMinTempErrors"] == null)
            {
                _maxConsecutiveMinTempErrors = 3;
                _appSettings.Settings.Add("MaxConsecutiveMinTempErrors", Convert.ToString(_maxConsecutiveMinTempErrors));
                _configChanged = true;
                Logger.LogInfo("Config File had no Max Consecutive MinTemp Error Setting. Set to " + _maxConsecutiveMinTempErrors);
            }
            else
            {
                _maxConsecutiveMinTempErrors = (int)Convert.ToUInt32(_appSettings.Settings["MaxConsecutiveMinTempErrors"].Value);
                Logger.LogInfo("Config File had Max Consecutive MinTemp Errors of " + _maxConsecutiveMinTempErrors);
            }
            if (_appSettings.Settings["MaxConsecutiveMaxTempErrors"] == null)
            {
                _maxConsecutiveMaxTempErrors = 3;
                _appSettings.Settings.Add("MaxConsecutiveMaxTempErrors", Convert.ToString(_maxConsecutiveMaxTempErrors));
                _configChanged = true;
                Logger.LogInfo("Config File had no Max Consecutive MaxTemp Error Setting. Set to " + _maxConsecutiveMaxTempErrors);
            }
            else
            {
                _maxConsecutiveMaxTempErrors = (int)Convert.ToUInt32(_appSettings.Settings["MaxConsecutiveMaxTempErrors"].Value);
                Logger.LogInfo("Config File had Max Consecutive MaxTemp Errors of " + _maxConsecutiveMaxTempErrors);
            }
            if (_appSettings.Settings["CheckMinimumTemperature"] == null)
            {
                // The two temperature-check switches and the run interlocks below all default to
                // true when their keys are missing.
                _checkMinTemperature = true;
                _appSettings.Settings.Add("CheckMinimumTemperature", Convert.ToString(_checkMinTemperature));
                _configChanged = true;
                Logger.LogInfo("Config File had no Check Minimum Temperature Setting. Set to " + _checkMinTemperature);
            }
            else
            {
                _checkMinTemperature = Convert.ToBoolean(_appSettings.Settings["CheckMinimumTemperature"].Value);
                Logger.LogInfo("Config File had CheckMinimumTemperature of " + _checkMinTemperature);
            }
            if (_appSettings.Settings["CheckMaximumTemperature"] == null)
            {
                _checkMaxTemperature = true;
                _appSettings.Settings.Add("CheckMaximumTemperature", Convert.ToString(_checkMaxTemperature));
                _configChanged = true;
                Logger.LogInfo("Config File had no Check Minimum Temperature Setting. Set to " + _checkMaxTemperature);
            }
            else
            {
                _checkMaxTemperature = Convert.ToBoolean(_appSettings.Settings["CheckMaximumTemperature"].Value);
                Logger.LogInfo("Config File had CheckMaximumTemperature of " + _checkMaxTemperature);
            }
            if (_appSettings.Settings["RequireDegasPumpOnToRun"] == null)
            {
                _requireDegasPumpOnToRun = true;
                _appSettings.Settings.Add("RequireDegasPumpOnToRun", Convert.ToString(_requireDegasPumpOnToRun));
                _configChanged = true;
                Logger.LogInfo("Config File had no Require Degas Pump On To Run Setting. Set to " + _requireDegasPumpOnToRun);
            }
            else
            {
                _requireDegasPumpOnToRun = Convert.ToBoolean(_appSettings.Settings["RequireDegasPumpOnToRun"].Value);
                Logger.LogInfo("Config File had RequireDegasPumpOnToRun of " + _requireDegasPumpOnToRun);
            }

            if (_appSettings.Settings["RequireWaterLevelToRun"] == null)
            {
                _requireWaterLevelToRun = true;
                _appSettings.Settings.Add("RequireWaterLevelToRun", Convert.ToString(_requireWaterLevelToRun));
                _configChanged = true;
                Logger.LogInfo("Config File had no Require Water Level To Run Setting. Set to " + _requireWaterLevelToRun);
            }
            else
            {
                _requireWaterLevelToRun = Convert.ToBoolean(_appSettings.Settings["RequireWaterLevelToRun"].Value);
                Logger.LogInfo("Config File had RequireWaterLevelToRun of " + _requireWaterLevelToRun);
            }


            if (_appSettings.Settings["FanFailIsFatal"] == null)
            {
                // Fan failure defaults to fatal, matching the other safety switches that default
                // to true.
                _fanFailIsFatal = true;
                _appSettings.Settings.Add("FanFailIsFatal", Convert.ToString(_fanFailIsFatal));
                _configChanged = true;
                Logger.LogInfo("Config File had no Fan Fail Is Fatal Setting. Set to " + _fanFailIsFatal);
            }
            else
            {
                _fanFailIsFatal = Convert.ToBoolean(_appSettings.Settings["FanFailIsFatal"].Value);
                Logger.LogInfo("Config File had FanFailIsFatal of " + _fanFailIsFatal);
            }

            if (_appSettings.Settings["CyclesPerBurstMinValue"] == null)
            {
                // The default of 50 is stored as-is. The lower bound of 25 is applied only to
                // values read from the file.
                _cyclesPerBurstMinValue = 50.0;
                _appSettings.Settings.Add("CyclesPerBurstMinValue", Convert.ToString(_cyclesPerBurstMinValue));
                _configChanged = true;
                Logger.LogInfo("Config File had no Cycles Per Burst Minium Value Setting. Set to " + _cyclesPerBurstMinValue);
            }
            else
            {
                _cyclesPerBurstMinValue = Convert.ToDouble(_appSettings.Settings["CyclesPerBurstMinValue"].Value);
                // A stored minimum below 25 is raised to 25. For example, 10 becomes 25.
                if (_cyclesPerBurstMinValue < 25)
                {
                    _cyclesPerBurstMinValue = 25;
                }
                Logger.LogInfo("Config File had Cycles Per Burst Minimum Value Setting of " + _cyclesPerBurstMinValue);
            }
            if (_appSettings.Settings["CyclesPerBurstMaxValue"] == null)
            {
                // This default of 1000 is not compared against the minimum read above. That
                // comparison happens only when the key is present.
                _cyclesPerBurstMaxValue = 1000.0;
                _appSettings.Settings.Add("CyclesPerBurstMaxValue", Convert.ToString(_cyclesPerBurstMaxValue));
                _configChanged = true;
                Logger.LogInfo("Config File had no Cycles Per Burst Maxium Value Setting. Set to " + _cyclesPerBurstMaxValue);
            }
            else
            {
                _cyclesPerBurstMaxValue = Convert.ToDouble(_appSettings.Settings["CyclesPerBurstMaxValue"].Value);
                // A stored maximum is first clamped into 25..65000, then pushed above the minimum.
                // For example, with minimum 100 and stored maximum 60, 60 passes the range checks,
                // fails the minimum check, and becomes 101.
                if (_cyclesPerBurstMaxValue > 65000)
                {
                    _cyclesPerBurstMaxValue = 65000;
                }
                if (_cyclesPerBurstMaxValue < 25)
                {
                    _cyclesPerBurstMaxValue = 25;
                }
                if (_cyclesPerBurstMaxValue < _cyclesPerBurstMinValue)
                {
                    // Because this step runs after the 65000 ceiling, a minimum of 70000 produces
                    // a maximum of 70001.
                    _cyclesPerBurstMaxValue = _cyclesPerBurstMinValue + 1;
                }
                Logger.LogInfo("Config File had Cycles Per Burst Maximum Value Setting of " + _cyclesPerBurstMaxValue);
            }

            if (_appSettings.Settings["ComPort"] == null)
            {
                // _portList must already exist when this runs. Its first entry becomes the default
                // port, and "COM3" is used only when the list is empty.
                if (_portList.Count > 0)
                {
                    _lastConnectedPort = _portList[0];
                }
                else
                {
                    _lastConnectedPort = "COM3";
                }
                // The chosen port is stored both as the current port and as the last connected
                // port, and written back to the section.
                _comPort = _lastConnectedPort;
                _appSettings.Settings.Add("ComPort", _comPort);
                _configChanged = true;
                Logger.LogInfo("Config File had no ComPort Setting. Set to " + _comPort);
            }
            else
            {
                _lastConnectedPort = _appSettings.Settings["ComPort"].Value;
                _comPort = _lastConnectedPort;
                Logger.LogInfo("Config File ComPort is " + _comPort);
            }

            // Success is reported even when defaults were added. Callers see that through
            // _configChanged, not through the return value.
            return 0;
        }


        /// <summary>
        /// Returns the trimmed text between the first ':' and the character just before the next
        /// '$' after it, or "" for null or empty input. For "$Rev: 123 $", i is 5, '$' is found at
        /// 10, and length is 10 - 5 - 1 = 4. That gives " 123", trimmed to "123". The extra minus
        /// one drops the character directly before '$'.
        /// </summary>
        private string GET_SVN_VERSION(string version)
        {
            // Parse to get the version number.
            if (string.IsNullOrEmpty(version))
            {
                return "";
            }
            // With no ':' present, IndexOf returns -1, so i becomes 0 and the search starts from
            // the beginning of the string.
            int i = version.IndexOf(':') + 1;
            // With no '$' after i, IndexOf returns -1, so length goes negative and is raised to 1
            // on the next line. The result is then a single character.
            int length = version.IndexOf('$', i) - i - 1;
            if (length < 1) length = 1;
            // If ':' is the last character, i equals the string length, and Substring(i, 1) throws
            // ArgumentOutOfRangeException.
            return version.Substring(i, length).Trim();
        }


        #endregion
    }
}
