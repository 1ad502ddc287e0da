// Stand-in for the Xam.Plugins.Settings package: the app's settings, kept as JSON in
// settings.json in the app's data folder (LocalApplicationData, which the phone stand-in points
// at its --data folder), so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static Settings Current { get; } = new Settings();
    }

    public class Settings
    {
        readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "settings.json");
        readonly Dictionary<string, string> values;

        public Settings()
        {
            values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return values.TryGetValue(key, out var value) ? bool.Parse(value) : defaultValue;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return AddOrUpdateValue(key, value.ToString());
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            values[key] = value;
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
            return true;
        }
    }
}
