// Stand-in for the Plugin.Settings package, which no registry here serves: a key/value store kept
// as JSON in settings.json in the app's personal folder, re-read on each get and written on each set.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        /// <summary>
        /// Worked out on each use, since HOME may change between app starts.
        /// </summary>
        private static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "settings.json");
            }
        }

        private static JObject Load()
        {
            return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            var value = Load()[key];
            return value == null ? defaultValue : value.ToObject<T>();
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            var values = Load();
            values[key] = new JValue(value);
            File.WriteAllText(FilePath, values.ToString());
            return true;
        }
    }
}
