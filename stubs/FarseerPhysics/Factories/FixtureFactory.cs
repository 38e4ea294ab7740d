// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    // Densities are accepted and ignored: the stand-in has no masses.
    public static class FixtureFactory
    {
        public static Fixture CreateRectangle(float width, float height, float density, Vector2 offset, Body body)
        {
            float hw = width / 2;
            float hh = height / 2;
            Vertices box = new Vertices();
            box.Add(offset + new Vector2(-hw, -hh));
            box.Add(offset + new Vector2(hw, -hh));
            box.Add(offset + new Vector2(hw, hh));
            box.Add(offset + new Vector2(-hw, hh));
            return new Fixture(body, new PolygonShape(box));
        }

        public static Fixture CreateCircle(float radius, float density, Body body)
        {
            return new Fixture(body, new CircleShape(radius, Vector2.Zero));
        }

        public static List<Fixture> CreateCompoundPolygon(List<Vertices> list, float density, Body body, object userData)
        {
            List<Fixture> fixtures = new List<Fixture>();
            foreach (Vertices vertices in list)
            {
                Fixture fixture = new Fixture(body, new PolygonShape(vertices));
                fixture.UserData = userData;
                fixtures.Add(fixture);
            }
            return fixtures;
        }
    }
}
