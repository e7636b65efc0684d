// Stand-in for Xam.Plugins.Settings (not served here): the app's key/value settings store, kept
// as a JSON file in the user's local application data folder (velvonia/settings.json), so it
// outlives the process as a phone's does. The file is read on every call and written on every
// change; deleting it resets the settings. A null value removes the key.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool Contains(string key);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        static readonly ISettings current = new FileSettings();

        public static ISettings Current => current;
    }

    class FileSettings : ISettings
    {
        static readonly object gate = new object();

        public static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "velvonia", "settings.json");

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (gate)
                return Read().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (gate)
            {
                var values = Read();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Write(values);
                return true;
            }
        }

        public bool Contains(string key)
        {
            lock (gate)
                return Read().ContainsKey(key);
        }

        static Dictionary<string, string> Read()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                ?? new Dictionary<string, string>();
        }

        // Written to a temporary file first and then swapped in, so another process never reads half a file.
        static void Write(Dictionary<string, string> values)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(values, Formatting.Indented));
            if (File.Exists(path))
                File.Replace(temp, path, null);
            else
                File.Move(temp, path);
        }
    }
}
