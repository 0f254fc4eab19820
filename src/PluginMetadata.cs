/*
 * Plugin identity constants; the name and version match Plugin, but GUID differs from
 * Plugin.PluginGuid.
 */
namespace UserspaceLaserSync;

public static class PluginMetadata
{
    public const string GUID = "UserspaceLaserSync";
    public const string NAME = "UserspaceLaserSync";
    public const string VERSION = "1.0.1";
    public const string AUTHORS = "dratenor";
    public const string REPOSITORY_URL = "";
}
