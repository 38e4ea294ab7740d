/*
 * Models a one-way elevator switch at a fixed stage position. Each Update it checks whether the
 * player has come within ElevatorSwitchSize of the switch. On the first such frame it disables
 * every elevator in the stage with the same SwitchId, latches off and raises OnSwitchState once.
 * Call Init before Update so that the position and id are set.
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
using Quasar.Textures;
using Quasar.Shaders;
using Inflamous.Items.Game;

namespace Inflamous.Logic
{
    class ElevatorSwitch
    {

        public delegate void ElevatorSwitchHandler(ElevatorSwitch s);
        public event ElevatorSwitchHandler OnSwitchState;

        Stage stage;
        Vector2 position;
        int switchId;
        /// <summary>
        /// This starts false, so the switch begins on. Only Update sets it, and it never goes back
        /// to false.
        /// </summary>
        protected bool switchedOff;

        public ElevatorSwitch(Stage stage)
        {
            this.stage = stage;
        }

        public Stage Stage
        {
            get { return stage; }
        }
        public Vector2 Position
        {
            get { return position; }
        }
        public int SwitchId
        {
            get { return switchId; }
        }
        public void Init(Vector2 position, int switchId)
        {
            this.position = position;
            this.switchId = switchId;
        }
        public Vector3 WorldPosition
        {
            get { return stage.WorldPosition(Position); }
        }
        public virtual void Dispose()
        {
        }
        public bool IsOn
        {
            get { return !switchedOff; }
        }
        /// <summary>
        /// Once switched off, this returns at once, which is why the elevators are disabled and the
        /// event is raised only once.
        /// </summary>
        public void Update()
        {
            if (!switchedOff)
            {
                // Squared lengths avoid a square root. For example, with a size of 2 the player
                // must be within 2 units, a squared distance of 4 or less.
                if ((position - stage.Player.Position).LengthSquared() <= GameGlobals.ElevatorSwitchSize * GameGlobals.ElevatorSwitchSize)
                {
                    foreach (Elevator e in stage.Elevators)
                        if (e.SwitchId == switchId)
                            e.Disable();

                    // This is set after the elevators are disabled, so handlers of the event see
                    // IsOn false and the elevators already stopped.
                    switchedOff = true;
                    if (OnSwitchState != null)
                        OnSwitchState(this);

                }
            }
        }
    }
}
