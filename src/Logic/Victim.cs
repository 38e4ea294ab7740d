/*
 * Models a reusable stage victim run by a three-state machine: Alive, OnFire and Dead. Init resets
 * the state for each use, and Release drops event subscribers. Each Update acts by state. Living
 * victims steer with FlockLogic, and firemen among them shoot at the player or burning victims on
 * a fixed interval. Burning victims ignite their neighbours, run at a fixed speed and die after a
 * set time. Dead victims are removed by the stage after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Global;

namespace Inflamous.Logic
{
	class Victim : ReusableEntity
	{
		public enum VictimState
		{
			Alive, Dead, OnFire
		}


		VictimState state = VictimState.Alive;
		bool isFireman;
		bool isWind;

		public VictimState State
		{
			get { return state;  }
		}

		public bool IsDead
		{
			get { return state == VictimState.Dead;  }
		}

		public bool IsOnFire
		{
			get { return state == VictimState.OnFire;  }
		}

		public bool IsFireman
		{
			get { return isFireman; }
		}

		public bool IsWind
		{
			get { return isWind; }
		}

		

		public event VictimHandler OnSetFire;
		public event VictimHandler OnClearFire;
		public event VictimHandler OnDeath;
		public event FiremanShootHandler OnFiremanShoot;

		Vector2 flee = Vector2.Zero;
		int id = 0;

		long lastFiremanShot;
		long deathTime;
		long setOnFireTime;
		float errandArgument;
		float errandArgumentSpeed;
		long errandSwitchTime;

		public Victim(Stage stage)
			: base(stage, GameGlobals.VictimRadius)
		{
		}

		protected override void InitPhysics(World world, float radius)
		{
			base.InitPhysics(world, radius);
			
			// Victims are in Cat4 but collide only with Cat1 and Cat2, so two victims never
			// produce a physics contact with each other.
			entityFixture.CollisionFilter.CollisionCategories = FarseerPhysics.Dynamics.Category.Cat4;
			entityFixture.CollisionFilter.CollidesWith = FarseerPhysics.Dynamics.Category.Cat1 | FarseerPhysics.Dynamics.Category.Cat2;
			entityFixture.OnCollision += OnCollision;
		}

		/// <summary>
		/// Returning true keeps every contact. A burning victim bounces its velocity off the
		/// contact normal, and a living one adds Pi to its wander angle so that it wanders back the
		/// other way.
		/// </summary>
		bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
		{
			if (IsDead) return true;

			if (IsOnFire)
			{
				entityBody.LinearVelocity = Vector2.Reflect(entityBody.LinearVelocity, contact.Manifold.LocalNormal);
			}
			else
			{
				errandArgument += MathHelper.Pi;
			}

			return true;
		}

		public int Id
		{
			get { return id; }
		}

		public void Init(Vector2 position, bool isFireman, bool isWind, int id)
		{
			this.id = id;

			// Random start heading, and a turn rate between the minimum and the minimum plus the
			// random range.
			errandArgument = GameMath.RandomAngle();
			errandArgumentSpeed = GameGlobals.VictimErrandMinRotationSpeed + GameMath.Random.NextFloat() * GameGlobals.VictimErrandRandomRotationSpeed;

			this.state = VictimState.Alive;
			this.isFireman = isFireman;
			this.isWind = isWind;

			this.Init(position);
		}

		/// <summary>
		/// Clears the subscribers so that a reused instance doesn't notify the previous owner's
		/// handlers.
		/// </summary>
		public override void Release()
		{
			OnSetFire = null;
			OnClearFire = null;
			OnFiremanShoot = null;
			OnDeath = null;
			id = 0;
			base.Release();
		}

		/// <summary>
		/// Only living victims ignite, and an enabled sprinkler within SprinklerRadius blocks
		/// ignition completely.
		/// </summary>
		public void SetOnFire(Vector2 sourcePosition)
		{
			if (state != VictimState.Alive) return;

			foreach (Sprinkler sprinkler in Stage.Sprinklers)
			{
				if (sprinkler.Enabled && Vector2.Distance(sprinkler.Position, Position) < GameGlobals.SprinklerRadius)
					return;
			}

			this.state = VictimState.OnFire;
			this.setOnFireTime = Stage.Timer.TotalTime;

			// The victim is pushed straight away from the source; when the positions coincide, a
			// random direction is used because a zero vector can't be normalized.
			Vector2 away = Position - sourcePosition;
			if (away.ZeroLength())
				away = GameMath.VectorFromAngle(GameMath.RandomAngle());
			else away.Normalize();

			entityBody.LinearVelocity = away * GameGlobals.VictimOnFireSpeed;

			if (OnSetFire != null)
				OnSetFire(this);
		}

		public void ClearFire()
		{
			if (state != VictimState.OnFire) return;

			state = VictimState.Alive;
			if (OnClearFire != null)
				OnClearFire(this);

			// A fireman that has just been put out waits a full FiremanShotInterval before
			// shooting.
			lastFiremanShot = Stage.Timer.TotalTime;
		}


		public override void Update()
		{
			switch (state)
			{
				case VictimState.Alive:
					UpdateLogic();
					break;

				case VictimState.OnFire:
					UpdateOnFireLogic();
					break;

				case VictimState.Dead:
					// Dead victims stay visible for VictimDeathDisappearTime before the stage
					// removes them.
					if (Stage.Timer.TimeSince(deathTime) >= GameGlobals.VictimDeathDisappearTime)
					{
						Stage.RemoveVictim(this);
					}
					break;
			}

			base.Update();
		}

		private void UpdateOnFireLogic()
		{
			// This elapsed time is checked against both the linger threshold for spreading and the
			// burn duration for death.
			int onFireMs = (int)Stage.Timer.TimeSince(setOnFireTime);
			// spread
			List<Entity> nearby = Stage.EntityHash.GetNearEntities(this, (isWind ? GameGlobals.WindIgniteFactor : 1f) * GameGlobals.IgniteRadius);

			Victim nVictim;
			foreach (Entity nearEntity in nearby)
			{
				nVictim = nearEntity as Victim;
				// Fire spreads to living, unburnt neighbours only after burning for
				// VictimOnFireLingerTime. Firemen catch fire only from wind victims, which also
				// reach further by WindIgniteFactor.
				if (nVictim != null
					&& !nVictim.IsDead && !nVictim.IsOnFire)
				{
					// if it is not firemann, don't set on fire
					if (isWind || !nVictim.IsFireman)
					{
						if (onFireMs >= GameGlobals.VictimOnFireLingerTime)
							nVictim.SetOnFire(Position);
					}
				}
			}

			Vector2 wantedDirection = Vector2.Zero;

			// run away if in near player far side
			{
				Vector2 awayDirection = Stage.Player.Position - Position;
				float playerDistance = awayDirection.Length();
				// Avoids the player only within half the vision distance, or the full distance
				// when the player is on fire.
				if (playerDistance < GameGlobals.VictimVisionDistance * (Stage.Player.IsOnFire ? 1f : 0.5f))
				{
					wantedDirection -= awayDirection * (1f - playerDistance / GameGlobals.VictimVisionDistance);
				}

				if (!wantedDirection.ZeroLength())
				{
					// Turns only the heading toward the flee direction; the speed is reset on the
					// next step.
					entityBody.LinearVelocity = GameMath.VectorFromAngle(GameMath.AngleDamping(
						GameMath.VectorAngle(entityBody.LinearVelocity),
						GameMath.VectorAngle(ref wantedDirection),
						0.98f));
				}

				// Burning victims always move at the fixed on-fire speed, scaled for wind. A zero
				// velocity gets a random heading.
				entityBody.LinearVelocity = GameMath.ZeroLength(entityBody.LinearVelocity)
					? GameMath.VectorFromAngle(GameMath.RandomAngle(), (isWind ? GameGlobals.WindSpeedFactor : 1f) * GameGlobals.VictimOnFireSpeed)
					: GameMath.VectorSetLength(entityBody.LinearVelocity, (isWind ? GameGlobals.WindSpeedFactor : 1f) * GameGlobals.VictimOnFireSpeed);

				if (!IsDead)
					this.SetOrientation(entityBody.LinearVelocity);

				// Burning ends in death once VictimOnFireDuration has passed since ignition.
				if (onFireMs >= GameGlobals.VictimOnFireDuration)
					Die();
			}
		}

		/// <summary>
		/// Does nothing on a repeat call. It stops the body and records deathTime, which Update
		/// uses to time the removal.
		/// </summary>
		public void Die()
		{
			if (IsDead) return;

			this.state = VictimState.Dead;
			this.Body.LinearVelocity = Vector2.Zero;
			this.deathTime = Stage.Timer.TotalTime;

			if (OnDeath != null)
				OnDeath(this);
		}


		private void UpdateLogic()
		{
			Vector2 speed = Speed;
			Vector2 desiredMovement;

			FlockLogic(out desiredMovement);
			// Eases the current velocity toward the flocking result instead of setting it
			// directly.
			entityBody.LinearVelocity = GameMath.Damping(ref speed, ref desiredMovement, 0.01f,	Stage.Timer.LastIntervalSeconds);

			if (!IsDead)
				SetOrientation(desiredMovement);

			// Shoots at most once per interval, at the first player or burning victim in the
			// near-entity list; the break stops any further shots that frame.
			if (IsFireman && Stage.Timer.TimeSince(lastFiremanShot) >= GameGlobals.FiremanShotInterval)
			{
				List<Entity> nearby = Stage.EntityHash.GetNearEntities(this, GameGlobals.FiremanShotRange, true);

				Victim victim;
				foreach (Entity nearEntity in nearby)
				{
					if(nearEntity is Player) 
					{
						this.FiremanShot(nearEntity);
						break;
					}

					if (nearEntity is Victim) 
					{
						victim = (nearEntity as Victim);
						if (victim.IsOnFire)
						{
							this.FiremanShot(nearEntity);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Subscribers hear of the shot before the stage carries it out, and the interval timer
		/// restarts afterward.
		/// </summary>
		private void FiremanShot(Entity target)
		{
			if (OnFiremanShoot != null) OnFiremanShoot(this, target);
			Stage.PerformFiremanShot(this, target);
			this.lastFiremanShot = Stage.Timer.TotalTime;
		}

		/// <summary>
		/// Sums the player, wall, lit oil and burning-neighbour avoidance into wantedDirection and
		/// folds it into flee, which carries over between frames. It adds separation from nearby
		/// living victims. If the result is too slow, it falls back to a slowly turning wander.
		/// </summary>
		private void FlockLogic(out Vector2 desiredMovement)
		{
			Vector2 wantedDirection = Vector2.Zero;

			// run away if in near player far side
			Vector2 awayDirection = Stage.Player.Position - Position;
			float playerDistance = awayDirection.Length();

			// The victim is on top of the player, so a random direction replaces the zero vector
			// before it is normalized.
			if (playerDistance == 0)
			{
				awayDirection = 2f * GameMath.RandomVector2() - Vector2.One;
			}

			awayDirection.Normalize();

			if (playerDistance <= GameGlobals.VictimVisionDistance * (Stage.Player.IsOnFire ? 1f : 0.5f))
			{
				wantedDirection -= awayDirection * (1f - playerDistance / GameGlobals.VictimVisionDistance);
			}

			// colide, go around
			ContactEdge wall = entityBody.ContactList;
			while (wall != null)
			{
				Fixture otherFixture;
				// Picks the fixture of the contact that doesn't belong to this victim.
				if (wall.Contact.FixtureA.UserData == this)
				{
					otherFixture = wall.Contact.FixtureB;
				}
				else
				{
					otherFixture = wall.Contact.FixtureA;
				}

				// Only Cat1 contacts push the victim away, along the contact normal rotated into
				// world space by the other body's rotation.
				if (otherFixture.CollisionFilter.CollisionCategories == Category.Cat1)
				{
					wantedDirection += GameMath.RotateVector(wall.Contact.Manifold.LocalNormal, wall.Other.Rotation);
				}

				wall = wall.Next;
			}

			// away from fire
			// if fire is near to victim, not player, find avoiding direction
			if (!IsFireman)
				foreach (OilPatch oilPatch in Stage.OilPatches)
				{
					// Victims that aren't firemen steer away from lit oil patches within vision
					// distance, more strongly the closer they are.
					if (oilPatch.IsLit)
					{
						Vector2 away2Direction = oilPatch.Position - Position;
						float dist = away2Direction.Length();

						if (dist == 0)
						{
							away2Direction = 2f * GameMath.RandomVector2() - Vector2.One;
						}

						away2Direction.Normalize();

						if (dist <= GameGlobals.VictimVisionDistance)
						{
							wantedDirection -= away2Direction * (1f - dist / GameGlobals.VictimVisionDistance);
						}
					}
				}

			// crowd to flock with same type
			List<Entity> nearby = Stage.EntityHash.GetNearEntities(this, GameGlobals.VictimVisionDistance);
			if (nearby.Count > 0)
			{
				Vector2 lastFlockDir = Vector2.Zero;
				int flockDirCount = 0;

				Victim nVictim;
				Vector2 awayMovement;
				float awayDist;
				foreach (Entity nearEntity in nearby)
				{					
					// flock when: fireman flocks // not fireman flocks if its not on fire
					nVictim = nearEntity as Victim;
					// Firemen keep apart from every living victim. Other victims keep apart from
					// unburnt ones but flee burning ones. Separation applies only within
					// VictimFlockDistance times VictimSeparationTolerance, with a weight of 1 -
					// distance / VictimFlockDistance.
					if (nVictim != null
						&& !nVictim.IsDead)
					{
						awayMovement = nearEntity.Position - Position;
						if (GameMath.ZeroLength(awayMovement))
						{
							awayMovement = 2f * GameMath.RandomVector2() - Vector2.One;
						}

						if (IsFireman || !nVictim.IsOnFire)
						{
							awayDist = awayMovement.Length();
							awayMovement.Normalize();
							if (awayDist <= GameGlobals.VictimFlockDistance * GameGlobals.VictimSeparationTolerance)
								lastFlockDir -= awayMovement * (1f - awayDist / GameGlobals.VictimFlockDistance);
						} 
						else // not fireman, on fire victim
						{
							awayDist = awayMovement.Length();
							awayMovement.Normalize();
							wantedDirection -= awayMovement * (1f - awayDist / GameGlobals.VictimVisionDistance);
						}

						flockDirCount++;
					}
				}

				// find around
				if (lastFlockDir.LengthSquared() > 1)
					lastFlockDir.Normalize();

				if (!wantedDirection.ZeroLength())
					wantedDirection.Normalize();
				// flee keeps the larger of its own length and the new unit threat, so a new threat
				// turns flee without shrinking it. For example, a flee of length 0.6 plus a unit
				// direction becomes length 1 along their sum.
				float fleeLength = Math.Max(wantedDirection.Length(), flee.Length());

				if (fleeLength > 0)
					flee = GameMath.VectorSetLength(flee + wantedDirection, fleeLength);

				if (flee.LengthSquared() > 1)
					flee.Normalize();

				// limit movement
				desiredMovement = (flee * GameGlobals.FlockFleeWeight) + (lastFlockDir) * GameGlobals.FlockSeparateWeight;
				
				// The weighted sum of flee and separation is capped at length 1, then scaled to
				// VictimMaxSpeed.
				if(desiredMovement.Length() > 1f)
					desiredMovement.Normalize();

				desiredMovement = desiredMovement * GameGlobals.VictimMaxSpeed;
			}
			else
			{
				// With no neighbours, the same flee update runs without a separation term.
				if (!wantedDirection.ZeroLength())
					wantedDirection.Normalize();

				float fleeLength = Math.Max(wantedDirection.Length(), flee.Length());
				if (fleeLength > 0)
					flee = GameMath.VectorSetLength(flee + wantedDirection, fleeLength);

				if (flee.LengthSquared() > 1)
					flee.Normalize();

				desiredMovement = (flee) * GameGlobals.VictimMaxSpeed;
			}

			

			// move sometimes, even when nothing around
			if (desiredMovement.Length() < GameGlobals.VictimErrandMinSpeed)
			{
				// no need for a fancy moving, since they stick to the wall all the time
				if (errandSwitchTime < Stage.Timer.TotalTime)
				{
					// The wander turn direction reverses at intervals of the minimum plus a random
					// extra, so the wander heading sweeps back and forth.
					errandArgumentSpeed *= -1;
					errandSwitchTime = Stage.Timer.TotalTime + GameGlobals.VictimErrandMinSwitchInterval + GameMath.Random.Next(GameGlobals.VictimErrandRandomSwitchInterval);
				}

				errandArgument += errandArgumentSpeed * Stage.Timer.LastIntervalSeconds;
				// Wander replaces a movement slower than VictimErrandMinSpeed with a fixed-speed
				// step along the turning heading.
				desiredMovement = GameMath.VectorFromAngle(errandArgument) * GameGlobals.VictimErrandSpeed;
			}

			// flee decays toward zero on every call, so fleeing fades once threats are gone.
			flee = GameMath.Damping(flee, Vector2.Zero, 0.1f, Timer.DefaultTimer.LastIntervalSeconds);
		}

		
		public delegate void VictimHandler(Victim victim);
		public delegate void FiremanShootHandler(Victim victim, Entity target);
	}
}
