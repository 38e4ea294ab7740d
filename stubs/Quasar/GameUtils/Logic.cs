// Stand-in for the engine's game-mode logic (Quasar.GameUtils.Logic.Mode): a configuration of
// the game chosen in the menus, its persistent data across rounds, and one round's data that
// loads, updates and finishes the stage.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Quasar.GameUtils.Logic
{
    /// <summary>
    /// The players' scores of a round.
    /// </summary>
    public class ScoreManager
    {
        public ScoreManager(List<uint> playerIds)
        {
            PlayerIds = playerIds;
        }

        public List<uint> PlayerIds { get; private set; }
    }
}

namespace Quasar.GameUtils.Logic.Mode
{
    public delegate void GameEventHandler(GameData data);

    public interface IStage
    {
        void Update();
    }

    public abstract class GameConfig : IDisposable
    {
        protected GameConfig(int gameMode)
        {
            GameMode = gameMode;
        }

        public int GameMode { get; private set; }

        public abstract List<PlayerIndex> PlayerIndices { get; }
        public abstract List<uint> PlayerIds { get; }

        public abstract PersistentGameData SetupPersistentData();

        public virtual void Dispose()
        {
        }
    }

    public abstract class PersistentGameData
    {
        public GameData PrepareNextRound()
        {
            return DoPrepareNextRound();
        }

        protected abstract GameData DoPrepareNextRound();
    }

    public abstract class SimplePersistentGameData<T> : PersistentGameData where T : GameConfig
    {
        protected SimplePersistentGameData(T config)
        {
            Config = config;
        }

        public T Config { get; private set; }
    }

    /// <summary>
    /// One round: it loads its stage, updates it each frame and announces its end.
    /// </summary>
    public abstract class GameData
    {
        protected GameData(PersistentGameData persistentData)
        {
        }

        public event GameEventHandler OnStageFinished;

        public IStage Stage { get; private set; }

        public virtual void PrepareNextStage()
        {
        }

        public IStage LoadStage()
        {
            Stage = DoLoadStage();
            return Stage;
        }

        protected abstract IStage DoLoadStage();

        public virtual void Update()
        {
            if (Stage != null)
                Stage.Update();
        }

        public virtual void FinishStage()
        {
            if (OnStageFinished != null)
                OnStageFinished(this);
        }

        public void DisposeStage()
        {
            IDisposable d = Stage as IDisposable;
            if (d != null)
                d.Dispose();
            Stage = null;
        }
    }

    public static class GameManager
    {
        static PersistentGameData persistentData;

        public static GameConfig CurrentConfig { get; private set; }
        public static GameData CurrentGame { get; private set; }

        /// <summary>
        /// The configured game mode, -1 with none.
        /// </summary>
        public static int GameMode
        {
            get { return CurrentConfig == null ? -1 : CurrentConfig.GameMode; }
        }

        public static void SetConfig(GameConfig config)
        {
            Clear();
            CurrentConfig = config;
            persistentData = config.SetupPersistentData();
        }

        /// <summary>
        /// Starts a new round and prepares its stage.
        /// </summary>
        public static void StartGame()
        {
            CurrentGame = persistentData.PrepareNextRound();
            CurrentGame.PrepareNextStage();
        }

        public static IStage LoadStage()
        {
            return CurrentGame.LoadStage();
        }

        public static void Clear()
        {
            if (CurrentConfig != null)
                CurrentConfig.Dispose();
            CurrentConfig = null;
            CurrentGame = null;
            persistentData = null;
        }
    }
}
