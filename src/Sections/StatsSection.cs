/*
 * Shows a player's game statistics in a templated layout with a pageable stats control and fixed
 * button hints. The section is created for one player index, supplied by the extras menu.
 * Cancelling from the layout or from the stats control returns to the extras section. The shared
 * background is added on construction and removed on dispose.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Quasar;
using Quasar.Global;
using Quasar.Shaders;
using Quasar.GameUtils;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Template.Controls;
using Quasar.GameUtils.Scores;

using Quasar.Meshes;
using Quasar.GUI;
using Quasar.Items._2D;
using Quasar.Meshes.Text;
using Quasar.GUI.Controls;

using Inflamous.Logic;
using Inflamous.Logic.Mode;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Items;
using Inflamous.Items.Game.HUD;

using Inflamous.Template;
using Quasar.Language;

namespace Inflamous.Sections
{
    class StatsSection : GUISection
    {
        private const string MainGroup = "MainGroup";

        /// <summary>
        /// The section id comes from `ExtendedGameState.Stats`, not from `ESections`, because the
        /// extras menu builds this section directly instead of by id.
        /// </summary>
        public StatsSection(PlayerIndex playerIndex)
            : base(ExtendedGameState.Stats, new Layout(LanguageManager.Texts["STATS_TITLE"], ExtendedGameTemplate.Template))
        {
            Engine.Game.AddExtraSection(BGSection.Instance);

            Layout.OnCancel += new LayoutInteractionHandler(LayoutCancel);

            // The player index given to the constructor selects whose statistics the control
            // shows.
            Stats stats = new Stats(10, this.Layout, playerIndex);
            stats.OnCancel += new StatsBoolEvent(StatsCancel);

            Layout.AddControl(stats);

            // The hints are built once and never updated, so NEXT_PAGE stays visible on every
            // page, unlike the credits screen.
            ButtonInstructions instructions = new ButtonInstructions(this.Layout);
            instructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.B, "BACK".Translate()));
            instructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.A, "NEXT_PAGE".Translate()));

            Layout.AddControl(instructions);
        }

        private bool StatsCancel()
        {
            this.Back();
            return true;
        }

        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            this.Back();
            return true;
        }

        /// <summary>
        /// Returns to the extras menu that opened this section.
        /// </summary>
        void Back()
        {
            Engine.Game.NextGameSectionId = (uint)ESections.EXTRAS;
        }

        public override void MainLoop()
        {
            // Each signed-in gamer's presence is set again on every loop.
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                g.Presence.PresenceMode = GamerPresenceMode.Winning;
            }

            base.MainLoop();
        }

        public override void Dispose()
        {
            // Removes the background that the constructor added.
            Engine.Game.RemoveExtraSection(BGSection.Instance);
            
            base.Dispose();
        }
    }
}
