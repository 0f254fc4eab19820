using System;
using FrooxEngine;
using HarmonyLib;
using Renderite.Shared;

namespace UserspaceLaserSync;

/// <summary>
/// Drives the local Userspace laser from the synchronized laser state of the
/// matching hand's local handler in the focused foreign world.
/// </summary>
[HarmonyPatch(typeof(InteractionHandler), nameof(InteractionHandler.LaserEnabled), MethodType.Getter)]
internal static class LaserEnabledPatch
{
    /// <summary>
    /// Cached static predicates avoid allocating a delegate on every getter call. Removed handlers
    /// never match, so a torn-down handler is not mirrored.
    /// </summary>
    private static readonly Predicate<InteractionHandler> LeftHand =
        static handler => !handler.IsRemoved && handler.Side.Value == Chirality.Left;

    private static readonly Predicate<InteractionHandler> RightHand =
        static handler => !handler.IsRemoved && handler.Side.Value == Chirality.Right;

    [HarmonyPostfix]
    private static void Postfix(InteractionHandler __instance, ref bool __result)
    {
        // When disabled, the original getter result stands unchanged.
        if (!LaserSyncRuntime.IsSyncEnabled) return;

        // Do not alter foreign remote-player handlers, nor affect any lasers
        // when the focused world is Userspace itself.
        if (__instance.IsRemoved ||
            !__instance.IsUnderLocalUser ||
            __instance.World != Userspace.UserspaceWorld)
        {
            return;
        }

        // Act only while some world other than Userspace has focus. No focus or a destroyed world
        // leaves the original result.
        World? focusedWorld = __instance.Engine.WorldManager.FocusedWorld;
        if (focusedWorld is null ||
            focusedWorld.IsDestroyed ||
            focusedWorld == __instance.World)
        {
            return;
        }

        Predicate<InteractionHandler>? handPredicate = __instance.Side.Value switch
        {
            Chirality.Left => LeftHand,
            Chirality.Right => RightHand,
            _ => null,
        };
        // Handlers with neither side are left unchanged.
        if (handPredicate is null) return;

        InteractionHandler? currentHandler =
            focusedWorld.LocalUser?.Root?.GetRegisteredComponent(handPredicate);
        // Mirror only the local user's own handler, never a remote player's.
        if (currentHandler is null || !currentHandler.IsUnderLocalUser) return;

        var activeTool = __instance.ActiveTool;
        // A laser-using tool other than UserspacePointer still keeps the beam on. With the focused
        // beam off, such a tool gives true, while UserspacePointer alone follows the focused
        // world.
        __result = currentHandler._laserEnabled.Value ||
            (activeTool is not UserspacePointer && activeTool?.UsesLaser == true);
    }
}
