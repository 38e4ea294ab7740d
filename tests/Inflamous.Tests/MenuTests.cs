/*
 * Each test plays a fresh run from the main menu and checks the screens printed by "show". Some
 * tests also check files left in the storage folder, or run in the full version.
 */
using System.IO;
using Xunit;

namespace Inflamous.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty storage
        /// folder.
        /// </summary>
        readonly string storage = GameRun.NewStorage();

        [Fact]
        public void MainMenuFocusWrapsAndExitAsksBeforeEnding()
        {
            // Up on Solo wraps to Exit and Down wraps back. Right A picks No and closes the
            // question. B then A ends the run, so the last "show" prints nothing.
            string output = GameRun.Play(storage, "A", "Up", "show", "Down", "show", "Up", "A", "show", "Right", "A", "show", "B", "A", "show");

            string[] screens = output.Split("== MainMenuSection ==");
            Assert.Contains("> Exit", screens[1]);
            Assert.Contains("> Solo", screens[2]);
            Assert.Contains("[Exit]\nDo you really want to quit?\n> Yes\n  No", screens[3]);
            Assert.DoesNotContain("[Exit]", screens[4]);
            // Four printed screens plus the text before the first header give five pieces.
            Assert.Equal(5, screens.Length);
            Assert.True(File.Exists(Path.Combine(storage, "Inflamous", "awards.xml")));
            Assert.True(File.Exists(Path.Combine(storage, "Inflamous", "stats.xml")));
        }

        [Fact]
        public void TrialNoticeShowsOncePerRun()
        {
            string output = GameRun.Play(storage, "show", "A", "Down", "A", "B", "show");

            string[] screens = output.Split("== MainMenuSection ==");
            Assert.Contains("[Trial mode]", screens[1]);
            Assert.DoesNotContain("[Trial mode]", screens[2]);
        }

        [Fact]
        public void UnlockLeavesTheGameInTrial()
        {
            // Down Down A picks Unlock. With no marketplace the game stays in trial, so the entry
            // is still there after waiting.
            string screen = GameRun.Last(GameRun.Play(storage, "A", "Down", "Down", "A", "wait 5", "show"));

            Assert.Contains("> Unlock", screen);
        }

        [Fact]
        public void FullVersionRemovesTheUnlockEntry()
        {
            GameRun.FullVersion(() =>
                Assert.Equal("== MainMenuSection ==\nInflamous\n> Solo\n  Extras\n  Exit\n* Award unlocked: Thank you\n", GameRun.Last(GameRun.Play(storage, "show"))));
        }

        [Fact]
        public void SettingsAreSavedOnLeavingAndComeBackAfterARestart()
        {
            // Settings is the first Extras entry. Right changes Sound, Down Down reaches
            // Vibration, Left turns it off, and B leaves, which saves the settings.
            GameRun.Play(storage, "A", "Down", "A", "A", "Right", "Down", "Down", "Left", "B");
            string screen = GameRun.Last(GameRun.Play(storage, "A", "Down", "A", "A", "show"));

            Assert.Equal("== SettingsSection ==\nSettings\n> Sound: < 90% >\n  Music: < 60% >\n  Vibration:  Off >\n", screen);
        }

        [Fact]
        public void CreditsShowOnePageOfThreeAndBGoesBack()
        {
            string output = GameRun.Play(storage, "A", "Down", "A", "Up", "Up", "A", "show", "A", "B", "show");

            string credits = output.Split("== CreditsSection ==")[1];
            Assert.Contains("Lorrevia Studios", credits);
            Assert.Contains("Pablo Serrano (Ember)\nProgramming, Design, Music", credits);
            Assert.Contains("Lucia Moreno (Spark)\nGraphics, Marketing\n(B) Back\n", credits);
            Assert.Contains("== ExtrasSection ==", GameRun.Last(output));
        }

        [Fact]
        public void OtherGamesTurnThroughSevenTitles()
        {
            // Up from the first Extras entry wraps to Other games. Six A presses go from title 1
            // to 7, where no Next is offered.
            string output = GameRun.Play(storage, "A", "Down", "A", "Up", "A", "show", "A", "A", "A", "A", "A", "A", "show", "B", "show");

            string[] screens = output.Split("== OtherGamesSection ==");
            Assert.Contains("Zombie Football Carnage\n", screens[1]);
            Assert.Contains("1 / 7\n(B) Back  (A) Next game", screens[1]);
            Assert.Contains("Little Racers\n", screens[2]);
            Assert.Contains("7 / 7\n(B) Back\n", screens[2]);
            Assert.Contains("== ExtrasSection ==", GameRun.Last(output));
        }
    }
}
