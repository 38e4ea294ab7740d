/*
 * Runs one level of the game: builds a zero-gravity Farseer physics world from a LevelDefinition,
 * owns every stage entity, and drives them through a Created, Starting, Playing, Paused and
 * Finished lifecycle. The calls must come in order: LoadLevel fills walls, pieces and entities and
 * sets the spawn point, SetPlayer places the player there, StartGame begins the ready countdown,
 * and Update is then called each frame. Entity events are re-raised as stage events that carry the
 * stage. Shots and victims come from pools, and their removal is queued until the next Update.
 */
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.GameUtils.Logic;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Input;

namespace Inflamous.Logic {
	class Stage : IStage, System.IDisposable, ICreator<FiremanShot>, ICreator<Victim> {
		/// <summary>
		/// Length of the ready phase; StartTimeLeft counts down from this value after StartGame.
		/// </summary>
		const long STAGE_START_COUNTDOWN = 15000; //ms

		private StageState state = StageState.Created;
		private World world;

		public delegate void StageHandler( Stage s );
		public delegate void PlayerHandler( Stage s, Player player );
		public delegate void VictimHandler( Stage s, Victim victim );
		public delegate void FiremanShotHandler( Stage s, FiremanShot attack );
		public delegate void ElevatorHandler( Stage s, Elevator e );
		public delegate void SprinklerHandler( Stage s, Sprinkler sp );
		public delegate void OilPatchHandler( Stage s, OilPatch op );

		public event StageHandler OnGameStart;
		public event StageHandler OnStageStart;
		public event StageHandler OnReadyPress;
		public event FiremanShotHandler OnFiremanShotRemoved;
		public event FiremanShotHandler OnFiremanShotSpawn;
		public event PlayerHandler OnPlayerDeath;
		public event PlayerHandler OnPlayerSetWet;
		public event VictimHandler OnVictimDeath;
		public event VictimHandler OnVictimSetFire;
		public event VictimHandler OnVictimClearFire;
		public event VictimHandler OnVictimSpawn;
		public event VictimHandler OnVictimRemoved;
		public event ElevatorHandler OnElevatorDisable;
		public event SprinklerHandler OnSprinklerDisable;
		public event OilPatchHandler OnOilPatchSetOnFire;
		
		Timer stageTimer = new Timer();

		public StageState StageState { get { return state; } }
		public bool IsInPlayableState {
			get { return state == StageState.Playing; }
		}

		public Timer Timer {
			get { return stageTimer; }
		}

		Vector2 spawnPoint;
		public Vector2 SpawnPoint { get { return spawnPoint; } }

		public World World { get { return world; } }

		List<FiremanShot> firemanShots = new List<FiremanShot>(40);
		public List<FiremanShot> FiremanShots { get { return firemanShots; } }

		Player player;
		public Player Player { get { return player; } }

		List<Victim> victims = new List<Victim>(40);
		public List<Victim> Victims { get { return victims; } }
		/// <summary>
		/// Counts by state on every read, so the cost grows with the victim list; victims that are
		/// on fire are not counted here.
		/// </summary>
		public int VictimsAlive {
			get {
				int count = 0;
				foreach ( Victim v in victims ) {
					if ( v.State == Victim.VictimState.Alive ) {
						count++;
					}
				}
				return count;
			}
		}

		public int VictimsOnFire {
			get {
				int count = 0;
				foreach ( Victim v in victims ) {
					if ( v.State == Victim.VictimState.OnFire ) {
						count++;
					}
				}
				return count;
			}
		}

		List<Elevator> elevators = new List<Elevator>(6);
		public List<Elevator> Elevators { get { return elevators; } }
		public int ElevatorsActive {
			get {
				int count = 0;
				foreach ( Elevator v in elevators ) {
					if ( v.Enabled ) {
						count++;
					}
				}
				return count;
			}
		}

		List<ElevatorSwitch> elevatorSwitchs = new List<ElevatorSwitch>(4);
		public List<ElevatorSwitch> ElevatorSwitchs { get { return elevatorSwitchs; } }

		EntityHash entityHash;
		public EntityHash EntityHash { get { return entityHash; } }

