// Does the host's part: a stand-in engine with Userspace and a focused world, the plug-in loaded as
// the loader loads it, and each Userspace hand's laser printed after every step.
using System;
using FrooxEngine;
using Renderite.Shared;
using UserspaceLaserSync;

var engine = new Engine();
var userspace = Userspace.UserspaceWorld = new World(engine);
var focused = engine.WorldManager.FocusedWorld = new World(engine);
var left = new InteractionHandler(userspace.LocalUser, Chirality.Left) { ActiveTool = new UserspacePointer() };
var right = new InteractionHandler(userspace.LocalUser, Chirality.Right) { ActiveTool = new UserspacePointer() };
new InteractionHandler(focused.LocalUser, Chirality.Left)._laserEnabled.Value = true;
new InteractionHandler(focused.LocalUser, Chirality.Right);
void Print(string step) => Console.WriteLine($"{step}: left laser {left.LaserEnabled}, right laser {right.LaserEnabled}");

var plugin = new Plugin();
plugin.Load();
Print("Loaded");
var enabled = plugin.Config.Bind("General", "Enabled", true, "");
enabled.Value = false;
Print("Disabled");
enabled.Value = true;
Print("Enabled");
plugin.Unload();
Print("Unloaded");
