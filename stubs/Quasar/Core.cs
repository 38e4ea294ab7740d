// Stand-in for the maker's engine (Quasar): the element tree, scenes, cameras and audio. Nothing
// is drawn or played: elements keep their state, update every frame, and print what the screen
// would show (see Global/Screen.cs). Written from the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global;
using Quasar.Materials;
using Quasar.Meshes;

namespace Quasar
{
    /// <summary>
    /// Render priorities of a material; kept only.
    /// </summary>
    public enum Priority
    {
        NORMAL,
        ADDITIONAL_1,
        ADDITIONAL_2,
        ADDITIONAL_3,
        ADDITIONAL_4,
        ADDITIONAL_5,
        ADDITIONAL_6,
        ADDITIONAL_7
    }

    public class Transform
    {
        Matrix? matrix;

        public Vector3 Translation { get; set; }
        public Quaternion Rotation { get; set; } = Quaternion.Identity;
        public Vector3 Scale { get; set; } = Vector3.One;

        /// <summary>
        /// Either a matrix set directly or the one built from scale, rotation and translation.
        /// </summary>
        public Matrix Matrix
        {
            get { return matrix ?? Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(Rotation) * Matrix.CreateTranslation(Translation); }
            set { matrix = value; }
        }
    }

    /// <summary>
    /// A node of the element tree. Update runs DoUpdate every frame, visible or not; the base
    /// DoUpdate updates the children.
    /// </summary>
    public class Element : IDisposable
    {
        readonly List<Element> children = new List<Element>();

        public Transform Transform { get; } = new Transform();
        public bool Visible { get; set; } = true;
        public Element Parent { get; private set; }

        public void addChild(Element child)
        {
            if (child == null)
                return;
            if (child.Parent != null)
                child.Parent.removeChild(child);
            child.Parent = this;
            children.Add(child);
        }

        public void removeChild(Element child)
        {
            if (children.Remove(child))
                child.Parent = null;
        }

        public void Update()
        {
            DoUpdate();
        }

        protected virtual void DoUpdate()
        {
            foreach (Element child in children.ToArray())
                child.Update();
        }

        public void Render()
        {
            if (Visible)
                DoRender();
        }

        protected virtual void DoRender()
        {
        }

        /// <summary>
        /// Writes the lines this element shows, then its children's.
        /// </summary>
        internal virtual void Print(Screen screen)
        {
            foreach (Element child in children)
                if (child.Visible)
                    child.Print(screen);
        }

        public virtual void Dispose()
        {
            foreach (Element child in children.ToArray())
                child.Dispose();
        }
    }

    /// <summary>
    /// An element holding meshes.
    /// </summary>
    public class RenderItem : Element
    {
        readonly List<Mesh> meshes = new List<Mesh>();

        public RenderItem()
        {
        }

        public RenderItem(Mesh mesh)
        {
            addMesh(mesh);
        }

        public Mesh Mesh
        {
            get { return meshes.Count > 0 ? meshes[0] : null; }
        }

        internal List<Mesh> Meshes
        {
            get { return meshes; }
        }

        public void addMesh(Mesh mesh)
        {
            meshes.Add(mesh);
        }

        internal override void Print(Screen screen)
        {
            screen.PrintItem(this);
            base.Print(screen);
        }
    }

    public class Camera : Element
    {
        protected Matrix projection = Matrix.Identity;
        protected Transform cameraTransform = new Transform();
    }

    /// <summary>
    /// A set of elements seen through a camera; updated every frame while enabled.
    /// </summary>
    public class Scene : IDisposable
    {
        readonly Element root = new Element();
        readonly List<Elements.Light> lights = new List<Elements.Light>();

        public Camera Camera { get; set; }
        public bool Enabled { get; set; } = true;

        internal Element Root
        {
            get { return root; }
        }

        public void Add(Element element)
        {
            root.addChild(element);
        }

        public void Remove(Element element)
        {
            root.removeChild(element);
        }

        public void addLight(Elements.Light light)
        {
            lights.Add(light);
        }

        public virtual void Update()
        {
            root.Update();
        }

        public virtual void Render()
        {
            root.Render();
        }

        internal virtual void Print(Screen screen)
        {
            screen.InScene(this);
            root.Print(screen);
        }

        public virtual void Dispose()
        {
            root.Dispose();
        }
    }

    /// <summary>
    /// A sound. No sound device is opened and no sound is shipped: nothing plays.
    /// </summary>
    public abstract class Audio : IDisposable
    {
        public static float SoundVolume { get; set; } = 1f;
        public static float MusicVolume { get; set; } = 1f;

        public float Volume { get; set; } = 1f;
        public float Speed { get; set; } = 1f;
        public bool Loop { get; set; }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
