/*
 * Runs one campaign round. It hands the configured level and players to StageLoader, subscribes to
 * the loaded stage's events, and turns those events into stats and award progress. The round
 * finishes when the player dies, or when a victim or elevator event leaves no victims alive and no
 * elevators active. FinishStage then decides win or loss from those two counts, records playtime
 * and results, and applies the level awards and unlock progress. Only after that does it raise
 * OnFinish.
 */
using Microsoft.Xna.Framework.Graphics;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Global;
using Quasar;
using Quasar.GameUtils.Stats;
using Quasar.GameUtils.Awards;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Logic.Mode.Campaign.Solo;
using Microsoft.Xna.Framework.GamerServices;
using Inflamous.Config;
using Quasar.GameUtils.Logic;
using Inflamous.Scores;
using Microsoft.Xna.Framework;

namespace Inflamous.Logic.Mode.Campaign
{
    class CampaignGameData : BaseGameData
    {
        public const int REAL_STAGE_COUNT = 50;

        /// <summary>
        /// Trial copies cap the campaign at GameGlobals.TRIAL_MAX_LEVEL. The full game has 50
        /// stages.
        /// </summary>
        public static uint StageCount
        {
            get
            {
                if (Guide.IsTrialMode)
                    return GameGlobals.TRIAL_MAX_LEVEL;
                else
                    return REAL_STAGE_COUNT;
            }
        }

        public static string GetNameForLevel(uint level)
        {
            return GameMath.UIntToString(level);
        }

        #region handlers

        public delegate void GameFinishHandler(bool wonLevel);

        public event GameFinishHandler OnFinish;

        #endregion

        protected CampaignPersistentGameData persistentData;

        public CampaignGameData(CampaignPersistentGameData persistentData)
            : base(persistentData)
        {
            this.persistentData = persistentData;
            scores = new ScoreManager(persistentData.Config.PlayerIds);
        }

        ScoreManager scores;

        public ScoreManager Score { get { return scores; } }

        public uint CurrentLevel
        {
            get { return persistentData.Config.Level; }
        }

        /// <summary>
        /// These are per-round counters. CampaignPersistentGameData creates a fresh
        /// CampaignGameData for each round, so they start over every time.
        /// </summary>
        int dashUsedTimes = 0;
        bool victimSetOnFire = false;
        bool wonLevel = false;

        /// <summary>
        /// Copies the player indices and level into StageLoader's static fields before the next
        /// stage is loaded.
        /// </summary>
        public override void PrepareNextStage()
        {
            StageLoader.PlayerIndices = persistentData.Config.PlayerIndices;
            StageLoader.Level = persistentData.Config.Level;
        }

        /// <summary>
        /// Hooks every stage and player event this class tracks onto the newly loaded stage. It
        /// expects the loader to return a Logic.Stage.
        /// </summary>
        protected override Quasar.GameUtils.Logic.Mode.IStage DoLoadStage()
        {
            var stage = base.DoLoadStage() as Logic.Stage;
            stage.OnPlayerDeath += OnPlayerDeath;
            stage.OnPlayerSetWet += OnPlayerSetWet;
            stage.Player.OnDash += Player_OnDash;
            stage.OnVictimSetFire += OnVictimSetFire;
            stage.OnElevatorDisable += OnElevatorDisable;
            stage.OnSprinklerDisable += OnSprinklerDisable;
            stage.OnVictimClearFire += OnVictimClearFire;
            stage.OnOilPatchSetOnFire += OnOilPatchSetFire;

            return stage;
        }

        /// <summary>
        /// UnlockAward runs once the count goes past 50, so on the 51st dash and on every dash
        /// after that within this round. Every dash adds 1 to Marathon progress.
        /// </summary>
        void Player_OnDash(Player p)
        {
            dashUsedTimes++;
            if (dashUsedTimes > REAL_STAGE_COUNT)
            {
                AwardManager.Instance.UnlockAward(p.Owner, GameAwards.SomebodyStopMe);
            }

            AwardManager.Instance.IncAwardProgress(p.Owner, GameAwards.Marathon, 1);
        }

        void OnElevatorDisable(Stage s, Elevator e)
        {
            StatsManager.Instance.IncStatProgress(s.Player.Owner, GameStats.ElevatorsSwitchedOff, 1);
            AwardManager.Instance.IncAwardProgress(s.Player.Owner, GameAwards.UseTheStairs, 1);
            // Switching off the last elevator after all victims are gone ends the round as a win.
            if (this.Stage.VictimsAlive == 0 && this.Stage.ElevatorsActive == 0)
                FinishStage();
        }

        void OnOilPatchSetFire(Stage s, OilPatch op)
        {
            StatsManager.Instance.IncStatProgress(s.Player.Owner, GameStats.PatchesBurnt, 1);
            AwardManager.Instance.IncAwardProgress(s.Player.Owner, GameAwards.StickyFloor, 1);
        }

        void OnSprinklerDisable(Stage s, Sprinkler sp)
        {
            StatsManager.Instance.IncStatProgress(s.Player.Owner, GameStats.SprinklersSwitchedOff, 1);
            AwardManager.Instance.IncAwardProgress(s.Player.Owner, GameAwards.FaultySprinklers, 1);
        }

