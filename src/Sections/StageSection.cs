/*
 * Runs one gameplay stage as a game section. It owns the stage, background, HUD, pause-menu and
 * awards scenes, feeds the stage and background through the shared antialias pass, and composes
 * that result with the HUD and pause layout in a 2D main pass. Saving is disabled while the
 * section lives and restored in Dispose. MainLoop updates gamer presence and the current game,
 * pauses on Start, gamepad disconnection or the system guide, and drives the pause menu and trial
 * dialog while paused. When the stage finishes, the game's event shows results in the HUD, and the
 * HUD's confirmation or the Exit button chooses the next section. InitScenes must run before
 * InitRenderProcesses, because the passes use the scenes it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasar;
using Quasar.GameUtils.Sections;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GameUtils.Game;
using Microsoft.Xna.Framework;
using Quasar.Render;
using Quasar.GameUtils.Storage;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Logic.Mode;
using Inflamous.Scenes;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.GameUtils.Audio;
using Quasar.GameUtils.Awards;
using Microsoft.Xna.Framework.GamerServices;
using Quasar.Language;

namespace Inflamous.Sections
{
    class StageSection : GameSection
    {
        const string UnlockButton = "MainMenuGroup/Unlock";

        StageScene scene = null;

        HUDScene HUDScene;

        Scene layoutScene;
        Logic.Stage stage;

        Scene bgScene;

        Layout pauseLayout;

        ANFinalScene finalPP;

        /// <summary>
        /// Set once the unlock button has been dealt with, so CheckPurchaseButton stops looking it
        /// up.
        /// </summary>
        bool purchaseButtonRemoved = false;
        bool trialCausedPause = false;
        /// <summary>
        /// True when the guide caused the pause, so the stage resumes by itself once the guide
        /// closes; pauses from Start or a disconnect clear it.
        /// </summary>
        bool guideCausedPause = false;

        public StageSection(Logic.Stage stage)
            : base(ExtendedGameState.Playing)
        {
            // Saving stays off for the whole stage; Dispose turns it back on.
            StorageManager.Instance.SaveEnabled = false;

            // Removed again in Dispose if a current game still exists.
            GameManager.CurrentGame.OnStageFinished += new GameEventHandler(OnStageFinished);
            this.stage = stage;

            pauseLayout = Layout.Load("Pause");

            (pauseLayout.GetControl("MainMenuGroup") as Group).OnCancel += OnResume;
            (pauseLayout.GetControl(UnlockButton) as Button).OnInteraction += PurchaseButtonClick;
            (pauseLayout.GetControl("MainMenuGroup/Resume") as Button).OnInteraction += OnResume;
            (pauseLayout.GetControl("MainMenuGroup/Exit") as Button).OnInteraction += OnExit;
            // Cancelling the menu group or the whole layout resumes, just like the Resume button.
            pauseLayout.OnCancel += OnResume;
        }

        private void ShowTrialDialog()
        {
            pauseLayout.ShowDialog(LanguageManager.Texts["TRIAL_ENDED_TITLE"],
                string.Format(LanguageManager.Texts["TRIAL_ENDED_{0}_{1}"],
                ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Yes),
                ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.No)), DialogOptions.YesNo, 1000, OnTrialModeDialog);
        }

        /// <summary>
        /// Yes tries a purchase for the player who answered; No leaves the stage through ForceExit.
        /// </summary>
        private void OnTrialModeDialog(DialogResult result, PlayerIndex whoPressed)
        {
            if (result == DialogResult.Yes)
            {
                Quasar.GameUtils.Game.GameUtils.TryBuy(whoPressed, pauseLayout);
            }
            else
            {
                ForceExit();
            }
        }

        /// <summary>
        /// The three OnResume overloads match the group, layout and button event signatures and all
        /// lead to Resume.
        /// </summary>
        private bool OnResume(Group group, PlayerIndex whoPressed)
        {
            Resume();

            return true;
        }

        /// <summary>
        /// Clears the pad lock set when Start paused the game, so input is no longer limited to
        /// that controller.
        /// </summary>
        private void Resume()
        {
            Controls.ClearForcedPlayerIndex();
            stage.Resume();
        }

        private bool OnResume(Layout layout, PlayerIndex whoPressed)
        {
            Resume();
            return true;
        }

        private void OnResume(Button buttonPressed, PlayerIndex whoPressed)
        {
            Resume();
        }

        public override void InitSection()
        {
            base.InitSection();  
        }

        public void InitScenes()
        {
            scene = new StageScene(stage);
            
            AddScene(scene);

            bgScene = new StageBGScene();
            AddScene(bgScene);

            HUDScene = new HUDScene(stage);
            HUDScene.OnFinishConfirm += new HUDScene.FinishConfirmation(OnFinishConfirm);

            AddScene(HUDScene);

            layoutScene = new LayoutScene(pauseLayout);
            AddScene(layoutScene);

            AddScene(Quasar.GameUtils.Awards.AwardsScene.Instance);
        }

        public void InitRenderProcesses()
        {
            initRenderProcesses();
        }

        /// <summary>
        /// Left empty; the scenes are built by the public InitScenes instead.
        /// </summary>
        protected override void initScenes()
        {
        }

        protected override void initRenderProcesses()
        {
            // The antialias pass is a shared static, so old sources are cleared before the
            // background and stage scenes are added; Dispose clears it again.
            var rp = InflamousGame.AntialiasPass;
            rp.Clear();
            rp.MustClearColor = false;
            rp.MustClearDepth = true;
            rp.ZCull = true;
            rp.addSource(bgScene);
            rp.addSource(scene);
            AddExtraRenderProcess(new RenderProcess(rp));

            // The final scene reads the antialias target. The main 2D pass takes the final image,
            // the HUD and the pause layout, in that order.
            finalPP = new ANFinalScene(rp.RenderTarget, stage);       
            AddScene(finalPP);

            mainRenderPass = new RenderPass2D(false);
            MainRenderPass.addSource(finalPP);
            MainRenderPass.addSource(HUDScene);
            MainRenderPass.addSource(layoutScene);
        }

        /// <summary>
        /// Outside trial mode, removes the unlock button once, detaching its handler first; the
        /// flag is set even when no Button is found, so the lookup is not repeated.
        /// </summary>
        private void CheckPurchaseButton()
        {
            if (!Guide.IsTrialMode && !purchaseButtonRemoved)
            {
                var control = pauseLayout.GetControl(UnlockButton);
                if (control is Button)
                {
                    var button = control as Button;
                    button.OnInteraction -= PurchaseButtonClick;
                    pauseLayout.Remove(UnlockButton);
                }
                purchaseButtonRemoved = true;
            }
        }

        public void PurchaseButtonClick(Button button, PlayerIndex whoPressed)
        {
            Quasar.GameUtils.Game.GameUtils.TryBuy(whoPressed, pauseLayout);
        }

        private void OnExit(Button buttonPressed, PlayerIndex whoPressed)
        {
            ForceExit();
        }

        /// <summary>
        /// Finishes the stage on the game, then Finish with Exit sends the game to the main menu.
        /// </summary>
        private void ForceExit()
        {
            Controls.ClearForcedPlayerIndex();
            GameManager.CurrentGame.FinishStage();
            Finish(HUDScene.EFinishAction.Exit);
        }


        void OnFinishConfirm(HUDScene.EFinishAction action)
        {
            Finish(action);
        }

        /// <summary>
        /// Music stops only when game data comes with the event; results are shown either way.
        /// </summary>
        void OnStageFinished(GameData data)
        {
            if (data != null)
            {
                Jukebox.Instance.Stop();
            }

            HUDScene.ShowResults();
        }

        void Finish(HUDScene.EFinishAction action)
        {
            // Exit returns here straight to the main menu, before any campaign handling.
            if (action == HUDScene.EFinishAction.Exit)
            {
                Engine.Game.NextGameSectionId = (int)InflamousGame.GameSections.MainMenu;
                return;
            }
            var finish = false;

            if (GameManager.CurrentGame is Logic.Mode.Campaign.CampaignGameData)
            {
                var data = GameManager.CurrentGame as Logic.Mode.Campaign.CampaignGameData;
                // Continue after a won level: after the last stage the campaign counts as
                // finished; otherwise the level advances, capped at StageCount. Retry replays it.
                if (data.WonLevel && action == HUDScene.EFinishAction.Continue)
                {
                    var config = GameManager.CurrentConfig as Logic.Mode.Campaign.CampaignGameConfig;
                    if (config.Level == Logic.Mode.Campaign.CampaignGameData.StageCount)
                    {
                        finish = true;
                    }
                    else
                    {
                        config.Level = Math.Min(Logic.Mode.Campaign.CampaignGameData.StageCount, config.Level + 1);
                    }

                }
            }

            // Only the campaign modes choose a next section here. A finished campaign goes to
            // stage select with finish set; otherwise the game restarts and the load-stage screen
            // runs, replaying the level or playing the one already advanced above. Example:
            // winning level StageCount and pressing Continue sets finish.
            switch ((Logic.Mode.GameMode)GameManager.GameMode)
            {
                case Logic.Mode.GameMode.CampaignSolo:
                case Logic.Mode.GameMode.CampaignCoop:
                    if (finish || action == HUDScene.EFinishAction.Exit)
                    {
                        Engine.Game.NextGameSection = new StageSelectSection(finish);
                    }
                    else
                    {
                        GameManager.StartGame();
                        Engine.Game.NextGameSectionId = (int)InflamousGame.Screens.LoadStage;
                    }
                    break;                
            }
        }


        public override void MainLoop()
        {
            // Presence is set to level mode for every signed-in gamer; in campaign modes the value
            // is CurrentLevel + 1.
            foreach (var sig in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers)
            {
                sig.Presence.PresenceMode = Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.Level;

                switch ((Logic.Mode.GameMode)GameManager.GameMode)
                {
                    case Logic.Mode.GameMode.CampaignSolo:
                    case Logic.Mode.GameMode.CampaignCoop:
                        var data = GameManager.CurrentGame as Logic.Mode.Campaign.CampaignGameData;
                        sig.Presence.PresenceValue = (int)data.CurrentLevel + 1;
                        break;
                }
            }

            GameManager.CurrentGame.Update();


            // The HUD stops updating while paused.
            HUDScene.Enabled = !stage.IsPaused;

            if (stage.IsPaused)
            {
                // Music drops to half while paused and returns to full in play; the checks avoid
                // setting the volume every frame.
                if (Jukebox.Instance.Volume != 0.5f)
                    Jukebox.Instance.Volume = 0.5f;
                
                CheckPurchaseButton();

                // When the guide closes after causing the pause, the game resumes and the pause
                // menu is skipped for that frame.
                if (guideCausedPause && !Guide.IsVisible)
                {
                    guideCausedPause = false;
                    Resume();
                }
                else
                {
                    // Handle Layout
                    pauseLayout.Update();
                }


                if (trialCausedPause && Guide.IsTrialMode)
                {
                    // The trial dialog opens only if one is not already shown, so it is not
                    // stacked every frame.
                    if (!pauseLayout.IsDialogShown)
                        ShowTrialDialog();
                }
            }
            else
            {
               
                if (Jukebox.Instance.Volume != 1f)
                Jukebox.Instance.Volume = 1f;
                // Only the stage player's controller is watched for disconnects and Start.
                var p = stage.Player;

                if (!(Gamepad.Instance(p.Owner).Connected))
                {
                    guideCausedPause = false;
                    stage.Pause();
                }

                // Start pauses and locks menu input to the pressing pad until Resume clears it.
                if (Controls.Start(p.Owner))
                {
                    guideCausedPause = false;
                    Controls.SetForcedPlayerIndex(p.Owner);
                    stage.Pause();
                }

                if (Guide.IsVisible)
                {
                    guideCausedPause = true;
                    stage.Pause();
                }
            }

            // The pause layout scene runs only while paused.
            layoutScene.Enabled = stage.IsPaused;
        }

        /// <summary>
        /// Restores saving and music, unsubscribes, disposes the stage and HUD scenes and the
        /// game's stage, clears the shared antialias pass, and calls the base. The collect, wait
        /// for finalizers, collect sequence also frees objects that were only released by
        /// finalizers.
        /// </summary>
        public override void Dispose()
        {
            StorageManager.Instance.SaveEnabled = true;
            Jukebox.Instance.Volume = 1f;
            Jukebox.Instance.Stop();
            if (GameManager.CurrentGame != null)            
                GameManager.CurrentGame.OnStageFinished -= OnStageFinished;
            if (scene != null)
                scene.Dispose();

            scene = null;

            if (HUDScene != null)
                HUDScene.Dispose();
            HUDScene = null;

            if (GameManager.CurrentGame != null)
                GameManager.CurrentGame.DisposeStage();
                       
            InflamousGame.AntialiasPass.Clear();
            
            stage = null;
            
            base.Dispose();
            
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        } 
    }
}
