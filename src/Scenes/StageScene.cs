/*
 * Builds the 3D view of a Stage and turns the events raised by the stage, its player, elevators
 * and victims into particle bursts and sounds. The constructor loads the background, particle
 * systems, sounds and static pieces. It adds one view item per logic object, hooks the event
 * handlers, and feeds victims that already exist through the same spawn handler used for later
 * spawns. Victim items are kept by victim Id, so a removal event can find and drop the matching
 * item. Update sets the volume of the looping fire sound from how many victims are burning.
 * Dispose stops the fire and gas loops.
 */
using System;
using System.Collections.Generic;
using Quasar.Scenes;
using Quasar.Elements;
using Quasar.Xml;
using Microsoft.Xna.Framework.Input;
using Inflamous.Items.Game;
using Inflamous.Logic;
using static Inflamous.Logic.LevelDefinition;
using Quasar.Particles;
using Microsoft.Xna.Framework.Graphics;
using Inflamous.Items;

namespace Inflamous.Scenes
{
    class StageScene : Quasar.Scene
    {
        private Stage stage;
        private GameCamera gameCamera;
        private PlayerItem playerItem;

        /// <summary>
        /// Victim Id to view item; OnVictimSpawn adds entries and OnVictimRemoved takes them out,
        /// and 60 is only the starting capacity.
        /// </summary>
        private Dictionary<int, VictimItem> victims = new Dictionary<int, VictimItem>(60);
        private ParticleSystem fireTrail;
        private ParticleSystem smokeDissapear;
        private ParticleSystem flameOut;
        private ParticleSystem firemanParticles;
        private ParticleEmitter firemanEmitter;

        private Quasar.Audios.SimpleAudio elevatorSpawnAudio;
        private Quasar.Audios.PooledAudio fireStartAudio;
        private Quasar.Audios.GroupedAudio victimPainAudio;
        private Quasar.Audios.PooledAudio victimDeathAudio;
        private Quasar.Audio readyAudio;
        private Quasar.Audios.SimpleAudio gasAudio;
        private Quasar.Audios.SimpleAudio fireLoopAudio;
        private Quasar.Audio firemanShootAudio;
        private Quasar.Audio wetAudio;

        private Quasar.Items._2D.Rectangle explodeDecal;

        public StageScene(Stage stage)
        {
            this.stage = stage;
            // These are subscribed before the existing victims are replayed through OnVictimSpawn
            // near the end of the constructor.
            stage.OnVictimSpawn += OnVictimSpawn;
            stage.OnVictimRemoved += OnVictimRemoved;

            this.gameCamera = new GameCamera(stage);
            Add(gameCamera);
            this.Camera = gameCamera;

            Quasar.Element scene = ElementLoader.Load("Models/" + stage.LevelDefinition.BackgroundScene);
            Add(scene);

            fireTrail = ParticleSystem.Load("FireTrail");
            // The template FireEmitter stays disabled; OnVictimSpawn clones it once per victim, so
            // it only serves as the source for those clones.
            fireTrail.Emitters["FireEmitter"].Enabled = false;
            Add(fireTrail);

            smokeDissapear = ParticleSystem.Load("Dissapear");
            Add(smokeDissapear);

            firemanParticles = ParticleSystem.Load("WaterStream");
            Add(firemanParticles);
            firemanEmitter = firemanParticles.Emitters["Emitter"];

            flameOut = ParticleSystem.Load("FlameOut");
            Add(flameOut);

            this.elevatorSpawnAudio = new Quasar.Audios.SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Elevator"]);
            this.fireStartAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["FireStart"], 3);
            this.victimPainAudio = new Quasar.Audios.GroupedAudio();
            // Pain/Pain1 through Pain/Pain9 go into one group, and victim_OnSetFire starts that
            // group rather than any single clip.
            for (int i = 1; i <= 9; i++)
            {
                this.victimPainAudio.AddAudio(new Quasar.Audios.SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Pain/Pain" + i]));
            }
            this.fireLoopAudio = new Quasar.Audios.SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["FireLoop"]);
            fireLoopAudio.Loop = true;
            // The fire loop runs from the start at volume zero, so Update only has to change its
            // volume and never starts or stops it.
            fireLoopAudio.Volume = 0;
            fireLoopAudio.Start();

            wetAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Steam"], 3);

            this.victimDeathAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Pain/Death"], 3);
            this.firemanShootAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["FiremanShoot"], 3);

            // Each static piece is placed at the stage's world position for its grid position and
            // turned about the vertical axis by its rotation.
            foreach (PieceData d in stage.LevelDefinition.PiecesData)
            {
                Quasar.RenderItem piece = ModelLoader.LoadModelDefinition(d.definition.Model);
                piece.Transform.Translation = stage.WorldPosition(d.position);
                piece.Transform.Rotation = Microsoft.Xna.Framework.Quaternion.CreateFromAxisAngle(Microsoft.Xna.Framework.Vector3.UnitY, d.rotation);
                Add(piece);
            }

