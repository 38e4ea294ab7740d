/*
 * Sets up the menu section that lists other titles. While the section is alive it registers the
 * shared background section and removes it again in Dispose. It fills an OtherGames control with
 * seven entries, each made of a title, a translated description, box art and a screenshot. The
 * button hints are rebuilt whenever the current item changes. Each frame MainLoop marks every
 * signed-in gamer's presence as in menus.
 */
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Sections;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.Global;
using Quasar.Language;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using Quasar.Audios;
using Quasar.GameUtils.Template.Controls;
using Microsoft.Xna.Framework.GamerServices;
using Inflamous.Template;

namespace Inflamous.Sections
{
    /// <summary>
    /// A scrolling list of other titles. Both cancel routes return to Extras.
    /// </summary>
    class OtherGamesSection : GUISection
    {
        private OtherGames og;
        private ButtonInstructions instructions;
        public OtherGamesSection() : base((uint)ESections.OTHERGAMES, new Layout(LanguageManager.Texts["OTHER_GAMES_TITLE"], ExtendedGameTemplate.Template))
        {
            // This pairs with RemoveExtraSection in Dispose, so the background shows only while
            // this section exists.
            Engine.Game.AddExtraSection(BGSection.Instance);
            Layout.OnCancel += LayoutCancel;

            // OnChange is attached before any items are added, so it fires for any change, not
            // just for user input.
            og = new OtherGames(Layout);
            og.OnCancel += OtherGamesCancel;
            og.OnChange += OnChange;
            
            og.AddItem("Zombie Football Carnage", "ZOMBIEFOOTBALL_DESCRIPTION".Translate(),
                TextureManager.Textures["OtherGames/ZFCBoxArt"],
            TextureManager.Textures["OtherGames/ZFCScreenshot"]);

            og.AddItem("Infinity Danger", "INFINITY_DANGER_DESCRIPTION".Translate(),
                TextureManager.Textures["OtherGames/IDBoxArt"],
            TextureManager.Textures["OtherGames/IDScreenshot"]);

            og.AddItem("Avatar Bump!", "AVATARBUMP_DESCRIPTION".Translate(),
                TextureManager.Textures["OtherGames/ABBoxArt"],
            TextureManager.Textures["OtherGames/ABScreenshot"]);

            og.AddItem("Avatar Ninja!", "AVATARNINJA_DESCRIPTION".Translate(),
                TextureManager.Textures["OtherGames/ANBoxArt"],
            TextureManager.Textures["OtherGames/ANScreenshot"]);

            og.AddItem("MotorHEAT", "MOTORHEAT_DESCRIPTION".Translate(),
                TextureManager.Textures["OtherGames/MHBoxArt"],
            TextureManager.Textures["OtherGames/MHScreenshot"]);

            og.AddItem("Wool", "WOOL_DESCRIPTION".Translate(),
                TextureManager.Textures["OtherGames/WoolBoxArt"],
            TextureManager.Textures["OtherGames/WoolScreenshot"]);

            og.AddItem("Little Racers", "LITTLE_RACERS_DESCRIPTION".Translate(),
                TextureManager.Textures["OtherGames/LRBoxArt"],
            TextureManager.Textures["OtherGames/LRScreenshot"]);

            Layout.AddControl(og);
            // The instructions control must exist before OnChange is called, because OnChange
            // writes into it. The call also has to come after all the AddItem calls, because it
            // reads NumItems.
            instructions = new ButtonInstructions(Layout);
            OnChange();
            Layout.AddControl(instructions);
        }

        void OnChange()
        {
            instructions.ClearInstructions();
            instructions.AddInstructions(ButtonInstructions.InstructionsButtons.CANCEL, "BACK".Translate());
            // The NEXT_GAME hint shows on every item except the last. For example, with seven
            // items it appears for indices 0 to 5 and not for index 6.
            if (og.CurrentItemIndex < og.NumItems - 1) instructions.AddInstructions(ButtonInstructions.InstructionsButtons.OK, "NEXT_GAME".Translate());
        }

        private bool OtherGamesCancel()
        {
            Back();
            return true;
        }
        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            Back();
            return true;
        }

        void Back()
        {
            // This only requests the switch by setting the next section id.
            Engine.Game.NextGameSectionId = (uint)ESections.EXTRAS;
        }

        public override void  MainLoop()
        {
            // This runs every frame for every signed-in gamer.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.GameplayMenuSettings;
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
