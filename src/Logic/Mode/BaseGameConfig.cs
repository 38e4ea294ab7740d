/*
 * Stores the game mode as an int in the base config and reads it back as the GameMode enum.
 */
using Quasar.GameUtils.Logic.Mode;

namespace Inflamous.Logic.Mode
{
    abstract class BaseGameConfig : GameConfig
    {
        public new GameMode GameMode { get { return (GameMode)base.GameMode; } }

        protected BaseGameConfig(GameMode gameMode) : base((int)gameMode) { }
    }
}
