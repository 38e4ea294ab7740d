// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        internal Shape()
        {
        }
    }

    public class CircleShape : Shape
    {
        internal CircleShape(float radius, Vector2 position)
        {
            Radius = radius;
            Position = position;
        }

        public float Radius { get; set; }

        // Centre in the body's local frame.
        public Vector2 Position { get; set; }
    }

    public class PolygonShape : Shape
    {
        internal PolygonShape(Vertices vertices)
        {
            Vertices = new Vertices(vertices);
            Vertices.ForceCounterClockWise();
        }

        // Convex, counter-clockwise, in the body's local frame.
        public Vertices Vertices { get; private set; }
    }
}
