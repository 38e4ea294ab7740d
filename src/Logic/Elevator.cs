/*
 * Models an elevator as a static square physics body that keeps spawning victims into the stage
 * while enabled. Construct it first, which creates the body at the origin, then call Init to place
 * and rotate it. Update spawns a victim when three things hold: the elevator is enabled, the stage
 * is below its victim limit and the spawn interval has passed. After a spawn it raises OnSpawn. An
 * ElevatorSwitch with a matching SwitchId calls Disable, which stops spawning for good and raises
 * OnDisable.
 */
using System;
using System.Linq;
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
    class Elevator : IDisposable
    {
        public delegate void ElevatorHandler(Elevator e);
        public event ElevatorHandler OnSpawn;
        public event ElevatorHandler OnDisable;

        /// <summary>
        /// These flags are passed unchanged to Stage.SpawnVictim for every victim this elevator
        /// creates.
        /// </summary>
        bool isFireman, isWind;
        /// <summary>
        /// ElevatorSwitch.Update compares this id to pick which elevators to disable, so several
        /// elevators can share one switch.
        /// </summary>
        int switchId;
        bool enabled = true;

        Stage stage;
        protected Body entityBody;
        protected Fixture entityFixture;
        public Elevator(Stage stage)
        {
            this.stage = stage;
            InitPhysics(stage.World);
        }
        public void Init(Vector2 position, float rotation, int switchId, bool isFireman, bool isWind)
        {
            this.isFireman = isFireman;
            this.isWind = isWind;
            SetPosition(position);
            SetRotation(rotation);
            this.switchId = switchId;
        }

        public bool Enabled
        {
            get { return enabled; }
        }
        /// <summary>
        /// Nothing here turns the elevator back on. OnDisable fires on every call, including repeat
        /// calls on an elevator that is already disabled.
        /// </summary>
        public void Disable()
        {
            enabled = false;
            if (OnDisable != null)
                OnDisable(this);
        }
        public int SwitchId{get{return switchId;}}
        /// <summary>
        /// The body is static, ignores gravity and never sleeps. It stays at Vector2.Zero until
        /// Init calls SetPosition. UserData holds this elevator so that code which only sees the
        /// fixture can get back to it.
        /// </summary>
        protected virtual void InitPhysics(World world)
        {
            entityBody = BodyFactory.CreateBody(world, Vector2.Zero);
            entityBody.IgnoreGravity = true;
            entityBody.BodyType = BodyType.Static;
            entityBody.SleepingAllowed = false;
            entityFixture = FixtureFactory.CreateRectangle(GameGlobals.ElevatorSize, GameGlobals.ElevatorSize, 1, Vector2.Zero, entityBody);
            entityFixture.UserData = this;
            entityFixture.CollisionFilter.CollisionCategories = Category.Cat1;
            entityFixture.IsSensor = false;
        }
        public Body Body
        {
            get { return entityBody; }
        }
        public Fixture Fixture
        {
            get { return entityFixture; }
        }
        public Stage Stage
        {
            get { return stage; }
        }
        public Vector2 Position
        {
            get { return entityBody.Position; }
        }
        public float Rotation
        {
            get { return entityBody.Rotation; }
        }
        public void SetPosition(Vector2 position)
        {
            entityBody.Position = position;
        }
        public void SetRotation(float rotation)
        {
            entityBody.Rotation = rotation;
        }
        public Vector3 WorldPosition
        {
            get { return stage.WorldPosition(Position); }
        }
          /// <summary>
          /// This starts at 0, so the first spawn comes once the stage timer's total time reaches
          /// ElevatorSpawnInterval.
          /// </summary>
          long lastSpawn;
        public virtual void Dispose()
        {
        }
        public virtual void Update()
        {
            // The victim cap counts every victim on the stage, not just those from this elevator,
            // so other spawns can hold this one back.
            if (enabled && stage.Victims.Count < GameGlobals.ElevatorVictimCountLimit && stage.Timer.TimeSince(lastSpawn) >= GameGlobals.ElevatorSpawnInterval)
            {
                // The spawn point is 1.3 units along the elevator's rotated x axis. For example,
                // at rotation 0 an elevator at (5,2) spawns at (6.3,2).
                stage.SpawnVictim(Position + GameMath.RotateVector(new Vector2(1.3f, 0), entityBody.Rotation), isFireman, isWind);
                // This resets the interval from the actual spawn time, so if the spawn was held
                // back the next one is measured from now.
                lastSpawn = stage.Timer.TotalTime;
                
                if(OnSpawn != null)
                    OnSpawn(this);
                
            }
        }
    }
}
