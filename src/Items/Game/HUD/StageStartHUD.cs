/*
 * Shows the stage-start overlay while the stage is in its Starting state: a blinking prompt splat,
 * a ready-title splat and, in campaign games, a per-level tip. The constructor subscribes to the
 * stage's OnGameStart event, which plays both splats. DoUpdate ties the overlay's visibility to
 * the stage state on every frame and blinks the prompt.
 */
using Inflamous.Logic;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Scores;
using Quasar;
using Quasar.Global;
using Quasar.GUI;
using Quasar.Input;
using Quasar.Items;
using Quasar.Items._2D;
using Quasar.Language;
using Quasar.Meshes.Text;
using Quasar.Textures;
using Inflamous.Template;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Elements.Cameras;

namespace Inflamous.Items.Game.HUD {
    class StageStartHUD : RenderItem {
        Stage stage;

        SplatItem splat;
        SplatItem readySplat;

        public StageStartHUD(Stage stage) {
            this.stage = stage;
            stage.OnGameStart += new Stage.StageHandler(this.OnGameStart);

            splat = new SplatItem(new Vector2(512, 128), Quasar.GameUtils.Template.GameTemplate.TitleFont, TextureManager.Textures["HUD/Splat"]);
            splat.Text = LanguageExtender.Translate("PRESS_A_TO_START");
            // The prompt gets a Duration of -1, unlike the ready splat's 60 * 1000, and its
            // visibility is driven by the blink in DoUpdate.
            splat.Duration = -1;
            addChild(splat);

            readySplat = new SplatItem(new Vector2(512, 128), Quasar.GameUtils.Template.GameTemplate.TitleFont, TextureManager.Textures["HUD/Splat"]);
            readySplat.Text = LanguageExtender.Translate("READY_TITLE");
            readySplat.Duration = 60 * 1000;
            // The ready splat sits 100 units away from the prompt, so the two banners do not
            // overlap.
            readySplat.Transform.Translation = new Vector3(0, 100, 0);
            addChild(readySplat);

            // The tip exists only when the current game is a CampaignGameData; otherwise tipText
            // stays null and no mesh is added.
            CampaignGameData gameData = GameManager.CurrentGame as CampaignGameData;
            if (gameData != null) {
                // The box is 70% of the pseudo back-buffer width and 20% of its height, offset by
                // a tenth of the height plus 100.
                tipText = new TextBoxMesh(Quasar.GameUtils.Template.GameTemplate.StandardFont, new TextBoxDrawProperties(HorizontalAlignment.Center, new Vector2(Camera2D.PseudoBackBufferWidth * 0.7f, Camera2D.PseudoBackBufferHeight * 0.2f),
                    1.0F, VerticalAlignment.Upper,
                    new Vector2(0, -Camera2D.PseudoBackBufferHeight * 0.1f - 100)), 256, false);
                // The level number forms the text key, for example level 3 reads
                // "CAMPAIGN_3_TIP".
                tipText.Text = LanguageManager.Texts["CAMPAIGN_" + GameMath.UIntToString(gameData.CurrentLevel) + "_TIP"];

                addMesh(tipText);
            }
        }

        private void OnGameStart(Stage stage) {
            splat.DoSplat();
            readySplat.DoSplat();
        }


        TextBoxMesh tipText;

        protected override void DoUpdate() {
            // This is recomputed every frame, so the overlay disappears as soon as the stage
            // leaves Starting.
            Visible = stage.StageState == StageState.Starting;

            if (Visible) {
                // This splits time into 125-unit slots and hides the prompt in every third slot.
                // For example, TotalTime 0–124 gives slot 0, which is hidden; slots 1 and 2 are
                // shown; 375 gives slot 3, and 3 % 3 = 0 hides it again.
                splat.Visible = (Timer.DefaultTimer.TotalTime / 125) % 3 != 0;
            }

            base.DoUpdate();
        }
    }
}
