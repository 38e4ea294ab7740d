/*
 * Models a sprinkler that switches itself on and off on randomized timers taken from the stage
 * timer. While on, it clears fire from nearby living victims that are not wind, and wets the
 * player when in range. Init supplies the position and switch id after construction. Update has to
 * be called every frame for the sprinkler to act. Disable stops it for good and raises OnDisable.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Quasar.Global;
using Quasar.Audios;
using Quasar.Particles;
using Quasar.Meshes;
using Quasar;
using Inflamous;
using Inflamous.Logic;
using Microsoft.Xna.Framework.Graphics;
using Quasar.GameUtils;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework.Audio;
using Quasar.GameUtils.Template;

using Quasar.Textures;
using Quasar.GameUtils.Logic;



namespace Inflamous.Logic
{
    class Sprinkler
    {
        public delegate void SprinklerHandler(Sprinkler e);

        public event SprinklerHandler OnDisable;

        Stage stage;
        Vector2 position;
        int switchId;
        bool enabled = true;
        bool switchedOff;

        long nextStatusChange;

        public Sprinkler(Stage stage)
        {
            this.stage = stage;
            // The sprinkler starts enabled, and its first switch-off is scheduled at the
            // on-duration times a random factor in [1 - range, 1 + range]. For example, with a
            // duration of 5000 and a range of 0.2, the switch comes 4000 to 6000 units later.
            nextStatusChange = this.stage.Timer.TotalTime + ((long)(GameGlobals.SprinklerOnDuration * GameMath.Random.NextFloat(1 - GameGlobals.SprinklerRandomTimeRange, 1 + GameGlobals.SprinklerRandomTimeRange)));
        }

        public Stage Stage
        {
            get
            {
                return stage;
            }
        }

        public Vector2 Position
        {
            get
            {
                return position;
            }
        }
        public int SwitchId
        {
            get
            {
                return switchId;
            }
        }

        /// <summary>
        /// Until Init runs, the position is the zero vector and the switch id is 0.
        /// </summary>
        public void Init(Vector2 position, int switchId)
        {
            this.switchId = switchId;
            this.position = position;
        }
        public bool SwitchedOff
        {
            get
            {
                return switchedOff;
            }
        }
        public bool Enabled
        {
            get
            {
                return enabled;
            }
        }

        /// <summary>
        /// Nothing resets switchedOff, so Update returns immediately from then on. OnDisable is
        /// raised again on every call.
        /// </summary>
        public void Disable()
        {
            enabled = false;
            switchedOff = true;

            if (OnDisable != null)
            {
                OnDisable(this);
            }
        }

        public Vector3 WorldPosition
        {
            get
            {
                return stage.WorldPosition(Position);
            }
        }
        public virtual void Dispose()
        {

        }

        void ChangeStatus()
        {
            enabled = !enabled;
            // After the toggle, the next period uses the duration for the new state: on-duration
            // when it just turned on, off-duration when it just turned off.
            nextStatusChange = this.stage.Timer.TotalTime + ((long)((enabled ? GameGlobals.SprinklerOnDuration : GameGlobals.SprinklerOffDuration) * GameMath.Random.NextFloat(1 - GameGlobals.SprinklerRandomTimeRange, 1 + GameGlobals.SprinklerRandomTimeRange)));
        }

        public void Update()
        {
            if (switchedOff)
            {
                return;
            }

            // At most one toggle happens per Update. The next change is scheduled from the current
            // time, not from the missed deadline.
            if (this.Stage.Timer.TotalTime >= nextStatusChange)
            {
                ChangeStatus();
            }

            if (enabled)
            {
                // put out nearby flames
                List<Entity> entities = stage.EntityHash.GetNearEntities(position, GameGlobals.SprinklerRadius);

                foreach (Entity e in entities)
                {
                    Victim victim = e as Victim;

                    // only innocents
                    if (victim != null && !victim.IsDead && victim.IsOnFire && !victim.IsWind)
                    {
                        victim.ClearFire();
                    }
                }

                // put out player's fire
                if (Vector2.Distance(this.Stage.Player.Position, position) <= GameGlobals.SprinklerRadius)
                {
                    this.Stage.Player.SetIsWet();
                }
            }

        }
    }
}
