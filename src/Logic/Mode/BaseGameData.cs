/*
 * Game data base class: Stage narrows the base stage to Stage, or null for another type, and
 * stages come from StageLoader.LoadStage.
 */
using Quasar.GameUtils.Logic.Mode;

namespace Inflamous.Logic.Mode
{
    abstract class BaseGameData : GameData
    {
        public new Stage Stage { get { return base.Stage as Stage; } }

        public BaseGameData(PersistentGameData persistentData)
            : base(persistentData)
        {
        }

        protected override IStage DoLoadStage()
        {
            return StageLoader.LoadStage();
        }
    }
}
