/*
 * Models a gas can as a fixed square physics body in the stage world. The constructor creates the
 * body at the origin, and Init then moves it into place. It has no update logic of its own: it
 * offers its position, world position, body and fixture to other code, and sets the fixture's
 * UserData to this can.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using Quasar.Items;
using Quasar.Particles;
using Quasar.Particles.Emitters;
using Quasar.Effects;
using Quasar.Audios;

namespace Inflamous.Logic
{
    class GasCan
    {
        Stage stage;
        protected Body entityBody;
        protected Fixture entityFixture;
        public GasCan(Stage stage)
        {
            this.stage = stage;
            // The body exists once construction finishes, so Position can be read before Init,
            // though it returns the origin until then.
            InitPhysics(stage.World);
        }

        public Stage Stage
        {
            get { return stage; }
        }
        public Vector2 Position
        {
            get { return entityBody.Position; }
        }
        public void Init(Vector2 position)
        {
            SetPosition(position);
        }
        public Vector3 WorldPosition
        {
            get { return stage.WorldPosition(Position); }
        }
        public virtual void Dispose()
        {
        }
        /// <summary>
        /// The fixture is a solid square, GasCanSize on each side with density 1, in collision
        /// category 1. It is static and never sleeps.
        /// </summary>
        protected virtual void InitPhysics(World world)
        {
            entityBody = BodyFactory.CreateBody(world, Vector2.Zero);
            entityBody.IgnoreGravity = true;
            entityBody.BodyType = BodyType.Static;
            entityBody.SleepingAllowed = false;
            entityFixture = FixtureFactory.CreateRectangle(GameGlobals.GasCanSize, GameGlobals.GasCanSize, 1, Vector2.Zero, entityBody);
            // Code that only receives the fixture, such as from a contact, can recover the gas can
            // through this.
            entityFixture.UserData = this;
            entityFixture.CollisionFilter.CollisionCategories = Category.Cat1;
            entityFixture.IsSensor = false;
        }
        public void SetPosition(Vector2 position)
        {
            entityBody.Position = position;
        }
        public Body Body
        {
            get { return entityBody; }
        }
        public Fixture Fixture
        {
            get { return entityFixture; }
        }
    }
}
