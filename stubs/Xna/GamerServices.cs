// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (sign-in, trial/purchase, presence),
// which MonoGame does not have. One local profile is signed in on pad One; the game is in trial
// (unpaid) unless a test's own call sets SimulateTrialMode to false.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// True (unpaid) unless a test sets it; no start, setting or purchase path changes it.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// The system guide never opens here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no marketplace: the offer is refused and the game stays in trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public enum GamerPresenceMode
    {
        None,
        BBMGeneric_Loading,
        BBMGeneric_ScoreInfo,
        GameplayMenuSettings,
        Level,
        StuckOnAHardBit,
        SurvivalMode,
        WatchingCredits,
        Winning,
        WonTheGame
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public class Gamer
    {
        static readonly List<SignedInGamer> signedInGamers = new List<SignedInGamer>
        {
            new SignedInGamer(Environment.UserName, PlayerIndex.One)
        };

        public Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        public static IList<SignedInGamer> SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(string.IsNullOrEmpty(gamertag) ? "Player" : gamertag)
        {
            PlayerIndex = playerIndex;
            Presence = new GamerPresence();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public GamerPresence Presence { get; private set; }
    }
}
