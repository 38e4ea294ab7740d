#region Using Statements

using Microsoft.Xna.Framework;
using Quasar.GameUtils.Logic;

#endregion

namespace Inflamous.Logic
{
    /// <summary>
    /// Reusable entity is an entity that can be reused(added) after it has already been disposed.
    /// </summary>
    class ReusableEntity : Entity
    {
        /// <summary>
        /// This entity has already been removed from the stage due to Dispose()
        /// </summary>
        private bool released;
        /// <summary>
        /// This entity has already been removed from the stage due to Dispose()
        /// </summary>
        public bool Released
        {
            get { return this.released; }
        }

        /// <summary>
        /// Constructor will disable the entity.
        /// </summary>
        /// <param name="stage">Stage.</param>
        /// <param name="radius">Radius.</param>
        public ReusableEntity(Stage stage, float radius)
            : base(stage, radius)
        {
            // It starts out released and disabled; Init must run before the entity takes part in
            // the stage.
            released = true;
            SetEnabled(false);
        }

        /// <summary>
        /// Sets up the position, enables the entity and sets the addidional "released" flag to false.
        /// </summary>
        /// <param name="position"></param>
        protected void Init(Vector2 position)
        {
            SetPosition(position);
            SetEnabled(true);
            // The flag is cleared last, after position and enabled state are set.
            released = false;
        }

        public virtual void Release()
        {
            SetEnabled(false);
            released = true;
        }

        public override void Dispose()
        {
            // Release is virtual; this check keeps an override from running twice when Release was
            // already called before Dispose.
            if (!Released)
            {
                Release();
            }

            base.Dispose();
        }
    }
}
