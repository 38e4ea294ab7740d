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
        Cat1 = 1 << 0, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4,
        Cat6 = 1 << 5, Cat7 = 1 << 6, Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9,
        Cat11 = 1 << 10, Cat12 = 1 << 11, Cat13 = 1 << 12, Cat14 = 1 << 13, Cat15 = 1 << 14,
        Cat16 = 1 << 15, Cat17 = 1 << 16, Cat18 = 1 << 17, Cat19 = 1 << 18, Cat20 = 1 << 19,
        Cat21 = 1 << 20, Cat22 = 1 << 21, Cat23 = 1 << 22, Cat24 = 1 << 23, Cat25 = 1 << 24,
        Cat26 = 1 << 25, Cat27 = 1 << 26, Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29,
        Cat31 = 1 << 30,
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
