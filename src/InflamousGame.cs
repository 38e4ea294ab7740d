using Quasar;
using Quasar.GUI;
using Quasar.Render;
using Quasar.Render.Passes;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Awards;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Stats;
using Quasar.Input;
using Quasar.ContentPipeline;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

using Inflamous.Scores;

namespace Inflamous
{
    /// <summary>
    /// Identifiers for the game states specific to this XNA game.
    /// </summary>
    static class ExtendedGameState
    {
        /// <summary>
        /// Values start at 5, as the numbers below belong to the base game's states; the states
        /// 0, 1 and 2 used elsewhere in this class fall in that range.
        /// </summary>
        public const int Playing = 5;
        public const int Loading = 6;
        public const int Settings = 7;
        public const int Extras = 8;
        public const int Awards = 9;
        public const int OtherGames = 10;
        public const int HighScores = 11;
        public const int Credits = 12;
        public const int PlayerSelect = 13;
        public const int StageSelect = 14;
        public const int Stats = 15;
    }


    /// <summary>
    /// The section ids by the names the sections use.
    /// </summary>
    enum ESections
    {
        EXTRAS = ExtendedGameState.Extras,
        SETTINGS = ExtendedGameState.Settings,
        OTHERGAMES = ExtendedGameState.OtherGames,
        HIGHSCORES = ExtendedGameState.HighScores,
        CREDITS = ExtendedGameState.Credits
    }


    /// <summary>
    /// Identifiers for the game awards.
    /// </summary>
    static class GameAwards
    {
        /// <summary>
        /// These strings act as keys for the award manager, so renaming one breaks the link with
        /// any award already recorded under the old key.
        /// </summary>
        public const string FirstBlood = "first_blood";
        public const string WarmingUp = "warming_up";
        public const string HotStuff = "hot_stuff";
        public const string HellOnEarth = "hell_on_earth";
        public const string ThankYou = "thank_you";
        public const string ItsAParty = "its_a_party";
        public const string FastLikeHell = "fast_like_hell";
        public const string ShortFuse = "short_fuse";
        public const string SlowAndSteady = "slow_and_steady";
        public const string WetPowder = "wet_powder";
        public const string BurnThemAll = "burn_them_all";
        public const string Inferno = "inferno";
        public const string FiremanOnFire = "fireman_on_fire";
        public const string NoSmoking = "no_smoking";
        public const string StickyFloor = "sticky_floor";
        public const string UseTheStairs = "use_the_stairs";
        public const string FaultySprinklers = "faulty_sprinklers";
        public const string Napalm = "napalm";
        public const string BragRights = "brag_rights";
        public const string Marathon = "marathon";
        public const string SomebodyStopMe = "somebody_stop_me";
    }


    /// <summary>
    /// Identifiers for the game stats.
    /// </summary>
    static class GameStats
    {
        /// <summary>
        /// These strings act as keys for the stats manager, so renaming one loses any value already
        /// recorded under the old key.
        /// </summary>
        public const string Playtime = "play_time";
        public const string PlayedGames = "played_games";
        public const string WonGames = "won_games";
        public const string FailedGames = "failed_games";
        public const string DeathCount = "death_count";
        public const string VictimsSetOnFire = "victims_on_fire";
        public const string FiremenSetOnFire = "firemen_on_fire";
        public const string WindSetOnFire = "wind_on_fire";
        public const string FiresExtinguished = "fires_extinguished";
        public const string ElevatorsSwitchedOff = "elevators_off";
        public const string SprinklersSwitchedOff = "sprinklers_off";
        public const string WetTimes = "wet_times";
        public const string PatchesBurnt = "patches_burnt";
    }


    /// <summary>
    /// Main game class which ties everything together. Provides methods to
    /// start and stop the game and updates all controls in the main loop.
    /// </summary>
    public class InflamousGame : BaseGame
    {
        #region Members
        /// <summary>
        /// The "new" modifier hides the base class constant, and this value is the one passed to
        /// the base constructor.
        /// </summary>
        public new const string ContainerName = "Inflamous";

        /// <summary>
        /// Section ids of the campaign's screens; the start screen is the main menu, 0.
        /// </summary>
        public enum Screens
        {
            Start = 0,
            LoadStage = ExtendedGameState.Loading,
            StageSelect = ExtendedGameState.StageSelect
        }

        public enum GameSections
        {
            MainMenu = 0
        }

        /// <summary>
        /// Created lazily by AntialiasPass and shared across the whole game as a single static
        /// instance.
        /// </summary>
        static RenderPass2D aaPass;
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor to set up the game.
        /// </summary>
        public InflamousGame()
            : base(ContainerName)
        {
        }
        #endregion


        #region Init & Setup
        /// <summary>
        /// Loads and stores all config stuff
        /// </summary>
        public override void LoadConfig()
        {
            // Our highscore will start with the lowest time and end with the highest
            Highscore.ReverseOrder = true;

            // Load game-specific config
            Config.GameConfig.LoadConfig();

            // Initialize award manager and update the awards
            AwardManager.Instance.Update();
            // The three managers are updated here once before any section is added, so the awards
            // section has current data when it is built.
            StatsManager.Instance.Update();
            GameP2PScoreManager.Instance.Update();

            // Add awards section
            AddExtraSection(AwardsSection.Instance);

            // Update gamepad dead zone
            Quasar.Input.Gamepad.SetDeadZone(0.25f);
        }


