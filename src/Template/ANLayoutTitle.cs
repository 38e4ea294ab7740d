/*
 * Animated title element for a menu layout. It draws the layout's title text with a fire particle
 * effect near the top of the screen. On each update it copies the current title, hides itself
 * while the title is empty, and runs a short scale-in that ends `125` timer units after
 * construction. The layout is read every frame, so title changes made elsewhere show up without
 * extra calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Elements;
using Quasar.Elements.Cameras;
using Quasar.Meshes.Text;
using Quasar.GUI.Controls;
using Quasar.Shaders;
using Quasar.Meshes;
using Quasar.Items._2D;
using Quasar.Scenes;
using Quasar.Particles;
using Quasar.GUI;
using Quasar.GUI.Elements;
using Quasar.GameUtils.Template;
using Quasar.Global;
using static Quasar.Global.Timer;
using Quasar.GameUtils;

namespace Inflamous.Template
{
    class ANLayoutTitle : Element
    {
        Layout layout;

        BasicText text;
        ParticleSystem fire;

        long startTime;

        public ANLayoutTitle(Layout layout)
        {
            text = new BasicText(GameTemplate.TitleFont, new TextDrawProperties(1,
                Vector2.Zero, HorizontalAlignment.CENTER), 40);
            // Places the title 40% of the pseudo back-buffer height from the origin.
            this.Transform.Translation = new Vector3(0, Camera2D.PseudoBackBufferHeight * 0.4f, 0);

            this.layout = layout;
            text.Text = layout.Title;
            // Draws the text at the `ADDITIONAL_7` priority with forced alpha, so it layers with
            // the fire effect behind it.
            text.TextMesh.FirstMaterial.RenderPriority = Priority.ADDITIONAL_7;
            text.TextMesh.FirstMaterial.SetForcedAlpha(true);

            text.Diffuse = GameTemplate.TitleColor;

            text.Transform.Matrix = new Matrix( 1, 0, 0, 0,
                                                0, 1, 0, 0.0005f,
                                                0, 0, 1, 0,
                                                0, 0, 0, 1 );

            this.addChild(text);

            // The particle system is a child, so it moves and scales with the title.
            this.fire = ParticleSystem.Load("MenuFire");
            this.addChild(fire);

            // The scale animation below is measured from this moment, so it plays once per
            // element.
            this.startTime = DefaultTimer.TotalTime;
        }

        protected override void DoUpdate()
        {
            // An empty title hides the whole element, including the fire.
            this.Visible = layout.Title.Length > 0;

            // Once `125` units have passed, the scale is fixed at 1. Before that, the elapsed
            // fraction runs from 0 to 1 and is passed to `Interpolate` between 1.25 and 1, so at 0
            // elapsed the call receives a fraction of 0.
            if (DefaultTimer.TotalTime - startTime > 125)
            {
                this.Transform.Scale = Vector3.One;
            }
            else
            {
                this.Transform.Scale = new Vector3(GameMath.Interpolate(1.25f, 1f, (DefaultTimer.TotalTime - startTime) / 125f));
            }

            // The title text is copied every frame, so a title change in the layout appears on the
            // next update.
            text.Text = layout.Title;

            base.DoUpdate();
        }
    }
}
