/*
 * Player-controlled entity that moves, dashes, sets victims and oil on fire, and trades flame
 * against health. Timed states (wet, on fire, recovering flame, bomb invulnerability) are stored
 * only as timestamps and compared against Stage.Timer. Update works in a fixed order while alive:
 * flame and health bookkeeping, death check, movement or dash, bombing and catching fire when dry,
 * then gas-can refills. base.Update runs last in every case. Observers hear about deaths, dashes,
 * bombs, failed bombs and the change from dry to wet through events raised synchronously.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using System.Collections.Generic;

namespace Inflamous.Logic
{
    class Player : Entity
    {
        #region attributes

        /// <summary>
        /// Only Die changes this, and only from Alive to Dead.
        /// </summary>
        private PlayerState state;

        private PlayerDashState dashState;
        /// <summary>
        /// Set when a dash ends, by timeout or by a collision. DashRestTime is measured from it.
        /// </summary>
        private long dashEndTime;
        private long dashStartTime;
        private Vector2 dashDirection;

        private PlayerIndex owner;
        #endregion
        #region events
        public delegate void PlayerHandler(Player player);

        /// <summary>
        /// Each handler receives this player and runs inside the Update or Die call that raises it.
        /// </summary>
        public event PlayerHandler OnDeath;
        public event PlayerHandler OnDash;
        public event PlayerHandler OnExplode;
        public event PlayerHandler OnExplodeFail;
        public event PlayerHandler OnSetWet;
        #endregion

        #region construction

        public Player(Stage stage, PlayerIndex owner)
            : base(stage, GameGlobals.PlayerRadius)
        {
            this.owner = owner;
        }
        #endregion



        public PlayerState State
        {
            get { return state; }
        }

        public bool IsAlive
        {
            get { return state == PlayerState.Alive; }
        }

        public enum PlayerDashState
        {
            Ready,
            Using
        }
        public enum PlayerState
        {
            Alive,
            Dead
        }

        public PlayerDashState DashState { get { return dashState; } }

        /// <summary>
        /// The timestamps start negative so TimeSince is already large and the timed state reads as
        /// off. SetRecoverFlame reuses the same value to clear wetness.
        /// </summary>
        private long wetTime = -1000;
        public bool IsWet
        {
            get { return (Stage.Timer.TimeSince(wetTime) < GameGlobals.WetTime); }
        }

        /// <summary>
        /// Cleared when a dash starts. It comes back in the Ready branch once DashRestTime has
        /// passed since dashEndTime.
        /// </summary>
        private bool dashAvailable = true;
        /// <summary>
        /// Kept in 0..PlayerFlameLength by the clamp in Update. Die sets it to 0.
        /// </summary>
        private float flameLeft = GameGlobals.PlayerFlameLength;
        private float healthLeft = GameGlobals.PlayerHealth;

        private long recoverFlameTime = -100;

        private long onFireTime = -1000;

        private long lastBombTime = -1000;

        /// <summary>
        /// The remaining flame (bar at the top)
        /// </summary>
        public float FlameLeft { get { return flameLeft; } }

        /// <summary>
        /// Left health
        /// </summary>
        public float HealthLeft { get { return healthLeft; } }

        /// <summary>
        /// Is flame being recovered?
        /// </summary>
        public bool IsRecoveringFlame
        {
            // SetRecoverFlame refreshes the timestamp every frame the player is near a gas can, so
            // recovery lasts RecoverFlameDuration after leaving.
            get { return (Stage.Timer.TimeSince(recoverFlameTime) < GameGlobals.RecoverFlameDuration); }
        }

        public bool IsOnFire
        {
            get { return Stage.Timer.TimeSince(onFireTime) < GameGlobals.PlayerOnFireDuration; }
        }

        public bool InvulnerableToFire
        {
            // For this long after a bomb, SetOnFire does nothing.
            get { return Stage.Timer.TimeSince(lastBombTime) < GameGlobals.BombFlameInvulnerabilityDuration; }
        }

        public PlayerIndex Owner { get { return owner; } }

        protected override void InitPhysics(World world, float radius)
        {
            base.InitPhysics(world, radius);

            //player-specific physics
            entityFixture.CollisionFilter.CollisionCategories = Category.Cat3;
            // The player fixture is Cat3 and only touches Cat1 and Cat2 fixtures.
            entityFixture.CollisionFilter.CollidesWith = Category.Cat1 | Category.Cat2;

            entityFixture.OnCollision += OnCollision;
        }

        private bool OnCollision(
          Fixture fixtureA,
          Fixture fixtureB,
          Contact contact)
        {
            // Returning true keeps normal contact response. Contacts outside a dash have no other
            // effect here.
            if (dashState != PlayerDashState.Using)
                return true;

            //crashes into another victim while dashing
            dashState = PlayerDashState.Ready;
            // Hitting something mid-dash ends the dash at once and starts the rest cooldown from
            // now.
            dashEndTime = Stage.Timer.TotalTime;
            return true;
        }

        /// <summary>
        /// Vibrates only when flame is below full. It also makes IsWet false immediately.
        /// </summary>
        public void SetRecoverFlame()
        {
            //vibrate
            if (flameLeft < GameGlobals.PlayerFlameLength)
                Gamepad.Instance(owner).vibrateFor(0.25f, 0f, 250);
            recoverFlameTime = Stage.Timer.TotalTime;
            //make sure it doesn't get wet
            wetTime = -1000;
        }

        public void SetIsWet()
        {
            //cannot re-wet
            // The wet state is read before the timestamp is refreshed, so OnSetWet fires only on
            // the change from dry to wet.
            bool bWasWet = IsWet;

            // The timestamp is refreshed on every hit, so repeated shots extend wetness.
            wetTime = Stage.Timer.TotalTime;
            
            //if it's on fire, give it some time to recover
            if (IsOnFire)
                onFireTime = Stage.Timer.TotalTime - GameGlobals.PlayerOnFireDuration;

            if (!bWasWet && OnSetWet != null)
            {
                OnSetWet(this);
            }
        }

        public override void Update()
        {
            if (state == PlayerState.Alive)
            {
                // Read once per frame, so a SetIsWet during this Update takes effect next frame.
                bool wet = IsWet;

                bool wasRecovering = IsRecoveringFlame;

                //RECOVER FLAME
                if (wasRecovering)
                {
                    // Recovery is added before any loss, and the result is capped at full.
                    flameLeft += Stage.Timer.LastIntervalSeconds * GameGlobals.FlameRecoverRate;
                    flameLeft = Math.Min(flameLeft, GameGlobals.PlayerFlameLength);
                }

                //FLAME AND HEALTH CALCULATIONS
                if (wet)
                {
                    // While wet the flame drains, but health does not.
                    flameLeft -= Stage.Timer.LastIntervalSeconds * GameGlobals.WetFlameLossRate;
                }

                if (!wet)
                {
                    // While dry, health drains steadily at HealthLossRate.
                    healthLeft -= Stage.Timer.LastIntervalSeconds * GameGlobals.HealthLossRate;
                }

                bool wasOnFire = IsOnFire;
                if (wasOnFire)
                {
                    // Burning costs a further 1 health per second but refills flame at
                    // OnFireRecoverFlameRate.
                    healthLeft -= Stage.Timer.LastIntervalSeconds;
                    //increase flame
                    flameLeft += Stage.Timer.LastIntervalSeconds * GameGlobals.OnFireRecoverFlameRate;
                }

                // Clamping after every adjustment turns a wet drain below zero into 0.
                flameLeft = GameMath.Clamp(0, GameGlobals.PlayerFlameLength, flameLeft);

                // Die switches the state, so the IsAlive check below skips input for the rest of
                // the frame.
                if (healthLeft <= 0)
                    Die();

                if (IsAlive)
                {
                    switch (dashState)
                    {
                        case PlayerDashState.Ready:

                            long now = Stage.Timer.TotalTime;

                            //get new direction
                            Vector2 movement = Controls.Movement(owner);
                            // Only vectors longer than 1 are normalized, so a partial tilt such as
                            // (0.5, 0) moves at half PlayerSpeed.
                            if (movement.LengthSquared() > 1f)
                                movement.Normalize();

                            //player's movement
                            entityBody.LinearVelocity = movement * GameGlobals.PlayerSpeed;

                            //re-orient
                            if (entityBody.LinearVelocity.LengthSquared() > 0)
                                orientation = entityBody.LinearVelocity;
                            // While the player stands still, the last facing is kept.
                            if (!GameMath.ZeroLength(orientation))
                                orientation.Normalize();

                            //reload dash if previous one was quite delayed
                            if (!dashAvailable && (Stage.Timer.TimeSince(dashEndTime) >= GameGlobals.DashRestTime))
                                dashAvailable = true;

                            //check new dash
                            if (dashAvailable && !GameMath.ZeroLength(movement))
                            {
                                // A dash needs a free dash, a non-zero stick and a button.
                                // dashDirection starts as the same clamped stick vector used for
                                // walking.
                                if (Controls.ButtonA(owner) || Controls.LeftTrigger(owner))
                                {
                                    //let observers know
                                    if (OnDash != null)
                                        OnDash(this);
                                    Gamepad.Instance(owner).vibrateFor(0.3f, 0f, 500);
                                    //player now dashes
                                    dashState = PlayerDashState.Using;
                                    dashDirection = movement;
                                    dashStartTime = now;
                                    dashAvailable = false;
                                }
                            }
                            break;
                        case PlayerDashState.Using:

                            //time to stop
                            if (Stage.Timer.TimeSince(dashStartTime) >= GameGlobals.DashDuration)
                            {
                                // The dash ends here, but the rest of this case still runs, so the
                                // last frame moves at DashSpeed.
                                dashState = PlayerDashState.Ready;
                                dashEndTime = Stage.Timer.TotalTime;
                            }

                            //change direction
                            Vector2 dashMovement = Controls.Movement(owner);
                            if (dashMovement.LengthSquared() > 1f)
                                dashMovement.Normalize();
                            // With no stick input the dash keeps its heading. Otherwise the
                            // heading is steered toward the stick angle through the GameMath angle
                            // helpers.
                            if (!GameMath.ZeroLength(dashMovement))
                                dashDirection = GameMath.VectorFromAngle(GameMath.AngleDamping(GameMath.VectorAngle(ref dashDirection),
                                GameMath.VectorAngle(ref dashMovement), 0.96f));

                            //player's movement
                            entityBody.LinearVelocity = dashDirection * GameGlobals.DashSpeed;
                            break;
                    }

                    // Bombing and catching fire happen only when dry, as read at the start of the
                    // frame.
                    if (!wet)
                    {
                        //EXPLODE
                        if (Stage.Timer.TimeSince(lastBombTime) > GameGlobals.PlayerBombInterval)
                        {
                            // The interval check is strict, so a bomb needs more than
                            // PlayerBombInterval since the last one.
                            if (Controls.ButtonX(owner) || Controls.RightTrigger(owner))
                            {
                                // Checking the cost first keeps flameLeft from going negative when
                                // it is deducted.
                                if (flameLeft >= GameGlobals.BombFlameCost)
                                {
                                    lastBombTime = Stage.Timer.TotalTime;
                                    // The hash list is a shared buffer that the next query clears.
                                    // It excludes the player and contains only the player and
                                    // victims.
                                    List<Entity> near = Stage.EntityHash.GetNearEntities(this, GameGlobals.IgniteRadius * GameGlobals.BombIgniteFactor);
                                    foreach (Entity e in near)
                                    {
                                        Victim v = e as Victim;
                                        if (v != null && !v.IsOnFire)
                                        {
                                            v.SetOnFire(Position);
                                        }
                                    }
                                    // Oil patches are not in the entity hash, so each is checked
                                    // by direct distance against the same radius.
                                    foreach (OilPatch op in Stage.OilPatches)
                                    {
                                        if (Vector2.Distance(op.Position, Position) <= GameGlobals.IgniteRadius * GameGlobals.BombIgniteFactor)
                                        {
                                            op.Lit();
                                        }
                                    }
                                    flameLeft -= GameGlobals.BombFlameCost;

                                    Gamepad.Instance(owner).vibrateFor(0.8f, 0f, 350);

                                    if (OnExplode != null)
                                        OnExplode(this);
                                }
                                else if (OnExplodeFail != null)
                                {
                                    // Raised when the interval has passed and the button is
                                    // pressed, but flame is short.
                                    OnExplodeFail(this);
                                }
                            }
                        }

                        //GET HIT BY FIRE
                        bool isOnFire = false;

                        // Uses the plain IgniteRadius, smaller than the bomb radius whenever
                        // BombIgniteFactor is above 1.
                        List<Entity> ents = Stage.EntityHash.GetNearEntities(this, GameGlobals.IgniteRadius);
                        foreach (Entity e in ents)
                        {
                            Victim v = e as Victim;
                            if (v != null && v.IsOnFire)
                            {
                                // The loop stops at the first burning victim, even if SetOnFire
                                // ignores the call because of invulnerability.
                                SetOnFire();
                                isOnFire = true;
                                break;
                            }
                        }

                        // Lit oil is checked only when no burning victim was found, because one
                        // source is enough.
                        if (!isOnFire)
                        {
                            //check if near any activated spilled oil
                            foreach (OilPatch op in Stage.OilPatches)
                            {
                                if (op.IsLit && Vector2.Distance(op.Position, Position) <= GameGlobals.OilPatchRadius)
                                {
                                    SetOnFire();
                                    isOnFire = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (Controls.ButtonX(Owner))
                    {
                        // While wet, pressing X reports a failed bomb with no interval or flame
                        // check.
                        if (OnExplodeFail != null)
                        {
                            OnExplodeFail(this);
                        }
                    }

                    //RECOVER FLAME
                    foreach (GasCan gc in Stage.GasCans)
                    {
                        if (Vector2.Distance(gc.Position, Position) <= GameGlobals.GasCanRadius)
                        {
                            // The first gas can in range is enough. The refill itself is applied
                            // by the recovery step at the top of the next Update.
                            SetRecoverFlame();
                            break;
                        }
                    }
                }
            }

            // Runs even when the player is dead.
            base.Update();
        }

        private void SetOnFire()
        {
            // Wetness and post-bomb invulnerability both block catching fire.
            if (!IsWet && !InvulnerableToFire)
            {
                // Calling this every frame near fire keeps burning going until
                // PlayerOnFireDuration after the last contact.
                this.onFireTime = Stage.Timer.TotalTime;
                Gamepad.Instance(owner).vibrateFor(0.5f, 1f, 250);
            }
        }

        public void Die()
        {
            // Repeated calls do nothing, so OnDeath fires once.
            if (state != PlayerState.Alive)
                return;
            // Emptying the flame also empties the HUD bar, whose width is taken from this value.
            flameLeft = 0;
            Gamepad.Instance(owner).vibrateFor(0.7f, 0.7f, 1250);
            this.entityBody.LinearVelocity = Vector2.Zero;
            this.state = PlayerState.Dead;
            if (OnDeath != null)
                OnDeath(this);
        }
    }
}