        void OnVictimSetFire(Stage s, Victim victim)
        {
            StatsManager.Instance.IncStatProgress(s.Player.Owner, GameStats.VictimsSetOnFire, 1);
            AwardManager.Instance.IncAwardProgress(s.Player.Owner, GameAwards.Inferno, 1);
            AwardManager.Instance.IncAwardProgress(s.Player.Owner, GameAwards.BurnThemAll, 1);
            if (victim.IsFireman)
            { 
                StatsManager.Instance.IncStatProgress(s.Player.Owner, GameStats.FiremenSetOnFire, 1);
                AwardManager.Instance.IncAwardProgress(s.Player.Owner, GameAwards.FiremanOnFire, 1);
            }
            if (victim.IsWind)
            {
                StatsManager.Instance.IncStatProgress(s.Player.Owner, GameStats.WindSetOnFire, 1);
                AwardManager.Instance.IncAwardProgress(s.Player.Owner, GameAwards.NoSmoking, 1);
            }

            // This flag decides WetPowder if the player later dies in this round.
            victimSetOnFire = true;

            // Same end check as for elevators, so whichever of the two events clears the last
            // target finishes the stage.
            if (this.Stage.VictimsAlive == 0 && this.Stage.ElevatorsActive == 0)
                FinishStage();
        }

        void OnVictimClearFire(Stage s, Victim victim)
        {
            StatsManager.Instance.IncStatProgress(s.Player.Owner, GameStats.FiresExtinguished, 1);
        }

        void OnPlayerSetWet(Stage stage, Player player)
        {
            StatsManager.Instance.IncStatProgress(player.Owner, GameStats.WetTimes, 1);

        }

        /// <summary>
        /// A death always ends the round. WetPowder is unlocked only if no victim had been set on
        /// fire before the death.
        /// </summary>
        void OnPlayerDeath(Stage stage, Player player)
        {
            StatsManager.Instance.IncStatProgress(player.Owner, GameStats.DeathCount, 1);

            if (!victimSetOnFire)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.WetPowder);

            FinishStage();
        }

        /// <summary>
        /// A freshly created stage is started on the first update. While playing, Napalm progress
        /// grows each update by the timer's last interval, cast to uint. ItsAParty is requested on
        /// every update in which 15 or more victims are burning.
        /// </summary>
        public override void Update()
        {
            base.Update();

            switch (this.Stage.StageState)
            {
                case StageState.Created:
                    this.Stage.StartGame();
                    break;
                case StageState.Playing:
                    if (this.Stage.VictimsOnFire >= 15)
                        AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.ItsAParty);

                    AwardManager.Instance.IncAwardProgress(this.Stage.Player.Owner, GameAwards.Napalm, (uint)this.Stage.Timer.LastInterval);
                    break;
            }
        }

        public bool WonLevel { get { return wonLevel; } }

        protected virtual void LevelPassed()
        {
            // Timed awards compare the time since StageStartTime with fixed thresholds: under 5000
            // on level 2 and under 20000 on level 30. SlowAndSteady needs level 45 cleared without
            // a single dash.
            if (CurrentLevel == 1)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.FirstBlood);

            if (CurrentLevel == 2 && this.Stage.Timer.TimeSince(this.Stage.StageStartTime) < 5000)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.ShortFuse);

            if (CurrentLevel == 30 && this.Stage.Timer.TimeSince(this.Stage.StageStartTime) < 20000)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.FastLikeHell);

            if (CurrentLevel == 45 && dashUsedTimes == 0)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.SlowAndSteady);

            if (CurrentLevel == 10)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.WarmingUp);

            if (CurrentLevel == 25)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.HotStuff);

            if (CurrentLevel == 50)
                AwardManager.Instance.UnlockAward(this.Stage.Player.Owner, GameAwards.HellOnEarth);

            // Only beating the highest unlocked level opens the next one, and that change is
            // saved. For example, with UnlockedLevels 7, winning level 7 makes it 8, while winning
            // level 3 changes nothing.
            if (CampaignGameConfig.UnlockedLevels == persistentData.Config.Level)
            {
                CampaignGameConfig.UnlockedLevels++;
                Inflamous.Config.GameConfig.SaveConfig();
            }

            // Solo campaign only: submits the clear time for this level for the single player.
            // This relies on the config being a SoloGameConfig.
            if (persistentData.Config.GameMode == Mode.GameMode.CampaignSolo)
            {
                SoloGameConfig soloConfig = persistentData.Config as SoloGameConfig;

                GameP2PScoreManager.Instance.SetNewScore(soloConfig.PlayerIndex, this.Stage.Timer.TimeSince(this.Stage.StageStartTime), CurrentLevel);
            }
        }

        /// <summary>
        /// Does nothing here. A subclass can override it to react to a loss.
        /// </summary>
        protected virtual void LevelFailed()
        {

        }

        /// <summary>
        /// Ends the stage itself first, then computes the result. The result depends only on the
        /// remaining victim and elevator counts, not on which event caused the finish. Stats are
        /// recorded next, then pass or fail handling, then the base finish. OnFinish comes last, so
        /// listeners already see WonLevel set.
        /// </summary>
        public override void FinishStage()
        {
            base.Stage.FinishStage();
            wonLevel = this.Stage.VictimsAlive == 0 && this.Stage.ElevatorsActive == 0;

            StatsManager.Instance.IncStatProgress(this.Stage.Player.Owner, GameStats.Playtime, (uint)this.Stage.Timer.TimeSince(this.Stage.StageStartTime));
            StatsManager.Instance.IncStatProgress(this.Stage.Player.Owner, GameStats.PlayedGames, 1);

            if (wonLevel)
                StatsManager.Instance.IncStatProgress(this.Stage.Player.Owner, GameStats.WonGames, 1);
            else
                StatsManager.Instance.IncStatProgress(this.Stage.Player.Owner, GameStats.FailedGames, 1);


            if (wonLevel)
                LevelPassed();
            else
                LevelFailed();

            base.FinishStage();

            if (OnFinish != null)
                OnFinish(wonLevel);
        }

        
    }
}
