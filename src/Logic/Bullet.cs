/*
 * Base for straight-moving projectiles that test for hits with a ray cast each frame. Update casts
 * from the current position along the distance covered this frame, then moves. The callback drops
 * fixtures whose categories lack every bit of collisionCategory and asks the subclass's
 * OnCollision about the rest. Released is true after construction and after Release, and false
 * from Init onward.
 */
using Microsoft.Xna.Framework;
using Quasar.Global;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;

namespace Inflamous.Logic
{
    abstract class Bullet
    {
        protected Category collisionCategory = Category.None;

        protected Stage stage;
        private bool released;

        protected Vector2 position;
        protected Vector2 linearVelocity;

        public Bullet(Stage stage)
        {
            released = true;
            this.stage = stage;
            // The delegate is built once here, so Update allocates none per frame.
            callback = new RayCastCallback(RayCastCallback);
        }

        public bool Released { get { return released; } }
        public Vector2 Position { get { return position; } }

        protected void Init(Vector2 position)
        {
            this.position = position;
            released = false;
        }

        public virtual void Release()
        {
            released = true;
        }

        public Vector3 WorldPosition { get { return stage.WorldPosition(position); } }

        protected abstract bool OnCollision(Fixture f);

        public virtual void Update()
        {
            Vector2 vectorLengthPerFrame = linearVelocity * stage.Timer.LastIntervalSeconds;

            // The cast runs before the move, so it covers exactly the segment about to be
            // travelled. Position still advances by the full step even when something is hit.
            stage.World.RayCast(callback, position, position + vectorLengthPerFrame);

            position += vectorLengthPerFrame;
        }

        private RayCastCallback callback;
        protected float RayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            // With Category.None (0) the masked value is always 0, so every fixture passes.
            // Returning -1 makes Farseer ignore this fixture and keep casting.
            if ((fixture.CollisionFilter.CollisionCategories & collisionCategory) != collisionCategory)
                return -1;

            bool bHandle = OnCollision(fixture);
            // Returning 0 ends the cast at this hit. Returning 1 keeps it going so later fixtures
            // are still reported.
            if (bHandle)
                return 0;
            return 1;
        }
    }
}
