/*
 * Loads the campaign's level definitions once, in a static constructor that runs on the first use
 * of the class. Each stage is fetched from the content manager as an XML source named by its
 * number and parsed with LevelDefinition.FromXml.
 */
#region Using Statements
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;

using Quasar.Global;
using Quasar.ContentPipeline;
#endregion

namespace Inflamous.Logic
{
    static class LevelDefinitionManager
    {
        public const string LEVELS_DIR = "Levels/";

        static List<LevelDefinition> levels;

        static LevelDefinitionManager()
        {
            levels = new List<LevelDefinition>(Mode.Campaign.CampaignGameData.REAL_STAGE_COUNT);

            LoadLevels();
        }

        /// <summary>
        /// Calling this touches the class, which runs the static constructor and so loads every
        /// level at that point.
        /// </summary>
        static public void DummyInit()
        {
        }

        public static List<LevelDefinition> Levels
        {
            get { return levels; }
        }

        static void LoadLevels()
        {
            string levelsPath = Engine.ContentManager.RootDirectory + "/" + LEVELS_DIR;
            DirectoryInfo levelsDirInfo = new DirectoryInfo(levelsPath);

            // If the Levels directory is missing, nothing is loaded and Levels stays empty.
            if (levelsDirInfo.Exists)
            {
                // Stage i is stored at index i - 1, so stage 1 sits at index 0.
                for (int i = 1; i <= Mode.Campaign.CampaignGameData.REAL_STAGE_COUNT; i++)
                {
                    string lvlNumber = GameMath.IntToString(i);

                    XmlSource source = Engine.ContentManager.Load<XmlSource>(LEVELS_DIR + lvlNumber);

                    XDocument xd = XDocument.Parse(source.XmlCode);
                    LevelDefinition lvlDef = LevelDefinition.FromXml(xd.Root);

                    levels.Add(lvlDef);
                }
            }
        }
    }
}
