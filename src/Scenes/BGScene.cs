/*
 * Builds and animates a standalone 3D backdrop scene, created once on first access to Instance.
 * The constructor sets up a camera, a white light, eight copies of a building model, and seven
 * character meshes with shadow quads. Six of those characters get a fire particle trail, and the
 * seventh is kept as the victim. Update scrolls the buildings in an endless loop, periodically
 * pulls the victim forward while speeding up its animation, and switches the camera between two
 * shaking viewpoints.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Quasar.Global;
using Quasar.Particles;
using Quasar.Xml;
using Quasar.Items._2D;
using Quasar.Shaders;
using Quasar.Textures;
using Quasar.Meshes;
using Quasar;
using Quasar.Elements.Cameras;
using Quasar.Elements;

using System;
using System.Collections.Generic;
#endregion

namespace Inflamous.Scenes
{
    class BGScene : Scene
    {
        static BGScene instance;
        public static BGScene Instance
        {
            get
            {
                if (instance == null)
                    instance = new BGScene();

                return instance;
            }
        }

        List<Element> bgElements;
        LookAtCamera lookAtCamera;


        RenderItem victimItem;
        SkinnedMesh victimMesh;
        protected BGScene()
        {
            lookAtCamera = new LookAtCamera(new Vector3(-0.4f, 0.8f, 4.9f), new Vector3(0, 0.8f, 0));
            lookAtCamera.UpVector = new Vector3(-0.1f, 1, 0);
            Camera = lookAtCamera;

            Add(lookAtCamera);

            Light light = new Light(Vector3.One);
            light.Ambient = Vector3.One;
            addLight(light);


            bgElements = new List<Element>(8);
            for (int i = 0; i < 8; i++)
            {
                Element building = ElementLoader.Load("Models/introBG");
                Add(building);
                bgElements.Add(building);
            }

            // Blobs
            for (int i = 0; i < 7; i++)
            {
                // The Blobby
                SkinnedMesh blobbyMesh = SkinnedMesh.LoadSkinnedMesh("Blobby/BlobbyMesh");
                blobbyMesh.FirstMaterial.Ambient = Vector3.One; 
                blobbyMesh.FirstMaterial.Diffuse = Vector3.One; 
                blobbyMesh.SetAnimation("Default");
                blobbyMesh.Shader = ShaderManager.Shaders["Victim"];
                // Four float entries and one vector entry are added up front because the indexed
                // assignments below write into slot 0, which would throw on an empty list.
                blobbyMesh.FirstMaterial.FloatParameters.Add(0);
                blobbyMesh.FirstMaterial.FloatParameters.Add(0);
                blobbyMesh.FirstMaterial.FloatParameters.Add(0);
                blobbyMesh.FirstMaterial.FloatParameters.Add(0.05f);
                blobbyMesh.FirstMaterial.Vector4Parameters.Add(Vector4.Zero);

                // Truncates a random float between 0 and 4 to pick a numbered texture variant.
                blobbyMesh.FirstMaterial.Texture = TextureManager.LoadTexture("Models/Blobby/BlobbyTex" + (int)GameMath.Random.NextFloat(0, 4), true);
                blobbyMesh.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/Blobby/Damage", true));
                blobbyMesh.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/Blobby/DamageLine", true));

                RenderItem blobby = new RenderItem();
                blobby.Transform.Scale = new Vector3(0.2f);
                blobby.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, (float)Math.PI);

                blobby.addMesh(blobbyMesh);




                Add(blobby);

                // The shadow
                Quasar.Items._2D.Rectangle rect = new Quasar.Items._2D.Rectangle(TextureManager.Textures["blobShadow"], new Vector2(8));
                rect.Mesh.Shader = ShaderManager.Shaders["SimpleMultiply"];
                rect.Mesh.FirstMaterial.SetForcedAlpha(true);
                rect.Alpha = 0.5f;
                // A quarter turn about X lays the shadow quad flat, and the 0.1 lift keeps it just
                // above the ground.
                rect.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, -(float)Math.PI * 0.5f);
                rect.Transform.Translation = new Vector3(0, 0.1f, 0);
                blobby.addChild(rect);

                // The flame
                if (i < 6)
                {
                    // The six burning figures form a 3-by-2 grid. i % 3 - 1 gives columns at -0.7,
                    // 0 and 0.7, and the integer i / 3 - 0.5 gives rows at -0.5 and 0.5. Each
                    // position is jittered by up to 0.1, so i = 4 lands near (0, 0.5).
                    Vector2 randomSide = new Vector2((i % 3 - 1) * 0.7f + Quasar.Global.GameMath.Random.NextFloat(-0.1f, 0.1f), (i / 3 - 0.5f) + Quasar.Global.GameMath.Random.NextFloat(-0.1f, 0.1f));
                    blobby.Transform.Translation = new Vector3(randomSide.X, 0, randomSide.Y);

                    ParticleSystem fireEmitter = ParticleSystem.Load("FireTrail");
                    fireEmitter.Transform.Translation = new Vector3(0, 3f, 0);
                    blobbyMesh.FirstMaterial.FloatParameters[0] = 1;
                    blobbyMesh.FirstMaterial.Vector4Parameters[0] = new Vector4(1, 0.25f, 0, 0); 

                    blobby.addChild(fireEmitter);
                }
                else
                {
                    // The seventh figure gets no fire and starts at 3.5 on Z. Update moves it
                    // through these references.
                    this.victimItem = blobby;
                    this.victimMesh = blobbyMesh;

                    blobbyMesh.FirstMaterial.FloatParameters[0] = 0;
                    blobby.Transform.Translation = new Vector3(0, 0, 3.5f);
                }
            }
        }

        public override void Update()
        {
            for (int i = 0; i < bgElements.Count; i++)
            {
                // Each building sits at -(i - 4) * 60 and slides back another 60 as the fraction
                // of time * 0.1 runs from 0 to 1 over 10 seconds. It then jumps back to exactly
                // where the next building started, so the row loops without a gap. For example, i
                // = 0 runs from 240 to 180.
                bgElements[i].Transform.Translation = new Vector3(0, 0, -(i - 4) * 60 - (GameMath.Mod(Quasar.Global.Timer.DefaultTimer.TotalTimeSeconds * 0.1f, 1)) * 60);
            }

            // The value is nonzero only while the sine exceeds 0.9, and it is clamped to 0 to 1. A
            // sine of 0.95 gives 0.5, which puts the victim at z = 3.0 and runs its animation at
            // 1.5 times normal speed.
            float victimDistance = GameMath.Clamp(0, 1, ((float)Math.Sin(Quasar.Global.Timer.DefaultTimer.TotalTimeSeconds * 0.33f) - 0.9f) * 10);
            victimItem.Transform.Translation = new Vector3(0, 0, 3.5f - victimDistance);
            victimMesh.SetTimeScale(1 + victimDistance);


            // The parity of TotalTime / 30000 switches the camera between two base positions. Both
            // add a tiny random shake and a bob of up to 0.05 on X and Y.
            if ((Quasar.Global.Timer.DefaultTimer.TotalTime / 30000) % 2 == 0)
            {
                lookAtCamera.Transform.Translation =
                    new Vector3(-0.4f, 0.8f, 4.9f)
                    + Quasar.Global.GameMath.RandomVector3(-0.005f, 0.005f)
                    + new Vector3(
                        0.05f * (float)Math.Abs(Math.Sin(Quasar.Global.Timer.DefaultTimer.TotalTimeSeconds * 3.3f)),
                        0.05f * (float)Math.Abs(Math.Sin(Quasar.Global.Timer.DefaultTimer.TotalTimeSeconds * 4)),
                        0
                        );
            }
            else
            {
                lookAtCamera.Transform.Translation =
                    new Vector3(-0.4f, 1.2f, -1.9f)
                    + Quasar.Global.GameMath.RandomVector3(-0.005f, 0.005f)
                    + new Vector3(
                        0.05f * (float)Math.Abs(Math.Sin(Quasar.Global.Timer.DefaultTimer.TotalTimeSeconds * 3.3f)),
                        0.05f * (float)Math.Abs(Math.Sin(Quasar.Global.Timer.DefaultTimer.TotalTimeSeconds * 4)),
                        0);
            }

            base.Update();
        }
    }
}
