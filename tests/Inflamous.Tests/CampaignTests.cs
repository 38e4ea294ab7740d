/*
 * Each test plays a fresh run from the main menu with GameRun, splits the printed output on a
 * section header, and checks the screens in order. Storage made by WithUnlockedLevels sets where
 * stage select opens, and FullVersion runs the same paths without the trial limits. Actions queued
 * among the commands change the game mid-run, such as unplugging the pad.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Quasar.Input;
using Xunit;

namespace Inflamous.Tests
{
    public class CampaignTests
    {
        /// <summary>
        /// The first A dismisses the trial notice, the second opens Solo's stage select, and the
        /// third starts the chosen level. "wait 1" lets the level load.
        /// </summary>
        static readonly string[] ToLevel = { "A", "A", "A", "wait 1" };
        static readonly string[] TenA = Enumerable.Repeat("A", 10).ToArray();
        /// <summary>
        /// Walks right for 60 waits onto the victims, stops, bursts with X, then waits 250 for the
        /// results screen.
        /// </summary>
        static readonly string[] BurnLevel1 = { "stick 1 0", "wait 60", "stick 0 0", "X", "wait 250" };

        [Fact]
        public void StageSelectListsTheLevelsUpToTheHighestUnlocked()
        {
            // In trial, stage select opens at level 10 even though 12 is unlocked. Right does
            // nothing there, so no ">" is shown. Left moves to 9, which has arrows on both sides.
            // screens[0] is the text before the first header.
            string trial = GameRun.Play(GameRun.WithUnlockedLevels(12), "A", "A", "show", "Right", "show", "Left", "show", "B", "show");
            string[] screens = trial.Split("== StageSelectSection ==");
            Assert.Contains("> Level: < 10 \n    Level 10\n    Not played yet\n", screens[1]);
            Assert.Contains("> Level: < 10 \n", screens[2]);
            Assert.Contains("> Level: < 9 >\n    Level 9\n", screens[3]);
            Assert.Contains("== MainMenuSection ==", GameRun.Last(trial));

            GameRun.FullVersion(() =>
            {
                // The full version shows no trial notice, so one A reaches stage select. Level 12
                // is the cap here, so Right stays on it.
                string full = GameRun.Play(GameRun.WithUnlockedLevels(12), "A", "Right", "show", "Left", "show");
                Assert.Contains("> Level: < 12 \n    Level 12\n", full.Split("== StageSelectSection ==")[1]);
                Assert.Contains("> Level: < 11 >\n", full.Split("== StageSelectSection ==")[2]);
            });
        }

        [Fact]
        public void StageLoadsAndPlaysAfterTenPresses()
        {
            // Before "Go!" the player stands at x 3.0 and the victim at 7.0. Sixty waits with the
            // stick right carry the player to 7.0, and the timer reads 1.0.
            string output = GameRun.Play(GameRun.NewStorage(), [.. ToLevel, "show", .. TenA, "show", "stick 1 0", "wait 60", "show"]);

            string[] screens = output.Split("== StageSection ==");
            Assert.StartsWith("\nPlayerItem at (3.0, 4.5)\nVictimItem at (7.0, 4.5)\n", screens[1]);
            Assert.Contains("Walk up to the people and press X to burst into flames.\n", screens[1]);
            Assert.Contains("Ready\n", screens[1]);
            Assert.Contains("VictimsBar 256 0 0\nFlameBar 256 256\nHealthBar 256 256\n0.0\nGo!\n", screens[2]);
            Assert.StartsWith("\nPlayerItem at (7.0, 4.5)\n", screens[3]);
            Assert.Contains("\n1.0\n", screens[3]);
        }

        [Fact]
        public void StartPausesAndThePauseMenuResumesOrExits()
        {
            // Splitting on "== " yields one piece per printed screen. In the pause menu, Down A
            // picks Unlock, which leaves the pause menu up with Unlock focused. A later Down A
            // picks Exit, which returns to the main menu.
            string output = GameRun.Play(GameRun.NewStorage(), [.. ToLevel, .. TenA, "Start", "show", "B", "show",
                "Start", "Down", "A", "wait 5", "show", "Down", "A", "show"]);
            string[] screens = output.Split("== ");
            Assert.EndsWith("Pause\n> Resume\n  Unlock\n  Exit\n", screens[1]);
            Assert.Contains("Go!", screens[2]);
            Assert.EndsWith("Pause\n  Resume\n> Unlock\n  Exit\n", screens[3]);
            Assert.StartsWith("MainMenuSection ==", screens[4]);

            // Disconnecting pad One during play brings up the pause menu without any key press.
            Action unplug = () => Gamepad.Instance(PlayerIndex.One).Connected = false;
            Assert.EndsWith("Pause\n> Resume\n  Unlock\n  Exit\n", GameRun.Last(GameRun.Play(GameRun.NewStorage(), [.. ToLevel, .. TenA, unplug, "wait 2", "show"])));
        }

        [Fact]
        public void WonStageShowsResultsAndContinueLoadsTheNextLevel()
        {
            // Sixty waits after X show the banner and the award. 190 more, 250 in all, show the
            // results. A then loads level 2, whose intro mentions two groups.
            string output = GameRun.Play(GameRun.NewStorage(), [.. ToLevel, .. TenA, "stick 1 0", "wait 60", "stick 0 0", "X", "wait 60", "show", "wait 190", "show", "A", "wait 1", "show"]);

            string[] screens = output.Split("== StageSection ==");
            Assert.EndsWith("Level complete!\n* Award unlocked: First blood\n", screens[1]);
            Assert.EndsWith("Level complete!\nTime\nWorld ranking\n00:01\nTrial mode\n(A) Continue  (B) Exit  (X) Retry  (Y) Tell friends\n", screens[2]);
            Assert.Contains("Two groups this time.", screens[3]);

            string retry = GameRun.Last(GameRun.Play(GameRun.NewStorage(), [.. ToLevel, .. TenA, .. BurnLevel1, "X", "wait 1", "show"]));
            Assert.Contains("Walk up to the people", retry);
        }

        [Fact]
        public void LostStageShowsResultsAndRetryLoadsTheSameLevel()
        {
            // Without moving, the stage fails after 6000 waits. That is 100 seconds at 60 per
            // second, printed as 01:40. A on the results restarts level 1 at x 3.0.
            string output = GameRun.Play(GameRun.NewStorage(), [.. ToLevel, .. TenA, "wait 6000", "wait 250", "show", "A", "wait 1", "show"]);

            string[] screens = output.Split("== StageSection ==");
            Assert.EndsWith("Level failed\nTime\n01:40\n(A) Retry  (B) Exit  (Y) Tell friends\n", screens[1]);
            Assert.StartsWith("\nPlayerItem at (3.0, 4.5)\n", screens[2]);
            Assert.Contains("Walk up to the people", screens[2]);
        }

        [Fact]
        public void WinningTheLastLevelOpensStageSelectWithTheCongratulations()
        {
            string trial = GameRun.Last(GameRun.Play(GameRun.WithUnlockedLevels(10), [.. ToLevel, .. TenA, GameRun.WinStage, "wait 250", "A", "show"]));
            Assert.Equal("== StageSelectSection ==\nStage select\n  Level: < 10 \n    Level 10\n    Best time\n    0.01\n    World position\n    1st\n"
                + "[Congratulations!]\nYou have finished the trial levels. Unlock the full game to play 40 more.\n> OK\n", trial);

            GameRun.FullVersion(() =>
            {
                // ToLevel[1..] skips the notice press, as no notice shows in the full version.
                // Level 50 is the last level, so its message differs from the trial one.
                string full = GameRun.Last(GameRun.Play(GameRun.WithUnlockedLevels(50), [.. ToLevel[1..], .. TenA, GameRun.WinStage, "wait 250", "A", "show"]));
                Assert.Contains("Level 50\n", full);
                Assert.EndsWith("[Congratulations!]\nYou burned down every floor. Well done!\n> OK\n", full);
            });
        }

        [Fact]
        public void WinningTheHighestUnlockedLevelUnlocksTheNextAcrossARestart()
        {
            string storage = GameRun.NewStorage();
            // Winning level 1 while it is the highest unlocked writes 2 to config.xml. The next
            // run's stage select opens at level 2.
            Assert.StartsWith("== MainMenuSection ==", GameRun.Last(GameRun.Play(storage, [.. ToLevel, .. TenA, .. BurnLevel1, "B", "show"])));
            Assert.Contains("<CampaignMaxLevel>2</CampaignMaxLevel>", File.ReadAllText(Path.Combine(storage, "Inflamous", "config.xml")));

            string screen = GameRun.Last(GameRun.Play(storage, "A", "A", "show"));
            Assert.Contains("> Level: < 2 \n    Level 2\n", screen);
        }
    }
}