        /// <summary>
        /// Updates the game.
        /// </summary>
        public override void MainLoop()
        {
            base.MainLoop();

            // Update awards
            if (this.state != 1)
            {
                // Runs after base.MainLoop, so it sees the state as changed by this frame.
                AwardManager.Instance.Update();
                GameP2PScoreManager.Instance.Update();
            }
        }


        /// <summary>
        /// Initializes the game object
        /// </summary>
        public override void InitGame()
        {
            base.InitGame();
        }
        #endregion


        #region Load & Unload Content
        /// <summary>
        /// Loads the template
        /// </summary>
        protected override void LoadTemplate()
        {
            TemplateManager.Templates.AddTemplate(Template.ExtendedGameTemplate.Template, new Template.ExtendedGameTemplate());
        }
        #endregion


        #region Events
        /// <summary>
        /// Defines whether signing in is safe at a calling state
        /// </summary>
        protected override bool IsSignInSafe(int state)
        {
            // Signing in is refused during play and loading, because a profile change at that
            // point would swap the player mid-stage.
            return state != ExtendedGameState.Playing && state != ExtendedGameState.Loading;
        }


        /// <summary>
        /// Defines whether the current state is a menu
        /// </summary>
        protected override bool IsMenuState(int state)
        {
            // States 1 and 2 are base-game states that are also treated as non-menu, together with
            // Playing.
            return state != ExtendedGameState.Playing && state != 1 && state != 2;
        }
        #endregion


        #region Main Menu
        /// <summary>
        /// Generates a game section requested by ID
        /// </summary>
        public override Quasar.GameUtils.Sections.GameSection GetSection(int sectionId)
        {
            switch (sectionId)
            {
                // Section 0 is the main menu; any ID not listed here, including Playing, is
                // handled by the base class.
                case (int)GameSections.MainMenu:
                    return new Sections.MainMenuSection();
                case ExtendedGameState.Loading:
                    return new Sections.LoadingSection();
                case ExtendedGameState.Settings:
                    return new Sections.SettingsSection();
                case ExtendedGameState.HighScores:
                    return new Sections.HighScoresSection();
                case ExtendedGameState.Extras:
                    return new Sections.ExtrasSection();
                case ExtendedGameState.Credits:
                    return new Sections.CreditsSection();
                case ExtendedGameState.OtherGames:
                    return new Sections.OtherGamesSection();
                default:
                    return base.GetSection(sectionId);
            }
        }
        #endregion


        #region Preload
        /// <summary>
        /// Preloads stuff that is used through the entire game.
        /// </summary>
        protected override void PreloadThings()
        {
            preloadAssetDir<Texture>("Textures/GUI/");
            preloadAssetDir<XmlSource>("Layouts/");
            preloadAssetDir<Texture>("Textures/");
            preloadAssetDir<Song>("MenuMusic/");
            preloadAssetDir<Effect>("Shaders/");
            preloadAssetDir<SoundEffect>("Sounds/");
            preloadAssetDir<SoundEffect>("Sounds/Pain/");

            preloadAssetDir<XmlSource>("Levels/");
            // Runs right after the level XML is preloaded, so the level definitions can rely on
            // it.
            Logic.LevelDefinitionManager.DummyInit();

            preloadAssetDir<Texture>("Textures/Credits/");
            preloadAssetDir<Texture>("Textures/HUD/");
            preloadAssetDir<Texture>("Textures/OtherGames/");
            preloadAssetDir<Texture>("Textures/Awards/");

            // The lightmap textures are stored under Models rather than Textures, so they need
            // their own entry here.
            preloadAssetDir<Texture>("Models/Pieces/Lightmaps/");

            preloadAssetDir<XmlSource>("Particles/");
            preloadAssetDir<Texture>("Textures/Particles/");
            preloadAssetDir<Effect>("Shaders/Particles/");

            // Gameplay music is loaded last, after all the visual assets.
            preloadAssetDir<Song>("Music/");

            // The base preload runs after the game's own directories.
            base.PreloadThings();
        }
        #endregion


        public static RenderPass2D AntialiasPass
        {
            get
            {
                // Built on first access, because the back buffer size is only known once the
                // engine is running; the pass keeps that size even if the buffer changes later.
                if (aaPass == null)
                {
                    aaPass = new AntialiasRenderPass(Quasar.Global.Engine.BackBufferSize, 4);
                }

                return aaPass;
            }
        }


        #region Destructor
        /// <summary>
        /// Disposes the game instance
        /// </summary>
        public override void Dispose()
        {
            // Awards and stats are saved before base.Dispose, so they are written while the engine
            // is still running.
            AwardManager.Instance.Save();
            StatsManager.Instance.Save();

            base.Dispose();
        }
        #endregion
    }
}
