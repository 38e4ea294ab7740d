using System.Collections.Generic;

using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

using Quasar;
using Quasar.Particles;
using Quasar.Elements;
using Quasar.Items._2D;
using Quasar.Items._2D.Collisions;
using Quasar.Simulation;
using Quasar.Global;
using Quasar.GameUtils;
using Quasar.GameUtils.Simulation;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Meshes;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Logic;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Simulation.Joints;
using Quasar.Textures;
using Quasar.ContentPipeline;

using Inflamous.Simulation;
using Inflamous.Items;
using Inflamous.Items.Game.Characters;
using Inflamous.Items.Game.Characters.CharacterDispatchers;
using Inflamous.Items.Game.Characters.CharacterDispatchers.GamepadDispatchers;
using Inflamous.Globals;
using Inflamous.Logic;
using Inflamous.Logic.Mode;
using Inflamous.Logic.Killzones;
using Microsoft.Xna.Framework;
using Inflamous.Logic.Mode.Training;
using Inflamous.Particles;
using Quasar.Cols;
using Quasar.Mathematics;


namespace Inflamous.Logic
{
    /// <summary>
    /// Static holder for the choices made before a stage starts; Level and PlayerIndices must both
    /// be set before LoadStage is called.
    /// </summary>
    static class StageLoader
    {
        private static List<PlayerIndex> playerIndices;
        private static uint level;

        public static List<PlayerIndex> PlayerIndices
        {
            set { playerIndices = value; }
        }

        public static uint Level
        {
            set { level = value; }
        }

        public static Stage LoadStage()
        {
            Stage stage = new Stage();

            // Level is 1-based while the definitions list is 0-based, so level 1 reads index 0; a
            // level of 0 wraps to a huge int and throws.
            LevelDefinition levelDef = LevelDefinitionManager.Levels[(int)level - 1];
            stage.LoadLevel(levelDef);

            // Only the first player index is passed to the stage, so the list must not be empty.
            stage.SetPlayer(playerIndices[0]);

            return stage;
        }
    }
}
