using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Particles;
using Quasar.Particles.Emitters;
using Quasar.Textures;

namespace Inflamous.Logic
{
    class SprinklerSwitch
    {
        private Stage stage;

        private Vector2 position;
        private int switchId;

        #region events
        public delegate void SprinklerSwitchHandler(SprinklerSwitch s);

        public event SprinklerSwitchHandler OnSwitchState;
        #endregion

        #region construction
        public SprinklerSwitch(Stage stage)
        {
            this.stage = stage;
        }
        #endregion

        #region getters
        /// <summary>
        /// Stage to which this trigger belongs
        /// </summary>
        public Stage Stage { get { return stage; } }

        /// <summary>
        /// Position of this trigger in 2D space
        /// </summary>
        public Vector2 Position { get { return position; } }

        public int SwitchId { get { return switchId; } }
        #endregion

        #region actions
        public void Init(Vector2 position, int switchId)
        {
            this.position = position;
            this.switchId = switchId;
        }

        /// <summary>
        /// Treats this trigger as an 2D element and returns this' position in 3D space
        /// </summary>
        public Vector3 WorldPosition { get { return stage.WorldPosition(Position); } }

        /// <summary>
        /// Disposes of all elements that were not created through the stage
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion
        
        protected bool switchedOff;
        public bool IsOn
        {
            get { return !switchedOff; }
        }

        public void Update()
        {
            // A switch trips once; after that it never re-checks and never raises the event again.
            if (switchedOff)
                return;

            // The switch fires when the player is within 0.5 units, since 0.25 is the squared
            // distance.
            if ((position - stage.Player.Position).LengthSquared() <= 0.25f)
            {
                // Every sprinkler sharing this switch id is disabled, so one switch can drive
                // several sprinklers or none.
                foreach (Sprinkler s in stage.Sprinklers)
                {
                    if (s.SwitchId == switchId)
                    {
                        s.Disable();
                    }
                }
                // The flag is set before the event is raised, so handlers already see IsOn as
                // false.
                switchedOff = true;
                if (OnSwitchState != null)
                    OnSwitchState(this);
            }
        }
    }
}