		List<Sprinkler> sprinklers = new List<Sprinkler>(4);
		public List<Sprinkler> Sprinklers { get { return sprinklers; } }

		List<SprinklerSwitch> sprinklerSwitchs = new List<SprinklerSwitch>(4);
		public List<SprinklerSwitch> SprinklerSwitchs { get { return sprinklerSwitchs; } }

		List<OilPatch> oilPatches = new List<OilPatch>(4);
		public List<OilPatch> OilPatches { get { return oilPatches; } }

		List<GasCan> gasCans = new List<GasCan>(4);
		public List<GasCan> GasCans { get { return gasCans; } }
		
        /// <summary>
        /// Both pools are built with this stage, which implements ICreator for shots and victims.
        /// </summary>
        CustomPool<FiremanShot> firemanShotsPool;
        CustomPool<Victim> victimsPool;
        /// <summary>
        /// Removal requests wait here until the next Update, so lists that UpdateElements is
        /// walking with foreach are never changed mid-loop.
        /// </summary>
        List<FiremanShot> removePendingFiremanShots = new List<FiremanShot>(4);
        List<Victim> removePendingVictims = new List<Victim>(4);
		LevelDefinition levelDefinition;
		public LevelDefinition LevelDefinition { get { return levelDefinition; } }

		long startTime;
		/// <summary>
		/// Worked example: if startTime is 0 and TotalTime is 4000, this gives 0 + 15000 - 4000 =
		/// 11000 ms left. The value goes negative once the countdown has passed.
		/// </summary>
		public long StartTimeLeft {
			get { return startTime + STAGE_START_COUNTDOWN-Timer.TotalTime; }
		}

		int victimsDead = 0;
		public int VictimsDead { get { return victimsDead; } }

		long stageStartTime;
		public long StageStartTime { get { return stageStartTime; } }

		/// <summary>
		/// The world has no gravity. worldBody is one static body that later holds all four
		/// boundary walls.
		/// </summary>
		public Stage() {
			world = new World( new Vector2( 0.0f, 0.0f ) );

			entityHash = new EntityHash(this);

			worldBody = BodyFactory.CreateBody( world, Vector2.Zero );
			worldBody.IgnoreGravity = true;
			worldBody.BodyType = BodyType.Static;

			firemanShotsPool = new CustomPool<FiremanShot>(this, 10);
			victimsPool = new CustomPool<Victim>(this, 10);
		}

		/// <summary>
		/// Ids start at 1 and go up once per SpawnVictim, including victims spawned after a pooled
		/// object is reused.
		/// </summary>
		int nextVictimId = 1;
		Body worldBody;

