/*
 * The extras menu. It connects six buttons in the "MainMenuGroup" layout group to the sections
 * they open. Settings, other games, high scores and credits are opened by section id. Awards and
 * stats are created directly with the index of the player who pressed the button, so they show
 * that player's data. Cancelling the group or the layout returns to the main menu. The shared
 * background is added on construction and removed on dispose.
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
using Quasar.GameUtils;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Template.Controls;
using Quasar.GameUtils.Sections;
using Quasar.Meshes;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Items._2D;
using Quasar.Meshes.Text;

using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;

using Inflamous.Logic;
using Inflamous.Logic.Mode;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Items;
using Inflamous.Items.Game.HUD;
using Inflamous.Template;
using Inflamous.Template.Controls;

namespace Inflamous.Sections 
{
	class ExtrasSection : GUISection
	{
		/// <summary>
		/// Button paths take the form "group/button" and must match the names in the layout loaded
		/// for "Extras".
		/// </summary>
		public const string AwardsButton = "MainMenuGroup/Awards";
		public const string StatsButton = "MainMenuGroup/Stats";
		public const string HighScoresButton = "MainMenuGroup/HighScores";
		public const string CreditsButton = "MainMenuGroup/Credits";
		public const string OtherGamesButton = "MainMenuGroup/OtherGames";
		/// <summary>
		/// Unlike the other button paths, this one is private.
		/// </summary>
		const string SettingsButton = "MainMenuGroup/Settings";

		/// <summary>
		/// The string argument names the layout for this section; the buttons registered below are
		/// looked up in it.
		/// </summary>
		public ExtrasSection() : base((uint)ESections.EXTRAS, "Extras")
		{
			Engine.Game.AddExtraSection(BGSection.Instance);

			RegisterButtonEvent(SettingsButton, new ButtonHandler(SettingsButtonClick));
			RegisterButtonEvent(AwardsButton, new ButtonHandler(AwardsButtonClick));
			RegisterButtonEvent(StatsButton, new ButtonHandler(StatsButtonClick));
			RegisterButtonEvent(HighScoresButton, new ButtonHandler(HighScoresButtonClick));
			RegisterButtonEvent(CreditsButton, new ButtonHandler(CreditsButtonClick));
			RegisterButtonEvent(OtherGamesButton, new ButtonHandler(OtherGamesButtonClick));
			// Cancel can come from the button group or from the whole layout, so both are
			// connected to `Back`.
			RegisterGroupCancelEvent("MainMenuGroup", new GroupInteractionHandler(GroupCancel));
            Layout.OnCancel += new LayoutInteractionHandler(LayoutCancel);
		}

		public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            this.Back();
            return true;
        }

		public bool GroupCancel(Group group, PlayerIndex whoPressed)
		{
			this.Back();
			return true;
		}
		
		public void BackButtonClick(Button button, PlayerIndex whoPressed)
		{
			Back();
		}
		
		/// <summary>
		/// The top of the extras tree. Leaving goes to the main menu, while the child sections
		/// shown here return to extras.
		/// </summary>
		void Back()
		{
			Engine.Game.GoToMainMenu();
		}

        /// <summary>
        /// Uses an id, so the game creates the section from its registry.
        /// </summary>
        private void SettingsButtonClick(Button button, PlayerIndex whoPressed)
        {
            Engine.Game.NextGameSectionId = (uint)ESections.SETTINGS;
        }

		/// <summary>
		/// Built directly, because the awards section needs the player who pressed the button.
		/// </summary>
		public void AwardsButtonClick(Button button, PlayerIndex whoPressed)
		{
			Engine.Game.NextGameSection = new AwardsSection(whoPressed);
		}	

		public void OtherGamesButtonClick(Button button, PlayerIndex whoPressed)
		{
			Engine.Game.NextGameSectionId = (uint)ESections.OTHERGAMES;
		}
		
		public void HighScoresButtonClick(Button button, PlayerIndex whoPressed)
		{
			Engine.Game.NextGameSectionId = (uint)ESections.HIGHSCORES;
		}

		public void CreditsButtonClick(Button button, PlayerIndex whoPressed)
		{
			Engine.Game.NextGameSectionId = (uint)ESections.CREDITS;
		}

		public void StatsButtonClick(Button button, PlayerIndex whoPressed)
		{
			// Like awards, the stats section is built for the specific player who pressed the
			// button.
			Engine.Game.NextGameSection = new StatsSection(whoPressed);
		}

		public override void MainLoop()
		{
			// Updates the presence of every signed-in gamer on each loop, so gamers who sign in
			// later are covered.
			foreach (SignedInGamer g in Gamer.SignedInGamers)
			{
				g.Presence.PresenceMode = GamerPresenceMode.StuckOnAHardBit;
			}

			base.MainLoop();
		}

		public override void Dispose()
		{
			// Pairs with the `AddExtraSection` call in the constructor.
			Engine.Game.RemoveExtraSection(BGSection.Instance);

			base.Dispose();
		}
	}
}
