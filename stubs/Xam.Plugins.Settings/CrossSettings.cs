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
        static string Path => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "settings.json");

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return Load().TryGetValue(key, out var value) ? bool.Parse(value) : defaultValue;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return AddOrUpdateValue(key, value.ToString());
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            var values = Load();
            values[key] = value;
            File.WriteAllText(Path, JsonConvert.SerializeObject(values, Formatting.Indented));
            return true;
        }

        static Dictionary<string, string> Load()
        {
            return File.Exists(Path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path))
                : new Dictionary<string, string>();
        }
    }
}