		public void LoadLevel( LevelDefinition ld ) {
			// Each wall is 40 units thick and sits just outside the level. The top wall centred at
			// y=-20 covers y from -40 to 0. The bottom wall covers LevelSize.Y to LevelSize.Y+40.
			FixtureFactory.CreateRectangle(ld.LevelSize.X, 40, 1, new Vector2(ld.LevelSize.X*0.5f, -20), worldBody );
			FixtureFactory.CreateRectangle(ld.LevelSize.X, 40, 1, new Vector2(ld.LevelSize.X*0.5f, ld.LevelSize.Y+20), worldBody );

			// The side walls are LevelSize.Y+40 tall and centred at mid-height. For a 600-high
			// level they span y from -20 to 620.
			FixtureFactory.CreateRectangle(40, ld.LevelSize.Y+40, 1, new Vector2(-20, ld.LevelSize.Y*0.5f), worldBody );
			FixtureFactory.CreateRectangle(40, ld.LevelSize.Y+40, 1, new Vector2(ld.LevelSize.X+20, ld.LevelSize.Y*0.5f), worldBody );

			this.levelDefinition = ld;
			foreach ( LevelDefinition.PieceData pd in ld.PiecesData ) {
				Body pieceBody = BodyFactory.CreateBody(world, Vector2.Zero);
				pieceBody.IgnoreGravity = true;
				pieceBody.BodyType = BodyType.Static;

				pieceBody.Position = pd.position;
				pieceBody.Rotation = pd.rotation;

				// Farseer polygon fixtures must be convex, so each outline is forced
				// counter-clockwise and split into convex parts with Bayazit. All parts share one
				// static body.
				FarseerPhysics.Common.Vertices v = new Vertices(pd.definition.Vertices);
				v.ForceCounterClockWise();
				List<FarseerPhysics.Common.Vertices> list = BayazitDecomposer.ConvexPartition(v);
				List<Fixture> fixtures = FixtureFactory.CreateCompoundPolygon(list, 1f, pieceBody, this);
				foreach(Fixture f in fixtures) {
					// Shoot-through pieces get Cat2 and solid pieces get Cat1, so other fixtures
					// can filter their collisions by category.
					if ( pd.definition.ShootThrough ) {
						f.CollisionFilter.CollisionCategories = Category.Cat2;
					}else{
						f.CollisionFilter.CollisionCategories = Category.Cat1;
					}
				}
			}
			
			spawnPoint = ld.SpawnPoint;

			// Victims go through SpawnVictim, so level-placed victims get ids, handlers and
			// OnVictimSpawn just like ones spawned later.
			foreach ( LevelDefinition.VictimData vd in ld.Victims ) {
				SpawnVictim(vd.position, vd.isFireman, vd.isWind);
			}

			foreach ( LevelDefinition.SprinklerData sd in ld.Sprinklers ) {
				Sprinkler sp = new Sprinkler(this);
				sp.Init(sd.position, sd.switchId);
				sp.OnDisable += Sprinkler_OnDisable;
				sprinklers.Add(sp);
			}

			foreach ( LevelDefinition.SprinklerSwitchData ssd in ld.SprinklerSwitchs ) {
				SprinklerSwitch ss = new SprinklerSwitch(this);
				ss.Init(ssd.position, ssd.id);
				sprinklerSwitchs.Add(ss);
			}

			foreach ( Vector2 p in ld.OilPatchs ) {
				OilPatch op = new OilPatch(this);
				op.Init(p);
				op.OnSetFire += OilPatch_OnSetFire;
				oilPatches.Add(op);
			}
			foreach ( Vector2 p in ld.GasCans ) {
				GasCan gc = new GasCan(this);
				gc.Init(p);
				gasCans.Add(gc);
			}

			foreach ( LevelDefinition.ElevatorData ed in ld.Elevators ) {
				Elevator e = new Elevator(this);
				e.Init(ed.position, ed.rotation, ed.switchId, ed.isFireman, ed.isWind);
				e.OnDisable += Elevator_OnDisable;
				elevators.Add(e);
			}

			foreach ( LevelDefinition.ElevatorSwitchData esd in ld.ElevatorSwitchs ) {
				ElevatorSwitch es = new ElevatorSwitch(this);
				es.Init(esd.position, esd.id);
				elevatorSwitchs.Add(es);
			}

		}

		void OilPatch_OnSetFire( OilPatch op ) {
			if(OnOilPatchSetOnFire != null) {
				OnOilPatchSetOnFire(this, op);
			}
		}

		void Sprinkler_OnDisable( Sprinkler s ) {
			if ( OnSprinklerDisable != null ) {
				OnSprinklerDisable(this, s);
			}
		}

		void Elevator_OnDisable( Elevator e ) {
			if ( OnElevatorDisable != null ) {
				OnElevatorDisable(this, e);
			}
		}

		/// <summary>
		/// This is the only place victimsDead rises. FinishStage's Die calls also pass through here
		/// if Die raises OnDeath.
		/// </summary>
		void Victim_OnVictimDeath( Victim victim ) {
			victimsDead++;

			if ( OnVictimDeath != null ) {
				OnVictimDeath(this, victim);
			}
		}

		void Victim_OnSetFire( Victim victim ) {
			if ( OnVictimSetFire != null ) {
				OnVictimSetFire(this, victim);
			}
		}

		void Victim_OnClearFire( Victim victim ) {
			if ( OnVictimClearFire != null ) {
				OnVictimClearFire(this, victim);
			}
		}

		/// <summary>
		/// Call this after LoadLevel, because spawnPoint is only set there, and before StartGame,
		/// which enables the player.
		/// </summary>
		public void SetPlayer( PlayerIndex playerIndex ) {
			player = new Player(this, playerIndex);
			player.SetPosition( spawnPoint );
			player.OnDeath += Player_OnPlayerDeath;
			player.OnSetWet += Player_OnSetWet;
		}

