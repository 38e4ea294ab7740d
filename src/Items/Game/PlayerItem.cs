/*
 * Draws the player: a blob shadow, a skinned mesh using the "Victim" shader, and particle and
 * audio effects driven by the logic Player. The constructor builds the children and subscribes to
 * the player's dash, explode, death and explode-fail events, which trigger one-shot sounds,
 * particle bursts or animations. DoUpdate polls the player every frame to follow its position,
 * ease its facing, fade shader parameters for fire and wetness, pick an animation from its speed
 * and run the flame-refill effects. Win is called from outside to switch to the victory animation.
 */
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Meshes;
using Quasar.Audios;
using Quasar.Particles;
using Quasar.Input;
using Rectangle = Quasar.Items._2D.Rectangle;

namespace Inflamous.Items.Game
{
    class PlayerItem : RenderItem
    {
        Logic.Stage stage;
        Logic.Player player;

        SkinnedMesh mesh;
        /// <summary>
        /// Smoothed yaw in radians, kept between frames so AngleDamping can ease it toward the
        /// player's orientation.
        /// </summary>
        float rotation;

        SimpleAudio deathAudio;
        Audio splodeAudio;
        Audio splodeFailAudio;
        Audio recoverGasAudio;
        /// <summary>
        /// Remembers that refilling was in progress on an earlier frame, so the full-tank rumble
        /// and chime fire once when refilling reaches the limit.
        /// </summary>
        bool wasRecoveringFlame;
        Audio recoverGasEndAudio;
        Audio dashAudio;

        ParticleSystem explodeParticles;
        ParticleSystem walkingDustParticles;
        ParticleSystem dashParticles;
        ParticleSystem refillParticles;

        public PlayerItem(Logic.Stage stage, Logic.Player player)
            : base()
        {
            this.stage = stage;
            this.player = player;

            var shadow = new Rectangle(Quasar.Textures.TextureManager.Textures["blobShadow"], Vector2.One);
            shadow.Mesh.Shader = Quasar.Shaders.ShaderManager.Shaders["SimpleMultiply"];
            shadow.Mesh.FirstMaterial.SetForcedAlpha(true);
            shadow.Alpha = 0.5f;
            shadow.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, -MathHelper.PiOver2);
            shadow.Transform.Translation = new Vector3(0f, 0.1f, 0f);
            addChild(shadow);

            mesh = SkinnedMesh.LoadSkinnedMesh("Blobby/BlobbyPlayerMesh");
            mesh.SetTimeScale(1.1f);
            mesh.FirstMaterial.Diffuse = Vector3.One;
            mesh.Shader = Quasar.Shaders.ShaderManager.Shaders["Victim"];
            // Four floats and one vector are appended in this order; DoUpdate writes slots 0 and 2
            // by index, so the order must not change.
            mesh.FirstMaterial.FloatParameters.Add(0f);
            mesh.FirstMaterial.FloatParameters.Add(0f);
            mesh.FirstMaterial.FloatParameters.Add(0f);
            mesh.FirstMaterial.FloatParameters.Add(0.15f);
            mesh.FirstMaterial.Vector4Parameters.Add(Vector4.Zero);

            walkingDustParticles = ParticleSystem.Load("Walking");
            walkingDustParticles.EnableEmitters = false;
            addChild(walkingDustParticles);

            refillParticles = ParticleSystem.Load("GasRefill");
            refillParticles.Visible = false;
            refillParticles.Transform.Translation = new Vector3(0f, 1.5f, 0f);
            addChild(refillParticles);

            dashParticles = ParticleSystem.Load("Dash");
            dashParticles.EnableEmitters = false;
            addChild(dashParticles);

            // The mesh gets its own child item so the 0.2 scale and the -90° yaw offset apply to
            // the model only, not to the shadow or particles.
            var body = new RenderItem(mesh);
            body.Transform.Scale = new Vector3(0.2f);
            body.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, -MathHelper.PiOver2);
            addChild(body);

