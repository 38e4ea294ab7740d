using Microsoft.Xna.Framework;
using Quasar.Global;
using System.Collections.Generic;

namespace Inflamous.Logic
{
    class OilPatch
    {
        private Stage stage;

        private Vector2 position;

        private bool lit;
        private bool burnt;
        private long burnTime;
        #region events
        public delegate void OilPatchHandler(OilPatch op);

        public event OilPatchHandler OnSetFire;
        #endregion

        #region construction
        public OilPatch(Stage stage)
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
        /// <summary>
        /// Is this already burning?
        /// </summary>
        public bool IsLit { get { return lit; } }
        /// <summary>
        /// Has this already burnt out?
        /// </summary>
        public bool IsBurnt { get { return burnt; } }
        #endregion

        #region actions
        public void Init(Vector2 position)
        {
            this.position = position;
            lit = false;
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

        public void Update()
        {
            if (burnt)
                return;

            if (!lit)
            {
                // A patch catches fire from any burning, living victim within 1.5 units.
                List<Entity> victims = stage.EntityHash.GetNearEntities(position, GameGlobals.OilPatchRadius);
                foreach (Entity e in victims)
                {
                    Victim v = e as Victim;
                    //catch fire from burning victims
                    if (v != null && !v.IsDead && v.IsOnFire)
                    {
                        Lit();
                    }
                }
            }

            // Checked again rather than with else, so a patch lit this frame already spreads fire
            // on the same frame.
            if (lit)
            {
                List<Entity> victims = stage.EntityHash.GetNearEntities(position, GameGlobals.OilPatchRadius);
                foreach (Entity e in victims)
                {
                    Victim v = e as Victim;
                    //set fire to victims nearby
                    if (v != null && !v.IsDead && !v.IsOnFire)
                    {
                        v.SetOnFire(position);
                    }
                }

                // A lit patch burns for 30 s, then becomes burnt for good and never relights.
                if (stage.Timer.TimeSince(burnTime) >= GameGlobals.OilPatchBurnTime)
                    Unlit();
            }
        }

        public void Lit()
        {
            // The guard means OnSetFire is raised at most once per patch.
            if (lit || burnt)
                return;
            burnTime = stage.Timer.TotalTime;
            // The event is raised before lit is set, so handlers still see IsLit as false.
            if (!lit && OnSetFire != null)
                OnSetFire(this);
            this.lit = true;
        }

        private void Unlit()
        {
            this.lit = false;
            burnt = true;
        }
    }
}
