// Stand-in for the BepInEx loader's API: only the members the plug-in calls. Settings are kept in
// memory and the log goes to the console.
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) { }
    }
}

namespace BepInEx.NET.Common
{
    public abstract class BasePlugin
    {
        public ConfigFile Config { get; } = new();
        public ManualLogSource Log { get; } = new();
        public abstract void Load();
        public virtual bool Unload() => false;
    }
}

namespace BepInEx.Configuration
{
    public sealed class ConfigFile
    {
        private readonly Dictionary<(string, string), object> _entries = new();

        /// Binding a section and key again returns the entry bound first.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            if (!_entries.TryGetValue((section, key), out object? entry))
                _entries[(section, key)] = entry = new ConfigEntry<T>(defaultValue);
            return (ConfigEntry<T>)entry;
        }
    }

    public sealed class ConfigEntry<T>
    {
        private T _value;

        internal ConfigEntry(T value) => _value = value;

        public event EventHandler? SettingChanged;

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
        public void LogInfo(object data) => Console.WriteLine($"[Info] {data}");
    }
}
