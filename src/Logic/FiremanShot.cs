/*
 * Water shot that puts out burning victims and soaks the player. Its collision category is None,
 * so the base ray cast reports every fixture along the path to OnCollision. A burning victim, a
 * living player or a Cat1 fixture each remove the shot through the stage and stop the cast.
 * Anything else lets the ray pass on. The shot is also removed once it is FiremanShotRange away
 * from where Init placed it.
 */
using Microsoft.Xna.Framework;
using Quasar.Global;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using Quasar.Particles;
using Quasar.Textures;

namespace Inflamous.Logic
{
    class FiremanShot : Bullet
    {
        private Vector2 startPosition;
        public FiremanShot(Stage stage)
            : base(stage)
        {
            this.collisionCategory = Category.None;
        }

        /// <summary>
        /// The start point is stored before the base Init so the range check in Update measures
        /// from the launch point.
        /// </summary>
        public void Init(Vector2 position, Vector2 direction)
        {
            linearVelocity = direction * GameGlobals.FiremanShotSpeed;
            this.startPosition = position;
            Init(position);
        }

        protected override bool OnCollision(Fixture f)
        {
            Victim v = f.UserData as Victim;
            if (v != null)
            {
                // A victim that is not burning returns false, so the shot passes through it.
                if (!v.IsOnFire)
                    return false;

                // Wind victims still absorb the shot but keep their fire.
                if (!v.IsWind)
                    v.ClearFire();
                stage.RemoveFiremanShot(this);
                return true;
            }
            Player p = f.UserData as Player;
            if (p != null)
            {
                // A dead player does not stop the shot.
                if (!p.IsAlive)
                    return false;
                p.SetIsWet();
                stage.RemoveFiremanShot(this);
                return true;
            }

            if ((f.CollisionFilter.CollisionCategories & Category.Cat1) != Category.None)
            {
                stage.RemoveFiremanShot(this);
                return true;
            }

            return false;
        }

        public override void Update()
        {
            base.Update();

            // This is checked after the base move, so the shot can overshoot the range by at most
            // one frame's step.
            if (Vector2.Distance(startPosition, position) >= GameGlobals.FiremanShotRange)
            {
                stage.RemoveFiremanShot(this);
            }
        }
    }
}
