/*
 * The credits screen, reached from the extras menu. It places a paged credits control and a row of
 * button hints in a templated layout. Whenever the page changes, the hints are rebuilt so that
 * "next page" appears only when a later page exists. Cancelling from the layout or from the
 * credits control sends the game back to the extras section. The shared background section is
 * added in the constructor and removed in `Dispose`, so those two calls must stay paired.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Quasar;
using Quasar.Global;
using Quasar.Shaders;
using Quasar.Textures;
using Quasar.GameUtils;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Template.Controls;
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
using Quasar.Language;
using Inflamous.Template;

namespace Inflamous.Sections
{
    class CreditsSection : GUISection
    {
        private const string MainGroup = "MainGroup";

        private ButtonInstructions instructions;

        private Credits credits;

        public CreditsSection()
            : base((uint)ESections.CREDITS, new Layout(LanguageManager.Texts["CREDITS_TITLE"], ExtendedGameTemplate.Template))
        {
            // Adds the shared background for as long as this section exists; `Dispose` removes it.
            Engine.Game.AddExtraSection(BGSection.Instance);

            // Cancel can come from the layout itself or from the credits control (below). Both
            // paths go to `Back`.
            Layout.OnCancel += new LayoutInteractionHandler(LayoutCancel);

            credits = new Credits(3, this.Layout);
            credits.OnCancel += new CreditsBoolEvent(this.CreditsCancel);
            // The change handler rebuilds the button hints from the credits control's current
            // page.
            credits.OnChange += new CreditsEvent(this.OnChange);

            //        name, texture, information
            credits.AddItem("Lorrevia Studios", TextureManager.Textures["Credits/lorrevia"],
                "Web: http://www.lorreviastudios.example \nTwitter: @lorrevia");

            //         name,   group,  group texture, functions
            credits.AddItem("Pablo Serrano", "Ember", TextureManager.Textures["Credits/ember"],
                CreditsFunctions.Programming | CreditsFunctions.Design | CreditsFunctions.Music);

            credits.AddItem("Lucia Moreno", "Spark", TextureManager.Textures["Credits/spark"],
                CreditsFunctions.Graphics | CreditsFunctions.Marketing);

            Layout.AddControl(credits);

            // Must be created before the `OnChange` call below, because `OnChange` writes into it.
            instructions = new ButtonInstructions(this.Layout);

            // Fills the hints for the first page before the control is shown.
            this.OnChange();

            Layout.AddControl(instructions);
        }

        /// <summary>
        /// Clears the hints and adds them again, instead of editing them in place. With 2 pages,
        /// page 0 shows BACK and NEXT_PAGE, and page 1 shows only BACK.
        /// </summary>
        private void OnChange()
        {
            instructions.ClearInstructions();
            instructions.AddInstructions(ButtonInstructions.InstructionsButtons.B, "BACK".Translate());

            if (credits.CurrentPage < credits.NumPages - 1)
            {
                instructions.AddInstructions(ButtonInstructions.InstructionsButtons.A, "NEXT_PAGE".Translate());
            }
        }

        /// <summary>
        /// Returning true appears to mark the cancel as handled; the credits control's use of the
        /// value is not shown.
        /// </summary>
        private bool CreditsCancel()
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
        /// Leaving the credits screen goes back to the extras menu, not to the main menu.
        /// </summary>
        void Back()
        {
            Engine.Game.NextGameSectionId = (uint)ESections.EXTRAS;
        }

        public override void MainLoop()
        {
            // Sets the presence of every signed-in gamer again on each loop, so gamers who sign in
            // later are updated too.
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                g.Presence.PresenceMode = GamerPresenceMode.WatchingCredits;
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
