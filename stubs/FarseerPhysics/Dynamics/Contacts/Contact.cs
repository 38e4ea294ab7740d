// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using FarseerPhysics.Collision;

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        // False when an OnCollision handler refused the contact this step.
        internal bool Enabled = true;

        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
        }

        public Fixture FixtureA { get; private set; }

        public Fixture FixtureB { get; private set; }

        public Manifold Manifold { get; internal set; }
    }

    public class ContactEdge
    {
        internal ContactEdge(Contact contact, Body other, ContactEdge next)
        {
            Contact = contact;
            Other = other;
            Next = next;
        }

        public Contact Contact { get; private set; }

        public Body Other { get; private set; }

        public ContactEdge Next { get; private set; }
    }
}
