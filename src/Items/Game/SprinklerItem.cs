/*
 * Draws a sprinkler using a model loaded straight into this item, plus two child particle systems.
 * The spray system is switched on or off every frame to follow sprinkler.Enabled. The
 * "MachineBroke" system stays silent until the sprinkler raises OnDisable. It then turns on and
 * bursts once, two units above the sprinkler, and keeps emitting afterwards because nothing turns
 * it off again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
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
using Inflamous.Logic;

namespace Inflamous.Items.Game
{
    class SprinklerItem : RenderItem
    {
        
        Sprinkler sprinkler;
        ParticleSystem particles;
        ParticleSystem sprinklerParticles;
        public SprinklerItem(Sprinkler sprinkler)
        {
            this.sprinkler = sprinkler;
            Quasar.Xml.ModelLoader.LoadModelDefinition("Pieces/SprinklerModel", this);
            sprinklerParticles = ParticleSystem.Load("Sprinkler");
            addChild(sprinklerParticles);
            Transform.Translation = sprinkler.WorldPosition;
            particles = ParticleSystem.Load("MachineBroke");
            // Emitters are off so that no breakdown effect shows before the OnDisable event.
            particles.EnableEmitters = false;
            particles.Transform.Translation = new Vector3(0, 2, 0);
            addChild(particles);
            sprinkler.OnDisable += new Sprinkler.SprinklerHandler(sprinkler_OnDisable);
        }
        void sprinkler_OnDisable(Sprinkler e)
        {
            // Emitters are enabled as well as burst, so the effect goes on after the initial
            // burst.
            particles.EnableEmitters = true;
            particles.Burst();
        }
        protected override void DoUpdate()
        {
            // This polls each frame rather than using an event, so the spray follows any change to
            // Enabled, whatever its source.
            sprinklerParticles.EnableEmitters = sprinkler.Enabled;
            base.DoUpdate();
        }

    }
}
