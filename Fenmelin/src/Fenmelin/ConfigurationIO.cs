using System;
using System.Configuration;

namespace Fenmelin
{
    /// <summary>
    /// Reads and writes the appSettings of the running program's .config file, the same file that
    /// log4net and ConfigurationManager read. The file is opened on each call, so a value written
    /// here is read back at once.
    /// </summary>
    public static class ConfigurationIO
    {
        private static Configuration Open()
        {
            var file = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            return ConfigurationManager.OpenMappedExeConfiguration(file, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// Returns the value of the key, or null when the .config has no such key.
        /// </summary>
        public static string getConfigurationSetting(string key)
        {
            KeyValueConfigurationElement setting = Open().AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        /// <summary>
        /// Stores the value in the program's .config file, adding the key when it is missing.
        /// </summary>
        public static void setConfigurationSetting(string key, string value)
        {
            Configuration config = Open();
            if (config.AppSettings.Settings[key] == null)
                config.AppSettings.Settings.Add(key, value);
            else
                config.AppSettings.Settings[key].Value = value;
            config.Save(ConfigurationSaveMode.Modified);
        }
    }
}
