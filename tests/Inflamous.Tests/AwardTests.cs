/*
 * Plays scripted input through GameRun, then starts a fresh run over the same storage folder to
 * read the Awards or Stats screens, so each check depends on counts saved in one run and loaded in
 * the next. Actions queued between commands call the running stage directly to force a burn or a
 * death.
 */
using System;
using System.Linq;
using Inflamous.Logic;
using Inflamous.Logic.Mode.Campaign;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Logic.Mode;
using Xunit;

namespace Inflamous.Tests
{
    public class AwardTests
    {
        /// <summary>
        /// Three A presses pass the trial notice and the menus into level 1, and ten more pass the
        /// intro to "Go!". Walking right for 60 waits reaches the victims, X bursts into flames,
        /// 250 waits reach the results, and B leaves.
        /// </summary>
        static readonly string[] WinLevel1 = ["A", "A", "A", "wait 1", .. Enumerable.Repeat("A", 10), "stick 1 0", "wait 60", "stick 0 0", "X", "wait 250", "B"];

        /// <summary>
        /// Every page of the Awards screen, from a new start, then B.
        /// </summary>
        static string Awards(string storage)
        {
            // A dismisses the trial notice, Down A opens Extras, and Down A opens Awards. Six
            // A/show pairs print the other pages, seven in all, and B returns to Extras.
            return GameRun.Play(storage, ["A", "Down", "A", "Down", "A", "show", .. Enumerable.Repeat(new[] { "A", "show" }, 6).SelectMany(c => c), "B", "show"]);
        }

        [Fact]
        public void AwardsScreenShowsTheAwardsWonInPlayAfterARestart()
        {
            string storage = GameRun.NewStorage();
            // [..^2] drops "wait 250" and "B", so the screen is printed right after the burn,
            // while the unlock notice is still up.
            string play = GameRun.Play(storage, [.. WinLevel1[..^2], "show"]);
            Assert.Contains("* Award unlocked: First blood\n", play);

            string awards = Awards(storage);
            Assert.StartsWith("== AwardsSection ==\nAwards\nFirst blood: Unlocked\n    Win the first level.\nWarming up: Locked\n", awards);
            Assert.Contains("Burn them all: 4 / 100\n", awards);
            Assert.Contains("7 / 7\n", awards);
            Assert.StartsWith("== ExtrasSection ==", GameRun.Last(awards));
        }

        [Fact]
        public void StatsScreenShowsWhatWasCountedInPlayAfterARestart()
        {
            string storage = GameRun.NewStorage();
            GameRun.Play(storage, WinLevel1);

            string stats = GameRun.Play(storage, "A", "Down", "A", "Down", "Down", "A", "show", "A", "show", "B", "show");
            Assert.Contains("Stats\nPlay time: 00:00:01\nGames played: 1\nGames won: 1\nGames failed: 0\nDeaths: 0\nPeople set on fire: 4\n", stats);
            Assert.Contains("Elevators switched off: 0\n1 / 2\n", stats);
            Assert.Contains("Oil patches burnt: 0\n2 / 2\n", stats);
            Assert.StartsWith("== ExtrasSection ==", GameRun.Last(stats));
        }

        [Fact]
        public void WinsGrantLevelAwardsAndADeathWithoutAFireGrantsWetPowder()
        {
            // With level 2 the highest unlocked, stage select opens on level 2, so WinStage wins
            // that level and the first-level award stays locked.
            string quickWin = GameRun.WithUnlockedLevels(2);
            GameRun.Play(quickWin, ["A", "A", "A", "wait 1", .. Enumerable.Repeat("A", 10), GameRun.WinStage, "wait 60"]);
            string awards = Awards(quickWin);
            Assert.Contains("First blood: Locked\n", awards);
            Assert.Contains("Short fuse: Unlocked\n", awards);

            string died = GameRun.NewStorage();
            // Without X, 7000 waits pass the 6000 after which the stage fails, so this run has no
            // fire.
            GameRun.Play(died, "A", "A", "A", "wait 1", "wait 7000");
            Assert.Contains("Wet powder: Unlocked\n", Awards(died));

            string burnedThenDied = GameRun.NewStorage();
            Action burnOneThenDie = () =>
            {
                Stage stage = ((CampaignGameData)GameManager.CurrentGame).Stage;
                stage.Victims[0].SetOnFire(Vector2.Zero);
                stage.Player.Die();
            };
            GameRun.Play(burnedThenDied, ["A", "A", "A", "wait 1", .. Enumerable.Repeat("A", 10), burnOneThenDie, "wait 60"]);
            Assert.Contains("Wet powder: Locked\n", Awards(burnedThenDied));
        }

        [Fact]
        public void DashesCountTowardsTheirAwards()
        {
            string storage = GameRun.NewStorage();
            // [..14] keeps only the presses that reach "Go!". With the stick held left, each of
            // the 51 A presses, spaced by 60 waits, counts once towards Marathon.
            GameRun.Play(storage, [.. WinLevel1[..14], "stick -1 0", .. Enumerable.Repeat(new[] { "A", "wait 60" }, 51).SelectMany(c => c)]);

            string awards = Awards(storage);
            Assert.Contains("Marathon: 51 / 500\n", awards);
            Assert.Contains("Somebody stop me: Unlocked\n", awards);
        }
    }
}
