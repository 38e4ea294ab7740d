/*
 * Plays runs over a storage folder whose highscores.txt may be written beforehand, then opens the
 * High scores screen in a later run to check order, paging, the notice and sending. Entries
 * written directly use lines in the game's format, or GameHighscore.Encode.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Inflamous.Scores;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Player;
using Xunit;

namespace Inflamous.Tests
{
    public class HighScoreTests
    {
        static readonly string[] PlayLevel1 = [.. Enumerable.Repeat("A", 10), "stick 1 0", "wait 60", "stick 0 0", "X", "wait 250"];
        /// <summary>
        /// A dismisses the trial notice and Down A opens Extras. Three Up presses wrap to High
        /// scores, and A opens it.
        /// </summary>
        static readonly string[] ToHighScores = { "A", "Down", "A", "Up", "Up", "Up", "A" };
        static readonly string Me = Player.GetPlayerName(PlayerIndex.One);

        static string File(string storage)
        {
            return Path.Combine(storage, "Inflamous", "highscores.txt");
        }

        /// <summary>
        /// Ann's 1.20 on level 1 as an earlier run of the game saved it, with its checksum.
        /// </summary>
        const string SavedByAnEarlierRun = "Ann;1200;639028224000000000;1;46704941";

        [Fact]
        public void WonTimesAndAnEarlierRunsAreListedInOrderButATamperedEntryIsRefused()
        {
            string storage = GameRun.NewStorage();
            Directory.CreateDirectory(Path.GetDirectoryName(File(storage)));
            // The second line copies the first with only the time changed, so its checksum no
            // longer matches and it must not be listed.
            System.IO.File.WriteAllLines(File(storage), [SavedByAnEarlierRun, SavedByAnEarlierRun.Replace(";1200;", ";400;")]);
            // Wins level 1, retries it with X, then wins again with WinStage after 30 waits,
            // leaving two own times.
            GameRun.Play(storage, ["A", "A", "A", "wait 1", .. PlayLevel1, "X", "wait 1", .. Enumerable.Repeat("A", 10), "wait 30", GameRun.WinStage, "wait 250", "B"]);

            string first = GameRun.Play(storage, [.. ToHighScores, "show", "A", "show", "B", "show"]);
            Assert.Contains("[High scores]\nYour best times are shared", first);
            // Times are stored in milliseconds and shown in seconds, so 1200 prints as 1.20. The
            // list is sorted fastest first.
            Assert.Contains("> Level:  1 / 50 >\n  Page:  1 / 1 \n  Show: < Friends \n    0.51\n    1. " + Me + "\n    1.03\n    2. " + Me + "\n    1.20\n    3. Ann\n    Time\n    Name\n", first);
            Assert.StartsWith("== ExtrasSection ==", GameRun.Last(first));

            // The shared-times notice does not come back in a later run over the same storage.
            Assert.DoesNotContain("[High scores]", GameRun.Play(storage, [.. ToHighScores, "show"]));
        }

        [Fact]
        public void XJumpsToYourOwnEntryAndYSendsIt()
        {
            string storage = GameRun.NewStorage();
            Directory.CreateDirectory(Path.GetDirectoryName(File(storage)));
            StringBuilder sb = new StringBuilder();
            // Six entries at 500 ms plus the player's own at 900 ms make seven. These fill two
            // pages, with the own entry ranked 7.
            foreach (string gamer in new[] { "Ann", "Bob", "Cid", "Dee", "Eve", "Fay" })
            {
                new GameHighscore(gamer, 500, new DateTime(2026, 1, 1), 1, true).Encode(sb);
                sb.Append('\n');
            }
            new GameHighscore(Me, 900, new DateTime(2026, 1, 2), 1, true).Encode(sb);
            System.IO.File.WriteAllText(File(storage), sb.ToString());

            string output = GameRun.Play(storage, [.. ToHighScores, "A", "show", "X", "show", "Y", "show"]);
            string[] screens = output.Split("== HighScoresSection ==");
            // X jumps from page 1 to the page holding the player's own entry.
            Assert.Contains("  Page:  1 / 2 >\n", screens[1]);
            Assert.Contains("    1. Ann\n", screens[1]);
            Assert.Contains("  Page: < 2 / 2 \n", screens[2]);
            Assert.Contains("    0.90\n    7. " + Me + "\n", screens[2]);
            Assert.Contains("* Award unlocked: Brag rights\n* I burned level 1 of Inflamous in 900 ms and I'm number 7 in the world!\n", screens[3]);
        }

        [Fact]
        public void StageSelectAndFullVersionResultsShowTheRanking()
        {
            GameRun.FullVersion(() =>
            {
                string storage = GameRun.NewStorage();
                // In the full version no notice shows, so "A","A" start level 1. The results show
                // a world ranking instead of the trial line.
                string results = GameRun.Last(GameRun.Play(storage, ["A", "A", "wait 1", .. PlayLevel1, "show"]));
                Assert.Contains("World ranking\n00:01\n1st\n", results);

                string select = GameRun.Last(GameRun.Play(storage, "A", "Left", "show"));
                // The win unlocked level 2, so stage select opened there, and Left went back to
                // level 1 with its best time.
                Assert.Contains("> Level:  1 >\n    Level 1\n    Best time\n    1.03\n    World position\n    1st\n", select);
            });
        }
    }
}