		/// <summary>
		/// The timer is reset and resumed before startTime is read, so the countdown is measured
		/// from this call.
		/// </summary>
		public void StartGame() {
			stageTimer.Reset();
			stageTimer.Resume();
			
			state = StageState.Starting;
			player.Enabled = true;

			startTime = stageTimer.CurrentTotalTime;

			if ( OnGameStart != null ) {
				OnGameStart( this );
			}
		}

		/// <summary>
		/// Pausing only works while Playing. A stage still in its Starting countdown cannot be
		/// paused.
		/// </summary>
		public void Pause() {
			if ( state != StageState.Playing ) return;
			stageTimer.Pause();
			state = StageState.Paused;
		}

		public void Resume() {
			if ( state != StageState.Paused ) return;
			stageTimer.Resume();
			state = StageState.Playing;
		}

		public bool IsPaused { get { return state == StageState.Paused; } }
		public bool IsFinished { get { return state == StageState.Finished; } }

		int startButtonPresses = 0;

		public int StartButtonPresses{
			get { return startButtonPresses; }
		}
		public int StartButtonPressesNeeded{
			get { return GameGlobals.StageStartButtonPresses; }
		}
		/// <summary>
		/// The timer keeps running in every state except Paused, including Finished. Pending
		/// removals are flushed before any state logic, so entities queued last frame are gone
		/// before this frame's updates.
		/// </summary>
		public void Update() {
			if ( state != StageState.Paused ) {
				stageTimer.Clock();
			}
			RemovePendingEntities();

			switch ( StageState ) {
				case StageState.Starting:
					// Rumble strength is the fraction of presses done before this frame's press.
					// For example, 3 presses of 10 needed gives 0.3.
					float vibra = (float)startButtonPresses / StartButtonPressesNeeded;
					if(Controls.ButtonA(player.Owner)) {
						startButtonPresses++;
						if ( OnReadyPress != null ) {
							OnReadyPress(this);
						}
					}
					Gamepad.Instance( player.Owner ).vibrateFor( vibra, 0.0f, 100 );
					// Play begins when the 15 s countdown runs out or when enough presses are
					// made, whichever comes first.
					if ( StartTimeLeft <= 0 || startButtonPresses >= StartButtonPressesNeeded ) {
						Gamepad.Instance(player.Owner).vibrateFor(1.0f, 1.0f, 1000);
						Start();
					}
					break;

				case StageState.Playing:
					// Entities update before the physics step. The step uses the timer's last
					// interval, and the forces applied this frame are cleared afterwards.
					UpdateElements();

					world.Step( Timer.LastIntervalSeconds );
					world.ClearForces();
					break;
			}
			
		}
		
		/// <summary>
		/// stageStartTime marks when Playing began, separate from startTime, which marks the start
		/// of the countdown.
		/// </summary>
		void Start() {
			state = StageState.Playing;
			stageStartTime = stageTimer.TotalTime;

			if ( OnStageStart != null ) {
				OnStageStart(this);
			}
		}

		void UpdateElements() {
			entityHash.Update();

			player.Update();

			foreach ( Victim v in victims ) {
				v.Update();
			}

			foreach ( FiremanShot att in firemanShots ) {
				att.Update();
			}
			foreach ( Sprinkler s in sprinklers ) {
				s.Update();
			}
			foreach ( OilPatch s in oilPatches ) {
				s.Update();
			}
			foreach ( Elevator e in elevators ) {
				e.Update();
			}
			foreach ( ElevatorSwitch es in elevatorSwitchs ) {
				es.Update();
			}
			foreach ( SprinklerSwitch es in sprinklerSwitchs ) {
				es.Update();
			}
		}

		/// <summary>
		/// The victim is fetched from the pool and re-initialised. Its three events are wired to
		/// the stage's forwarding handlers.
		/// </summary>
		public void SpawnVictim( Vector2 position, bool isFireman, bool isWind ) {
			Victim v = victimsPool.Fetch();
			v.Init(position, isFireman, isWind, nextVictimId++);
			v.OnDeath += Victim_OnVictimDeath;
			v.OnSetFire += Victim_OnSetFire;
			v.OnClearFire += Victim_OnClearFire;
			victims.Add(v);

			if ( OnVictimSpawn != null ) {
				OnVictimSpawn(this, v);
			}
		}

