// Stand-in for the engine's particles, sounds, lights, cameras, scene kinds and loaders. Nothing
// is drawn or played; state is kept so the game's code runs as it would.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Quasar.ContentPipeline;
using Quasar.Effects;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Particles.Emitters;

namespace Quasar.Particles
{
    public class ParticleEmitter
    {
        public Transform transform = new Transform();

        public bool Enabled { get; set; } = true;

        public virtual ParticleEmitter Clone()
        {
            return (ParticleEmitter)MemberwiseClone();
        }
    }

    /// <summary>
    /// A particle effect loaded by name; particles are not simulated.
    /// </summary>
    public class ParticleSystem : Element
    {
        readonly List<ParticleEmitter> added = new List<ParticleEmitter>();

        public static ParticleSystem Load(string name)
        {
            return new ParticleSystem();
        }

        public bool EnableEmitters { get; set; } = true;

        /// <summary>
        /// Emitters by name; the placeholder effect has a rectangle emitter under any name.
        /// </summary>
        public AssetMap<ParticleEmitter> Emitters { get; } = new AssetMap<ParticleEmitter>(name => new RectangleEmitter());

        public void AddParticleEmitter(ParticleEmitter emitter)
        {
            added.Add(emitter);
        }

        public void Burst()
        {
        }

        public void Burst(Vector3 position)
        {
        }

        public void Burst(Vector3 position, Quaternion rotation)
        {
        }
    }
}

namespace Quasar.Particles.Emitters
{
    public class RectangleEmitter : Particles.ParticleEmitter
    {
        public float width;
        public float birthRate;
    }
}

namespace Quasar.Audios
{
    public static class SoundEffectManager
    {
        public static AssetMap<SoundEffect> SoundEffects { get; } = new AssetMap<SoundEffect>(name => null);
    }

    public class SimpleAudio : Audio
    {
        public SimpleAudio(SoundEffect sound)
        {
        }
    }

    /// <summary>
    /// A sound that may overlap itself up to a number of voices.
    /// </summary>
    public class PooledAudio : Audio
    {
        public PooledAudio(SoundEffect sound, int voices)
        {
        }
    }

    /// <summary>
    /// Plays one of its sounds at a time, in turn.
    /// </summary>
    public class GroupedAudio : Audio
    {
        readonly List<Audio> audios = new List<Audio>();
        int next;

        public void AddAudio(Audio audio)
        {
            audios.Add(audio);
        }

        public override void Start()
        {
            if (audios.Count > 0)
            {
                audios[next].Start();
                next = (next + 1) % audios.Count;
            }
            base.Start();
        }
    }
}

namespace Quasar.Elements
{
    public class Light
    {
        public Light()
            : this(Vector3.One)
        {
        }

        public Light(Vector3 diffuse)
        {
        }

        public Vector3 Ambient { get; set; }
    }
}

namespace Quasar.Elements.Cameras
{
    public static class Camera2D
    {
        public const float PseudoBackBufferWidth = 1280;
        public const float PseudoBackBufferHeight = 720;
    }

    public class StaticCamera2D : Camera
    {
    }

    public class LookAtCamera : Camera
    {
        public LookAtCamera(Vector3 position, Vector3 target)
        {
            Transform.Translation = position;
        }

        public Vector3 UpVector { get; set; } = Vector3.Up;
    }
}

namespace Quasar.Effects
{
    /// <summary>
    /// A full-screen pass of a texture through a shader.
    /// </summary>
    public class Postprocess : Element
    {
        public Postprocess(Texture2D texture, Effect shader)
        {
        }

        public Vector3 Diffuse { get; set; } = Vector3.One;
    }
}

namespace Quasar.Scenes
{
    /// <summary>
    /// A scene of screen-space items (HUD, menus).
    /// </summary>
    public class Scene2D : Scene
    {
    }

    public class PostprocessScene : Scene2D
    {
        public PostprocessScene()
        {
        }

        public PostprocessScene(Texture2D texture, Effect shader)
        {
            PostProcess = new Postprocess(texture, shader);
            Add(PostProcess);
        }

        public Postprocess PostProcess { get; private set; }
    }
}

namespace Quasar.Xml
{
    public static class ElementLoader
    {
        public static Element Load(string name)
        {
            return new RenderItem(new Mesh());
        }
    }

    public static class ModelLoader
    {
        public static RenderItem LoadModelDefinition(string name)
        {
            return LoadModelDefinition(name, new RenderItem());
        }

        public static RenderItem LoadModelDefinition(string name, RenderItem item)
        {
            item.addMesh(new Mesh());
            return item;
        }
    }
}

namespace Quasar.GameUtils.Audio
{
    /// <summary>
    /// The game music player; no music is shipped, so it only keeps its state.
    /// </summary>
    public class Jukebox : Quasar.Audio
    {
        public static Jukebox Instance { get; } = new Jukebox();
    }
}
