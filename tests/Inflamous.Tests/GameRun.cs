using System;
using System.IO;
using System.Reflection;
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
        public static string NewStorage()
        {
            return Path.Combine(Path.GetTempPath(), "inflamous-tests", Guid.NewGuid().ToString("N"));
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

        public static string Play(string storage, params string[] commands)
        {
            NewProcess(storage);
            StringWriter output = new StringWriter();
            new XNAGame(1280, 720, true, true, true).Run(new InflamousGame(), new StringReader(string.Join("\n", commands)), output);
            return output.ToString();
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
