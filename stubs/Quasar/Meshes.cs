// Stand-in for the engine's meshes, materials, text meshes and 2D items. Art is not shipped: any
// model, texture or font name gives a blank placeholder (textures and shaders are null). Text
// meshes keep their text so the screen can be printed.
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.ContentPipeline;
using Quasar.Materials;
using Quasar.Meshes;
using Quasar.Meshes.Text;

namespace Quasar.Materials
{
    public class Material
    {
        public Vector3 Diffuse { get; set; } = Vector3.One;
        public Vector3 Ambient { get; set; }
        public float Alpha { get; set; } = 1f;
        public Texture2D Texture { get; set; }
        public List<Texture2D> Textures { get; } = new List<Texture2D>();
        public List<float> FloatParameters { get; } = new List<float>();
        public List<Vector4> Vector4Parameters { get; } = new List<Vector4>();
        public Priority RenderPriority { get; set; }

        public void SetForcedAlpha(bool forced)
        {
        }
    }
}

namespace Quasar.Meshes
{
    /// <summary>
    /// A blank mesh: two materials, whatever model it stands for.
    /// </summary>
    public class Mesh
    {
        public Mesh()
        {
            Materials.Add(new Material());
            Materials.Add(new Material());
        }

        public List<Material> Materials { get; } = new List<Material>();
        public Effect Shader { get; set; }
        public Vector2 Offset { get; set; }
        public bool Visible { get; set; } = true;

        public Material FirstMaterial
        {
            get { return Materials[0]; }
        }

        public Vector3 Diffuse
        {
            get { return FirstMaterial.Diffuse; }
            set { FirstMaterial.Diffuse = value; }
        }

        public float Alpha
        {
            get { return FirstMaterial.Alpha; }
            set { FirstMaterial.Alpha = value; }
        }
    }

    /// <summary>
    /// An animated model; nothing is animated here.
    /// </summary>
    public class SkinnedMesh : Mesh
    {
        public static SkinnedMesh LoadSkinnedMesh(string name)
        {
            return new SkinnedMesh();
        }

        public void SetAnimation(string animation)
        {
        }

        public void SetAnimation(string animation, bool restart)
        {
        }

        public void SetTimeScale(float scale)
        {
        }
    }

    /// <summary>
    /// A textured rectangle of a given size.
    /// </summary>
    public class Sized2DRectangleMesh : Mesh
    {
        public Sized2DRectangleMesh(Vector2 size, Texture2D texture)
        {
            Size = size;
            FirstMaterial.Texture = texture;
        }

        public Vector2 Size { get; set; }
    }

    /// <summary>
    /// A textured bar whose borders keep their size; the HUD bars change its Size.
    /// </summary>
    public class BorderedRectangle : Sized2DRectangleMesh
    {
        public BorderedRectangle(Texture2D texture, Vector2 size, params float[] borders)
            : base(size, texture)
        {
        }
    }
}

namespace Quasar.Meshes.Text
{
    public enum HorizontalAlignment
    {
        LEFT_ALIGNED,
        CENTER,
        RIGHT_ALIGNED,
        Left = LEFT_ALIGNED,
        LEFT = LEFT_ALIGNED,
        Center = CENTER,
        Right = RIGHT_ALIGNED,
        RIGHT = RIGHT_ALIGNED
    }

    public enum VerticalAlignment
    {
        Upper,
        Center,
        Lower
    }

    public class BitmapFont
    {
        public BitmapFont(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class BitmapFontManager
    {
        public static AssetMap<BitmapFont> Fonts { get; } = new AssetMap<BitmapFont>(name => new BitmapFont(name));
    }

    public class TextDrawProperties
    {
        public TextDrawProperties(float scale, Vector2 position, HorizontalAlignment alignment)
        {
            Position = position;
        }

        public TextDrawProperties(Vector2 position, HorizontalAlignment alignment)
            : this(1, position, alignment)
        {
        }

        public Vector2 Position { get; private set; }
    }

    public class TextBoxDrawProperties
    {
        public TextBoxDrawProperties(HorizontalAlignment alignment, Vector2 size, float scale, VerticalAlignment verticalAlignment, Vector2 position)
        {
        }
    }

    /// <summary>
    /// A line of text; the text lives in a StringBuilder that callers may fill directly.
    /// </summary>
    public class TextMesh : Mesh
    {
        public TextMesh(BitmapFont font, TextDrawProperties properties, int maxCharacters)
            : this(font, properties, maxCharacters, false)
        {
        }

        public TextMesh(BitmapFont font, TextDrawProperties properties, int maxCharacters, bool dynamic)
        {
        }

        protected TextMesh()
        {
        }

        public StringBuilder StringBuilder { get; } = new StringBuilder();
        public float Scale { get; set; } = 1f;

        public string Text
        {
            get { return StringBuilder.ToString(); }
            set
            {
                StringBuilder.Length = 0;
                StringBuilder.Append(value);
            }
        }
    }

    /// <summary>
    /// Text wrapped in a box.
    /// </summary>
    public class TextBoxMesh : TextMesh
    {
        public TextBoxMesh(BitmapFont font, TextBoxDrawProperties properties, int maxCharacters, bool dynamic)
        {
        }
    }
}

namespace Quasar.Items._2D
{
    /// <summary>
    /// A textured quad item.
    /// </summary>
    public class Rectangle : RenderItem
    {
        public Rectangle(Texture2D texture, Vector2 size)
            : base(new Sized2DRectangleMesh(size, texture))
        {
        }

        public float Alpha
        {
            get { return Mesh.Alpha; }
            set { Mesh.Alpha = value; }
        }
    }

    /// <summary>
    /// An item showing one text mesh.
    /// </summary>
    public class BasicText : RenderItem
    {
        public BasicText(BitmapFont font, TextDrawProperties properties, int maxCharacters)
            : base(new TextMesh(font, properties, maxCharacters))
        {
        }

        public TextMesh TextMesh
        {
            get { return (TextMesh)Mesh; }
        }

        public string Text
        {
            get { return TextMesh.Text; }
            set { TextMesh.Text = value; }
        }

        public Vector3 Diffuse
        {
            get { return TextMesh.Diffuse; }
            set { TextMesh.Diffuse = value; }
        }
    }
}
