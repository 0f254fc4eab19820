/*
 * Binds an on/off setting, mirrors it into a static flag that the laser getter postfix checks on
 * every call, and applies all Harmony patches in this assembly. Load seeds the flag and subscribes
 * before patching. If patching throws, it unpatches, unsubscribes and clears the flag before
 * rethrowing. Unload undoes the same steps.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.NET.Common;
using HarmonyLib;

namespace UserspaceLaserSync;

[BepInPlugin(PluginGuid, PluginName, PluginVersion)]
public sealed class Plugin : BasePlugin
{
    public const string PluginGuid = "dev.dratenor.UserspaceLaserSync";
    public const string PluginName = "UserspaceLaserSync";
    public const string PluginVersion = "1.0.1";

    private Harmony? _harmony;
    private ConfigEntry<bool>? _enabled;

    public override void Load()
    {
        _enabled = Config.Bind(
            "General",
            "Enabled",
            defaultValue: true,
            "Enable userspace laser synchronization. Changes apply immediately. When disabled, Resonite's original laser behavior is preserved.");
        _enabled.SettingChanged += OnEnabledChanged;
        // Seeds the flag from the stored value, because the handler above runs only on later
        // changes.
        LaserSyncRuntime.SetEnabled(_enabled.Value);

        _harmony = new Harmony(PluginGuid);

        try
        {
            _harmony.PatchAll(typeof(Plugin).Assembly);
        }
        catch
        {
            // Rolls back any patches applied before the failure.
            _harmony.UnpatchSelf();
            _enabled.SettingChanged -= OnEnabledChanged;
            LaserSyncRuntime.SetEnabled(false);
            _enabled = null;
            throw;
        }

        Log.LogInfo($"{PluginName} loaded. Enabled: {_enabled.Value}.");
    }

    private void OnEnabledChanged(object? sender, System.EventArgs args)
    {
        // A null entry means unloaded or a failed load, so it counts as disabled.
        LaserSyncRuntime.SetEnabled(_enabled?.Value ?? false);
    }

    public override bool Unload()
    {
        if (_enabled is not null)
        {
            _enabled.SettingChanged -= OnEnabledChanged;
        }

        // Clearing the flag first makes a postfix that is still reachable leave the original
        // result.
        LaserSyncRuntime.SetEnabled(false);
        _harmony?.UnpatchSelf();
        _enabled = null;
        return true;
    }
}

internal static class LaserSyncRuntime
{
    /// <summary>
    /// Volatile, so a write from the settings path is seen by patched getters on other threads.
    /// </summary>
    private static volatile bool _enabled;

    internal static bool IsSyncEnabled => _enabled;

    internal static void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }
}
