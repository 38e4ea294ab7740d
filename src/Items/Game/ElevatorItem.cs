/*
 * Builds the visual for one elevator: a lightmapped skinned mesh and a broken-machine particle
 * effect are added as children, and the item is placed at the elevator's world position, turned
 * about the vertical axis. The mesh loops its "Default" animation until the elevator raises
 * OnSpawn, which switches it to a looping "Open" animation. When the elevator raises OnDisable,
 * the idle particle emitters are switched on and burst once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Global;
using Quasar.Particles;
using Quasar.Render.Passes;
using Quasar.Scenes;
using Inflamous.Scenes;
using Quasar.Shaders;
using Quasar.Meshes;
using Quasar.Render;
using Quasar.Textures;
using Inflamous.Logic;

namespace Inflamous.Items.Game
{
    class ElevatorItem : RenderItem 
    {
        Elevator elevator;
        SkinnedMesh mesh;
        ParticleSystem particles;

        public ElevatorItem(Elevator elevator)
        {
            this.elevator = elevator;

            mesh = SkinnedMesh.LoadSkinnedMesh("Pieces/ElevatorMesh");
            mesh.Shader = ShaderManager.Shaders["SkinnedModelLightmap"];

            // Both materials get the same lightmap texture, with white diffuse and ambient colors.
            mesh.Materials[0].Textures.Add(TextureManager.LoadTexture("Models/Pieces/Lightmaps/ElevatorLightmap"));
            mesh.Materials[0].Diffuse = Vector3.One;
            mesh.Materials[0].Ambient = Vector3.One;
            mesh.Materials[1].Textures.Add(TextureManager.LoadTexture("Models/Pieces/Lightmaps/ElevatorLightmap"));
            mesh.Materials[1].Diffuse = Vector3.One;
            mesh.Materials[1].Ambient = Vector3.One;

            RenderItem item = new RenderItem(mesh);

            addChild(item);

            Transform.Translation = elevator.WorldPosition;
            Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, elevator.Rotation);

            mesh.SetAnimation("Default", true);

            particles = ParticleSystem.Load("MachineBroke");
            // Emitters stay off until the elevator is disabled, and the offset places the effect
            // relative to the elevator's own transform.
            particles.EnableEmitters = false;
            particles.Transform.Translation = new Vector3(1f, .7f, -.8f);
            addChild(particles);

            elevator.OnSpawn += elevator_OnSpawn;
            elevator.OnDisable += elevator_OnDisable;
        }

        void elevator_OnDisable(Elevator e)
        {

            particles.EnableEmitters = true;
            particles.Burst();
        }

        void elevator_OnSpawn(Elevator e)
        {
            mesh.SetAnimation("Open", true);
        }
    }
}
