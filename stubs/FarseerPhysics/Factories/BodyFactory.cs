// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateBody(World world, Vector2 position)
        {
            return new Body(world, position);
        }
    }
}
