/*
 * Writes one appSettings entry into the config file named after the entry assembly, opened through
 * an explicit file map, and reads entries through ConfigurationManager.AppSettings. After a write,
 * RefreshSection makes the next read reload appSettings from disk instead of using the cached
 * section.
 */
using System.Configuration;
using System.Reflection;

namespace VelmeVel.ViewModelHelper
{
    public static class SettingsHelper
    {
        public static ExeConfigurationFileMap configFileMap = null;
        public static Configuration config = null;//专门读特定的xml时
        /// <summary>
        /// For an entry assembly named Foo this is Foo, so configFile becomes Foo.exe.config.
        /// </summary>
        public static string appPath = System.IO.Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
         /// <summary>
        /// 程序配置文件
        /// </summary>
        public static string configFile = appPath + ".exe.config";

        public static void WriteSettings(string SettingName, string SttingValue)
        {
            //读默认配置文件的修改方式会出错，因为在debug下会有 xxx.vshost.exe.config
            configFileMap = new ExeConfigurationFileMap { ExeConfigFilename = configFile };
            config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            // The value is replaced whenever the key already exists; a missing key goes through
            // Add instead.
            if (config.AppSettings.Settings[SettingName] != null)
            {
                config.AppSettings.Settings[SettingName].Value = SttingValue;             
            }
            else
            {
                config.AppSettings.Settings.Add(SettingName, SttingValue);
            }
            // Modified mode writes only the settings that changed.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");

            // Both static fields are cleared after each write, so they hold a value only while
            // WriteSettings runs.
            config = null;
            configFileMap = null;
        }

        public static string ReadSetting(string SettingName)
        {
            return ConfigurationManager.AppSettings[SettingName];
        }
    }
}
