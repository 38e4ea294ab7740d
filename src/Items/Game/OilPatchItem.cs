/*
 * Renders one oil patch from the game logic as a scene item: a randomly turned oil decal laid flat
 * just above the item's origin, plus a bubbling and a burning particle system. The constructor
 * builds these children, places the item at the patch's world position and subscribes to the
 * patch's fire event so a fire sound plays when it ignites. Each update then reads IsLit and
 * IsBurnt from the logic patch and switches the emitters and decal visibility to match, so the
 * visuals follow the logic state rather than events.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Meshes;
using Microsoft.Xna.Framework;
using Quasar.Audios;
using Quasar.Particles;
using Quasar.Items._2D;
using Rectangle = Quasar.Items._2D.Rectangle;

namespace Inflamous.Items.Game
{
    class OilPatchItem : RenderItem
    {
        Logic.OilPatch oilPatch;

        ParticleSystem particles;
        ParticleSystem burnParticles;
        SimpleAudio fireAudio;

        Rectangle decal;

        public OilPatchItem(Logic.OilPatch oilPatch)
            : base()
        {
            this.oilPatch = oilPatch;

            decal = new Rectangle(Quasar.Textures.TextureManager.Textures["oil"], Vector2.One);
            decal.Mesh.Shader = Quasar.Shaders.ShaderManager.Shaders["SimpleMultiply"];
            decal.Mesh.FirstMaterial.SetForcedAlpha(true);

            // Turning -90° about X lays the upright rectangle flat on the ground, and a random
            // angle between 0 and 2π about Z makes each patch look different.
            decal.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, -MathHelper.PiOver2) * 
                Quaternion.CreateFromAxisAngle(Vector3.UnitZ, Quasar.Global.GameMath.Random.NextFloat(0, MathHelper.TwoPi));
            // A small lift off the origin plane keeps the decal above the floor surface.
            decal.Transform.Translation = new Vector3(0f, 0.1f, 0f);

            addChild(decal);

            particles = ParticleSystem.Load("PuddleBubble");
            addChild(particles);

            burnParticles = ParticleSystem.Load("OilBurn");
            addChild(burnParticles);
            // Burn emitters start off; DoUpdate turns them on only while the patch is lit.
            burnParticles.EnableEmitters = false;

            Transform.Translation = oilPatch.WorldPosition;

            fireAudio = new SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["FireStart"]);

            // The handler only plays audio; the switch to flame particles happens in DoUpdate on
            // the next update.
            oilPatch.OnSetFire += new Logic.OilPatch.OilPatchHandler(oilPatch_OnSetFire);
        }

        void oilPatch_OnSetFire(Logic.OilPatch op)
        {
            fireAudio.Start();
        }

        protected override void DoUpdate()
        {
            base.DoUpdate();

            // IsLit is tested first, so a patch that reports both lit and burnt still shows
            // flames; only unlit and burnt hides everything.
            if (oilPatch.IsLit)
            {
                particles.EnableEmitters = false;
                burnParticles.EnableEmitters = true;
                decal.Visible = true;
            }
            else if (!oilPatch.IsBurnt)
            {
                particles.EnableEmitters = true;
                burnParticles.EnableEmitters = false;
                decal.Visible = true;
            }
            else
            {
                particles.EnableEmitters = false;
                burnParticles.EnableEmitters = false;
                decal.Visible = false;
            }
        }
    }
}
