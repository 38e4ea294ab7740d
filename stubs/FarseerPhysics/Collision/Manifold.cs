// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    public struct Manifold
    {
        // Unit contact normal in the frame of FixtureA's body, pointing from A toward B.
        public Vector2 LocalNormal;
    }
}
