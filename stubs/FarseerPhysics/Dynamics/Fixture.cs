// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    [Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1 << 0, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3,
        All = int.MaxValue
    }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public class CollisionFilter
    {
        internal CollisionFilter()
        {
            CollisionCategories = Category.Cat1;
            CollidesWith = Category.All;
        }

        public Category CollisionCategories { get; set; }

        public Category CollidesWith { get; set; }
    }

    public class Fixture
    {
        internal Fixture(Body body, Shape shape)
        {
            Body = body;
            Shape = shape;
            CollisionFilter = new CollisionFilter();
            body.FixtureList.Add(this);
        }

        public Body Body { get; private set; }

        public object UserData { get; set; }

        public bool IsSensor { get; set; }

        public CollisionFilter CollisionFilter { get; private set; }

        public Shape Shape { get; private set; }

        public event OnCollisionEventHandler OnCollision;

        // Calls every handler; false if any of them returned false.
        internal bool RaiseOnCollision(Fixture other, Contact contact)
        {
            // The library invokes OnCollision as a single delegate, so with several handlers only
            // the last one's return value counts. Here every handler is called and any one of them
            // can refuse the contact.
            if (OnCollision == null)
            {
                return true;
            }
            bool result = true;
            foreach (Delegate handler in OnCollision.GetInvocationList())
            {
                if (!((OnCollisionEventHandler)handler)(this, other, contact))
                {
                    result = false;
                }
            }
            return result;
        }
    }
}
