/*
 * Plays scripted levels through StagePlay and checks the stage's rules by their timings and
 * distances: how play starts, moving and dashing, bursts and flame, fire spreading, victims
 * fleeing, dying and being pooled, firemen, sprinklers, elevators, oil patches, gas cans and
 * health. Each test builds its level as XML, starts the stage and then advances it in 60 fps
 * frames with pad input, so every asserted time is a frame count. Tests build separate StagePlay
 * instances because each constructor resets the shared random seed and gamepads.
 */
using Inflamous.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Inflamous.Tests
{
    public class StageTests
    {
        /// <summary>
        /// Wraps victim elements in one Victims element; passing this into Level stops Level from
        /// adding an empty one.
        /// </summary>
        static string Victims(params string[] victims)
        {
            return "<Victims>" + string.Join("", victims) + "</Victims>";
        }

        /// <summary>
        /// Each Press takes two frames, so ten presses last about a third of a second; the second
        /// run presses nothing, and 14.9 s is 894 frames, so the stage must start on its own
        /// between 894 and 906 frames.
        /// </summary>
        [Fact]
        public void StageStartsAfterTenPressesOrFifteenSeconds()
        {
            StagePlay play = new StagePlay(StagePlay.Level(""));
            Assert.Equal(StageState.Created, play.Stage.StageState);
            play.Stage.StartGame();
            for (int i = 0; i < 9; i++)
                play.Press(Buttons.A);
            Assert.Equal(StageState.Starting, play.Stage.StageState);
            play.Press(Buttons.A);
            Assert.Equal(StageState.Playing, play.Stage.StageState);

            StagePlay waiting = new StagePlay(StagePlay.Level(""));
            waiting.Stage.StartGame();
            waiting.Wait(14.9);
            Assert.Equal(StageState.Starting, waiting.Stage.StageState);
            waiting.Wait(0.2);
            Assert.Equal(StageState.Playing, waiting.Stage.StageState);
        }

        [Fact]
        public void PlayerWalksDashesAndIsStoppedByWallsAndPieces()
        {
            StagePlay play = new StagePlay(StagePlay.Level("", "<Piece name=\"Counter\" position=\"10,5\"/>")).Start();
            // Holding the stick at +Y for 60 frames moves the player from y 5 to 9, a walking
            // speed of 4 per second.
            play.Stick(0, 1);
            play.Wait(1);
            Assert.Equal(9f, play.Player.Position.Y, 0.1f);
            Assert.Equal(4f, play.Player.Speed.Length(), 0.01f);

            // A dash raises the speed to 6.5 and is ready again within half a second.
            play.Press(Buttons.A);
            Assert.Equal(Player.PlayerDashState.Using, play.Player.DashState);
            Assert.Equal(6.5f, play.Player.Speed.Length(), 0.01f);
            play.Wait(0.5);
            Assert.Equal(Player.PlayerDashState.Ready, play.Player.DashState);
            // Three more seconds of walking would pass y 20, so the player comes to rest 0.35
            // short of the room's edge.
            play.Wait(3);
            Assert.Equal(20 - 0.35f, play.Player.Position.Y, 0.02f);
        }

        [Fact]
        public void BurstSetsNearVictimsOnFireForItsFlame()
        {
            // The victims are 1.5 and 2.5 from the player at (5, 5), so a burst reaches the first
            // and not the second.
            StagePlay play = new StagePlay(StagePlay.Level(Victims("<Victim position=\"6.5,5\"/>", "<Victim position=\"5,2.5\"/>"))).Start();
            play.Press(Buttons.X);
            Assert.True(play.Victim(0).IsOnFire);
            Assert.False(play.Victim(1).IsOnFire);
            // With the gas can test, which refills to 30, this means a burst spends 7.5: three
            // more bursts use up the last 22.5, and the fourth raises OnExplodeFail once.
            Assert.Equal(22.5f, play.Player.FlameLeft, 0.01f);

            int fails = 0;
            play.Player.OnExplodeFail += p => fails++;
            for (int i = 0; i < 4; i++)
            {
                // Waiting 1.1 s before each press lets the next burst go off.
                play.Wait(1.1);
                play.Press(Buttons.RightTrigger);
            }
            Assert.Equal(0f, play.Player.FlameLeft, 0.01f);
            Assert.Equal(1, fails);
        }

        /// <summary>
        /// All three victims share one point in a 1 by 1 room, so none can move away, and spread is
        /// measured by time alone: the plain victim catches between 0.45 and 0.55 s in both rooms,
        /// the fireman only when the burning victim has wind set.
        /// </summary>
        [Fact]
        public void FireSpreadsToNeighboursButOnlyWindLightsFiremen()
        {
            // Two closets a victim can't leave, each with a burning victim beside a fireman and a
            // plain victim.
            StagePlay wind = new StagePlay(StagePlay.Level(Victims("<Victim position=\"0.5,0.5\" wind=\"true\"/>",
                "<Victim position=\"0.5,0.5\" fireman=\"true\"/>", "<Victim position=\"0.5,0.5\"/>"), size: "1,1", spawn: "0.5,0.5")).Start();
            StagePlay plain = new StagePlay(StagePlay.Level(Victims("<Victim position=\"0.5,0.5\"/>",
                "<Victim position=\"0.5,0.5\" fireman=\"true\"/>", "<Victim position=\"0.5,0.5\"/>"), size: "1,1", spawn: "0.5,0.5")).Start();
            foreach (StagePlay play in new[] { wind, plain })
            {
                play.Victim(0).SetOnFire(Vector2.Zero);
                play.Wait(0.45);
                Assert.False(play.Victim(2).IsOnFire);
                play.Wait(0.1);
                Assert.True(play.Victim(2).IsOnFire);
            }
            Assert.True(wind.Victim(1).IsOnFire);
            Assert.False(plain.Victim(1).IsOnFire);
        }

        [Fact]
        public void BurningVictimsFleeDieAndAreRemovedIntoThePool()
        {
            // The victim 1.5 away catches from the burst; after a second it runs at 3 and is more
            // than 4 from the player.
            StagePlay play = new StagePlay(StagePlay.Level(Victims("<Victim position=\"6.5,5\"/>"))).Start();
            play.Press(Buttons.X);
            Victim victim = play.Victim(0);
            play.Wait(1);
            Assert.Equal(3f, victim.Speed.Length(), 0.01f);
            Assert.True(Vector2.Distance(victim.Position, play.Player.Position) > 4);

            // It dies by 5.1 s after catching fire, and is still listed at 14.9 s and gone at 15.1
            // s.
            play.Wait(4.1);
            Assert.True(victim.IsDead);
            Assert.Equal(1, play.Stage.VictimsDead);
            play.Wait(9.8);
            Assert.Contains(victim, play.Stage.Victims);
            play.Wait(0.2);
            Assert.DoesNotContain(victim, play.Stage.Victims);

            // Out of the physics while pooled, back in when reused.
            Assert.False(victim.Body.Enabled);
            // The list is empty, so the spawned victim lands at index 0; the same object coming
            // back shows it was taken from the pool and reset.
            play.Stage.SpawnVictim(new Vector2(15, 15), false, false);
            Assert.Same(victim, play.Stage.Victims[0]);
            Assert.True(victim.Body.Enabled);
            Assert.Equal(Victim.VictimState.Alive, victim.State);

            // A reused victim's fire put out counts once.
            int cleared = 0;
            play.Stage.OnVictimClearFire += (s, v) => cleared++;
            victim.SetOnFire(Vector2.Zero);
            victim.ClearFire();
            Assert.Equal(1, cleared);
        }

        /// <summary>
        /// Zeroing the body's velocity right after ignition checks that the victim gets back to
        /// fleeing speed 3 within half a second.
        /// </summary>
        [Fact]
        public void BurningVictimStoppedAgainstAWallRunsOffInSomeDirection()
        {
            StagePlay play = new StagePlay(StagePlay.Level(Victims("<Victim position=\"10,10\"/>"))).Start();
            Victim victim = play.Victim(0);
            victim.SetOnFire(new Vector2(9, 10));
            victim.Body.LinearVelocity = Vector2.Zero;
            play.Wait(0.5);
            Assert.Equal(3f, victim.Speed.Length(), 0.01f);
        }

        [Fact]
        public void FiremenShootWaterThatPutsOutFiresAndWetsThePlayerUnlessAPieceStopsIt()
        {
            // The victim is 1.4 east of the fireman: water reaches it in the open and over a
            // railing between them, a short wall stops it, and a victim with wind set keeps
            // burning.
            Assert.False(FiremanScene("", "").Victim(1).IsOnFire);
            Assert.False(FiremanScene("", "<Piece name=\"Railing\" position=\"10.7,10\" rotation=\"1\"/>").Victim(1).IsOnFire);
            Assert.True(FiremanScene("", "<Piece name=\"WallShort\" position=\"10.7,10\" rotation=\"1\"/>").Victim(1).IsOnFire);
            Assert.True(FiremanScene("<Victim position=\"11.4,10\" wind=\"true\"/>", "").Victim(1).IsOnFire);

            // With no fire near, a fireman in a closet shoots at the player 2.1 away within 3 s.
            StagePlay wet = new StagePlay(StagePlay.Level(Victims("<Victim position=\"0.5,0.5\" fireman=\"true\"/>"), size: "3,1", spawn: "2.6,0.5")).Start();
            wet.Wait(3.5);
            Assert.True(wet.Player.IsWet);
        }

        /// <summary>
        /// A fireman at (10, 10), whose first shot is ready, sees the victim east of it catch fire.
        /// </summary>
        static StagePlay FiremanScene(string victim, string pieces)
        {
            // The player spawns at (2, 2), far from the scene, and Start(3) waits three seconds
            // before the presses so that the fireman's first shot is ready.
            StagePlay play = new StagePlay(StagePlay.Level(Victims("<Victim position=\"10,10\" fireman=\"true\"/>",
                victim == "" ? "<Victim position=\"11.4,10\"/>" : victim), pieces, spawn: "2,2")).Start(3);
            play.Victim(1).SetOnFire(play.Victim(0).Position);
            play.Wait(0.6);
            return play;
        }

        [Fact]
        public void SprinklerPutsOutFiresAndWetsThePlayerUntilItsSwitchIsTouched()
        {
            // The player starts 0.8 from the switch and the first victim 0.5 from the sprinkler;
            // that victim cannot be lit at all, and the one 3.5 away is put out within 0.8 s.
            StagePlay play = new StagePlay(StagePlay.Level(
                "<Sprinklers><Sprinkler position=\"10,10\" switchId=\"1\"/><SprinklerSwitch position=\"10,12\" id=\"1\"/></Sprinklers>"
                + Victims("<Victim position=\"10.5,10\"/>", "<Victim position=\"10,6.5\"/>"), spawn: "10,11.2")).Start();
            play.Frame();
            Assert.True(play.Player.IsWet);
            play.Victim(0).SetOnFire(new Vector2(11, 10));
            Assert.False(play.Victim(0).IsOnFire);
            play.Victim(1).SetOnFire(new Vector2(10, 5.5f));
            play.Wait(0.8);
            Assert.False(play.Victim(1).IsOnFire);

            // At speed 4, 0.3 s of +Y moves the player 1.2, past the switch at y 12.
            play.Stick(0, 1);
            play.Wait(0.3);
            play.Stick(0, 0);
            Assert.False(play.Stage.Sprinklers[0].Enabled);
            // The sprinkler stays off after 30 s, the player has dried, and the near victim can
            // burn.
            play.Wait(30);
            Assert.False(play.Stage.Sprinklers[0].Enabled);
            Assert.False(play.Player.IsWet);
            play.Victim(0).SetOnFire(new Vector2(15, 10));
            Assert.True(play.Victim(0).IsOnFire);
        }

        [Fact]
        public void ElevatorSpawnsVictimsUntilASwitchWithItsIdIsTouched()
        {
            // The elevator obeys switch id 2 only; walking +Y at 4 per second reaches the id 3
            // switch after 0.25 s, which leaves the elevator running, and the id 2 switch 0.25 s
            // later, which stops it.
            StagePlay play = new StagePlay(StagePlay.Level(
                "<Elevators><Elevator position=\"14,14\" switchId=\"2\"/><ElevatorSwitch position=\"5,6\" id=\"3\"/><ElevatorSwitch position=\"5,7\" id=\"2\"/></Elevators>")).Start();
            // The first victim appears between 2.1 and 2.2 s, just east of the elevator.
            play.Wait(2.1);
            Assert.Empty(play.Stage.Victims);
            play.Wait(0.1);
            Assert.Single(play.Stage.Victims);
            Assert.InRange(play.Victim(0).Position.X, 15.3f, 15.45f);

            play.Stick(0, 1);
            play.Wait(0.25);
            Assert.Equal(1, play.Stage.ElevatorsActive);
            play.Wait(0.25);
            play.Stick(0, 0);
            Assert.Equal(0, play.Stage.ElevatorsActive);
            int spawned = play.Stage.Victims.Count;
            play.Wait(10);
            Assert.Equal(spawned, play.Stage.Victims.Count);
        }

        [Fact]
        public void OilPatchesCatchFireFromABurstOrABurningVictimAndBurnThirtySeconds()
        {
            // The burst lights the patch 1.5 away, and the victim at 2.8, beyond where a burst lit
            // nothing in the burst test, is asserted on fire at once; the second patch catches
            // within a second.
            StagePlay play = new StagePlay(StagePlay.Level(
                "<OilPatches><OilPatch position=\"6.5,5\"/><OilPatch position=\"10,5\"/></OilPatches>" + Victims("<Victim position=\"7.8,5\"/>"))).Start();
            play.Press(Buttons.X);
            Assert.True(play.Stage.OilPatches[0].IsLit);
            Assert.True(play.Victim(0).IsOnFire);
            play.Wait(1);
            Assert.True(play.Stage.OilPatches[1].IsLit);
            // The first patch is still lit at 29.5 s and burnt by 30.5 s.
            play.Wait(28.5);
            Assert.True(play.Stage.OilPatches[0].IsLit);
            play.Wait(1);
            Assert.True(play.Stage.OilPatches[0].IsBurnt);
            Assert.False(play.Stage.OilPatches[0].IsLit);
        }

        [Fact]
        public void GasCanRefillsFlame()
        {
            // Two bursts bring flame to 15 and a second apart it does not come back; walking +X at
            // 4 per second for 0.5 s takes the player from x 5 to about 7, beside the can at 8,
            // where flame climbs to 30 and stops.
            StagePlay play = new StagePlay(StagePlay.Level("<GasCans><GasCan position=\"8,5\"/></GasCans>")).Start();
            play.Press(Buttons.X);
            play.Wait(1.1);
            play.Press(Buttons.X);
            Assert.Equal(15f, play.Player.FlameLeft, 0.01f);
            play.Wait(1);
            Assert.Equal(15f, play.Player.FlameLeft, 0.01f);
            play.Stick(1, 0);
            play.Wait(0.5);
            play.Stick(0, 0);
            play.Wait(1);
            Assert.True(play.Player.FlameLeft > 19.5f);
            play.Wait(3);
            Assert.Equal(30f, play.Player.FlameLeft, 0.01f);
        }

        [Fact]
        public void HealthDrainsFasterOnFireAndThePlayerDiesAtZero()
        {
            // Health drops to 9 after ten dry seconds; with the player standing 0.5 from a patch
            // lit by the burst it falls far faster, hits zero within ten seconds, and
            // OnPlayerDeath fires once.
            StagePlay dry = new StagePlay(StagePlay.Level("")).Start();
            dry.Wait(10);
            Assert.Equal(9f, dry.Player.HealthLeft, 0.02f);

            StagePlay burning = new StagePlay(StagePlay.Level("<OilPatches><OilPatch position=\"5.5,5\"/></OilPatches>")).Start();
            int deaths = 0;
            burning.Stage.OnPlayerDeath += (s, p) => deaths++;
            burning.Press(Buttons.X);
            burning.Wait(5);
            Assert.True(burning.Player.IsOnFire);
            Assert.InRange(burning.Player.HealthLeft, 4.3f, 5.1f);
            burning.Wait(5);
            Assert.False(burning.Player.IsAlive);
            Assert.Equal(1, deaths);
        }
    }
}
