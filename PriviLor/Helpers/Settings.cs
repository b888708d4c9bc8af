using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace PriviLor.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// One key holds the whole serialized auth token, so each write replaces the previous
        /// token.
        /// </summary>
        private const string SettingsKey = "settings_key";
        /// <summary>
        /// Returned when nothing has been saved; callers check for empty before deserializing.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

        #endregion


        /// <summary>
        /// General settings we might want to save in the app settings/user defaults lke authtoken
        /// </summary>
        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }

        /// <summary>
        /// False until set, and kept under its own key apart from the token.
        /// </summary>
        public static bool BiometricSetting
        {
            get
            {
                return AppSettings.GetValueOrDefault("bioSetting", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("bioSetting", value);
            }
        }
    }
}
