/*
 * Shows high scores per level, one page at a time, through a LeveledHighScores control with two
 * selectors. The level selector sets the control's Level, and the page selector sets its
 * CurrentPage. When the control raises its own OnChange, the page options are rebuilt so they
 * follow the current PageCount. MainLoop shows the warning while the config flag is unset, sets
 * presence, and maps X to jumping to the first result and Y to notifying scores.
 */
using Inflamous.Template.Controls;
using Quasar.GameUtils.Game;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Inflamous.Config;
using Quasar.GUI;
using Quasar.Input;
using Quasar.Language;
using Quasar.Global;
using Quasar.GameUtils.Sections;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Inflamous.Scores;

namespace Inflamous.Sections {
    class HighScoresSection : GUISection {
        public HighScoresSection()
            : base((uint)ESections.HIGHSCORES, "HighScores") {

            Engine.Game.AddExtraSection(BGSection.Instance);

            Layout.OnCancel += new LayoutInteractionHandler(OnCancel);
            // Cancel is routed from the main group as well as the layout, so backing out works
            // from either.
            RegisterGroupCancelEvent(MainGroup, OnCancel);

            // Both fill methods return silently if the layout lacks the selector or the scores
            // control.
            FillPages(true);
            FillLevels(true);
        }

        private void ShowWarning() {
            Layout.ShowMessage(LanguageExtender.Translate("HIGH_SCORES"),
                    string.Format(LanguageExtender.Translate("HIGH_SCORES_WARNING_{0}"), LanguageExtender.Translate("GAME_TITLE_LOWCASE")));
            GameConfig.HighScoresWarningIsShown();
        }

        const string MainGroup = "MainGroup";
        const string HighScores = "MainGroup/HighScores";

        const string PageSelector = "MainGroup/Page";
        const string LevelSelector = "MainGroup/Level";

        private void FillLevels(bool firstTime) {
            Selector levels = Layout.GetControl(LevelSelector) as Selector;
            if (levels == null)
                return;

            LeveledHighScores scores = Layout.GetControl(HighScores) as LeveledHighScores;
            if (scores == null)
                return;

            // The firstTime flag keeps a refill from adding a second handler.
            if (firstTime) {
                levels.OnChange += new SelectorHandler(OnLevelChange);
            }

            levels.Options.Clear();
            // Option values are 1-based level numbers. For example, with 10 stages the labels run
            // from "1 / 10" to "10 / 10".
            for (int i = 0; i < Logic.Mode.Campaign.CampaignGameData.REAL_STAGE_COUNT; i++)
                levels.addOption(i + 1, string.Format("{0} / {1}", GameMath.IntToString(i + 1), GameMath.IntToString(Logic.Mode.Campaign.CampaignGameData.REAL_STAGE_COUNT)));

            // CurrentOption is set to 1 after filling; it is an option value, so level 1 is
            // selected.
            levels.CurrentOption = 1;
        }

        /// <summary>
        /// Page option values are 0-based indices with 1-based labels. The first option is added
        /// outside the loop, so at least one exists even when PageCount is 0.
        /// </summary>
        private void FillPages(bool firstTime) {
            Selector pages = Layout.GetControl(PageSelector) as Selector;
            if (pages == null)
                return;

            LeveledHighScores scores = Layout.GetControl(HighScores) as LeveledHighScores;
            if (scores == null)
                return;

            if (firstTime) {
                pages.OnChange += new SelectorHandler(OnPageChange);
                scores.OnChange += new SelectorHandler(OnScoresChange);
            }

            pages.Options.Clear();
            pages.addOption(0, string.Format("1 / {0}", GameMath.IntToString(scores.PageCount)));
            for (int i = 1; i < scores.PageCount; i++)
                pages.addOption(i, string.Format("{0} / {1}", GameMath.IntToString(i + 1), GameMath.IntToString(scores.PageCount)));

            // The selector is synced to the page the control is already showing.
            pages.CurrentOption = scores.CurrentPage;
        }


        void OnScoresChange(Selector selectorChanged, int selection, string value) {
            // The page selector is rebuilt without resubscribing, taking the control's current
            // page count and page.
            FillPages(false);
        }

        void OnLevelChange(Selector selectorChanged, int selection, string value) {
            LeveledHighScores scores = Layout.GetControl(HighScores) as LeveledHighScores;
            if (scores == null) {
                return;
            }

            // The selection is the option value from FillLevels, so a 1-based level number is
            // passed on unchanged.
            scores.Level = (uint)selection;
        }

        void OnPageChange(Selector selectorChanged, int selection, string value) {
            LeveledHighScores scores = Layout.GetControl(HighScores) as LeveledHighScores;
            if (scores == null) {
                return;
            }

            // Page option values are 0-based, matching CurrentPage.
            scores.CurrentPage = selection;
        }

        /// <summary>
        /// There are two overloads because the group and layout cancel delegates have different
        /// parameter types.
        /// </summary>
        bool OnCancel(Group g, PlayerIndex whoPressed) {
            GoBack();
            return true;
        }

        bool OnCancel(Layout layout, PlayerIndex whoPressed) {
            GoBack();
            return true;
        }

        void GoBack() {
            // Unlike the awards screen, this creates the Extras section instance directly instead
            // of setting an id.
            Engine.Game.NextGameSection = new ExtrasSection();
        }

        public override void MainLoop() {
            // The flag is checked on every loop, so whether the warning repeats depends on what
            // GameConfig stores.
            if (!GameConfig.HighScoresWarningShown) {
                ShowWarning();
            }

            LeveledHighScores scores;
            foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
                gamer.Presence.PresenceMode = GamerPresenceMode.SurvivalMode;
            }

            // ButtonX can overwrite index with the pad that pressed it, and the same variable is
            // then passed to the Y check.
            PlayerIndex index = PlayerIndex.One;
            if (Controls.ButtonX(ref index)) {
                scores = Layout.GetControl(HighScores) as LeveledHighScores;
                if (scores != null) {
                    scores.goToFirstResult(index);
                }
            }

            if (Controls.ButtonY(ref index)) {
                scores = Layout.GetControl(HighScores) as LeveledHighScores;
                if (scores != null) {
                    scores.NotifyScores(index);
                }
            }

            base.MainLoop();
        }

        /// <summary>
        /// This pairs with the background added in the constructor.
        /// </summary>
        public override void Dispose() {
            Engine.Game.RemoveExtraSection(BGSection.Instance);
            base.Dispose();
        }
    }
}
