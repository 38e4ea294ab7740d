/*
 * Holds the game logic's tuning values as compile-time constants: sizes, speeds, rates and timings
 * for the player, victims, firemen, sprinklers, elevators, bombs and hazards. Because they are
 * const, each value is copied into every use site at compile time, so a change takes effect only
 * after every referencing assembly is rebuilt.
 */
using Microsoft.Xna.Framework;

namespace Inflamous.Logic
{
    /// <summary>
    /// Various constants.
    /// </summary>
    static class GameGlobals
    {
        #region Global constants
        /// <summary>
        /// Declared as uint while the other counts are int, so combining it with a signed int
        /// widens to long or needs an explicit cast.
        /// </summary>
        public const uint TRIAL_MAX_LEVEL = 10;

        public const float PlayerRadius = 0.35f;
        public const float VictimRadius = 0.4f;

        public const float PlayerSpeed = 4.0f;
        public const float VictimMaxSpeed = 2.0f;
        public const float VictimOnFireSpeed = 3.0f;

        /// <summary>
        /// Against a PlayerSpeed of 4.0, a dash moves at 6.5 / 4.0 = 1.625 times the normal speed.
        /// </summary>
        public const float DashSpeed = 6.5f;
        /// <summary>
        /// Plain int durations in this class are in milliseconds, for example a 500 ms
        /// dash followed by a 500 ms rest.
        /// </summary>
        public const int DashDuration = 500;
        /// <summary>
        /// Together with DashDuration, one dash and its rest take 500 + 500 = 1000 ms.
        /// </summary>
        public const int DashRestTime = 500;

        public const float WindSpeedFactor = 1.25f;
        public const float WindIgniteFactor = 1.5f;

        /// <summary>
        /// The only long duration here; 10000 would still fit in an int.
        /// </summary>
        public const long VictimDeathDisappearTime = 10000;

        public const int StageStartButtonPresses = 10;

        public const float OilPatchRadius = 1.5f;
        /// <summary>
        /// Under the millisecond rule this is 30000 ms, or 30 seconds.
        /// </summary>
        public const int OilPatchBurnTime = 30000;

        public const float ElevatorSwitchSize = 0.5f;

        public const float GasCanRadius = 1.2f;
        public const float GasCanSize = 0.8f;

        public const int ElevatorVictimCountLimit = 60;

        public const float WetFlameLossRate = 2.5f;
        public const int WetTime = 1000;

        public const float FlameRecoverRate = 5.0f;
        public const float OnFireRecoverFlameRate = 10.0f;
        public const int RecoverFlameDuration = 100;

        public const int ElevatorSpawnInterval = 2500;
        public const float ElevatorSize = 2.0f;

        public const int FiremanShotInterval = 3000;
        public const float FiremanShotSpeed = 6.5f;
        public const float FiremanShotRange = 2.5f;

        public const float PlayerFlameLength = 30;

        public const float SprinklerRadius = 1.5f;
        public const int SprinklerOffDuration = 8000;
        /// <summary>
        /// With SprinklerOffDuration, one off-and-on cycle spans 8000 + 4000 = 12000 ms, a third of
        /// it on.
        /// </summary>
        public const int SprinklerOnDuration = 4000;
        /// <summary>
        /// A float, not an int, so the millisecond rule above does not cover it.
        /// </summary>
        public const float SprinklerRandomTimeRange = 0.4f;

        public const int VictimOnFireLingerTime = 500;
        public const int VictimOnFireDuration = 5000;
        public const float IgniteRadius = 0.6f;

        public const int VictimCollisionTime = 500;
        public const float VictimCollisionFleeFactor = 0.5f;

        public const float BombFlameCost = 7.5f;
        public const int PlayerBombInterval = 1000;
        public const float BombIgniteFactor = 3.0f;
        public const int BombFlameInvulnerabilityDuration = 500;

        public const float VictimErrandMinSpeed = 0.75f;
        public const float VictimErrandMinRotationSpeed = 0.5f;
        public const float VictimErrandRandomRotationSpeed = 1.0f;
        public const int VictimErrandMinSwitchInterval = 1000;
        public const int VictimErrandRandomSwitchInterval = 5000;

        public const float VictimErrandSpeed = 0.75f;

        public const float PlayerHealth = 10;
        public const float HealthLossRate = 0.1f;
        public const float HealthRecoverRate = 1.0f;
        public const float FireHealthLossRate = 1.0f;
        public const int PlayerOnFireDuration = 1000;

        public const float VictimFlockDistance = 0.75f;
        public const float VictimSeparationTolerance = 0.8f;
        public const float FlockFleeWeight = 2.0f;
        public const float FlockSeparateWeight = 1.0f;

        public const float VictimVisionDistance = 4.0f;
        #endregion
    }
}
