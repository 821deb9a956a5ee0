/*
 * Gathers the shared, non-hardware services of the instrument control. It filters instrument error
 * text against the current method's check settings, and wraps LoginManager for logins, role checks
 * and user upkeep while caching the logged-in user in _loggedInUser. It keeps path-keyed
 * collections of method, run-history and plate files, which serve as a lookup cache with a
 * fallback to reading the file from disk. It saves configuration, creates the log files, and
 * offers virtual hardware reads that return neutral defaults until a derived instrument overrides
 * them. Runs go through RunMethod, which either starts the script engine directly or calls
 * StartOperation; RunMethodAndWait then polls until the current method stops running. Most file
 * and load errors are logged and turned into a null or false result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.ComponentModel;

using System.IO;

using System.Threading;

using System.Linq;

using BitFactory.Logging;

using LoggerExtension;

using ScriptEngine;


using Utilities;


namespace TalvoTor
{
    /// <summary>
    /// This is the base class for all instruments.  It must contain the following service methods:
    /// 
    /// Hardware Status Requests - These methods are used to ask the instrument to return its current hardware status
    /// Set Methods - These methods are used to set the member properties
    /// Read Methods - These methods are used to read the member properties
    /// Service Methods - These methods are used to service the instrument
    /// Operations - These methods are used to start an operation on the instrument
    /// Event Signals - These methods are used to signal an event that was delivered to hardware event subscribers
    /// Delegate body implementations - These methods are used by various delegates to execute their action whenever an instrument operation
    /// is performed or stopped.
    /// </summary>
    public partial class InstrumentControl : System.Windows.Forms.UserControl
    {
        #region Fixed Errors
        /// <summary>
        /// Removes from a list of error messages the entries that the current method's settings say
        /// to ignore, and returns what is left. A check counts as enabled only when both the
        /// instrument-level flag and CurrentMethod's matching flag are true, so turning the
        /// instrument flag off suppresses the error whatever the method says. Each flag that is
        /// cleared here is seen by the rules after it, so the order of the blocks matters.
        /// </summary>
        public string GetFixedErrorMessage(string errors)
        {
            // A null or empty input always returns string.Empty. Any other input reads
            // CurrentMethod unconditionally, through the resume values, so a current method must
            // exist whenever there is error text.
            if(!string.IsNullOrEmpty(errors))
            {
                /// Water not degassed should be ignored if the related method setting is off
                bool degassedEnabled = CheckDegasStatus ? CurrentMethod.CheckDegasStatus : false;
                /// Waer temperature too high should be ignored if the related method setting is off.
                bool maxTempEnabled = CheckMaxTemperature ? CurrentMethod.CheckMaxTemperature : false;
                /// Waer temperature too low should be ignored if the related method setting is off
                bool minTempEnabled = CheckMinTemperature ? CurrentMethod.CheckMinTemperature : false;
                /// Check if error message contains these errors
                bool hasDegassedError = errors.Contains(InstrumentErrorClass.WaterNotDegassed.Message);
                bool hasMinTempError = errors.Contains(InstrumentErrorClass.WaterTempTooLow.Message);
                bool hasMaxTempError = errors.Contains(InstrumentErrorClass.WaterTempTooHigh.Message);
                bool hasTempError = errors.Contains(InstrumentErrorClass.TempUnregulated.Message);
                // These flags tell whether the bath temperature lies beyond the method's resume
                // thresholds. They decide whether a TempUnregulated entry can be blamed on the
                // suppressed high or low condition. For example, with BathTemperature 31 and
                // MaxTemperatureResumeValue 30, resumeCheckMaxTemp is true.
                bool resumeCheckMaxTemp = BathTemperature > CurrentMethod.MaxTemperatureResumeValue;
                bool resumeCheckMinTemp = BathTemperature < CurrentMethod.MinTemperatureResumeValue;

                /// Water not degassed
                if (!degassedEnabled && hasDegassedError)
                {
                    hasDegassedError = false;
                    // Each entry is removed together with its trailing "\r\n", so only entries
                    // ending in that separator are taken out. Replace removes every occurrence, so
                    // repeated copies of the same message all disappear.
                    errors = errors.Replace(InstrumentErrorClass.WaterNotDegassed.Message + "\r\n", "");
                }

                /// Water temperature too high
                if (!maxTempEnabled && hasMaxTempError)
                {
                    hasMaxTempError = false;
                    errors = errors.Replace(InstrumentErrorClass.WaterTempTooHigh.Message + "\r\n", "");
                }

                /// Water temperature too low
                if (!minTempEnabled && hasMinTempError)
                {
                    hasMinTempError = false;
                    errors = errors.Replace(InstrumentErrorClass.WaterTempTooLow.Message + "\r\n", "");
                }

                /// Temperature unregulated should be ignored if 
                /// it's caused by water temperature too high and the related method setting is off
                if ((!maxTempEnabled && hasTempError) && resumeCheckMaxTemp)
                {
                    hasTempError = false;
                    errors = errors.Replace(InstrumentErrorClass.TempUnregulated.Message + "\r\n", "");
                }
                /// Temperature unregulated should be ignored if 
                /// it's caused by water temperature too low and the related method setting is off
                if ((!minTempEnabled && hasTempError) && resumeCheckMinTemp)
                {
                    hasTempError = false;
                    errors = errors.Replace(InstrumentErrorClass.TempUnregulated.Message + "\r\n", "");
                }
                /// Temperature unregulated should be ignored if 
                /// it's caused by water temperature too high or too low
                if ((hasMaxTempError || hasMinTempError) && hasTempError)
                {
                    // A TempUnregulated entry is dropped when a too-high or too-low error is still
                    // being reported, so that only the more specific cause is shown. For example,
                    // suppose both the min-temperature checks are on and the text holds
                    // WaterTempTooLow and TempUnregulated: the low entry stays and TempUnregulated
                    // is removed. If the low check had been off, hasMinTempError would already be
                    // false and this rule would not fire.
                    hasTempError = false;
                    errors = errors.Replace(InstrumentErrorClass.TempUnregulated.Message + "\r\n", "");
                }
            }
            else
                errors = string.Empty;

            // The return value is either the trimmed input or string.Empty, never null.
            return errors;
        }
        #endregion

        #region Read Methods
        /// <summary>
        /// Refreshes the instrument information by calling every virtual Read method in a fixed
        /// order. Their return values are ignored here, so any effect comes from the overrides. The
        /// base versions only return defaults.
        /// </summary>
        public virtual void ReadInstrumentInfo()
        {
            // The splash message is set only when the splash screen exists and is visible, so this
            // method can also be called after startup without bringing the splash back.
            if( SplashScreen.Instance != null && SplashScreen.Instance.Visible )
                SplashScreen.Instance.Message = "Reading Instrument Information...";

            ReadInstrumentModel();
            ReadInstrumentLightOn();
            ReadDoorLightOn();
            ReadFirmwareOutOfDate();
            ReadPower();
            ReadIntensity();
            ReadBathTemperature();
            ReadDegasPumpSpeed();
            ReadFountainPumpSpeed();
            ReadInstrumentSerialNumber();
            ReadControllerBoardSerialNumber();
            ReadPowerBoardSerialNumber();
            ReadDuration();
            ReadPeakIncidentPower();
            ReadCyclesPerBurst();
            ReadDutyFactor();
            ReadMotorsEnabled();
            ReadDegasPumpSpeedSetpoint();
            ReadFountainPumpSpeedSetpoint();
            ReadPumpOnTime();
            ReadTransducerOnTime();
            ReadDegasPumpSerialNumber();
            ReadTransducerModel();
            ReadTransducerSerialNumber();
            ReadTransducerFrequency();
            ReadTransducerImpedance();
            ReadCalibrationImpedance();
            ReadFrequencySweepPeriod();
            ReadFrequencySweepExcursion();
            ReadCalibrationData();
            ReadAcousticEfficiency();
        }
        #endregion
        #region Login Management
        /// <summary>
        /// Shows the login through LoginManager. On success it turns login on if it was off and
        /// copies the manager's current user into the _loggedInUser cache that UserRole reads. On
        /// failure the cache is left unchanged and false is returned.
        /// </summary>
        public bool Login()
        {
            if( LoginManager.Login( true ) )
            {
                // A successful login always leaves login enabled, even if it had been turned off
                // before.
                if( !_loginManager.LoginEnabled )
                    _loginManager.LoginEnabled = true;
                User user = _loginManager.LoggedInUser;
                // The cache is refreshed only when the reference differs; it is taken from the
                // _loginManager field, not from the LoginManager property used for the call.
                if( user != _loggedInUser )
                    _loggedInUser = user;
                return true;
            }


            return false;
        }

        /// <summary>
        /// Same flow as Login(), but passes out whether the user cancelled the dialog and whether
        /// the logged-in user changed. Both flags come from LoginManager.Login.
        /// </summary>
        public bool Login( out bool bLoginCancelledByUser, out bool bLoginChanged )
        {
            bLoginCancelledByUser = false;
            bLoginChanged = false;
            if( LoginManager.Login( true, out bLoginCancelledByUser, out bLoginChanged ) )
            {
                if( !_loginManager.LoginEnabled )
                    _loginManager.LoginEnabled = true;
                User user = _loginManager.LoggedInUser;
                if( user != _loggedInUser )
                    _loggedInUser = user;
                return true;
            }
            return false;
        }



        /// <summary>
        /// Same flow as Login(), but also hands back the user now logged in. On failure
        /// loggedInUser is null and the cache is left unchanged.
        /// </summary>
        public bool Login( out User loggedInUser )
        {
            loggedInUser = null;
            if( LoginManager.Login( true ) )
            {
                if( !_loginManager.LoginEnabled )
                    _loginManager.LoginEnabled = true;
                loggedInUser = _loginManager.LoggedInUser;
                if( loggedInUser != _loggedInUser )
                    _loggedInUser = loggedInUser;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Logs in with the given credentials instead of a dialog, then enables login and refreshes
        /// the user cache exactly as the other overloads do.
        /// </summary>
        public bool Login( string strUserName, string strPassword )
        {
            if( LoginManager.Login( strUserName, strPassword, true ) )
            {
                if( !_loginManager.LoginEnabled )
                    _loginManager.LoginEnabled = true;
                User user = _loginManager.LoggedInUser;
                if( user != _loggedInUser )
                    _loggedInUser = user;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Credential login that also returns the user. On failure the out value is null.
        /// </summary>
        public bool Login( string strUserName, string strPassword, out User loggedInUser )
        {
            loggedInUser = null;
            if( LoginManager.Login( strUserName, strPassword, true ) )
            {
                if( !_loginManager.LoginEnabled )
                    _loginManager.LoginEnabled = true;
                loggedInUser = _loginManager.LoggedInUser;
                if( loggedInUser != _loggedInUser )
                    _loggedInUser = loggedInUser;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Clears the cached user after LoginManager logs out, so UserRole reports Operator again.
        /// </summary>
        public void Logout()
        {
            LoginManager.Logout();
            _loggedInUser = null;
        }

        /// <summary>
        /// Role checks on the current login are passed straight to LoginManager; the overloads only
        /// add forceLogin and the cancel and changed flags.
        /// </summary>
        public bool IsUserInRole( User.Role role )
        {
            return LoginManager.IsUserInRole( role );
        }
        public bool IsUserInRole( User.Role role, bool forceLogin )
        {
            return LoginManager.IsUserInRole( role, forceLogin );
        }
        public bool IsUserInRole( User.Role role, bool forceLogin, out bool bLoginCancelledByUser, out bool bLoginChanged )
        {
            bool bLoginSuccess = false;
            bLoginCancelledByUser = false;
            bLoginChanged = false;
            // The out flags set just above are overwritten by this call, so callers see
            // LoginManager's values.
            bLoginSuccess = LoginManager.IsUserInRole( role, forceLogin, out bLoginCancelledByUser, out bLoginChanged );
            return bLoginSuccess;
        }

        /// <summary>
        /// Unlike the other rights checks, this one lists no higher role; it asks only about
        /// Operator. It is false when no one is logged in.
        /// </summary>
        public bool UserHasOperatorRights()
        {
            if( IsUserLoggedIn )
                return IsUserInRole( User.Role.Operator );
            return false;
        }
        /// <summary>
        /// Passes for Specialist or any higher role in the list. For example, a FieldService user
        /// gets specialist, administrator and field-service rights, but not integration or
        /// factory-service rights. Development appears in every check, so a Development user passes
        /// all of them.
        /// </summary>
        public bool UserHasSpecialistRights()
        {
            if( IsUserLoggedIn )
                return ( IsUserInRole( User.Role.Specialist )
                    || IsUserInRole( User.Role.Administrator )
                    || IsUserInRole( User.Role.Integration )
                    || IsUserInRole( User.Role.FieldService )
                    || IsUserInRole( User.Role.FactoryService ) )
                    || IsUserInRole(User.Role.Development);
            return false;
        }
        /// <summary>
        /// Same as the specialist list without Specialist itself.
        /// </summary>
        public bool UserHasAdministratorRights()
        {
            if( IsUserLoggedIn )
                return ( IsUserInRole( User.Role.Administrator )
                    || IsUserInRole( User.Role.Integration )
                    || IsUserInRole( User.Role.FieldService )
                    || IsUserInRole( User.Role.FactoryService ) )
                    || IsUserInRole(User.Role.Development);
            return false;
        }
        /// <summary>
        /// Integration rights take the Integration or Development role; Administrator does not
        /// qualify.
        /// </summary>
        public bool UserHasIntegrationRights()
        {
            if( IsUserLoggedIn )
                return ( IsUserInRole( User.Role.Integration )
                        || IsUserInRole( User.Role.Development ) );
            return false;
        }
        /// <summary>
        /// FieldService, FactoryService or Development qualify.
        /// </summary>
        public bool UserHasFieldServiceRights()
        {
            if( IsUserLoggedIn )
                return ( IsUserInRole( User.Role.FieldService ) || IsUserInRole( User.Role.FactoryService ) ) || IsUserInRole(User.Role.Development);
            return false;
        }
        /// <summary>
        /// Only FactoryService or Development qualify; SetInstrumentModel relies on this check.
        /// </summary>
        public bool UserHasFactoryServiceRights()
        {
            if( IsUserLoggedIn )
                return ( IsUserInRole( User.Role.FactoryService ) || IsUserInRole(User.Role.Development) );
            return false;
        }
        public bool UserHasDevelopmentRights()
        {
            if( IsUserLoggedIn )
                return IsUserInRole( User.Role.Development );
            return false;
        } 

        /// <summary>
        /// Checks any named user's role without logging them in. An unknown user name gives false.
        /// </summary>
        public bool IsUserInRole( User.Role role, string username )
        {
            User user = LoginManager.GetUser( username );
            if( user != null )
                return user.HasRole( role );
            return false;
        }

        /// <summary>
        /// Asks for credentials in a modal dialog and returns the matching user only when the
        /// dialog returns OK and the name and password authenticate. Cancelling or failing gives
        /// null. Unlike Login, it never touches _loggedInUser, so the current login stays as it
        /// was.
        /// </summary>
        public User VerifyUser()
        {
            // Display authentication box on screen
            UserAuthenticationForm authenticationForm = new UserAuthenticationForm();
            DialogResult authenticationResult = authenticationForm.ShowDialog();
            if( authenticationResult == DialogResult.OK )
            {
                if( !VerifyUsernameAndPassword( authenticationForm.UserName, authenticationForm.Password ) )
                    return null;
                return LoginManager.GetUser( authenticationForm.UserName );
            }
            return null;
        }
        public bool VerifyUsernameAndPassword( string userName, string password )
        {
            return LoginManager.UserAuthentication( userName, password );
        }
        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public User[] AllUsers
        {
            get
            {
                // Returns a new array built from the first entry of AllUsers, so changing the
                // array does not change the stored list; changes are written back through
                // SetUsers.
                return LoginManager.AllUsers[0].Users.ToArray();
            }
        }
        /// <summary>
        /// Replaces the whole stored user list and writes it to file, but only when the logged-in
        /// user has the Administrator role through HasRole. Otherwise the call does nothing and
        /// reports nothing. The ref array is read but never reassigned.
        /// </summary>
        public void SetUsers( ref User[] users )
        {
            if( LoginManager.LoggedInUser != null && _loginManager.LoggedInUser.HasRole( User.Role.Administrator ) )
            {
                // Clearing and then adding the whole list means that users missing from the
                // argument are removed from the file.
                _loginManager.AllUsers[0].Users.Clear();
                _loginManager.AllUsers[0].Users.AddRange( users );
                _loginManager.AllUsers[0].WriteToFile();
            }
        }
        public void ManageUsers()
        {
            LoginManager.ManageUsers();
        }
        public bool CreateUser( string username, string password, User.Role role )
        {
            return LoginManager.CreateUser( username, password, role );
        }

        public bool ChangePassword( string username, string password )
        {
            return LoginManager.ChangePassword( username, password );
        }
        public bool DeleteUser( string username )
        {
            return LoginManager.DeleteUser( username );
        }

        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public bool LoginEnabled
        {
            // Enabling login is always allowed. Disabling it takes administrator rights, per
            // UserHasAdministratorRights, and a call without them is silently ignored.
            get { return LoginManager.LoginEnabled; }
            set
            {
                if( value != LoginManager.LoginEnabled )
                {
                    if( value )
                        LoginManager.LoginEnabled = true; // always allow to turn on
                    else
                    {
                        if( UserHasAdministratorRights() )
                            LoginManager.LoginEnabled = false; // only allow to turn login off if logged in as administrator
                    }
                }
            }
        }
        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public User LoggedInUser
        {
            get
            {
                return _loginManager.LoggedInUser;
            }
        }
        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public bool IsUserLoggedIn
        {
            // This state comes from LoginManager, while UserRole reads the _loggedInUser cache
            // kept in step by the Login and Logout wrappers.
            get { return LoginManager.IsUserLoggedIn; }
        }        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public User.Role UserRole
        {
            get
            {
                // When no one is logged in, the role reported is Operator.
                if( IsUserLoggedIn )
                    return _loggedInUser.GetRole();
                return User.Role.Operator;
            }
        }
        #endregion
        #region Methods History
        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public FileInfoObject[] Methods
        {
            get
            {
                // Method files are stored under their full path. The arrays are snapshots of the
                // collection's values, built from Table or SortedTable. The collection itself is
                // created and preloaded by the UseMethodsCollection setter.
                return _methodsCollection.Table.Values.ToArray();
            }
        }
        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public FileInfoObject[] SortedMethods
        {
            get
            {
                return _methodsCollection.SortedTable.Values.ToArray();
            }
        }
        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public FileInfoObject[] History
        {
            get
            {
                // History and plate lists work like Methods, using the collections that
                // UseHistoryCollection and UsePlatesCollection create.
                return _historyCollection.Table.Values.ToArray();
            }
        }
        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public FileInfoObject[] SortedHistory
        {
            get
            {
                return _historyCollection.SortedTable.Values.ToArray();
            }
        }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public FileInfoObject[] Plates
        {
            get
            {
                return _platesCollection.Table.Values.ToArray();
            }
        }
        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public FileInfoObject[] SortedPlates
        {
            get
            {
                return _platesCollection.SortedTable.Values.ToArray();
            }
        }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public PlateCollection PlateCollection
        {
            get
            {
                // Creates the plate collection on first access and marks it as in use, but, unlike
                // the UsePlatesCollection setter, it does not call Preload.
                if( _platesCollection == null )
                {
                    _platesCollection = new PlateCollection();
                    _usePlatesCollection = true;
                }
                return _platesCollection;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// A null method is ignored. When a methods collection exists the save goes through it;
        /// otherwise the method writes its own file.
        /// </summary>
        public void SaveMethod( XmlMethod method )
        {
            if( method == null )
                return;

            if( _methodsCollection != null )
                _methodsCollection.Save( method );
            else
                method.WriteToFile();
        }
        /// <summary>
        /// Adding, deleting and recording history need their collection; without one, these calls
        /// do nothing.
        /// </summary>
        public void AddMethod( XmlMethod method )
        {
            if( _methodsCollection != null )
                _methodsCollection.Add( method );
        }
        public void DeleteMethod( XmlMethod method )
        {
            if( _methodsCollection != null )
                _methodsCollection.Delete( method );
        }

        public void AddMethodHistory( MethodHistory methodHistory )
        {
            if( _historyCollection != null )
                _historyCollection.Add( methodHistory );
        }
        public void DeleteMethodHistory( MethodHistory history )
        {
            if( _historyCollection != null )
                _historyCollection.Delete( history );
        }

        /// <summary>
        /// Finds the last run of a named method. It reads the method file from disk, not through
        /// the collection, to get LastRunOn, then builds the history path from the method name and
        /// that time. A method never run keeps LastRunOn at DateTime.MinValue and gives null. Any
        /// exception is logged at info level and also gives null.
        /// </summary>
        public MethodHistory GetMethodHistory( string methodName, string methodFolder )
        {
            if( string.IsNullOrEmpty( methodName ) )
                return null;
            FileInfoObject fileHistoryObject = null;
            MethodHistory methodHistory = null;

            try
            {
                string methodPath = XmlMethod.GetPathFromNameAndFolder( methodName, methodFolder );
                XmlMethod loadedMethod = XmlMethod.CreateFromFile( methodPath );
                if( loadedMethod != null )
                {
                    // MethodHistory.GetPath requires info from loadedMethod
                    if( loadedMethod.LastRunOn > DateTime.MinValue )
                    {
                        /// this is the last run path of this method
                        string lastRunFullPath = MethodHistory.GetPath( methodName, loadedMethod.LastRunOn );
                        methodHistory = MethodHistory.CreateFromFile( new FileInfo( lastRunFullPath ) );
                    }
                }
            }
            catch( Exception ex )
            {
                
                // Rebuilds the folder\name form only for the log message; an empty folder gives
                // just the name.
                string method = methodFolder;
                method += string.IsNullOrEmpty( methodFolder ) ? "" : "\\";
                method += methodName;
                Global.Logger.LogInfo( "Can\'t get method history for method " + method + "\n\n" + ex.Message + "\n\n" + ex.StackTrace );
            }

            return methodHistory;
        }
        /// <summary>
        /// Loads a history entry by full path. An empty or invalid name gives null. A path already
        /// in the history table is read through the stored FileInfo; any other path is read
        /// straight from disk. Read errors are logged and give null.
        /// </summary>
        public MethodHistory GetMethodHistory( string fullPath )
        {
            if( string.IsNullOrEmpty( fullPath ) || !Global.IsValidFilename( fullPath ) )
                return null;

            MethodHistory methodHistory = null;

            try
            {
                // The table is keyed by full path, so the path must match the stored key exactly
                // to use the cached entry.
                if( _historyCollection.Table.ContainsKey( fullPath ) )
                {
                    FileInfoObject obj = _historyCollection.Table[fullPath];
                    if( obj != null )
                        methodHistory = MethodHistory.CreateFromFile( obj.FileInfo );
                }
                else
                {
                    methodHistory = MethodHistory.CreateFromFile(new FileInfo(fullPath));
                }
            }
            catch( Exception ex )
            {
                Global.Logger.LogInfo( "Can\'t get method " + fullPath + "\n\n" + ex.Message + "\n\n" + ex.StackTrace );
            }

            return methodHistory;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Resolves a method file from its name and folder. It uses the collection's FileInfo when
        /// the path is a known key, and otherwise reads the file only if it exists. Errors are
        /// logged and give null. It reads _methodsCollection without a null test, so an exception
        /// here is caught and logged.
        /// </summary>
        protected XmlMethod GetMethod( string methodName, string methodFolder )
        {
            if( string.IsNullOrEmpty( methodName ) )
                return null;

            XmlMethod xmlMethod = null;

            try
            {
                string methodPath = XmlMethod.GetPathFromNameAndFolder( methodName, methodFolder );

                if( _methodsCollection.Table.ContainsKey( methodPath ) )
                {
                    FileInfoObject obj = _methodsCollection.Table[methodPath];
                    if( obj != null )
                        xmlMethod = XmlMethod.CreateFromFile( obj.FileInfo );
                }
                else
                {
                    FileInfo fileInfo = new FileInfo( methodPath );
                    if( fileInfo.Exists )
                        xmlMethod = XmlMethod.CreateFromFile( fileInfo );
                }
            }
            catch( Exception ex )
            {
                string method = methodFolder;
                method += string.IsNullOrEmpty( methodFolder ) ? "" : "\\";
                method += methodName;
                Global.Logger.LogInfo( "Can\'t read method " + method + "\n\n" + ex.Message + "\n\n" + ex.StackTrace );
            }

            return xmlMethod;
        }
        /// <summary>
        /// Full-path form of GetMethod. Unlike the name form, the fallback does not check that the
        /// file exists, so a missing file is reported through the catch block and gives null.
        /// </summary>
        protected XmlMethod GetMethod( string fullPath )
        {
            if( string.IsNullOrEmpty( fullPath ) || !Global.IsValidFilename( fullPath ) )
                return null;

            XmlMethod xmlMethod = null;

            try
            {
                if( _methodsCollection.Table.ContainsKey( fullPath ) )
                {
                    FileInfoObject obj = _methodsCollection.Table[fullPath];
                    if( obj != null )
                        xmlMethod = XmlMethod.CreateFromFile( obj.FileInfo );
                }
                else
                {
                    xmlMethod = XmlMethod.CreateFromFile( new FileInfo( fullPath ) );
                }
            }
            catch( Exception ex )
            {
                Global.Logger.LogInfo( "Can\'t get method " + fullPath + "\n\n" + ex.Message + "\n\n" + ex.StackTrace );
            }

            return xmlMethod;
        }
        public string MethodDirectory
        {
            get
            {
                // Comes from the shared SystemSettings.Only instance, so changes there are seen on
                // the next read.
                return SystemSettings.Only.MethodFilesFolder;
            }
        }
        /// <summary>
        /// Loads by name and folder into LoadedMethod. If the file can't be read, nothing is
        /// assigned. An exception from the LoadedMethod setter is logged, not thrown. The result
        /// comes from MethodLoaded, not from xmlMethod, so it reports the control's state after the
        /// attempt.
        /// </summary>
        public virtual bool LoadMethod( string methodName, string methodFolder )
        {
            XmlMethod xmlMethod = GetMethod( methodName, methodFolder );

            if( xmlMethod != null )
            {
                try
                {
                    LoadedMethod = xmlMethod;
                }
                catch( Exception ex )
                {
                    string method = methodFolder;
                    method += string.IsNullOrEmpty( methodFolder ) ? "" : "\\";
                    method += methodName;
                    Global.Logger.LogInfo( "Can\'t load method " + method + "\n\n" + ex.Message + "\n\n" + ex.StackTrace );
                }
            }

            return MethodLoaded;
        }
        /// <summary>
        /// Full-path form with the same assignment and logging rules as the name form.
        /// </summary>
        public virtual bool LoadMethod( string fullPath )
        {
            XmlMethod xmlMethod = GetMethod( fullPath );

            if( xmlMethod != null )
            {
                try
                {
                    LoadedMethod = xmlMethod;
                }
                catch( Exception ex )
                {
                    Global.Logger.LogInfo( "Can\'t load method " + fullPath + "\n\n" + ex.Message + "\n\n" + ex.StackTrace );
                }
            }

            return MethodLoaded;
        }
        // load configuration settings out of the .config file
        protected virtual int ReadConfigurationFile()
        {
            
            // The base version reads nothing and returns 0; derived instruments replace it.
            return 0;
        }

        // save configuration settings into the .config file
        public virtual void SaveConfiguration()
        {



            // The InstrumentModel key is rewritten only in two cases. When connected it gets the
            // last connected model; when simulating it gets the configured model. Otherwise it
            // keeps its old value. The file is saved only when a config object exists, and
            // _configChanged is cleared only after a successful save.
            try
            {
                if( _config != null )
                {
                    if( Connected )
                        _appSettings.Settings["InstrumentModel"].Value = _lastConnectedModel;
                    else if( _simulateInstrument )
                        _appSettings.Settings["InstrumentModel"].Value = _instrumentModel;

                    Logger.LogInfo( "Save Configuration file as " + _config.FilePath );
                    _config.Save(System.Configuration.ConfigurationSaveMode.Full);
                    _configChanged = false;
                }
            }
            catch( Exception ex )
            {
                // A failed save is logged as an error and swallowed, so callers get no exception
                // and _configChanged stays set.
                Logger.LogError( "Unable to save configuration file: " + ex.Message );
            }
        }

        /// <summary>
        /// Builds a threaded composite logger that writes two files sharing one time stamp, so the
        /// general log and the error log from one session can be paired. The general file takes
        /// info and above. The error file takes only error and above, so every error is written to
        /// both.
        /// </summary>
        protected virtual threadedCompositeLogger CreateLogger()
        {
            string logFilesFolder = SystemSettings.Only.LogFilesFolder;
            
            // Each part is the current local time. Month, day, hour, minute and second are padded
            // to two digits, so a month of 3 becomes "03" and the names sort in time order.
            // DateTime.Now is read separately for each part, so a second boundary between reads
            // can shift the stamp.
            string timeText = string.Format("Log{0}_{1:d2}_{2:d2}_{3:d2}_{4:d2}_{5:d2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 
                DateTime.Now.Minute, DateTime.Now.Second);
            
            // Both file names are built from the LogFilesFolder setting with a backslash
            // separator; the folder is assumed to exist.
            FileLogger fl_log = new FileLogger( logFilesFolder + "\\TalvoTor" + timeText + ".log" );
            FileLogger fl_error = new FileLogger( logFilesFolder + "\\CI_Error_" + timeText + ".log" );

            // make a composite logger
            threadedCompositeLogger composite = new threadedCompositeLogger();

            composite.AddLogger( "fileLog", fl_log );
            composite.AddLogger( "errorLog", fl_error );


            fl_log.SeverityThreshold = LogSeverity.LS_INFO;
            fl_error.SeverityThreshold = LogSeverity.LS_ERROR;

            return composite;
        }
        #endregion
        #region Properties

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool CreateRunNotes { get { return _createRunNotes; } set { _createRunNotes = value; } }

        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public virtual bool RunMethodWithoutStartingOperation { get { return _runMethodWithoutStartingOperation; } set { _runMethodWithoutStartingOperation = value; } }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool UseAsyncEvents { get { return _asyncEvents; } set { _asyncEvents = value; } }

        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public bool AutoConnect { get { return _autoConnect; } 
            set 
            { 
                // Subscribing and unsubscribing follow the flag. _subscribedForDeviceEvents
                // prevents a second subscription, or an unsubscribe when none is active.
                _autoConnect = value;
                if( _autoConnect )
                {
                    if( !_subscribedForDeviceEvents )
                        this.SubscribeForDeviceEvents();
                }
                else
                {
                    if( _subscribedForDeviceEvents )
                        UnsubsribeFromDeviceEvents();
                }
            } 
        }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool SaveMethodHistory
        {
            get { return _saveMethodHistory; }
            set
            {
                // Turning this on creates an empty history collection if none exists but does not
                // preload it; turning it off keeps any existing collection.
                _saveMethodHistory = value;
                if( value && _historyCollection == null )
                    _historyCollection = new MethodHistoryCollection();
            }
        }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool UseMethodEvents { get { return _useMethodEvents; } set { _useMethodEvents = value; } }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool UseMethodsCollection
        {
            get { return _useMethodsCollection; }
            set
            {
                // The flag is always stored. The collection is created, preloaded or dropped only
                // at runtime, never in a designer, so a designer host does not scan method files.
                _useMethodsCollection = value;

                // do this only in the real runtime environment and not for the instrument alone
                if( !this.DesignMode && !HelpUtility.DesignMode )
                {
                    if( _useMethodsCollection )
                    {
                        if( _methodsCollection == null )
                            _methodsCollection = new MethodFileCollection();

                        // Preload always runs headers-only. Afterwards PreloadHeadersOnly is set
                        // to the current PreloadHistoryHeadersOnly value, not to the collection's
                        // previous value.
                        bool oldSetting = _preloadHistoryHeadersOnly;
                        _methodsCollection.PreloadHeadersOnly = true;
                        // Preload is filtered by _instrumentModel, so the model should be set
                        // before this property is turned on.
                        _methodsCollection.Preload( _instrumentModel );
                        _methodsCollection.PreloadHeadersOnly = oldSetting;
                    }
                    else
                    {
                        if( _methodsCollection != null )
                            _methodsCollection.Clear();
                        // Turning the flag off clears and releases the collection, after which
                        // Methods and the other list getters have no collection to read.
                        _methodsCollection = null;
                    }
                }
            }
        }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool UseHistoryCollection
        {
            get { return _useHistoryCollection; }
            set
            {
                // Same runtime-only create, preload or drop sequence as UseMethodsCollection, but
                // history Preload takes no instrument model.
                _useHistoryCollection = value;

                // do this only in the real runtime environment and not for the instrument alone
                if( !this.DesignMode && !HelpUtility.DesignMode )
                {
                    if( _useHistoryCollection )
                    {
                        if( _historyCollection == null )
                            _historyCollection = new MethodHistoryCollection();

                        bool oldSetting = _preloadHistoryHeadersOnly;
                        _historyCollection.PreloadHeadersOnly = true;
                        _historyCollection.Preload();
                        _historyCollection.PreloadHeadersOnly = oldSetting;
                    }
                    else
                    {
                        if( _historyCollection != null )
                            _historyCollection.Clear();
                        _historyCollection = null;
                    }
                }
            }
        }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool UsePlatesCollection 
        { 
            get { return _usePlatesCollection; } 
            set 
            {
                // Plates preload with the collection's own setting; no headers-only switch is
                // applied here.
                _usePlatesCollection = value;

                // do this only in the real runtime environment and not for the instrument alone
                if( !this.DesignMode && !HelpUtility.DesignMode )
                {
                    if( _usePlatesCollection )
                    {
                        if( _platesCollection == null )
                            _platesCollection = new PlateCollection();
                        _platesCollection.Preload();
                    }
                    else
                    {
                        if( _platesCollection != null )
                            _platesCollection.Clear();
                        _platesCollection = null;
                    }
                }
	        } 
        }

        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public virtual bool PreloadHistoryHeadersOnly { get { return _preloadHistoryHeadersOnly; } set { _preloadHistoryHeadersOnly = value; } }
        /// <summary>
        /// This property reads and writes _showMethodErrors.
        /// </summary>
        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool ShowExceedPowerLimitWarning { get { return _showMethodErrors; } set { _showMethodErrors = value; } }

        [System.ComponentModel.Browsable( false ), System.ComponentModel.ReadOnly( true )]
        public virtual string LastConnectedPort { get { return _lastConnectedPort; } }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool SimulateRunTimeData { get { return _simulateRunTimeData; } set { _simulateRunTimeData = value; } }

        [System.ComponentModel.ReadOnly( true ), System.ComponentModel.Browsable( false )]
        public virtual bool SimulateRunTimeErrors { get { return _simulateRunTimeErrors; } set { _simulateRunTimeErrors = value; } }
        #endregion
        #region Hardware Status Requests
        /// <summary>
        /// Changes the stored model only for factory-service users or in simulation, and never to
        /// an empty name. The model is written through WriteInstrumentModel and cached only when
        /// the returned model equals the request under a culture-sensitive, case-sensitive
        /// CompareTo. In the base class the write echoes its input, so an allowed call always
        /// succeeds; an override that reports a different model makes it return false without
        /// changing _instrumentModel.
        /// </summary>
        public bool SetInstrumentModel( string model )
        {
            if( !UserHasFactoryServiceRights() && !SimulateInstrument )
                return false;

            if( string.IsNullOrEmpty( model ) )
                return false;

            string instrumentModel = WriteInstrumentModel( model );
            if( instrumentModel.CompareTo( model ) == 0 )
            {
                _instrumentModel = model;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Each hardware read below returns a neutral default here, 0.0, an empty string or false,
        /// until a derived instrument overrides it.
        /// </summary>
        public virtual string ReadInstrumentModel()
        {
            return "";
        }

        public virtual double ReadBathTemperature()
        {
            return 0.0;
        }
        public virtual double ReadCalibrationImpedance()
        {
            return 0.0;
        }
        public virtual string ReadControllerBoardSerialNumber()
        {
            return "";
        }
        public virtual string ReadControllerFirmwareRevision()
        {
            return "";
        }
        public virtual double ReadCyclesPerBurst()
        {
            return 0.0;
        }
        public virtual string ReadDegasPumpSerialNumber()
        {
            return "";
        }
        public virtual double ReadDegasPumpSpeed()
        {
            return 0.0;
        }
        public virtual double ReadDegasPumpSpeedSetpoint()
        {
            return 0.0;
        }
        public virtual bool ReadDoorLightOn()
        {
            return false;
        }
        public virtual double ReadDuration()
        {
            return 0.0;
        }
        public virtual double ReadDutyFactor()
        {
            return 0.0;
        }
        public virtual bool ReadFirmwareOutOfDate()
        {
            return false;
        }
        public virtual double ReadFountainPumpSpeed()
        {
            return 0.0;
        }
        public virtual double ReadFountainPumpSpeedSetpoint()
        {
            return 0.0;
        }
        public virtual double ReadFrequencySweepExcursion()
        {
            return 0.0;
        }
        public virtual double ReadFrequencySweepPeriod()
        {
            return 0.0;
        }
        public virtual bool ReadInstrumentLightOn()
        {
            return false;
        }
        /// <summary>
        /// The base version ignores the default it is given.
        /// </summary>
        public virtual string ReadInstrumentModel( string defaultInstrumentModel )
        {
            return "";
        }
        public virtual string ReadInstrumentSerialNumber()
        {
            return "";
        }
        public virtual double ReadIntensity()
        {
            return 0.0;
        }
        public virtual bool ReadMotorsEnabled()
        {
            return false;
        }
        public virtual double ReadPeakIncidentPower()
        {
            return 0.0;
        }
        public virtual double ReadPower()
        {
            return 0.0;
        }
        public virtual string ReadPowerBoardFirmwareRevision()
        {
            return "";
        }
        public virtual string ReadPowerBoardSerialNumber()
        {
            return "";
        }
        public virtual double ReadPumpOnTime()
        {
            return 0.0;
        }
        public virtual double ReadTransducerFrequency()
        {
            return 0.0;
        }
        public virtual double ReadTransducerImpedance()
        {
            return 0.0;
        }
        public virtual string ReadTransducerModel()
        {
            return "";
        }
        public virtual double ReadTransducerOnTime()
        {
            return 0.0;
        }
        public virtual string ReadTransducerSerialNumber()
        {
            return "";
        }
        public virtual bool ReadTreatmentIsDone()
        {
            return false;
        }
        /// <summary>
        /// Unlike the other reads, these two return fixed non-zero values, 20.0 and 1.0, in the
        /// base class.
        /// </summary>
        public virtual double ReadTemperatureControlSetpoint( )
        {
            return 20.0;
        }
        public virtual double ReadAcousticEfficiency()
        {
            return 1.0;
        }
        /// <summary>
        /// Echoes the requested model, which is what lets SetInstrumentModel succeed in the base
        /// class.
        /// </summary>
        protected virtual string WriteInstrumentModel( string newModel )
        {
            return newModel;
        }
        #endregion

        #region Service Methods
        #region Firmware

        /// <summary>
        /// Finds the highest numeric folder name under the Firmware folder next to the application
        /// folder, that is, in the parent of the startup path. A missing startup or Firmware folder
        /// gives 0.
        /// </summary>
        public int GetHighestInstalledRevisionNumber()
        {
            DirectoryInfo directoryInfo = new DirectoryInfo( Application.StartupPath );
            if( !directoryInfo.Exists )
                return 0;

            DirectoryInfo directoryInfo2 = directoryInfo.Parent;
            string s = directoryInfo2.FullName + "\\Firmware\\";

            directoryInfo = new DirectoryInfo( s );
            if( !directoryInfo.Exists )
                return 0;

            int maxDirectoryNumber = 0;
            // Folder names that do not parse as integers are skipped. For example, folders "3",
            // "12" and "beta" give 12. Because the maximum starts at 0, zero or negative names
            // never win, and a folder holding none but those gives 0.
            DirectoryInfo[] dirs = directoryInfo.GetDirectories();
            if( dirs != null && dirs.Length > 0 )
            {
                foreach( DirectoryInfo dir in dirs )
                {
                    int number = maxDirectoryNumber;
                    // TryParse overwrites number whether or not it succeeds, so its starting value
                    // is never used.
                    if( int.TryParse( dir.Name, out number ) )
                    {
                        if( number > maxDirectoryNumber )
                            maxDirectoryNumber = number; // found a newer revision
                    }
                }
            }

            return maxDirectoryNumber;
        }
        #endregion
        #endregion
        #region Operations
        /// <summary>
        /// Replaces the current method with a new one named DefaultMethod and sets its Instrument
        /// to this control.
        /// </summary>
        protected virtual void CreateDefaultMethod()
        {
            _currentMethod = new InstrumentMethod( "DefaultMethod" );
            _currentMethod.Instrument = this;
        }
        //This next method is meant to centralize all of the script steps that are create for the script engine.
        public static ScriptStep CreateScriptStep( string type )
        {
            // Step creation is handed to ScriptFactory, which decides which type strings it
            // accepts.
            return ScriptFactory.Create(type);
        }
        /// <summary>
        /// Maps a step type name to a new run step by exact, case-sensitive string match. "Script"
        /// and "Repeat" both produce a GroupRunStep. Any name not listed gives null, so callers
        /// must handle a null result.
        /// </summary>
        public static RunStep CreateRunStep( string scriptStepType )
        {
            RunStep instance = null;
            if( scriptStepType == "Script" )
            {
                GroupRunStep runScript = new GroupRunStep();
                instance = runScript;
            }
            else if( scriptStepType == "Repeat" )
            {
                GroupRunStep runScript = new GroupRunStep();
                instance = runScript;
            }
            else if( scriptStepType == "Delay" )
            {
                DelayRunStep delayRunStep = new DelayRunStep();
                instance = delayRunStep;
            }
            else if( scriptStepType == "Prompt" )
            {
                MessagePromptRunStep messagePromptRunStep = new MessagePromptRunStep();
                instance = messagePromptRunStep;
            }
            else if( scriptStepType == "Treatment" )
            {
                TreatmentRunStep treatmentRunStep = new TreatmentRunStep();
                instance = treatmentRunStep;
            }
            else if( scriptStepType== "SampleProcessingStep" )
            {
                ProcessRunStep processRunStep = new ProcessRunStep();
                instance = processRunStep;
            }

            return instance;
        }

        /// <summary>
        /// The base version does nothing; RunMethod calls it before every run so an override can
        /// apply the fan setting to the hardware.
        /// </summary>
        public virtual void SetFanFailIsFatal( bool fatal )
        {
        }

        /// <summary>
        /// Starts the loaded method. In Disconnect mode it returns NoError without running
        /// anything. Otherwise it applies the fan-fail setting first and then either runs the
        /// script engine directly, when RunMethodWithoutStartingOperation is set, or goes through
        /// StartOperation. The value returned reports only the start, not the end of the run.
        /// </summary>
        public virtual genericStepError RunMethod()
        {
            if( InstrumentMode == InstrumentModeOption.Disconnect )
                return StepError.NoError;

            SetFanFailIsFatal( _fanFailIsFatal );
            if( _runMethodWithoutStartingOperation )
                return _theScriptEngine.Run();

            return StartOperation();
        }
        public virtual genericStepError RunMethod( bool useScript )
        {
            // The flag is stored before running and stays set for later calls to RunMethod().
            _useScript = useScript;
            return RunMethod();
        }
        /// <summary>
        /// Runs the method and blocks the caller until it finishes, while keeping the user
        /// interface responsive.
        /// </summary>
        public virtual genericStepError RunMethodAndWait()
        {
            return RunMethodAndWait(_useScript);
        }

        #endregion
    }
}
