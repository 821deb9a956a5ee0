using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace Utilities
{
    public class SystemMaintainSettings
    {
        #region Attributes
        private const int DefaultWatchdogHaltThread = 2;

        private string lastModifiedBy_ = string.Empty;
        private int WatchdogHaltThreshold_ = DefaultWatchdogHaltThread;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Singleton
        /// </summary>
        public static SystemMaintainSettings Only
        {
            get
            {
                if (only_ == null)
                {
                    only_ = new SystemMaintainSettings();
                    if (HelpUtility.DesignMode)
                        return only_;

                    //This method is only here to provide compatibility with previous
                    //releases.
                    only_.SetDefaultValues();

                    only_.Load();
                }
                return only_;
            }
        }

        private void Load ()
        {
            if (!System.IO.Directory.Exists(SystemSettings.GetApplicationDataPath()))
                System.IO.Directory.CreateDirectory(SystemSettings.GetApplicationDataPath());

            string filePath = System.IO.Path.Combine(SystemSettings.GetApplicationDataPath(), FileName);
            if (File.Exists(filePath))
            {
                SystemMaintainSettings tempSettings = (SystemMaintainSettings)Utilities.XmlUtils.DeserializeFromFile(GetType(), filePath);
                this.LastModifiedBy = tempSettings.LastModifiedBy;
                this.WatchdogHaltThreshold = tempSettings.WatchdogHaltThreshold;
            }
        }


        public void SetDefaultValues()
        {
            WatchdogHaltThreshold = DefaultWatchdogHaltThread;
        }

        /// <summary>
        /// Gets or sets the last time the system was modified by the operator
        /// </summary>
        [XmlAttribute( AttributeName = "LastModifiedBy" )]
        public string LastModifiedBy
        {
            get
            {
                return lastModifiedBy_;
            }
            set
            {
                lastModifiedBy_ = value;
            }
        }

        /// <summary>
        /// Gets or sets the watchdog halt threshold.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "WatchdogHaltThreshold")]
        public int WatchdogHaltThreshold
        {
            get
            {
                return WatchdogHaltThreshold_;
            }
            set
            {
                WatchdogHaltThreshold_ = value;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Writes the settings to the settings file.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool WriteToFile()
        {
            try
            {
                // Check to see if the file exists - create it if not
                string filePath = System.IO.Path.Combine(SystemSettings.GetApplicationDataPath(), FileName);
                if (!File.Exists(filePath))
                {
                    FileStream outFile = File.Create(filePath);
                    outFile.Close();
                }
                this.LastModifiedBy = DateTime.Now.ToString();
                Utilities.XmlUtils.SerializeToFile(this, filePath);
            }
            catch (System.Exception eException)
            {
                MessageBox.Show("Failed to write to file" + eException.Message, "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="o"></param>
        /// <returns>True if o is a SystemMaintainSettings with the same values.</returns>
        public override bool Equals(object o)
        {
            if ((o == null) || (o.GetType() != this.GetType()))
            {
                return false;
            }
            // at this point we know that 'o' is non-null and is a SystemMaintainSettings object
            SystemMaintainSettings rsTemp = o as SystemMaintainSettings;

            return ( this.LastModifiedBy.Equals( rsTemp.LastModifiedBy ) &&
                   WatchdogHaltThreshold == rsTemp.WatchdogHaltThreshold );
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>Returns a hash code for this instance.</returns>
        public override int GetHashCode()
        {
            return (LastModifiedBy.GetHashCode()
                + this.WatchdogHaltThreshold.GetHashCode());
        }

        #endregion
        static string FileName = "MaintainConfig.dat";
        static SystemMaintainSettings only_ = null;

    }
}