            splodeAudio = new PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["FireStartLevel"], 3);
            splodeAudio.Volume = 0.5f;
            splodeFailAudio = new SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["FireReady"]);
            deathAudio = new SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Pain/DeathEpic"]);
            recoverGasAudio = new SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["GasFill"]);
            recoverGasEndAudio = new SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["MenuInteraction"]);

            explodeParticles = ParticleSystem.Load("Explode");
            addChild(explodeParticles);

            dashAudio = new PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Steam"], 2);

            player.OnDash += new Logic.Player.PlayerHandler(player_OnDash);
            player.OnExplode += new Logic.Player.PlayerHandler(player_OnExplode);
            player.OnDeath += new Logic.Player.PlayerHandler(player_OnDeath);
            player.OnExplodeFail += new Logic.Player.PlayerHandler(player_OnExplodeFail);

            mesh.SetAnimation("Default");
        }

        void player_OnExplodeFail(Logic.Player player)
        {
            splodeFailAudio.Start();
        }

        public void Win()
        {
            walkingDustParticles.EnableEmitters = false;
            mesh.SetAnimation("Win");
        }

        void player_OnDeath(Logic.Player player)
        {
            walkingDustParticles.EnableEmitters = false;
            deathAudio.Start();
            mesh.SetAnimation("DieEpic", true);
        }

        void player_OnExplode(Logic.Player player)
        {
            explodeParticles.Burst();
            splodeAudio.Start();
        }

        void player_OnDash(Logic.Player player)
        {
            dashAudio.Volume = 0.5f;
            dashAudio.Start();
        }

        protected override void DoUpdate()
        {
            // Follows the logic position every frame, lifted 0.05 so the model sits just above the
            // ground.
            Transform.Translation = player.WorldPosition + new Vector3(0f, 0.05f, 0f);

            // Dash particles run only while a dash is in use and the stage is in a playable state.
            dashParticles.EnableEmitters = player.DashState == Logic.Player.PlayerDashState.Using && stage.IsInPlayableState;

            // Unlike the material fades below, this easing is given the frame's elapsed seconds.
            rotation = Quasar.Global.GameMath.AngleDamping(rotation, Quasar.Global.GameMath.VectorAngle(player.Orientation), 0.008f, Quasar.Global.Timer.DefaultTimer.LastIntervalSeconds);
            Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, rotation);

            // Each frame the value is damped toward 1 while the player burns (slot 0) or is wet
            // (slot 2), and toward 0 otherwise, giving a gradual fade instead of a jump.
            mesh.FirstMaterial.FloatParameters[0] = Quasar.Global.GameMath.Damping(mesh.FirstMaterial.FloatParameters[0], player.IsOnFire ? 1f : 0f, 0.95f);
            mesh.FirstMaterial.FloatParameters[2] = Quasar.Global.GameMath.Damping(mesh.FirstMaterial.FloatParameters[2], player.IsWet ? 1f : 0f, 0.95f);

            // Once the player dies or no victims remain, speed-based animation stops, so the
            // animations set by player_OnDeath or Win are not overwritten.
            if (player.IsAlive && stage.VictimsAlive > 0)
            {
                // This is the squared speed, so the thresholds are squares: 0.16 means 0.4, 4
                // means 2 and 16 means 4. For example, a speed of 3 gives 9 and plays "Default" at
                // scale 1, while a speed of 5 gives 25 and plays it at 1.625.
                var speed = player.Speed.LengthSquared();

                if (speed <= 0.16f)
                {
                    mesh.SetTimeScale(1f);
                    mesh.SetAnimation("Idle");
                    walkingDustParticles.EnableEmitters = false;
                }
                else if (speed <= 4f)
                {
                    mesh.SetTimeScale(1f);
                    mesh.SetAnimation("Walk");
                    walkingDustParticles.EnableEmitters = false;
                }
                else
                {
                    mesh.SetTimeScale(speed <= 16f ? 1f : 1.625f);
                    mesh.SetAnimation("Default");
                    walkingDustParticles.EnableEmitters = true;
                }

                // Hidden every frame and shown again below only while refilling below full.
                refillParticles.Visible = false;

                if (player.IsRecoveringFlame && !stage.IsPaused && player.IsAlive)
                {
                    if (player.FlameLeft < Logic.GameGlobals.PlayerFlameLength)
                    {
                        refillParticles.Visible = true;
                        // Pitch rises with the fill level: 0.8 when empty, 1.2 at half,
                        // approaching 1.6 near full.
                        recoverGasAudio.Speed = 0.8f + player.FlameLeft / Logic.GameGlobals.PlayerFlameLength * 0.8f;
                        recoverGasAudio.Start();
                        wasRecoveringFlame = true;
                    }
                    else
                    {
                        // This is the moment refilling reaches full: one short rumble on the
                        // owner's pad and a chime, then the flag clears so they do not repeat.
                        if (wasRecoveringFlame)
                        {
                            Gamepad.Instance(player.Owner).vibrateFor(0f, 0.6f, 300);
                            recoverGasEndAudio.Start();
                        }
                        wasRecoveringFlame = false;
                    }
                }
            }

            // Runs after this frame's transform and material values are set.
            base.DoUpdate();
        }
    }
}
