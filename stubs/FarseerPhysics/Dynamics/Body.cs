// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Unlike the library's BodyType, this enum has no Kinematic member.
    /// </summary>
    public enum BodyType
    {
        Static,
        Dynamic
    }

    public class Body
    {
        private bool enabled = true;

        internal Body(World world, Vector2 position)
        {
            World = world;
            Position = position;
            BodyType = BodyType.Static;
            SleepingAllowed = true;
            FixtureList = new List<Fixture>();
            world.AddBody(this);
        }

        public World World { get; private set; }

        public Vector2 Position { get; set; }

        public float Rotation { get; set; }

        public Vector2 LinearVelocity { get; set; }

        public BodyType BodyType { get; set; }

        public bool IgnoreGravity { get; set; }

        public bool SleepingAllowed { get; set; }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                if (enabled == value)
                {
                    return;
                }
                enabled = value;
                if (!value)
                {
                    World.DropContacts(this);
                }
            }
        }

        public ContactEdge ContactList { get; internal set; }

        public List<Fixture> FixtureList { get; private set; }
    }
}
