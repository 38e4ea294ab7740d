/*
 * Shows the end-of-level results panel. The constructor builds a splat title and a hidden score
 * chart; the chart gets a world-ranking row only for a won solo campaign. Show must run when the
 * panel appears. It records showTime, plays the win sound if there is one, re-splats the title and
 * fills in elapsed time, ranking and button hints. DoUpdate keeps the chart and hints hidden until
 * HUDScene.GameEndLingerTime has passed since showTime. After that it turns button presses into
 * OnConfirm calls or score notifications. showTime starts at zero, so if the panel is visible
 * before Show runs, the delay counts as already passed.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.GUI.Controls;
using Quasar.Meshes.Text;
using Quasar.Global;
using Quasar.Textures;
using Quasar.Audios;
using Quasar.Input;
using Quasar.Language;
using Inflamous.Scenes;
using Microsoft.Xna.Framework.Audio;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Inflamous.Logic.Mode.Campaign;
using Quasar.GameUtils.Logic.Mode;

namespace Inflamous.Items.Game.HUD
{
    class CampaignResultsNode : Element
    {
        /// <summary>
        /// The parameter carries whichever finish action was chosen: Continue, Retry or Exit.
        /// </summary>
        public delegate void FinishConfirmation(HUDScene.EFinishAction action);
        /// <summary>
        /// This is raised from DoUpdate once per pressed button per frame, so several actions can
        /// fire in the same frame. Input is only read while this event has a subscriber.
        /// </summary>
        public event FinishConfirmation OnConfirm;

        TextMesh elapsedTime;
        TextMesh worldRanking;
        TextMesh buttonsText;

        SimpleAudio gameOverAudio;

        Inflamous.Logic.Stage stage;

        SplatItem gameOverSplat;

        RenderItem scoreChartItem;

        public CampaignResultsNode(Inflamous.Logic.Stage stage)
        {
            this.stage = stage;

            this.gameOverSplat = new SplatItem(new Vector2(275, 64f), GameTemplate.TitleFont, TextureManager.Textures["HUD/Splat"]);
            this.gameOverSplat.Transform.Translation = new Vector3(0, 100, 0);
            this.gameOverSplat.Text = LanguageExtender.Translate("GAME_OVER_TITLE");
            // This first splat shows GAME_OVER_TITLE straight away. Show replaces the text with
            // the level result and splats again.
            this.gameOverSplat.DoSplat();

            addChild(this.gameOverSplat);

            this.scoreChartItem = new RenderItem();

            HUDRectangle rect = new HUDRectangle(new Vector2(660f, 260));
            scoreChartItem.addMesh(rect);

            HUDDetailRectangle detailRect = new HUDDetailRectangle(new Vector2(630, 230));
            scoreChartItem.addMesh(detailRect);

            // The chart is a 660x260 panel centred on the node. Labels are left-aligned at x =
            // -300 and values right-aligned at x = 300. The time row is at y = 95, the ranking row
            // at y = 40 and the button hints at y = -75.
            TextMesh elapsedTimeTitle = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-300, 95), HorizontalAlignment.LEFT_ALIGNED), 40);
            elapsedTimeTitle.Text = LanguageExtender.Translate("ELAPSED_TIME");
            scoreChartItem.addMesh(elapsedTimeTitle);

            #region World ranking
            // The ranking label and the worldRanking mesh are created only for a won solo
            // campaign. In every other case worldRanking stays null, and Show checks for that.
            if (GameManager.GameMode == (int)Logic.Mode.GameMode.CampaignSolo)
            {
                CampaignGameData game = GameManager.CurrentGame as CampaignGameData;

                if (game.WonLevel)
                {
                    // This reuses the elapsedTimeTitle variable for the ranking label. The first
                    // label was already added to the chart, so it stays drawn.
                    elapsedTimeTitle = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-300, 40), HorizontalAlignment.LEFT_ALIGNED), 40);
                    elapsedTimeTitle.Text = LanguageExtender.Translate("WORLD_RANKING");
                    scoreChartItem.addMesh(elapsedTimeTitle);
                }
            }
            #endregion


            elapsedTime = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(300, 95), HorizontalAlignment.RIGHT_ALIGNED), 40);
            scoreChartItem.addMesh(elapsedTime);

            #region World Ranking
            if (GameManager.GameMode == (int)Logic.Mode.GameMode.CampaignSolo)
            {
                CampaignGameData game = GameManager.CurrentGame as CampaignGameData;

                if (game.WonLevel)
                {
                    worldRanking = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(300, 40), HorizontalAlignment.RIGHT_ALIGNED), 40);
                    scoreChartItem.addMesh(worldRanking);

                }
            }
            #endregion


            buttonsText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(300, -75), HorizontalAlignment.RIGHT_ALIGNED), 50);
            scoreChartItem.addMesh(buttonsText);

            scoreChartItem.Transform.Translation = new Vector3(0, 0, 0);

            this.addChild(scoreChartItem);

            // The chart starts hidden; DoUpdate reveals it once the linger delay after Show has
            // passed.
            scoreChartItem.Visible = false;

            #region Game Over audio
            // The win sound exists only for a won solo campaign. Outside solo mode this block is
            // skipped, and the field stays at its default null.
            if (GameManager.GameMode == (int)Logic.Mode.GameMode.CampaignSolo)
            {
                CampaignGameData g = GameManager.CurrentGame as CampaignGameData;

                if (g.WonLevel)
                {
                    gameOverAudio = new SimpleAudio(SoundEffectManager.SoundEffects["RoundWin"]);
                }
                else
                {
                    gameOverAudio = null;
                }
            }
            #endregion

        }
        /// <summary>
        /// This holds Timer.DefaultTimer.TotalTime at the last Show call; DoUpdate measures the
        /// reveal delay from it.
        /// </summary>
        long showTime;

        public void Show()
        {
            showTime = Timer.DefaultTimer.TotalTime;

            if (gameOverAudio != null)
            {
                gameOverAudio.Start();
            }

            CampaignGameData game = (CampaignGameData)GameManager.CurrentGame;

            gameOverSplat.Text = LanguageExtender.Translate(game.WonLevel ? "LEVEL_COMPLETE" : "LEVEL_FAILED");
            gameOverSplat.DoSplat();

            // The stage timer value is divided by 1000 to get whole seconds and clamped so it
            // never goes negative. For example, 125400 becomes 125 seconds, which the next line
            // formats as "02:05". The format string itself goes through Translate.
            long elapsedSeconds = stage.Timer.TimeSince(stage.StageStartTime) / 1000;
            elapsedSeconds = Math.Max(0, elapsedSeconds);

            // display as MM:SS
            elapsedTime.Text = String.Format(LanguageExtender.Translate("{0:00}:{1:00}"), elapsedSeconds / 60, elapsedSeconds % 60);

            // display ranking in online leaderboards
            if (game.WonLevel && worldRanking != null)
            {

                // has not purchased the game
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                {
                    worldRanking.Text = LanguageExtender.Translate("TRIAL_MODE");
                }
                else
                {
                    // The unclamped elapsed time is passed as the score. Adding 1 turns the
                    // returned position into a 1-based rank; for example, 0 becomes "1" followed
                    // by the suffix from GameMath.OrdinalFor.
                    var positionInRanking = Inflamous.Scores.GameP2PScoreManager.Instance.PositionForScore(stage.Timer.TimeSince(stage.StageStartTime), game.CurrentLevel) + 1;
                    worldRanking.Text = GameMath.IntToString(positionInRanking, "#,0") + GameMath.OrdinalFor(positionInRanking);
                }
            }

            // The hint text matches the buttons DoUpdate accepts. Y (notify friends) appears only
            // in solo mode. X retries and A continues only after a win. After a loss, A means
            // retry.
            if (GameManager.GameMode == (int)Logic.Mode.GameMode.CampaignSolo)
            {
                if (game.WonLevel)
                {
                    buttonsText.Text = String.Format
                    (
                        "{0} {1}  {2} {3}  {4} {5}  {6} {7}",
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.A), LanguageExtender.Translate("CONTINUE"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.B), LanguageExtender.Translate("EXIT"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.X), LanguageExtender.Translate("RETRY"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Y), LanguageExtender.Translate("NOTIFY_FRIENDS_SHORT")
                    );
                }
                else
                {

                    buttonsText.Text = String.Format
                    (
                        "{0} {1}  {2} {3}  {4} {5}",
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.A), LanguageExtender.Translate("RETRY"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.B), LanguageExtender.Translate("EXIT"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Y), LanguageExtender.Translate("NOTIFY_FRIENDS_SHORT")
                    );

                }
            }
            else
            {

                if (game.WonLevel)
                {
                    buttonsText.Text = String.Format
                    (
                        "{0} {1}  {2} {3}  {4} {5}",
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.A), LanguageExtender.Translate("CONTINUE"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.B), LanguageExtender.Translate("EXIT"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.X), LanguageExtender.Translate("RETRY")
                    );
                }
                else
                {

                    buttonsText.Text = String.Format
                    (
                        "{0} {1}  {2} {3}",
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.A), LanguageExtender.Translate("RETRY"),
                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.B), LanguageExtender.Translate("EXIT")
                    );

                }
            }
        }

        protected override void DoUpdate()
        {
            if (Visible)
            {
                // delay showing the score chart
                long totalTime = Timer.DefaultTimer.TotalTime;
                // Its value is compared against differences of Timer.DefaultTimer.TotalTime, so it
                // is in that timer's units.
                const uint DelayShowScores = HUDScene.GameEndLingerTime;

                // For example, with showTime 10000 and a delay of 2000, the chart appears only
                // once TotalTime exceeds 12000.
                if (totalTime - showTime > DelayShowScores)
                {
                    scoreChartItem.Visible = true;
                }
                else
                {
                    scoreChartItem.Visible = false;
                }


                // This is the same threshold as above, with the timer read again. Button hints and
                // input stay off until it is crossed.
                if (Timer.DefaultTimer.TotalTime > showTime + DelayShowScores)
                {

                    CampaignGameData game = GameManager.CurrentGame as CampaignGameData;
                    bool won = game.WonLevel;

                    // The hints are forced to full white and opaque on each frame after the delay;
                    // before it, the else branch keeps them transparent.
                    buttonsText.Diffuse = Vector3.One;
                    buttonsText.Alpha = 1;

                    #region Receive buttons event
                    if (OnConfirm != null)
                    {
                        if (won)
                        {
                            // Each button is checked on its own. In a won level, X retries, A
                            // continues and B exits.
                            if (Controls.ButtonX())
                            {
                                OnConfirm(HUDScene.EFinishAction.Retry);
                            }

                            if (Controls.ButtonA())
                            {
                                OnConfirm(HUDScene.EFinishAction.Continue);
                            }

                            if (Controls.ButtonB())
                            {
                                OnConfirm(HUDScene.EFinishAction.Exit);
                            }
                        }
                        else
                        {
                            // In a failed level there is no continue, so A retries and B exits.
                            if (Controls.ButtonA())
                            {
                                OnConfirm(HUDScene.EFinishAction.Retry);
                            }


                            if (Controls.ButtonB())
                            {
                                OnConfirm(HUDScene.EFinishAction.Exit);
                            }
                        }

                        #region Notify friends
                        if (GameManager.GameMode == (int)Logic.Mode.GameMode.CampaignSolo)
                        {
                            // The index is passed by reference to ButtonY, and the value it holds
                            // after the call goes to NotifyScores.
                            PlayerIndex index = PlayerIndex.One;
                            if (Controls.ButtonY(ref index))
                            {
                                Inflamous.Scores.GameP2PScoreManager.Instance.NotifyScores(index);
                            }
                        }
                        #endregion

                    }
                    #endregion


                }
                else
                {
                    buttonsText.Alpha = 0;
                }
            }

            base.DoUpdate();
        }

        public override void Dispose()
        {
            // The sound exists only when it was created for a win. Setting the field to null
            // afterwards keeps a second Dispose from disposing it again.
            if (gameOverAudio != null)
            {
                gameOverAudio.Dispose();
            }

            gameOverAudio = null;

            base.Dispose();
        }
    }
}
