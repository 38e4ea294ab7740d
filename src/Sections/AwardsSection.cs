/*
 * Shows the awards list for one player index on top of the shared background section. The
 * background is added in the constructor and removed in Dispose. Cancelling from either the layout
 * or the awards control runs Back, which sends the game to the Extras section. MainLoop sets the
 * rich presence of every signed-in gamer before running the base loop.
 */
using Inflamous.Template;
using Quasar.GameUtils.Game;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Language;
using Quasar.Input;
using Quasar.Global;
using Quasar.GameUtils.Sections;
using Microsoft.Xna.Framework.GamerServices;
using Quasar.GameUtils.Awards;
using Microsoft.Xna.Framework;

namespace Inflamous.Sections {
    class AwardsSection : GUISection {
        public AwardsSection(PlayerIndex playerIndex)
            : base(ExtendedGameState.Awards, new Layout(LanguageManager.Texts["AWARDS_TITLE"], ExtendedGameTemplate.Template)) {
                // This pairs with RemoveExtraSection in Dispose.
                Engine.Game.AddExtraSection(BGSection.Instance);

            Layout.OnCancel += new LayoutInteractionHandler(LayoutCancel);

            Quasar.GameUtils.Template.Controls.Awards awards = new Quasar.GameUtils.Template.Controls.Awards(3, Layout, playerIndex);
            // Both cancel handlers return true after calling Back, so either cancel route leaves
            // the screen.
            awards.OnCancel += new Quasar.GameUtils.Template.Controls.AwardsBoolEvent(AwardsCancel);
            Layout.AddControl(awards);

            Quasar.GUI.Controls.ButtonInstructions buttonInstructions = new Quasar.GUI.Controls.ButtonInstructions(Layout);
            // These pairs only set the on-screen labels for the Secondary and Primary buttons;
            // they do not handle the presses.
            buttonInstructions.Instructions.Add(new System.Collections.Generic.KeyValuePair<Quasar.GUI.Controls.ButtonInstructions.InstructionsButtons, string>(Quasar.GUI.Controls.ButtonInstructions.InstructionsButtons.Secondary, LanguageExtender.Translate("BACK")));
            buttonInstructions.Instructions.Add(new System.Collections.Generic.KeyValuePair<Quasar.GUI.Controls.ButtonInstructions.InstructionsButtons, string>(Quasar.GUI.Controls.ButtonInstructions.InstructionsButtons.Primary, LanguageExtender.Translate("NEXT_PAGE")));
            Layout.AddControl(buttonInstructions);
        }

        const string MainGroup = "MainGroup";

        bool AwardsCancel() {
            Back();
            return true;
        }

        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed) {
            Back();
            return true;
        }

        void Back() {
            // This only records the id of the next section; the section itself keeps running until
            // the game switches.
            Engine.Game.NextGameSectionId = (uint)ESections.EXTRAS;
        }

        public override void MainLoop() {
            // Presence is set for every signed-in gamer on each loop, before the base loop runs.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
                gamer.Presence.PresenceMode = GamerPresenceMode.WonTheGame;
            }

            base.MainLoop();
        }

        public override void Dispose() {
            Engine.Game.RemoveExtraSection(BGSection.Instance);
            base.Dispose();
        }
    }
}
