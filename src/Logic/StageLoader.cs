/*
 * Builds the `Stage` for a game from two settings that must be set first: the player indices and
 * the 1-based level number. `LoadStage` looks up the level definition, loads it into a new stage
 * and assigns the first player. `PlayerIndices` and `Level` are write-only and keep their values
 * between calls.
 */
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
using Quasar.Global;
using Quasar.GameUtils;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Meshes;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Logic;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Textures;
using Quasar.ContentPipeline;

using Inflamous.Items;
using Inflamous.Logic;
using Inflamous.Logic.Mode;
using Microsoft.Xna.Framework;


namespace Inflamous.Logic
{
    static class StageLoader
    {
        private static List<PlayerIndex> playerIndices;
        /// <summary>
        /// Counts from 1. Zero is the default value and is not a valid level; see `LoadStage`.
        /// </summary>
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

            // Converts the 1-based level to a list index, so level 1 reads entry 0. If `Level` was
            // never set, it stays 0 and the index becomes -1, which throws.
            LevelDefinition levelDef = LevelDefinitionManager.Levels[(int)level - 1];
            stage.LoadLevel(levelDef);

            // Only the first player index is passed to the stage. The list must be set and
            // non-empty before this call.
            stage.SetPlayer(playerIndices[0]);

            return stage;
        }
    }
}
