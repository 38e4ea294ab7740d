// Stand-in for the engine's render passes (Quasar.Render). Nothing is drawn: passes only keep
// the scenes and settings the game gives them; render targets are blank placeholders (null).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Quasar.Render
{
    public class RenderPass2D
    {
        readonly List<Scene> sources = new List<Scene>();

        public RenderPass2D(bool ownTarget)
        {
        }

        public static RenderTarget2D CreateRenderTarget()
        {
            return null;
        }

        public RenderTarget2D RenderTarget { get; set; }
        public Color BackgroundColor { get; set; }
        public bool MustClearColor { get; set; } = true;
        public bool MustClearDepth { get; set; } = true;
        public bool ZCull { get; set; }

        public void addSource(Scene scene)
        {
            sources.Add(scene);
        }

        public void Clear()
        {
            sources.Clear();
        }
    }

    public class RenderProcess
    {
        public RenderProcess()
            : this(new RenderPass2D(false))
        {
        }

        public RenderProcess(RenderPass2D finalPass)
        {
            FinalRenderPass = finalPass;
        }

        public RenderPass2D FinalRenderPass { get; private set; }

        public RenderTarget2D RenderTarget
        {
            get { return FinalRenderPass.RenderTarget; }
        }

        public void SetRenderTarget(RenderTarget2D target, bool clear)
        {
            FinalRenderPass.RenderTarget = target;
        }

        public void addSource(Scene scene)
        {
            FinalRenderPass.addSource(scene);
        }
    }
}

namespace Quasar.Render.Passes
{
    public class AntialiasRenderPass : RenderPass2D
    {
        public AntialiasRenderPass(Point size, int samples)
            : base(true)
        {
        }
    }

    public class RadialBlurRenderPass : RenderPass2D
    {
        public RadialBlurRenderPass(Texture2D source, bool ownTarget)
            : base(ownTarget)
        {
        }

        public float BlurWidth { get; set; }
        public float Desaturate { get; set; }
        public float OriginalPixelWeight { get; set; }
    }

    public class PostprocessRenderPass : RenderPass2D
    {
        public PostprocessRenderPass(bool ownTarget)
            : base(ownTarget)
        {
        }
    }
}
