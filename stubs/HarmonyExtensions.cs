// Stand-in for UnpatchSelf, which the served Lib.Harmony lacks: removes this instance's patches only.
namespace HarmonyLib;

public static class HarmonyExtensions
{
    public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
}
