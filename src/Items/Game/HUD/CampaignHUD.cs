/*
 * Builds the in-stage heads-up display: a victims bar, a flame bar, a health bar and a time bar
 * placed near the edges of the pseudo back buffer, plus a "GO" splat. All are added as children,
 * so they update and draw along with this item. When the stage raises its start event, the splat
 * plays along with the start sound and the jukebox. Each update hides the whole HUD while the
 * stage is not in a playable state.
 */
using Quasar;
using Microsoft.Xna.Framework;

using Inflamous.Logic;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using Quasar.Meshes;
using Quasar.Audios;

using Quasar.GameUtils.Audio;
using Quasar.GameUtils.Template;
using Quasar.Language;
using Quasar.GameUtils.Meshes;
using Microsoft.Xna.Framework.Audio;
using Quasar.Elements.Cameras;


namespace Inflamous.Items.Game.HUD
{
    class CampaignHUD : RenderItem
    {
        Stage stage;
        TimeBar timeBar;
        VictimsBar victimsBar;

        SplatItem goSplat;
        SimpleAudio goAudio;

        public CampaignHUD(Stage stage)
        {
            this.stage = stage;

            this.goAudio = new SimpleAudio(SoundEffectManager.SoundEffects["FireStartLevel"]);

            // This handler uses goSplat, so it must not fire before the constructor finishes
            // building the splat further down.
            stage.OnStageStart += OnStageStart;

            this.victimsBar = new VictimsBar(stage);
            // Coordinates are in pseudo back buffer units. A factor of 0.40 of the width puts a
            // bar on the right, and -0.40 puts it on the left. The victims bar sits 45 units in
            // from the vertical edge opposite the other three bars. The added 0.5 shifts every bar
            // by half a unit on both axes.
            this.victimsBar.Transform.Translation = new Vector3(Camera2D.PseudoBackBufferWidth * 0.40f + 0.5f, -Camera2D.PseudoBackBufferHeight * 0.4f + 45f + 0.5f, 0);
            this.addChild(this.victimsBar);

            FlameBar flameBar = new FlameBar(stage);
            flameBar.Transform.Translation = new Vector3(Camera2D.PseudoBackBufferWidth * 0.40f + 0.5f, Camera2D.PseudoBackBufferHeight * 0.4f - 45f + 0.5f, 0);
            this.addChild(flameBar);

            HealthBar healthBar = new HealthBar(stage);
            healthBar.Transform.Translation = new Vector3(0.5f + Camera2D.PseudoBackBufferWidth * 0.10f, Camera2D.PseudoBackBufferHeight * 0.4f - 45f + 0.5f, 0);
            this.addChild(healthBar);

            this.timeBar = new TimeBar(stage);
            timeBar.Transform.Translation = new Vector3(-Camera2D.PseudoBackBufferWidth * 0.40f + 0.5f, Camera2D.PseudoBackBufferHeight * 0.4f - 45f + 0.5f, 0);
            this.addChild(timeBar);

            // DoSplat is not called here, so the splat stays idle until OnStageStart triggers it.
            this.goSplat = new SplatItem(new Vector2(512, 128), GameTemplate.TitleFont, TextureManager.Textures["HUD/Splat"]);
            goSplat.Text = LanguageExtender.Translate("GO");
            goSplat.Duration = 1500;
            goSplat.Transform.Translation = new Vector3(0, 100, 0);
            this.addChild(goSplat);
        }

        void OnStageStart(Stage stage)
        {
            goSplat.DoSplat();
            goAudio.Start();
            Jukebox.Instance.Start();
        }


        protected override void DoUpdate()
        {
            // This is recomputed every frame, so the HUD reappears by itself once the stage is
            // playable again.
            base.Visible = stage.IsInPlayableState;

            base.DoUpdate();
        }

        public override void Dispose()
        {
            // The start sound is owned by this HUD and released before base disposal.
            goAudio.Dispose();
            base.Dispose();
        }
    }
}
