/*
 * Campaign stage selection screen. It adds the shared background on creation and removes it on
 * disposal. The selector starts at the configured level, or at the best level available when none
 * is set. Pressing the stage control writes the chosen level into the CampaignGameConfig, starts
 * the game and moves to the loading screen. Cancel from the layout or the group returns to the
 * start screen. When opened after the campaign is won, it shows an ending message, and trial
 * copies instead get a dialog that can lead to a purchase.
 */
using Quasar.GUI;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.GUI.Controls;
using Quasar.GameUtils.Template;
using Inflamous.Template;
using Quasar.GameUtils.Game;
using Quasar.Global;
using Quasar.GameUtils.Template.Controls;
using Quasar.GameUtils.Logic.Mode;
using Inflamous.Logic.Mode.Campaign.Solo;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Template.Controls;
using Microsoft.Xna.Framework.GamerServices;
using Quasar.GameUtils.Sections;
using Inflamous.Scenes;
using Quasar.Scenes;
using Quasar.Render.Passes;
using Quasar.Shaders;
using Quasar.Render;
using Quasar.Language;

namespace Inflamous.Sections
{
    class StageSelectSection : GUISection
    {
        const string MainGroup = "MainGroup";
        /// <summary>
        /// Control path of the stage selector inside the main group.
        /// </summary>
        const string StageSelector = MainGroup + "/Stage";

        bool campaignWon;

        /// <summary>
        /// Trial state recorded at construction. MainLoop compares it with the current state to
        /// notice a purchase.
        /// </summary>
        bool trialMode;
        
        /// <summary>
        /// This chains to the parameterless constructor first, so SetValues runs before campaignWon
        /// is set. The flag is read only later, in initScenes.
        /// </summary>
        public StageSelectSection(bool campaignWon) : this()
        {
            this.campaignWon = campaignWon;
            
        }

        public StageSelectSection()
            : base((int)InflamousGame.Screens.StageSelect, "StageSelect")
        {
            Engine.Game.AddExtraSection(BGSection.Instance);

            trialMode = Guide.IsTrialMode;

            Layout.OnCancel += OnCancel;
            RegisterGroupCancelEvent(MainGroup, OnCancel);
            RegisterButtonEvent(StageSelector, StartButtonClick);

            SetValues();
        }

        protected override void initScenes()
        {
            base.initScenes();

            if (campaignWon)
            {
                if (Guide.IsTrialMode)
                    Layout.ShowDialog(LanguageExtender.Translate("CONGRATULATIONS"), LanguageExtender.Translate("TRIAL_END"), DialogOptions.OK, OnTrialEndDialog);
                else
                    Layout.ShowMessage(LanguageExtender.Translate("CONGRATULATIONS"), LanguageExtender.Translate("CAMPAIGN_END"));
            }
        }

        void OnTrialEndDialog(DialogResult result, PlayerIndex whoPressed)
        {
            if (result == DialogResult.OK)
            {
                // Pressing OK on the trial-end dialog tries a purchase for the player who pressed
                // it.
                GameUtils.TryBuy(whoPressed, Layout);
            }
        }

        private void SetValues()
        {
            CampaignGameConfig config = GameManager.CurrentConfig as CampaignGameConfig;

            var stageSelector = Layout.GetControl(StageSelector) as StageSelect;

            if (stageSelector == null)
                return;

            // A level of 0 means none has been chosen yet, so the selector picks the best
            // available level.
            if (config.Level != 0)
                stageSelector.CurrentOption = (int)config.Level;
            else
                stageSelector.SetBestLevelAvailable();
        }

        bool OnCancel(Quasar.GUI.Controls.Group g, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        bool OnCancel(Layout layout, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        void GoBack()
        {
            Engine.Game.NextGameSectionId = (int)InflamousGame.Screens.Start;
        }

        void StartButtonClick(Button button, PlayerIndex whoPressed)
        {
            CampaignGameConfig config = GameManager.CurrentConfig as CampaignGameConfig;

            if (config == null)
                return;

            var stageSelector = Layout.GetControl(StageSelector) as Selector;

            if (stageSelector == null)
                return;

            // The selected option index is stored directly as the level number.
            config.Level = (uint)stageSelector.CurrentOption;

            GameManager.StartGame();

            Engine.Game.NextGameSectionId = (int)InflamousGame.Screens.LoadStage;
        }

        public override void MainLoop()
        {
            // Runs once after the game is unlocked while this screen is open. It refills the stage
            // list and jumps to the best available level.
            if (!Guide.IsTrialMode && trialMode)
            {
                var stageSelector = Layout.GetControl(StageSelector) as StageSelect;
                stageSelector.FillStages();
                stageSelector.SetBestLevelAvailable();

                trialMode = false;
            }

            // Sets every signed-in gamer's presence to the score info mode on each frame.
            foreach (SignedInGamer sig in Gamer.SignedInGamers)
            {
                sig.Presence.PresenceMode = GamerPresenceMode.BBMGeneric_ScoreInfo;
            }
 	        base.MainLoop();
        }

        public override void Dispose()
        {
            Engine.Game.RemoveExtraSection(BGSection.Instance);
 	        base.Dispose();
        }
    }
}
