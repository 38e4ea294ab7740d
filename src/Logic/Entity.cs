using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace Inflamous.Logic
{
    /// <summary>
    /// A character of the stage (the player or a victim): a dynamic circle body in the stage's
    /// world whose fixture carries the entity as its user data.
    /// </summary>
    class Entity
    {
        private Stage stage;
        private bool enabled = true;

        protected Body entityBody;
        protected Fixture entityFixture;
        protected Vector2 orientation = Vector2.UnitX;

        public Entity(Stage stage, float radius)
        {
            this.stage = stage;
            InitPhysics(stage.World, radius);
        }

        protected virtual void InitPhysics(World world, float radius)
        {
            entityBody = BodyFactory.CreateBody(world, Vector2.Zero);
            entityBody.BodyType = BodyType.Dynamic;
            entityBody.IgnoreGravity = true;
            entityFixture = FixtureFactory.CreateCircle(radius, 1, entityBody);
            entityFixture.UserData = this;
        }

        public Stage Stage { get { return stage; } }
        public Body Body { get { return entityBody; } }

        public Vector2 Position { get { return entityBody.Position; } }
        public Vector2 Speed { get { return entityBody.LinearVelocity; } }
        public Vector2 Orientation { get { return orientation; } }
        public Vector3 WorldPosition { get { return stage.WorldPosition(Position); } }

        /// <summary>
        /// A disabled entity is out of the physics: it neither moves nor collides.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { SetEnabled(value); }
        }

        public void SetEnabled(bool enabled)
        {
            this.enabled = enabled;
            entityBody.Enabled = enabled;
        }

        public void SetPosition(Vector2 position)
        {
            entityBody.Position = position;
        }

        /// <summary>
        /// Faces the given direction; a zero vector keeps the last facing.
        /// </summary>
        public void SetOrientation(Vector2 direction)
        {
            if (!GameMath.ZeroLength(direction))
                orientation = Vector2.Normalize(direction);
        }

        public virtual void Update()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