            this.playerItem = new PlayerItem(stage, stage.Player);
            stage.Player.OnSetWet += p_OnSetWet;
            stage.Player.OnExplode += Player_OnExplode;
            Add(playerItem);

            foreach (Elevator elevator in stage.Elevators)
            {
                elevator.OnSpawn += OnElevatorSpawn;
                ElevatorItem ei = new ElevatorItem(elevator);
                Add(ei);
            }

            foreach (GasCan gascan in stage.GasCans)
            {
                GasCanItem gci = new GasCanItem(gascan);
                Add(gci);
            }

            foreach (ElevatorSwitch elevatorSwitch in stage.ElevatorSwitchs)
            {
                ElevatorSwitchItem esi = new ElevatorSwitchItem(elevatorSwitch);
                Add(esi);
            }

            foreach (SprinklerSwitch sprinklerSwitch in stage.SprinklerSwitchs)
            {
                SprinklerSwitchItem ssi = new SprinklerSwitchItem(sprinklerSwitch);
                Add(ssi);
            }

            foreach (OilPatch patch in stage.OilPatches)
            {
                OilPatchItem opi = new OilPatchItem(patch);
                Add(opi);
            }

            foreach (Sprinkler sprinkler in stage.Sprinklers)
            {
                SprinklerItem si = new SprinklerItem(sprinkler);
                Add(si);
            }

            // Victims present at construction get the same event hooks, cloned fire emitter and
            // dictionary entry as victims spawned later.
            foreach (Victim v in stage.Victims)
            {
                OnVictimSpawn(stage, v);
            }

