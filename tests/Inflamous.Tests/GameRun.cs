using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Inflamous.Logic;
using Inflamous.Logic.Mode.Campaign;
using Microsoft.Xna.Framework.GamerServices;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Storage;
using Quasar.Global;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Inflamous.Tests
{
    /// <summary>
    /// Runs the game from its start, as Program.Main does, with typed commands; each run is a
    /// fresh start of the program over the given storage folder.
    /// </summary>
    static class GameRun
    {
        /// <summary>
        /// The storage folders of this test run, all removed when it ends.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "inflamous-tests-" + Guid.NewGuid().ToString("N"));

        static GameRun()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                if (Directory.Exists(Root))
                    Directory.Delete(Root, true);
            };
        }

        public static string NewStorage()
        {
            return Path.Combine(Root, Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Runs the action in the full version, then puts the game back in trial.
        /// </summary>
        public static void FullVersion(Action action)
        {
            Guide.SimulateTrialMode = false;
            try
            {
                action();
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        /// <summary>
        /// What a new process would start with: the once-a-run notice and no scores in memory.
        /// </summary>
        public static void NewProcess(string storage)
        {
            StorageManager.Root = storage;
            typeof(Sections.MainMenuSection).GetField("shownTrialMessage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(Scores.GameP2PScoreManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Types the commands (strings); an Action among them runs between two commands.
        /// </summary>
        public static string Play(string storage, params object[] commands)
        {
            NewProcess(storage);
            StringWriter output = new StringWriter();
            new XNAGame(1280, 720, true, true, true).Run(new InflamousGame(), new Commands(commands), output);
            return output.ToString();
        }

        /// <summary>
        /// Wins the stage being played at once, through the game's own rules: every elevator and
        /// sprinkler off, then every victim set on fire.
        /// </summary>
        public static readonly Action WinStage = () =>
        {
            Stage stage = ((CampaignGameData)GameManager.CurrentGame).Stage;
            stage.Elevators.ForEach(e => e.Disable());
            stage.Sprinklers.ForEach(s => s.Disable());
            foreach (Victim v in stage.Victims.ToArray())
                v.SetOnFire(v.Position);
        };

        /// <summary>
        /// A config.xml as the game saves it, with the given highest unlocked level.
        /// </summary>
        public static string WithUnlockedLevels(int level)
        {
            string storage = NewStorage();
            Directory.CreateDirectory(Path.Combine(storage, "Inflamous"));
            File.WriteAllText(Path.Combine(storage, "Inflamous", "config.xml"),
                "<Config><General><CampaignMaxLevel>" + level + "</CampaignMaxLevel></General></Config>");
            return storage;
        }

        class Commands : TextReader
        {
            readonly Queue<object> commands;

            public Commands(object[] commands)
            {
                this.commands = new Queue<object>(commands);
            }

            public override string ReadLine()
            {
                while (commands.Count > 0)
                {
                    object next = commands.Dequeue();
                    if (next is Action action)
                        action();
                    else
                        return (string)next;
                }
                return null;
            }
        }

        /// <summary>
        /// The last screen printed by "show".
        /// </summary>
        public static string Last(string output)
        {
            return output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));
        }
    }
}
