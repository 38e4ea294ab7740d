/*
 * Runs the main menu with Solo, Extras, Unlock and Exit buttons over the shared background
 * section. The constructor clears controller indices, wires the buttons and cancel, and shows the
 * trial message at most once per run through a static flag. Solo and Extras bind the pressing pad
 * with Controls.SetIndex before switching sections. MainLoop sets presence, maps Y to score
 * notification, and grants the ThankYou award to signed-in players in the full game. It also
 * removes the Unlock button once the game is no longer in trial mode.
 */
using System.Collections.Generic;
using Inflamous.Logic;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Logic.Mode.Campaign.Solo;
using Inflamous.Scores;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Items;
using Quasar.Items._2D;
using Quasar.Language;
using Quasar.Meshes.Text;
using Quasar.Textures;
using Inflamous.Template;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Player;
using Player = Quasar.GameUtils.Player.Player;
using Quasar.GameUtils.Sections;
using Quasar.Input;

namespace Inflamous.Sections {
    class MainMenuSection : GUISection {

        public MainMenuSection()
            : base((int)InflamousGame.GameSections.MainMenu, "MainMenu") {
            
            Engine.Game.AddExtraSection(BGSection.Instance);

            // Indices are cleared here so that the pad chosen on leaving the menu, through
            // SetIndex, becomes the bound one.
            Controls.ClearIndices();

            RegisterButtonEvent(ExitButton, ExitButtonClick);
            RegisterButtonEvent(SoloButton, SoloButtonClick);
            RegisterButtonEvent(ExtrasButton, ExtrasButtonClick);
            RegisterButtonEvent(UnlockButton, PurchaseButtonClick);

            Layout.OnCancel += new LayoutInteractionHandler(OnCancel);

            startTime = Timer.DefaultTimer.TotalTime;

            // The flag is static, so coming back to the menu in the same run does not show the
            // message again.
            if (Guide.IsTrialMode && !shownTrialMessage) {
                Layout.ShowMessage(LanguageExtender.Translate("TRIAL_MODE_TITLE"),
                    string.Format(LanguageExtender.Translate("TRIAL_MODE_INFO_{0}"), LanguageExtender.Translate("GAME_TITLE_LOWCASE")));
                shownTrialMessage = true;
            }
        }

        static bool shownTrialMessage;

        const string SoloButton = "MainMenuGroup/Solo";
        const string ExtrasButton = "MainMenuGroup/Extras";
        const string UnlockButton = "MainMenuGroup/Unlock";
        const string ExitButton = "MainMenuGroup/Exit";

        /// <summary>
        /// This is set from TotalTime in the constructor.
        /// </summary>
        long startTime;

        bool purchaseButtonRemoved;

        public override void InitSection() {
            // The game manager is cleared before base initialisation each time the menu section is
            // initialised.
            GameManager.Clear();
            base.InitSection();
        }

        bool OnCancel(Layout layout, PlayerIndex whoPressed) {
            PromptExit(whoPressed);
            return true;
        }

        void ExitButtonClick(Button button, PlayerIndex whoPressed) {
            PromptExit(whoPressed);
        }

        /// <summary>
        /// Both the Exit button and cancel lead to the same YES_NO dialog.
        /// </summary>
        void PromptExit(PlayerIndex whoPressed) {
            Layout.ShowDialog(LanguageManager.Texts["EXIT"],
                    LanguageManager.Texts["EXIT_PROMPT"], DialogOptions.YES_NO, OnExitDialog);
        }

        void ExtrasButtonClick(Button button, PlayerIndex whoPressed) {
            Controls.SetIndex(whoPressed);
            Engine.Game.NextGameSectionId = (uint)ESections.EXTRAS;
        }

        void OnExitDialog(DialogResult result, PlayerIndex whoPressed) {
            // Only the positive button ends the game; any other result leaves the menu open.
            if (result == DialogResult.PosoitiveButton) {
                Engine.Game.FinishGame();
            }
        }

        void SoloButtonClick(Button button, PlayerIndex whoPressed) {
            // The solo config is tied to the pad that pressed the button, and the same pad is then
            // bound as the control index.
            GameConfig gameConfig = new SoloGameConfig(whoPressed);
            GameManager.SetConfig(gameConfig);

            Controls.SetIndex(whoPressed);
            Engine.Game.NextGameSection = new StageSelectSection(false);
        }

        /// <summary>
        /// This runs every loop but acts once. In the full game it drops the Unlock button and its
        /// handler, and it sets the flag even if the button was already missing.
        /// </summary>
        void CheckPurchaseButton() {
            if (!Guide.IsTrialMode && !purchaseButtonRemoved) {
                Control button = Layout.GetControl(UnlockButton);
                if (button != null) {
                    UnRegisterButtonEvent(UnlockButton, PurchaseButtonClick);
                    Layout.Remove(UnlockButton);
                }
                purchaseButtonRemoved = true;
            }
        }


        public void PurchaseButtonClick(Button button, PlayerIndex whoPressed) {
            // The layout is passed along so the purchase attempt can display through this menu.
            Quasar.GameUtils.Game.GameUtils.TryBuy(whoPressed, Layout);
        }

        protected override void initScenes() {
            base.initScenes();
        }

        protected override void initRenderProcesses() {
            base.initRenderProcesses();
        }

        public override void Dispose() {
            Engine.Game.RemoveExtraSection(BGSection.Instance);
            base.Dispose();
        }

        public override void MainLoop() {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
                gamer.Presence.PresenceMode = GamerPresenceMode.SurvivalMode;
            }

            PlayerIndex index = PlayerIndex.One;
            if (Controls.ButtonY(ref index)) {
                GameP2PScoreManager.Instance.NotifyScores(index);
            }

            if (!Guide.IsTrialMode) {
                // This covers player indices 0 to 3. The award is requested on every loop for each
                // signed-in player, so handling repeats is left to AwardManager.
                for (int i = 0; i < 4; i++) {
                    if (Player.IsSignedIn((PlayerIndex)i))
                        Quasar.GameUtils.Awards.AwardManager.Instance.UnlockAward((PlayerIndex)i, GameAwards.ThankYou);
                }
            }

            // Runs after the award loop and before the base loop, so the button disappears on the
            // first frame after a purchase.
            CheckPurchaseButton();
            base.MainLoop();
        }
    }
}