            this.readyAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["FireReady"], 2);
            stage.OnReadyPress += stage_OnReadyPress;
            this.gasAudio = new Quasar.Audios.SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Gas"]);
            gasAudio.Loop = true;
            gasAudio.Volume = 0.2f;
            // The gas loop starts at volume 0.2, and stage_OnReadyPress raises it with each ready
            // press.
            gasAudio.Start();

            Light light = new Light();
            light.Ambient = Microsoft.Xna.Framework.Vector3.One;
            this.addLight(light);

            this.explodeDecal = new Quasar.Items._2D.Rectangle(Quasar.Textures.TextureManager.Textures["explosionDecal"],
                new Microsoft.Xna.Framework.Vector2(2.5f));
            explodeDecal.Mesh.Shader = Quasar.Shaders.ShaderManager.Shaders["SimpleMultiply"];
            explodeDecal.Mesh.FirstMaterial.SetForcedAlpha(true);
            explodeDecal.Alpha = 0.8f;
            // Rotating minus 90 degrees about X lays the 2.5 by 2.5 decal flat on the ground.
            explodeDecal.Transform.Rotation = Microsoft.Xna.Framework.Quaternion.CreateFromAxisAngle(Microsoft.Xna.Framework.Vector3.UnitX, -Microsoft.Xna.Framework.MathHelper.PiOver2);
            // Parks the decal out of view at height -10 until Player_OnExplode moves it to the
            // player.
            explodeDecal.Transform.Translation = new Microsoft.Xna.Framework.Vector3(0, -5 * 2, 0);
            Add(explodeDecal);

            // The win animation is hooked only when the current game is a CampaignGameData; in
            // other modes cgd_OnFinish is never subscribed.
            Inflamous.Logic.Mode.Campaign.CampaignGameData cgd = 
                Quasar.GameUtils.Logic.Mode.GameManager.CurrentGame as Inflamous.Logic.Mode.Campaign.CampaignGameData;
            if (cgd != null)
                cgd.OnFinish += cgd_OnFinish;
        }

        private void Player_OnExplode(Player player)
        {
            // The decal is lifted 0.1 above the player's world position.
            explodeDecal.Transform.Translation = player.WorldPosition + new Microsoft.Xna.Framework.Vector3(0, 0.1f, 0);
        }

        private void cgd_OnFinish(bool wonLevel)
        {
            if (wonLevel)
                playerItem.Win();
        }

        private void v_OnClearFire(Victim victim)
        {
            flameOut.Burst(victim.WorldPosition + new Microsoft.Xna.Framework.Vector3(0, 0.5f, 0));
            wetAudio.Volume = 0.4f;
            // The speed varies with each call, by an amount drawn from NextFloat(0.2f), so
            // repeated steam sounds differ in pitch.
            wetAudio.Speed = 1 + Quasar.Global.GameMath.Random.NextFloat(0.2f);
            wetAudio.Start();
        }

        void p_OnSetWet(Player player)
        {
            flameOut.Burst(player.WorldPosition + new Microsoft.Xna.Framework.Vector3(0, 0.5f, 0));
            wetAudio.Volume = 0.4f;
            wetAudio.Speed = 1 + Quasar.Global.GameMath.Random.NextFloat(0.2f);
            wetAudio.Start();
        }

        void stage_OnReadyPress(Stage s)
        {
            readyAudio.Start();
            // The cast makes the division floating point; with 2 of 4 presses the volume is 0.2 +
            // 0.5 * 0.8 = 0.6, and it reaches 1.0 when all the needed presses are made, at which
            // point the gas loop is stopped.
            this.gasAudio.Volume = 0.2f + ((float)stage.StartButtonPresses / stage.StartButtonPressesNeeded) * 0.8f;
            if(stage.StartButtonPresses >= stage.StartButtonPressesNeeded)
                this.gasAudio.Stop();
        }

        void OnElevatorSpawn(Elevator e)
        {
            // The speed is 1 minus NextFloat() scaled by 0.2, so each elevator spawn plays at a
            // slightly different pitch.
            this.elevatorSpawnAudio.Speed = 1 - Quasar.Global.GameMath.Random.NextFloat() * 0.2f;
            this.elevatorSpawnAudio.Start();
        }

        void OnVictimRemoved(Stage s, Victim victim)
        {
            VictimItem v;
            // A victim with no item here produces nothing, not even the smoke burst.
            if (victims.TryGetValue(victim.Id, out v))
            {
                smokeDissapear.Burst(victim.WorldPosition);
                victims.Remove(victim.Id);
                this.Remove(v);
            }
        }

        void OnVictimSpawn(Stage s, Victim victim)
        {
            victim.OnSetFire += victim_OnSetFire;
            victim.OnClearFire += v_OnClearFire;
            victim.OnDeath += victim_OnDeath;

            // Each victim gets its own clone. It is added to the shared fireTrail system and
            // handed to the VictimItem that drives it.
            ParticleEmitter emitter = fireTrail.Emitters["FireEmitter"].Clone();
            fireTrail.AddParticleEmitter(emitter);
            VictimItem item = new VictimItem(stage, victim, emitter);
            Add(item);
            // If the Id is already a key, Dictionary.Add throws, and it does so after the item has
            // already been added to the scene.
            this.victims.Add(victim.Id, item);

            if (victim.IsFireman)
            {
                victim.OnFiremanShoot += victim_OnFiremanShoot;
            }
        }

        void victim_OnFiremanShoot(Victim victim, Entity target)
        {
            // The 2D direction from the fireman to the target gives the yaw; minus 90 degrees
            // about Up turns the water stream burst toward it.
            Microsoft.Xna.Framework.Vector2 ray = target.Position - victim.Position;
            float angle = Quasar.Global.GameMath.VectorAngle(ref ray);

            firemanParticles.Burst(victim.WorldPosition + new Microsoft.Xna.Framework.Vector3(0, 0.75f, 0), 
                Microsoft.Xna.Framework.Quaternion.CreateFromAxisAngle(Microsoft.Xna.Framework.Vector3.Up, angle - Microsoft.Xna.Framework.MathHelper.PiOver2));

            firemanShootAudio.Speed = 1 + Quasar.Global.GameMath.Random.NextFloat();
            firemanShootAudio.Start();
        }

        void victim_OnDeath(Victim victim)
        {
            this.victimDeathAudio.Speed = 1 + Quasar.Global.GameMath.Random.NextFloat() * 0.2f;
            this.victimDeathAudio.Start();
        }

        void victim_OnSetFire(Victim victim)
        {
            this.victimPainAudio.Start();
            this.fireStartAudio.Speed = 1 - Quasar.Global.GameMath.Random.NextFloat() * 0.2f;
            this.fireStartAudio.Start();
        }

        public override void Update()
        {
            // With 6 victims burning, 6 / 15 = 0.4 gives 0.2 + 0.28 = 0.48; from 15 upward the
            // clamp holds the volume at 0.9, and pause, finish, a non-playable state or no fire
            // mutes it.
            if (!stage.IsPaused && !stage.IsFinished && stage.IsInPlayableState && stage.VictimsOnFire > 0)
            {
                fireLoopAudio.Volume = 0.2f + Quasar.Global.GameMath.Clamp(0, 1, stage.VictimsOnFire / 15f) * 0.7f;
            }
            else
            {
                fireLoopAudio.Volume = 0;
            }
            base.Update();
        }

        public override void Render()
        {
            base.Render();
        }

        public override void Dispose()
        {
            stage = null;
            // Both loops were started in the constructor and would keep playing unless they are
            // stopped here.
            fireLoopAudio.Stop();
            gasAudio.Stop();
            base.Dispose();
        }
    }
}