		public void PerformFiremanShot( Victim source, Entity target ) {
			FiremanShot fs = firemanShotsPool.Fetch();

			// The shot's direction is a unit vector toward the target. If source and target share
			// a position, the zero vector is passed unchanged, because normalizing it is skipped.
			Vector2 dir = target.Position - source.Position;
			if ( !GameMath.ZeroLength(dir) ) {
				dir.Normalize();
			}

			fs.Init(source.Position, dir);
			firemanShots.Add(fs);

			if(OnFiremanShotSpawn != null) {
				OnFiremanShotSpawn(this, fs);
			}
		}
		
		/// <summary>
		/// Picks a uniform point inside the level rectangle, from 0 to LevelSize on each axis. It
		/// needs LoadLevel to have run first.
		/// </summary>
		public Vector2 GetRandomPosition() {
			return new Vector2(
				GameMath.Random.NextFloat(0, levelDefinition.LevelSize.X),
				GameMath.Random.NextFloat(0, levelDefinition.LevelSize.Y)
			);
		}

		void Player_OnPlayerDeath( Player player ) {
			if ( OnPlayerDeath != null ) {
				OnPlayerDeath( this, player );
			}
		}

		void Player_OnSetWet( Player player ) {
			if ( OnPlayerSetWet != null ) {
				OnPlayerSetWet(this, player);
			}
		}

		/// <summary>
		/// An entity whose Released flag is already set is skipped, so a shot or victim queued
		/// twice is only removed, announced and returned to its pool once. OnVictimRemoved and
		/// OnFiremanShotRemoved fire before Release, while the entity still holds its state.
		/// </summary>
		void RemovePendingEntities () {
			foreach ( FiremanShot att in removePendingFiremanShots ) {
				if ( !att.Released ) {
					firemanShots.Remove(att);

					if ( OnFiremanShotRemoved != null ) {
						OnFiremanShotRemoved(this, att);
					}
					att.Release();
					firemanShotsPool.Insert(att);
				}
			}
			removePendingFiremanShots.Clear();

			foreach ( Victim p in removePendingVictims ) {
				if ( !p.Released ) {
					victims.Remove(p);

					if ( OnVictimRemoved != null ) {
						OnVictimRemoved( this, p );
					}
					p.Release();
					victimsPool.Insert(p);
				}
			}
			removePendingVictims.Clear();
		}

		public void RemoveFiremanShot ( FiremanShot shot ) {
			removePendingFiremanShots.Add(shot);
		}

		public void RemoveVictim ( Victim v ) {
			removePendingVictims.Add(v);
		}

		/// <summary>
		/// Maps the stage plane onto a 3D ground plane with stage Y becoming negative Z. For
		/// example, (10, 5) becomes (10, 0, -5).
		/// </summary>
		public Vector3 WorldPosition (Vector2 stagePosition) {
			return new Vector3(stagePosition.X, 0, -stagePosition.Y);
		}

		/// <summary>
		/// Victims still burning are killed first. The timer is then paused and the player
		/// disabled, so input stops.
		/// </summary>
		public void FinishStage() {
			foreach ( Victim v in victims ) {
				if ( v.IsOnFire ) v.Die();
			}

			state = StageState.Finished;
			stageTimer.Pause();
			player.Enabled = false;
		}

		~Stage() {
			Dispose();
		}

		/// <summary>
		/// Flushes queued removals, drops the timer and OnPlayerDeath subscribers, and marks the
		/// stage Finished.
		/// </summary>
		public void Dispose() {
			RemovePendingEntities();

			stageTimer = null;

			OnPlayerDeath = null;

			state = StageState.Finished;
		}
		#region ICreator
		/// <summary>
		/// These explicit implementations let the pools create new shots and victims bound to this
		/// stage.
		/// </summary>
		FiremanShot ICreator<FiremanShot>.Create() {
			return new FiremanShot(this);
		}
		Victim ICreator<Victim>.Create() {
			return new Victim(this);
		}
		#endregion
	}
}
