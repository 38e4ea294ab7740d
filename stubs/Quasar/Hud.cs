// Stand-in for the engine's HUD pieces: splats (a text stamped on screen for a while) and the
// template's framed rectangles.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Meshes.Text;

namespace Quasar.Textures
{
    /// <summary>
    /// A text over a splat texture, shown from DoSplat for Duration ms (-1: until the item goes).
    /// </summary>
    public class SplatItem : RenderItem
    {
        readonly TextMesh text;
        long splatTime;
        bool splatted;

        public SplatItem(Vector2 size, BitmapFont font, Texture2D texture)
        {
            addMesh(new Sized2DRectangleMesh(size, texture));
            text = new TextMesh(font, new TextDrawProperties(1, Vector2.Zero, HorizontalAlignment.CENTER), 64);
            addMesh(text);
        }

        public string Text
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        public long Duration { get; set; } = -1;

        public bool Splatted
        {
            get { return splatted && (Duration < 0 || Timer.DefaultTimer.TotalTime - splatTime < Duration); }
        }

        public void DoSplat()
        {
            splatted = true;
            splatTime = Timer.DefaultTimer.TotalTime;
        }

        internal override void Print(Screen screen)
        {
            if (Splatted)
                base.Print(screen);
        }
    }
}

namespace Quasar.GameUtils.Meshes
{
    /// <summary>
    /// The template's framed panel background.
    /// </summary>
    public class HUDRectangle : Sized2DRectangleMesh
    {
        public HUDRectangle(Vector2 size)
            : base(size, null)
        {
        }
    }

    public class HUDDetailRectangle : Sized2DRectangleMesh
    {
        public HUDDetailRectangle(Vector2 size)
            : base(size, null)
        {
        }
    }
}
