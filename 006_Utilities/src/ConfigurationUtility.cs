using System;
using System.Configuration;

namespace Utilities
{
	/// <summary>
	/// Summary description for ConfigurationUtility.
	/// </summary>
	public class ConfigurationUtility
	{
        private Configuration config_ = null;
		 
	    private const string  appSettingName = "appSettings";


		public ConfigurationUtility()
		{
			try
			{
				config_ = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public ConfigurationUtility(ConfigurationUserLevel userLevel)
		{
			try
			{
				config_ = ConfigurationManager.OpenExeConfiguration(userLevel);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Read the value of a specific key in appSettings of current configuration file.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public string GetAppSetting(string key)
		{
			return GetSetting(appSettingName,key);
		}

		/// <summary>
		/// Read the specific key value in the specific section of current configuration file.
		/// </summary>
		/// <param name="sectionName">section name</param>
		/// <param name="key"></param>
		/// <returns></returns>
		public string GetSetting(string sectionName, string key)
		{
			System.Diagnostics.Debug.Assert(config_!= null);
            string result = null;
            var section = (AppSettingsSection)config_.GetSection(sectionName);
			
			if( section != null)
			{
				if(section.Settings[key] != null)
					result = section.Settings[key].Value;
			}
			return result;
		}		

		/// <summary>
		/// Add a key in appSettings of current configuration file.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="keyValue"></param>
		/// <returns></returns>
		public bool AddAppSetting(string key, string keyValue)
		{
			return AddSetting(appSettingName, key, keyValue);
		}
		
		/// <summary>
		/// Add a key in the specific section of current configuration file.
		/// </summary>
		/// <param name="sectionName"></param>
		/// <param name="key"></param>
		/// <param name="keyValue"></param>
		/// <returns></returns>
		public bool AddSetting(string sectionName, string key, string keyValue)
		{
			System.Diagnostics.Debug.Assert(config_!= null);
            var section = (AppSettingsSection)config_.GetSection(sectionName);

			if( section != null )
			{
				if ((section.Settings[key]) == null)
				{
					section.Settings.Add(key,keyValue);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Set the value of a existent key in appSettings of the current configuration file.
		/// If the key is not avaiable, the key value are added.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="keyValue"></param>
		/// <returns></returns>
		public bool SetAppSetting(string key, string keyValue)
		{
			return SetSetting(appSettingName, key, keyValue);
		}

		/// <summary>
		///  Set the value of a existent key in the specific section of the current configuration file.
		/// If the key is not avaiable, the key value are added.
		/// </summary>
		/// <param name="sectionName"></param>
		/// <param name="key"></param>
		/// <param name="keyValue"></param>
		/// <returns></returns>
		public bool SetSetting(string sectionName, string key, string keyValue)
		{
			System.Diagnostics.Debug.Assert(config_!= null);
            var section = (AppSettingsSection)config_.GetSection(sectionName);

			if( section != null)
			{
				if ((section.Settings[key]) != null)
				{
					section.Settings[key].Value = keyValue;
					return true;
				}
				else
					return AddSetting(sectionName, key, keyValue);
			}
			return false;
		}

		public bool Save(bool saveAll)
		{
			System.Diagnostics.Debug.Assert(config_!= null);

			try
			{
				if (saveAll)
					config_.Save(ConfigurationSaveMode.Full,true);
				else
					config_.Save(ConfigurationSaveMode.Modified);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
	}
}
