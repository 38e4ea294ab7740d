// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    public class Vertices : List<Vector2>
    {
        public Vertices()
        {
        }

        public Vertices(IEnumerable<Vector2> list)
            : base(list)
        {
        }

        public void ForceCounterClockWise()
        {
            if (SignedArea() < 0)
            {
                Reverse();
            }
        }

        private float SignedArea()
        {
            float area = 0;
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i];
                Vector2 b = this[(i + 1) % Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            return area / 2;
        }
    }
}
