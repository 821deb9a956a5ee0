/*
 * Checks treatment methods against instrument and plate limits, and reacts to script-engine run
 * events. GoodToRun takes power limits from the capabilities, narrowed by the plate definition
 * when the instrument has motion. It then runs the power, temperature and dither checks, each
 * appending lines to one shared errors string. The ScriptEngine handlers update _methodState and
 * RunningMode, queue text into the run history and fire the control's own method events.
 * InitializeMotion creates and connects the motion controller, falling back to a simulator, while
 * MotionCleanup parks the shuttle, detaches handlers and disconnects; both pause the monitor
 * thread while they work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using BitFactory.Logging;
using WelriNia;
using LoggerExtension;
using ScriptEngine;
using Utilities;

namespace TalvoTor {
    public partial class InstrumentControl : UserControl {

        #region Method Events

        /// <summary>
        /// Writes an "Enter Iteration" history record when the step named by description is a
        /// group. It always returns NoError, so iteration logging never stops the run.
        /// </summary>
        private genericStepError CurrentMethod_enterIteration( ScriptEngine.StepState state, string description ) {
            genericStepError er = StepError.NoError;
            // FindStep is skipped when no method is loaded or the description is empty, leaving
            // runStep null so nothing is logged.
            RunStep runStep = LoadedMethod != null && !string.IsNullOrEmpty( description ) ? LoadedMethod.FindStep( description ) : null;
            if( runStep != null && runStep is GroupRunStep ) {
                GroupRunStep grs = runStep as GroupRunStep;
                // Iteration numbers are 1-based: a group with CompletedIterations of 2 logs "***
                // Begin Iteration 3".
                uint iteration = (uint)(grs.CompletedIterations + 1);
                // A CountingLoop as the current step takes priority, and its own completed count
                // replaces the group's.
                if( CurrentStep != null && CurrentStep is ScriptEngine.CountingLoop ) {
                    iteration = ((CurrentStep as CountingLoop).CompletedIterations + 1);
                }
                // The record is queued only when method history is being saved; the iteration
                // number is worked out either way.
                if( _saveMethodHistory ) {
                    RuntimeDataEventInfo info = CreateRuntimeDataEventInfo( description, state.ToString(), Status.ToString(), description );
                    info.Alert = "Enter Iteration";
                    info.Comments = "*** Begin Iteration " + iteration;
                    EnqueueRunTimeDataEvent( info );
                }
            }
            return er;
        }

        /// <summary>
        /// Handles a recoverable script error without stopping the run; every path returns NoError.
        /// </summary>
        private genericStepError CurrentMethod_recoverableError( ScriptEngine.StepState state, string description ) {
            // When called off the UI thread, the handler re-queues itself with BeginInvoke and
            // returns NoError at once without waiting, so the history, message box and error event
            // are handled later on the UI thread.
            if( InvokeRequired ) {
                BeginInvoke( new ScriptEngine.ScriptHandler( CurrentMethod_recoverableError ), new object[] { state, description } );
            } else {
                // Blank or whitespace-only descriptions are ignored entirely.
                if( string.IsNullOrEmpty( description.Trim() ) ) return StepError.NoError;
                if( _saveMethodHistory ) {
                    // CRLF is replaced before LF so that a Windows line break becomes one
                    // separator instead of leaving a stray CR; "a\r\nb" becomes "a~b".
                    string allErrors = description.Trim().Replace( "\r\n", "~" ).Replace( "\n", "~" );
                    string[] errorList = allErrors.Split( '~' );
                    string errorListString = "";
                    // Each line is bracketed, so "a~b" gives "[a][b]" in the history; a '~'
                    // already present in the text also splits it.
                    foreach( string s in errorList ) errorListString += "[" + s + "]";
                    _historyEventQueue.Enqueue( "--Error(s): " + errorListString + "\r\n" );
                }
                // An open message box shows the latest error text in place of its current message.
                if( MessageBoxForm != null && MessageBoxForm.Visible )
                    MessageBoxForm.Message = description;
                // The method error event fires only when OnMethodError is set.
                if( OnMethodError != null ) FireMethodErrorEvent( state, description );
            }
            return StepError.NoError;
        }

        /// <summary>
        /// Records the new state on every call, but only the Paused state switches RunningMode to
        /// Pause, logs the pause and fires the paused event.
        /// </summary>
        protected genericStepError CurrentMethod_pauseStep( ScriptEngine.StepState state, string description ) {
            _methodState = state;
            if( state == StepState.Paused ) {
                RunningMode = RunningMode.Pause;
                _historyEventQueue.Enqueue( "--Method Paused\r\n" );
                FireMethodPausedEvent( state, description );
            }
            return StepError.NoError;
        }

        /// <summary>
        /// Unlike pause, resume does not check the state: any call hides an open message box, logs
        /// the resume, returns RunningMode to Run and fires the resumed event.
        /// </summary>
        protected genericStepError CurrentMethod_resumeStep( ScriptEngine.StepState state, string description ) {
            _methodState = state;
            if( MessageBoxForm != null && MessageBoxForm.Visible )
                MessageBoxForm.Visible = false;
            _historyEventQueue.Enqueue( "--Method Resumed\r\n" );
            RunningMode = RunningMode.Run;
            FireMethodResumedEvent( state, description );
            return StepError.NoError;
        }

        /// <summary>
        /// The aborted event always fires first, whatever the state.
        /// </summary>
        protected   genericStepError CurrentMethod_abortStep( ScriptEngine.StepState state, string description ) {
            _methodState = state;
            FireMethodAbortedEvent( state, description );
            // An Error state also fires the error event and returns ApplicationError, leaving
            // RunningMode as it was; any other state sets RunningMode to Idle and returns NoError.
            if( state == StepState.Error ) {
                FireMethodErrorEvent( state, description );
                return StepError.ApplicationError;
            } else {
                RunningMode = RunningMode.Idle;     // Everything clean then release
                return StepError.NoError;
            }
        }

        protected   genericStepError CurrentMethod_elapsedTime( ScriptEngine.StepState state, string description ) {
            _methodState = state;
            if( state == StepState.Running ) {
                double msec = Convert.ToDouble( description );
                _elapsedTimeForEachStep = msec;     // keep track of this independently from _elapsedTime
                FireMethodElapsedTimeEvent( msec );   // ..so that on a recovery , the instrument graphic can be reset.
            }
            return StepError.NoError;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the instrument prepared to go the initial ready state for configuration.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "InstrumentControl";
            this.Size = new Size( 148, 148 );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Validate and fix if needed temperature settings for the specified method.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <returns>True if the temperature settings were valid.</returns>
        public bool ValidateTemperatureSettings( XmlMethod method ) {
            // A null method counts as valid.
            if( method == null ) return true;
            string errors = string.Empty;
            // Checks without fixing and discards the error text, so only the result reaches the
            // caller.
            return ValidateTemperatureSettings( method, false, ref errors );
        }

        /// <summary>
        /// Validate and fix if needed temperature settings for the specified method.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <param name="errors">List of errors found (if any).</param>
        /// <returns>True if the temperature settings were valid.</returns>
        public bool ValidateTemperatureSettings( XmlMethod method, ref string errors ) {
            if( method == null ) return true;
            // Null counts as valid; the method is checked without fixing and messages are appended
            // to errors.
            return ValidateTemperatureSettings( method, false, ref errors );
        }

        /// <summary>
        /// Validate and fix if needed temperature settings for the specified method.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <param name="fix">Automatically fix if temperature settings for theh method are valid.</param>
        /// <returns>True if the temperature settings were valid.</returns>
        public bool ValidateTemperatureSettings( XmlMethod method, bool fix ) {
            if( method == null ) return true;
            string errors = string.Empty;
            // The error text is discarded, so callers see only the result and, when fix is set,
            // the corrected method.
            return ValidateTemperatureSettings( method, fix, ref errors );
        }

        /// <summary>
        /// Determines if the temperature settings for the specified method are valid.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <param name="fix">Automatically fix if temperature settings for theh method are valid.</param>
        /// <param name="errors">List of errors found (if any).</param>
        /// <returns>True if the temperature settings were valid.</returns>
        public bool ValidateTemperatureSettings( XmlMethod method, bool fix, ref string errors ) {
            // In check 0 without fix, the first violation returns false at once, so errors holds
            // only that message and later checks never run. With fix, the value is clamped, ok
            // becomes false and checking goes on. Checks 1 to 4 always all run and add their
            // messages.
            if( method == null ) return true;
            bool ok = true;
            // Each flag records one rule and starts true, so a rule skipped below (the setpoint
            // rules without temperature control) counts as passed.
            decimal tempRange;
            bool checkTempRange = true;
            bool checkMaxResumeTemp = true;
            bool checkMinResumeTemp = true;
            bool checkMaxResumeTempRange = true;
            bool checkMinResumeTempRange = true;
            bool checkMinResumeToMaxTemperaturePlusBuffer = true;
            bool checkMaxResumeToMinTemperaturePlusBuffer = true;

            // Check 0. Validate temperature range against instrument capabilities
            if( method.MaxTemperature > (decimal)Capabilities.MaxTemperature ) {
                errors += "Maximum temperature " + method.MaxTemperature + "°C is higher than " + Capabilities.MaxTemperature.ToString() + "°C\r\n";
                if( fix ) {
                    method.MaxTemperature = (decimal)Capabilities.MaxTemperature;
                    ok = false;
                } else return false;
            }
            if( method.MinTemperature < (decimal)Capabilities.MinTemperature ) {
                errors += "Minimum temperature " + method.MinTemperature + "°C is lower than " + Capabilities.MinTemperature.ToString() + "°C\r\n";
                if( fix ) {
                    method.MinTemperature = (decimal)Capabilities.MinTemperature;
                    ok = false;
                } else return false;
            }
            if( method.TemperatureSetpoint > (decimal)Capabilities.MaxSetPoint ) {
                errors += "Temperature setpoint " + method.TemperatureSetpoint + "°C is higher than " + Capabilities.MaxSetPoint.ToString() + "°C\r\n";
                if( fix ) {
                    method.TemperatureSetpoint = (decimal)Capabilities.MaxSetPoint;
                    ok = false;
                } else return false;
            }
            if( method.TemperatureSetpoint < (decimal)Capabilities.MinSetPoint ) {
                errors += "Temperature setpoint " + method.TemperatureSetpoint + "°C is lower than " + Capabilities.MinSetPoint.ToString() + "°C\r\n";
                if( fix ) {
                    method.TemperatureSetpoint = (decimal)Capabilities.MinSetPoint;
                    ok = false;
                } else return false;
            }

            // Check 1. Validate temperature range
            tempRange = method.MaxTemperature - method.MinTemperature;
            // Max and min need at least 2°C between them: 18 to 22 gives 4 and passes, while 19.5
            // to 21 gives 1.5 and fails.
            checkTempRange = tempRange >= 2.0M;
            if( !checkTempRange ) {
                errors += "Temperature range (" + method.MaxTemperature + "°C - " + method.MinTemperature + "°C) is smaller than 2°C " + "\r\n";
            }

            // Check 2. Validate resume temperature range
            tempRange = method.MaxTemperature - method.MaxTemperatureResumeValue;
            // The maximum resume value must sit at least 0.5°C below the maximum temperature: 22
            // with 21.5 passes, 22 with 21.8 fails. The message shows the allowed band for either
            // resume value.
            checkMaxResumeTempRange = tempRange >= 0.5M;
            if( !checkMaxResumeTempRange ) {
                errors += "Maximum resume temperature " + method.MaxTemperatureResumeValue + "°C is out of range (" +
                    (method.MinTemperature + 0.5M) + "°C - " + (method.MaxTemperature - 0.5M) + "°C)\r\n";
            }
            tempRange = method.MinTemperatureResumeValue - method.MinTemperature;
            // Likewise, the minimum resume value must sit at least 0.5°C above the minimum
            // temperature: 18 with 18.5 passes.
            checkMinResumeTempRange = tempRange >= 0.5M;
            if( !checkMinResumeTempRange ) {
                errors += "Minimum resume temperature " + method.MinTemperatureResumeValue + "°C is out of range (" +
                    (method.MinTemperature + 0.5M) + "°C - " + (method.MaxTemperature - 0.5M) + "°C)\r\n";
            }
            // Combines both band checks into one flag for the final result.
            checkMaxResumeTemp = checkMaxResumeTempRange && checkMinResumeTempRange;

            // Check 3. Compare resume temperature values to temperature range values
            tempRange = method.MaxTemperatureResumeValue - method.MinTemperature;
            // The cross checks keep each resume value at least 0.5°C inside the opposite limit;
            // with a minimum of 18, the maximum resume value may not drop below 18.5.
            checkMaxResumeToMinTemperaturePlusBuffer = tempRange >= 0.5M;
            if( !checkMaxResumeToMinTemperaturePlusBuffer ) {
                errors += "Maximum resume temperature " + method.MaxTemperatureResumeValue + "°C is too low (it should not be lower than " + (method.MinTemperature + 0.5M) + "°C)\r\n";
            }
            tempRange = method.MaxTemperature - method.MinTemperatureResumeValue;
            // The mirror check: with a maximum of 22, the minimum resume value may not exceed
            // 21.5.
            checkMinResumeToMaxTemperaturePlusBuffer = tempRange >= 0.5M;
            if( !checkMinResumeToMaxTemperaturePlusBuffer ) {
                errors += "Minimum resume temperature " + method.MinTemperatureResumeValue + "°C is too high (it should not be higher than " + (method.MaxTemperature - 0.5M) + "°C)\r\n";
            }
            checkMinResumeTemp = checkMaxResumeToMinTemperaturePlusBuffer && checkMinResumeToMaxTemperaturePlusBuffer;

            // Check 4. Compare setpoint to range and resume values
            bool checkMaxTemperatureToSetpointTemperature = true;
            bool checkMinTemperatureToSetpointTemperature = true;
            bool checkMaxResumeToSetpoint = true;
            bool checkMinResumeToSetpoint = true;
            // Setpoint rules apply only to instruments that require temperature control; otherwise
            // these four flags stay true.
            if( Capabilities.RequiresTemperatureControl ) {
                tempRange = method.MaxTemperature - method.TemperatureSetpoint;
                // The setpoint needs 1°C of margin to each limit and 0.5°C to each resume value.
                // Limits 18/22 with setpoint 20 and resume values 18.5/21.5 pass, with margins of
                // 2 and 1.5.
                checkMaxTemperatureToSetpointTemperature = tempRange >= 1.0M;
                if( !checkMaxTemperatureToSetpointTemperature ) {
                    errors += "Temperature setpoint " + method.TemperatureSetpoint + "°C is too high (it should not be higher than " + (method.MaxTemperature - 1.0M) + "°C)\r\n";
                }
                tempRange = method.TemperatureSetpoint - method.MinTemperature;
                checkMinTemperatureToSetpointTemperature = tempRange >= 1.0M;
                if( !checkMinTemperatureToSetpointTemperature ) {
                    errors += "Temperature setpoint " + method.TemperatureSetpoint + "°C is too low (it should not be lower than " + (method.MinTemperature + 1.0M) + "°C)\r\n";
                }
                tempRange = method.MaxTemperatureResumeValue - method.TemperatureSetpoint;
                checkMaxResumeToSetpoint = tempRange >= 0.5M;
                if( !checkMaxResumeToSetpoint ) {
                    errors += "Maximum resume temperature " + method.MaxTemperatureResumeValue + "°C is too low (it should not be lower than " + (method.TemperatureSetpoint + 0.5M) + "°C\r\n";
                }
                tempRange = method.TemperatureSetpoint - method.MinTemperatureResumeValue;
                checkMinResumeToSetpoint = tempRange >= 0.5M;
                if( !checkMinResumeToSetpoint ) {
                    errors += "Miminum resume temperature " + method.MinTemperatureResumeValue + "°C is too high (it should not be higher than " + (method.TemperatureSetpoint - 0.5M) + "°C\r\n";
                }
            }
            // ok is already false here when check 0 clamped a value with fix set, so any clamp
            // leads to the reset below.
            ok = ok && checkTempRange && checkMaxResumeTemp && checkMinResumeTemp && checkMaxTemperatureToSetpointTemperature && checkMinTemperatureToSetpointTemperature && checkMaxResumeToSetpoint && checkMinResumeToSetpoint;
            if( !ok ) {
                // Fixing replaces all seven values, including the warning values, with a default
                // set rather than only the failing ones, and still returns false. Both default
                // sets pass every check above: 18/22 with setpoint 20 and resume 18.5/21.5, or
                // 5/25 with resume 5.5/24.5 when setpoint rules are skipped.
                if( fix ) {
                    if( Capabilities.RequiresTemperatureControl ) {
                        method.MinTemperature = 18M;
                        method.MaxTemperature = 22M;
                        method.TemperatureSetpoint = 20M;
                        method.MinTemperatureResumeValue = 18.5M;
                        method.MaxTemperatureResumeValue = 21.5M;
                        method.MinTemperatureWarningValue = 18.5M;
                        method.MaxTemperatureWarningValue = 21.5M;
                    } else {
                        method.MinTemperature = 5.0M;
                        method.MaxTemperature = 25.0M;
                        method.TemperatureSetpoint = 20M;
                        method.MinTemperatureResumeValue = 5.5M;
                        method.MaxTemperatureResumeValue = 24.5M;
                        method.MinTemperatureWarningValue = 5.5M;
                        method.MaxTemperatureWarningValue = 24.5M;
                    }
                } else {
                    return false;
                }
            }
            // True only when no check failed and nothing was changed.
            return ok;
        }

        /// <summary>
        /// Validate and fix if needed temperature settings for the specified method.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <returns>True if the temperature settings were valid.</returns>
        public bool ValidateTemperatureSettings( InstrumentMethod method ) {
            // Checks through an XmlMethod built from the method, without fixing, and discards the
            // error text.
            string errors = string.Empty;
            XmlMethod xmlMethod = new XmlMethod( method );
            return ValidateTemperatureSettings( xmlMethod, false, ref errors );
        }

        /// <summary>
        /// Determine if the method temperature parameters are valid.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <param name="errors">List of errors found (if any).</param>
        /// <returns>True if the temperature settings were valid.</returns>
        public bool ValidateTemperatureSettings( InstrumentMethod method, ref string errors ) {
            // Checks through an XmlMethod built from the method, without fixing, appending to
            // errors.
            XmlMethod xmlMethod = new XmlMethod( method );
            return ValidateTemperatureSettings( xmlMethod, false, ref errors );
        }

        /// <summary>
        /// Validate and fix if needed temperature settings for the specified method.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <param name="fix">Automatically fix if temperature settings for theh method are valid.</param>
        /// <param name="errors">List of errors found (if any).</param>
        /// <returns>True if the temperature settings were valid.</returns>
        public bool ValidateTemperatureSettings( InstrumentMethod method, bool fix, ref string errors ) {
            XmlMethod xmlMethod = new XmlMethod( method );
            bool ok = ValidateTemperatureSettings( xmlMethod, fix, ref errors );
            // Only when fixing changed something are the limits, setpoint, resume values and
            // actions copied back from the XmlMethod, converted from decimal to double. A valid
            // method returns true with nothing copied.
            if( !ok && fix ) {
                method.MaxTemperature = (double)xmlMethod.MaxTemperature;
                method.MinTemperature = (double)xmlMethod.MinTemperature;
                method.TemperatureSetpoint = (double)xmlMethod.TemperatureSetpoint;
                method.MaxTemperatureResumeValue = (double)xmlMethod.MaxTemperatureResumeValue;
                method.MinTemperatureResumeValue = (double)xmlMethod.MinTemperatureResumeValue;
                method.MaxTemperatureAction = xmlMethod.MaxTemperatureAction;
                method.MinTemperatureAction = xmlMethod.MinTemperatureAction;
            }
            return ok;
        }

        /// <summary>
        /// Determines if the dither settings for the specified method step and plate are valid.
        /// </summary>
        /// <param name="processStep">The method step to validate.</param>
        /// <param name="plate">The plate to validate against the method step.</param>
        /// <returns>True if the settings are valid.</returns>
        public static bool ValidateDitherSettings( ProcessRunStep processStep, Plate plate, ref string errors ) {
            // A missing step, plate or plate definition skips validation and counts as valid.
            if( processStep == null || plate == null || plate.Definition == null ) return true;
            bool okX = true;
            bool okY = true;
            bool okZ = true;
            bool okZSpeed = true;
            bool okXySpeed = true;
            bool checkOffset = true;

            // A plate limit of zero or less turns off the matching XY or Z checks, including their
            // speed checks; the Z-offset range is checked either way.
            bool checkPlateXy = plate.Definition.DitherMaximumXYDistance > 0.0M;
            bool checkPlateZ = plate.Definition.DitherMaximumZDistance > 0.0M;

            // Check X values
            if( checkPlateXy && processStep.xDither > plate.Definition.DitherMaximumXYDistance ) {
                okX = false;
                errors += "X-Dither value = " + processStep.xDither + " is higher than plate definition X-Dither limit = " + plate.Definition.DitherMaximumXYDistance + "\r\n";
            }

            // Check Y values
            if( checkPlateXy && processStep.yDither > plate.Definition.DitherMaximumXYDistance ) {
                okY = false;
                errors += "Y-Dither value = " + processStep.yDither + " is higher than plate definition Y-Dither limit = " + plate.Definition.DitherMaximumXYDistance + "\r\n";
            }

            // Check XY dither speeds
            if( checkPlateXy && processStep.xyDitherSpeed > plate.Definition.DitherMaximumXYVelocity ) {
                okXySpeed = false;
                errors += "XY-Dither Speed value = " + processStep.xyDitherSpeed + " is higher than plate definition limit = " + plate.Definition.DitherMaximumXYVelocity + "\r\n";
            }

            // Check Z values
            if( checkPlateZ && processStep.zDither > plate.Definition.DitherMaximumZDistance ) {
                okZ = false;
                errors += "Z-Dither value = " + processStep.zDither + " is higher than plate definition limit = " + plate.Definition.DitherMaximumZDistance + "\r\n";
            }

            // Check Z dither speed
            if( checkPlateZ && processStep.zDitherSpeed > plate.Definition.DitherMaximumZVelocity ) {
                okZSpeed = false;
                errors += "Z-Dither Speed value = " + processStep.zDitherSpeed + " is higher than plate definition limit = " + plate.Definition.DitherMaximumZVelocity + "\r\n";
            }

            // Check Z Offset
            if( processStep.zOffset < -15.0M ) {
                checkOffset = false;
                errors += "Z-Offset value = " + processStep.zOffset + " is less than -15\r\n";
            }
            if( processStep.zOffset > 15.0M ) {
                checkOffset = false;
                errors += "Z-Offset value = " + processStep.zOffset + " is more than 15\r\n";
            }

            // All checks run before returning, so errors lists every violation for this step
            // rather than just the first.
            return okX && okY && okZ && okZSpeed && okXySpeed && checkOffset;
        }

        /// <summary>
        /// Validates dither settings for the specified method.
        /// </summary>
        /// <param name="method">The method to validate.</param>
        /// <param name="errors">List of errors found (if any).</param>
        /// <returns>True if the method is valid.</returns>
        public static bool ValidateDitherSettings( XmlMethod method, ref string errors ) {
            // Unlike the other overloads, a null method is invalid here. The plate is loaded from
            // the method's plate file; if that yields no plate, the group check treats the method
            // as valid.
            if( method == null ) return false;
            Plate plate = Plate.CreateFromFile( method.PlateFilename );
            return ValidateDitherSettings( method.GroupSteps, plate, ref errors );
        }

        /// <summary>
        /// Validates the dither settings of the specified process step against a plate definition.
        /// </summary>
        /// <param name="group">The method to validate.</param>
        /// <param name="plate">The plate definition be used to validate against.</param>
        /// <param name="errors">List of errors found (if any).</param>
        /// <returns>True if the process step is valid.</returns>
        public static bool ValidateDitherSettings( GroupRunStep group, Plate plate, ref string errors ) {
            // Walks the step tree depth first and stops at the first failing step, so errors holds
            // messages only up to that step.
            if( group == null || plate == null || plate.Definition == null ) return true;
            bool ok = true;

            foreach( RunStep step in group.Steps ) {
                // Only steps that are groups are examined; a step that is also a ProcessRunStep
                // has its own dither values checked before its children.
                if( !( step is GroupRunStep ) ) continue;
                if( step is ProcessRunStep && plate != null ) {
                    ProcessRunStep ps = step as ProcessRunStep;
                    if( !ValidateDitherSettings( ps, plate, ref errors ) ) {
                        ok = false;
                        break;
                    }
                }
                GroupRunStep grs = step as GroupRunStep;
                // Recursion covers nested groups, and a failure deep in the tree ends the walk at
                // every level above it.
                if( !ValidateDitherSettings( grs, plate, ref errors ) ) {
                    ok = false;
                    break;
                }
            }
            return ok;
        }

        /// <summary>
        /// A null method is invalid; the error text is discarded.
        /// </summary>
        public static bool ValidatePowerSettings( XmlMethod method, double maxPIP, double maxAIP ) {
            if( method == null ) return false;
            string errors = string.Empty;
            return ValidatePowerSettings( method, maxPIP, maxAIP, ref errors );
        }

        public static bool ValidatePowerSettings( XmlMethod method, double maxPIP, double maxAIP, ref string errors ) {
            if( method == null ) return false;
            return ValidatePowerSettings( method.GroupSteps, maxPIP, maxAIP, ref errors );
        }

        /// <summary>
        /// Compares each treatment's peak and average power with the limits and stops at the first
        /// failure. Because the loop breaks as soon as ok turns false, ok is true at the start of
        /// every pass, so taking the nested result cannot hide an earlier failure.
        /// </summary>
        public static bool ValidatePowerSettings( GroupRunStep group, double maxPIP, double maxAIP, ref string errors ) {
            bool ok = true;
            // aip and pip are running maxima within this group only; nested groups start again
            // from zero.
            float aip = 0.0f;
            float pip = 0.0f;
            // Need to loop through all steps and find TreatmentRunStep's
            foreach( RunStep step in group.Steps ) {
                if( step is GroupRunStep ) {
                    GroupRunStep gs = step as GroupRunStep;
                    ok = ValidatePowerSettings( gs, maxPIP, maxAIP, ref errors );
                } else if( step is TreatmentRunStep ) {
                    TreatmentRunStep trs = step as TreatmentRunStep;
                    // With average powers 3 then 5 against a limit of 4, the first treatment
                    // passes and the second fails, and the message reports the running maximum of
                    // 5 W.
                    aip = trs.AveragePower > aip ? trs.AveragePower : aip;
                    pip = trs.PeakPower > pip ? trs.PeakPower : pip;
                    if( aip > maxAIP ) {
                        errors += "Maximum AIP value of " + aip.ToString() + " Watts exceeds hardware limit value of " + maxAIP.ToString() + " Watts.\r\n";
                        ok = false;
                    }
                    if( pip > maxPIP ) {
                        errors += "Maximum PIP value of " + pip.ToString() + " Watts exceeds hardware limit value of " + maxPIP.ToString() + " Watts.\r\n";
                        ok = false;
                    }
                }
                if( !ok ) break;
            }
            return ok;
        }

        /// <summary>
        /// Power limits start from the instrument capabilities and, on instruments with motion, are
        /// lowered to the plate's MaxPIP and MaxAIP when those are smaller; a capability of 10 W
        /// with a plate limit of 8 W checks against 8.
        /// </summary>
        public bool GoodToRun( XmlMethod method, ref string errors ) {
            if( method == null ) return false;
            double maxPIP = Capabilities.MaxPeakIncidentPower;
            double maxAIP = Capabilities.MaxAverageIncidentPower;
            Plate plate = null;
            // Without motion no plate is loaded and the dither check is skipped.
            if( HasMotion ) {
                if( !string.IsNullOrEmpty( method.PlateFilename ) ) {
                    plate = Plate.CreateFromFile( method.PlateFilename );
                    if( plate != null ) {
                        if( plate.Definition.MaxPIP < (decimal)maxPIP ) maxPIP = (double)plate.Definition.MaxPIP;
                        if( plate.Definition.MaxAIP < (decimal)maxAIP ) maxAIP = (double)plate.Definition.MaxAIP;
                    }
                }
            }
            // All three checks run before their results are combined, so errors collects messages
            // from each of them.
            bool powerOk = ValidatePowerSettings( method, maxPIP, maxAIP, ref errors );
            bool tempOk = ValidateTemperatureSettings( method, ref errors );
            // With motion but no loadable plate, plate stays null and the dither check passes.
            bool ditherOk = !HasMotion || ValidateDitherSettings( method.GroupSteps, plate, ref errors );
            return powerOk && tempOk && ditherOk;
        }
        public bool GoodToRun( XmlMethod method ) {
            string errors = string.Empty;
            return GoodToRun( method, ref errors );
        }

        public bool GoodToRun( ref string errors ) {
            // No current method means not ready.
            if( _currentMethod == null ) return false;
            Plate plate = null;
            // Unlike the XmlMethod overload, this one stores the effective limits in fields and
            // rejects a missing plate filename, a missing file or an unreadable plate before any
            // check runs.
            _peakIncidentPowerMaxValue = _caps.MaxPeakIncidentPower;
            _averageIncidentPowerMaxValue = _caps.MaxAverageIncidentPower;
            if( _caps.HasMotion ) {
                if( string.IsNullOrEmpty( _currentMethod.PlateFilename ) ) {
                    errors += "Method doesn't containe a plate defintioin filename.\r\n";
                    return false;
                }
                if( !File.Exists( _currentMethod.PlateFilename ) ) {
                    errors += "Plate defintion file doesn't exist.\r\n";
                    return false;
                }
                plate = Plate.CreateFromFile( _currentMethod.PlateFilename );
                if( plate == null ) {
                    errors += "Invalid plate defintion file.\r\n";
                    return false;
                }
                // The fields keep the lower of the capability and the plate limit; a plate MaxAIP
                // of 5 under a capability of 10 stores 5.
                if( plate.Definition.MaxPIP < (decimal)_peakIncidentPowerMaxValue ) _peakIncidentPowerMaxValue = (double)plate.Definition.MaxPIP;
                if( plate.Definition.MaxAIP < (decimal)_averageIncidentPowerMaxValue ) _averageIncidentPowerMaxValue = (double)plate.Definition.MaxAIP;
            }
            // The full checks work out their own limits again from Capabilities and the plate.
            return GoodToRun( _currentMethod, ref errors );
        }

        public bool GoodToRun( InstrumentMethod method ) {
            string errors = string.Empty;
            return GoodToRun( method, ref errors );
        }

        /// <summary>
        /// Checks through an XmlMethod built from the method.
        /// </summary>
        public bool GoodToRun( InstrumentMethod method, ref string errors ) {
            XmlMethod xmlMethod = new XmlMethod( method );
            return GoodToRun( xmlMethod, ref errors );
        }

        /// <summary>
        /// Checks the current method and discards the error text.
        /// </summary>
        public bool GoodToRun() {
            string errors = string.Empty;
            return GoodToRun( ref errors );
        }

        #region  Instantiates the Motion Controler

        /// <summary>
        /// To be called from constructor - NOTES "DesignMode" ensures that this isn't being called in designer mode.
        /// </summary>
        /// <returns></returns>
        public bool InitializeMotion() {
            // Nothing below sets this to false, so every false result comes from an early return.
            bool _proceedWithMethod = true;

            // Get the "DesignMode" properties - as this is being overidden, make sure it doesn't crash visualStudio, make sure it isn't called.
            if( DesignMode || Utilities.HelpUtility.DesignMode ) return false;
            _includeMotionSupport = false;
            try {
                // The monitor thread is paused during setup only when it is in use, exists and is
                // not already paused; the finally block resumes it only in that case, so a pause
                // set elsewhere is left alone.
                _resumeMonitorThread = _useMonitorThread && _monitorThread != null && !_pauseMonitorThread;
                if( _resumeMonitorThread ) PauseMonitorThread = true;
                if( Capabilities.HasMotion ) {
                    AddMotionSupport();
                    DoorLight = true;

                    // A controller is set up only when none exists or it is not connected; a
                    // connected controller is reused as it is.
                    if( _theMotionController == null || !_theMotionController.Connected ) {
                        string lComPort = this.ComPort;
                        // SimulateInstrument forces the port name to "Simulation", which skips the
                        // serial-port lookup below.
                        if( SimulateInstrument ) {
                            lComPort = "Simulation";
                        }
                        // A COM port name is kept only if the system lists it exactly: "COM3" with
                        // ports COM1 and COM3 stays "COM3", while "COM9" becomes empty and that
                        // empty name is what Connect receives.
                        if( lComPort.Contains( "COM" ) ) {
                            // In case they use the simulator - it won't match a com port
                            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
                            int i = 0;
                            foreach( string s in ports ) {
                                if( s.CompareTo( lComPort ) == 0 ) {
                                    break;
                                }
                                i++;
                            }
                            if( i < ports.Length ) lComPort = ports[ i ];
                            else lComPort = string.Empty;
                        }

                        // A model starting with "L" gives "LE220" and the configs
                        // "LE220_Motion.cfg" or "LE220_Simulator.cfg"; any other model gives
                        // "E220".
                        string instrument = "E220";
                        if( InstrumentModel.IndexOf( "L" ) == 0 ) instrument = "LE220";
                        // 2021-01 - LE220i and LE220R are same motion controller.
                        int j = instrument.IndexOf( 'X' );
                        if( j <= 0 ) j = instrument.IndexOf( 'R' );
                        if( j > 0 ) instrument = instrument.Substring( 0, j );

                        bool _protocolSimulator = SimulateInstrument;
                        string cfgName = instrument + "_Motion.cfg";
                        if( !SimulateInstrument ) {
                            // An existing but disconnected controller is only reconnected, not
                            // recreated; a null result from the factory returns false.
                            if( _theMotionController == null ) {
                                _theMotionController = MotionFactory.Factory.Create( instrument + "_Motion", cfgName );
                                if( _theMotionController == null ) return false;
                                _theMotionController.SetInstrument( this );
                            }

                            try {
                                if( !_theMotionController.Connected ) {
                                    // A failed or throwing connection is not reported to the
                                    // caller as failure; it switches to the simulator below.
                                    if( !_theMotionController.Connect( lComPort ) ) {
                                        // Connection fails, use simulator
                                        _protocolSimulator = true;
                                    } else {
                                        // Determine protocol version of connected controller, 
                                        // Query must be done once for each connected controller.
                                        _theMotionController.CheckProgramVersion();
                                    }
                                }
                            } catch( Exception e ) {
                                this._logger.LogError( "Unable to Connect to Motion Controler: " + lComPort + " " + e.Message );
                                _protocolSimulator = true;
                            }
                        }
                        // The simulator replaces whatever controller reference was held and uses
                        // the _Simulator config and port "Simulation".
                        if( _protocolSimulator ) {
                            cfgName = instrument + "_Simulator.cfg";
                            lComPort = "Simulation";
                            _theMotionController = MotionFactory.Factory.Create( "Simulator", cfgName );
                            if( _theMotionController == null ) return false;
                            _theMotionController.SetInstrument( this );
                        }

                        // Add listeners
                        _theMotionController.MotionStatusChangeEvent += new PositionUpdateDelegate( _theMotionController_MotionStatusChangeEvent );
                        // Handlers are attached only on this setup path, once for each newly
                        // prepared controller; both error and position updates go to
                        // OnMotionEvent.
                        _theMotionController.MotionErrorEvent += new PositionUpdateDelegate( this.OnMotionEvent );
                        _theMotionController.PositionUpdateEvent += new PositionUpdateDelegate( this.OnMotionEvent );
                    }
                    
                    // A null controller returns true, a controller that is still not connected
                    // returns false, and otherwise the shuttle reference is taken from it.
                    if( _theMotionController == null ) return _proceedWithMethod; // return from __intitialize
                    if( !_theMotionController.Connected ) return false;
                    _theShuttle = _theMotionController.Shuttle;
                }
            } catch( Exception ) {
            } finally {
                // This runs on every exit path, including the early returns above, so this method
                // never leaves the monitor thread paused.
                if( _resumeMonitorThread ) {
                    PauseMonitorThread = false;
                    _resumeMonitorThread = false;
                }
            }
            return _proceedWithMethod;
        }

        /// <summary>
        /// Retracts the shuttle gracefully 
        /// </summary>
        public void MotionCleanup() {
            // Get the "DesignMode" properties - as this is being overidden, make sure it doesn't crash visualStudio, make sure it isn't called.
            if( DesignMode || Utilities.HelpUtility.DesignMode ) return;
            try {
                if( _theMotionController != null ) {
                    // The monitor thread is paused for cleanup under the same conditions as in
                    // InitializeMotion.
                    _resumeMonitorThread = _useMonitorThread && _monitorThread != null && !_pauseMonitorThread;
                    if( _resumeMonitorThread ) PauseMonitorThread = true;
                    InstrumentLight = false;
                    // The shuttle is moved to "Service Position" only when simulating or when both
                    // this control and the controller are connected, the point is defined and the
                    // controller reports IsHomed.
                    if( _simulateInstrument || ( Connected && _theMotionController.Connected ) ) {
                        if( _theMotionController.PointList.ContainsKey( "Service Position" ) && _theMotionController.IsHomed )
                            Move( "Service Position", true );
                    }
                    // Removing with new delegate instances works because delegates compare equal
                    // by target and method, so these lines detach the handlers added in
                    // InitializeMotion.
                    _theMotionController.MotionStatusChangeEvent -= new PositionUpdateDelegate( _theMotionController_MotionStatusChangeEvent );
                    _theMotionController.MotionErrorEvent -= new PositionUpdateDelegate( this.OnMotionEvent );
                    _theMotionController.PositionUpdateEvent -= new PositionUpdateDelegate( this.OnMotionEvent );
                    _theMotionController.Disconnect();
                }
                // Motion support is removed and the controller cleared even when none existed, so
                // a later InitializeMotion creates a fresh controller.
                RemoveMotionSupport();
                _theMotionController = null;
            }
            catch( Exception e ) {
                // Failures are logged rather than thrown, and the finally block still resumes the
                // monitor thread.
                _logger.LogError("MotionCleanup() Exception: " + e.Message );
            }
            finally {
                if( _resumeMonitorThread ) {
                    PauseMonitorThread = false;
                    _resumeMonitorThread = false;
                }
            }
        }
        #endregion


        #endregion

    }
}
