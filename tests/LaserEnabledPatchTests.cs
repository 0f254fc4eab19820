/*
 * Checks that the loaded plugin makes each local Userspace hand's LaserEnabled report the focused
 * world's local hand on the same side. Each hand falls back to its own stored value when the
 * plugin is disabled or unloaded, or when there is nothing valid to follow. The constructor gives
 * the two worlds opposite laser states, so a followed result always differs from the original.
 */
using System;
using FrooxEngine;
using Renderite.Shared;
using Xunit;

namespace UserspaceLaserSync.Tests;

/// Patches are process-wide, so all tests stay in this one class, which runs them one at a time.
/// The Userspace lasers start opposite to the focused world's.
public sealed class LaserEnabledPatchTests : IDisposable
{
    private readonly Plugin _plugin = new();
    private readonly Engine _engine = new();
    private readonly World _userspace, _focused;
    private readonly InteractionHandler _left, _right, _focusedLeft;

    public LaserEnabledPatchTests()
    {
        _userspace = Userspace.UserspaceWorld = new World(_engine);
        _focused = _engine.WorldManager.FocusedWorld = new World(_engine);
        _left = Hand(_userspace.LocalUser, Chirality.Left, laser: false);
        _right = Hand(_userspace.LocalUser, Chirality.Right, laser: true);
        _focusedLeft = Hand(_focused.LocalUser, Chirality.Left, laser: true);
        Hand(_focused.LocalUser, Chirality.Right, laser: false);
        // Load runs after the hands hold their own values; the setting test shows changes take
        // effect without reloading.
        _plugin.Load();
    }

    public void Dispose() => _plugin.Unload();

    private static InteractionHandler Hand(User user, Chirality side, bool laser)
    {
        var handler = new InteractionHandler(user, side) { ActiveTool = new UserspacePointer() };
        // Writes the backing field, so the stored value is set without going through the getter.
        handler._laserEnabled.Value = laser;
        return handler;
    }

    /// <summary>
    /// Reads through the getter, giving (true, false) while following and (false, true) otherwise.
    /// </summary>
    private (bool, bool) Lasers() => (_left.LaserEnabled, _right.LaserEnabled);

    [Fact]
    public void Load_EachHandFollowsFocusedHandOfSameSide() => Assert.Equal((true, false), Lasers());

    [Fact]
    public void EnabledSetting_AppliesAtOnce()
    {
        // Binding the same section and key returns the entry the plugin already uses, so changing
        // it switches the live setting.
        var enabled = _plugin.Config.Bind("General", "Enabled", true, "");
        enabled.Value = false;
        Assert.Equal((false, true), Lasers());
        enabled.Value = true;
        Assert.Equal((true, false), Lasers());
    }

    [Fact]
    public void Unload_RestoresOriginal()
    {
        _plugin.Unload();
        Assert.Equal((false, true), Lasers());
    }

    [Theory]
    [InlineData("none")]
    [InlineData("destroyed")]
    [InlineData("userspace")]
    [InlineData("removed hand")]
    [InlineData("no hand")]
    [InlineData("remote hand")]
    public void NothingToFollowInFocus_KeepsOriginal(string focus)
    {
        var world = new World(_engine);
        if (focus == "remote hand")
            world.LocalUser.Root.Register(Hand(new User(world), Chirality.Left, laser: true));
        // Each case breaks one link, and the left hand then reports its own false.
        _focused.IsDestroyed = focus == "destroyed";
        _focusedLeft.IsRemoved = focus == "removed hand";
        _engine.WorldManager.FocusedWorld = focus switch
        {
            "none" => null,
            "userspace" => _userspace,
            "no hand" or "remote hand" => world,
            _ => _focused,
        };
        Assert.False(_left.LaserEnabled);
    }

    [Theory]
    [InlineData("removed")]
    [InlineData("remote")]
    [InlineData("other world")]
    public void HandlerNotLocalInUserspace_KeepsOriginal(string kind)
    {
        InteractionHandler handler = kind switch
        {
            "removed" => _left,
            "remote" => Hand(new User(_userspace), Chirality.Left, laser: false),
            _ => Hand(new World(_engine).LocalUser, Chirality.Left, laser: false),
        };
        // Only the first case uses the removed flag; the other two fail because the hand's user is
        // not Userspace's local user.
        handler.IsRemoved = kind == "removed";
        Assert.False(handler.LaserEnabled);
    }

    [Fact]
    public void LaserToolOtherThanPointer_KeepsBeamOnWhileFocusedOff()
    {
        _right._laserEnabled.Value = false;
        // A laser tool that is not a UserspacePointer keeps the beam on, even though the stored
        // value and the focused right hand are both false.
        _right.ActiveTool = new Tool { UsesLaser = true };
        Assert.True(_right.LaserEnabled);
    }
}
