/*
 * Draws one victim as a flat blob shadow, a skinned body mesh and a fire-trail emitter it
 * controls. The constructor picks a random skin, adds the damage textures and shader parameters,
 * and hooks the victim's OnDeath event to play the Die animation. DoUpdate runs every frame. It
 * chooses an animation and trail state by priority and sets the tint vector. It eases the fire and
 * death shader values toward 0 or 1 and follows the victim's position and heading.
 */
using Inflamous.Logic;
using Inflamous.Scores;
using Quasar;
using Quasar.Global;
using Quasar.GUI.Elements;
using Quasar.Items;
using Quasar.Items._2D;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Particles;
using Quasar.Shaders;
using Microsoft.Xna.Framework;
using Quasar.Textures;

namespace Inflamous.Items.Game {
    internal class VictimItem : RenderItem {
        SkinnedMesh mesh;
        Victim victim;

        float rotation;
        Stage stage;

        ParticleEmitter fireTrail;

        public VictimItem(Stage stage, Victim victim, ParticleEmitter emitter) {
            this.stage = stage;
            this.victim = victim;

            // The shadow is turned a quarter turn about X, lifted 0.1 and drawn at half alpha with
            // a multiply shader.
            Quasar.Items._2D.Rectangle shadow = new Quasar.Items._2D.Rectangle(TextureManager.Textures["blobShadow"], new Vector2(1));
            shadow.Mesh.Shader = ShaderManager.Shaders["SimpleMultiply"];
            shadow.Mesh.FirstMaterial.SetForcedAlpha(true);
            shadow.Alpha = 0.5f;
            shadow.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, -MathHelper.PiOver2);
            shadow.Transform.Translation = new Vector3(0, 0.1f, 0);
            addChild(shadow);

            mesh = SkinnedMesh.LoadSkinnedMesh("Blobby/BlobbyMesh");
            mesh.SetTimeScale(1.1f);

            mesh.Shader = ShaderManager.Shaders["Victim"];

            // The random float is truncated to pick the texture suffix; for example, 2.7 loads
            // BlobbyTex2. Firemen draw from a range of 3 instead of 4.
            if (!victim.IsFireman)
                mesh.FirstMaterial.Texture = TextureManager.LoadTexture("Models/Blobby/BlobbyTex" + (int)(GameMath.Random.NextFloat(0, 4)), true);
            else
                mesh.FirstMaterial.Texture = TextureManager.LoadTexture("Models/Blobby/BlobbyFiremanTex" + (int)(GameMath.Random.NextFloat(0, 3)), true);
            mesh.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/Blobby/Damage", true));


            mesh.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/Blobby/DamageLine", true));

            // Slot 0 is the fire blend and slot 1 is the death blend; DoUpdate damps both. Slots 2
            // and 3 are not changed after this point.
            mesh.FirstMaterial.FloatParameters.Add(0);
            mesh.FirstMaterial.FloatParameters.Add(0);
            mesh.FirstMaterial.FloatParameters.Add(0);

            mesh.FirstMaterial.FloatParameters.Add(0.15f);

            mesh.FirstMaterial.Vector4Parameters.Add(Vector4.Zero);
            // The wind check runs second, so a victim that is both fireman and wind starts with
            // UnitY.
            if (victim.IsFireman)
                mesh.FirstMaterial.Vector4Parameters[0] = Vector4.UnitZ;
            if (victim.IsWind)
                mesh.FirstMaterial.Vector4Parameters[0] = Vector4.UnitY;

            mesh.Diffuse = Vector3.One;

            RenderItem body = new RenderItem(mesh);
            body.Transform.Scale = new Vector3(0.2f);
            body.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, -MathHelper.PiOver2);

            addChild(body);

            // The rotation field keeps the current heading between frames, so DoUpdate can damp it
            // instead of snapping to it.
            rotation = -MathHelper.PiOver2;
            Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, rotation);

            fireTrail = emitter;
            // The emitter stays off until DoUpdate sees a living, burning victim while the player
            // is alive.
            fireTrail.Enabled = false;

            victim.OnDeath += new Victim.VictimHandler(victim_OnDeath);

            mesh.SetAnimation("Default");
        }

        void victim_OnDeath(Victim victim) {
            mesh.SetAnimation("Die", true);
        }

        protected override void DoUpdate() {
            float fireDest = 0;
            float deathDest = 0;

            // Death takes precedence. Next, a dead player makes the victim play Win, and in that
            // branch the trail and fireDest are left untouched. Only after that are fire and
            // movement considered.
            if (victim.IsDead) {
                deathDest = 1;
                fireTrail.Enabled = false;
            } else if (!stage.Player.IsAlive) {
                mesh.SetAnimation("Win");
            } else {
                if (victim.IsOnFire) {
                    mesh.SetAnimation("Default");
                    fireTrail.Enabled = true;
                    fireDest = 1;
                } else {
                    if (victim.Speed.LengthSquared() < 1f)
                        mesh.SetAnimation("Walk");
                    else
                        mesh.SetAnimation("Default");
                    fireTrail.Enabled = false;
                }
            }

            // Tint priority: burning without wind comes first, so a dead victim that is still on
            // fire keeps the fire tint. Then come dead, wind (yellow-green if burning, UnitY if
            // not), fireman, and plain zero.
            if (victim.IsOnFire && !victim.IsWind)
                mesh.FirstMaterial.Vector4Parameters[0] = new Vector4(1, 0.25f, 0, 0);
            else if (victim.IsDead)
                mesh.FirstMaterial.Vector4Parameters[0] = Vector4.Zero;
            else if (victim.IsWind) {
                if (victim.IsOnFire)
                    mesh.FirstMaterial.Vector4Parameters[0] = new Vector4(1, 1, 0, 0);
                else
                    mesh.FirstMaterial.Vector4Parameters[0] = Vector4.UnitY;
            } else if (victim.IsFireman)
                mesh.FirstMaterial.Vector4Parameters[0] = new Vector4(0f, 0.75f, 1.0f, 0);
            else
                mesh.FirstMaterial.Vector4Parameters[0] = Vector4.Zero;

            // The values are eased toward their targets through GameMath.Damping with 0.95, not
            // assigned directly, so the fire and death effects blend in over several frames.
            mesh.FirstMaterial.FloatParameters[0] = GameMath.Damping(mesh.FirstMaterial.FloatParameters[0], fireDest, 0.95f);
            mesh.FirstMaterial.FloatParameters[1] = GameMath.Damping(mesh.FirstMaterial.FloatParameters[1], deathDest, 0.95f);

            // The item is raised 0.05 above the victim's world position.
            Transform.Translation = victim.WorldPosition + new Vector3(0, 0.05f, 0);
            // The turn toward the victim's orientation is scaled by the last frame interval, so
            // the turning rate does not depend on frame timing.
            rotation = GameMath.AngleDamping(rotation, GameMath.VectorAngle(victim.Orientation), 0.008f, Timer.DefaultTimer.LastIntervalSeconds);
            Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, rotation);

            // The emitter is moved to 0.7 above the item every frame, so the trail follows the
            // victim.
            fireTrail.transform.Translation = Transform.Translation + Vector3.Up * 0.7f;

            base.DoUpdate();
        }

        protected override void DoRender() {
            base.DoRender();
        }
    }
}
