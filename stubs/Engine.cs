// Stand-in for the engine: plain worlds, users and interaction handlers with only what the plug-in
// reads. It renders and synchronizes nothing; the host sets its state.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Renderite.Shared;

namespace Renderite.Shared
{
    public enum Chirality { Left, Right }
}

namespace FrooxEngine
{
    public sealed class Engine
    {
        public WorldManager WorldManager { get; } = new();
    }

    public sealed class WorldManager
    {
        public World? FocusedWorld { get; set; }
    }

    public static class Userspace
    {
        public static World? UserspaceWorld { get; set; }
    }

    public sealed class World
    {
        public World(Engine engine) => (Engine, LocalUser) = (engine, new User(this));

        public Engine Engine { get; }
        public User LocalUser { get; }
        public bool IsDestroyed { get; set; }
    }

    public sealed class User(World world)
    {
        public World World { get; } = world;
        public UserRoot Root { get; } = new();
    }

    public sealed class UserRoot
    {
        private readonly List<Component> _components = new();

        public void Register(Component component) => _components.Add(component);

        public T? GetRegisteredComponent<T>(Predicate<T> match) where T : Component
        {
            foreach (Component component in _components)
                if (component is T found && match(found)) return found;
            return null;
        }
    }

    /// A component registers under the root of the user who made it.
    public abstract class Component
    {
        protected Component(User owner) => (Owner = owner).Root.Register(this);

        public User Owner { get; }
        public World World => Owner.World;
        public Engine Engine => World.Engine;
        public bool IsRemoved { get; set; }
        public bool IsUnderLocalUser => Owner == World.LocalUser;
    }

    public sealed class Sync<T>
    {
        public T Value { get; set; } = default!;
    }

    public class Tool
    {
        public bool UsesLaser { get; init; }
    }

    public sealed class UserspacePointer : Tool
    {
        public UserspacePointer() => UsesLaser = true;
    }

    public sealed class InteractionHandler : Component
    {
        public readonly Sync<Chirality> Side = new();
        public readonly Sync<bool> _laserEnabled = new();

        public InteractionHandler(User owner, Chirality side) : base(owner) => Side.Value = side;

        public Tool? ActiveTool { get; set; }

        // Kept out of line so that the Harmony postfix runs at every call.
        public bool LaserEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get => _laserEnabled.Value; }
    }
}
