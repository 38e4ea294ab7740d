// Part of the engine stand-in: prints what the screen shows, as text. The section's name, then
// each scene's visible texts in tree order (the focused control of a group marked "> "), the
// game's HUD items with their bar sizes, and in 3D scenes each of the game's placed items with
// its position.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Sections;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Scenes;

namespace Quasar.Global
{
    public class Screen
    {
        readonly List<string> lines = new List<string>();
        bool flat;

        public static void Print(BaseGame game, TextWriter output)
        {
            Screen screen = new Screen();
            List<GameSection> sections = new List<GameSection>();
            foreach (ExtraSection extra in game.ExtraSections)
                if (extra.SectionPriority != ExtraSection.Priority.High)
                    sections.Add(extra);
            if (game.CurrentSection != null)
                sections.Add(game.CurrentSection);
            foreach (ExtraSection extra in game.ExtraSections)
                if (extra.SectionPriority == ExtraSection.Priority.High)
                    sections.Add(extra);

            HashSet<Scene> printed = new HashSet<Scene>();
            foreach (GameSection section in sections)
                foreach (Scene scene in section.Scenes)
                    if (scene.Enabled && printed.Add(scene))
                        scene.Print(screen);

            output.WriteLine("== " + (game.CurrentSection == null ? "" : game.CurrentSection.GetType().Name) + " ==");
            foreach (string line in screen.lines)
                output.WriteLine(line);
            output.Flush();
        }

        internal void InScene(Scene scene)
        {
            flat = scene is Scene2D;
        }

        internal void Line(string text)
        {
            if (!string.IsNullOrEmpty(text))
                lines.Add(text);
        }

        static bool IsGames(object o)
        {
            return o.GetType().Assembly != typeof(Screen).Assembly;
        }

        /// <summary>
        /// The item's texts; for the game's own items also their place (3D) or bar sizes (2D).
        /// </summary>
        internal void PrintItem(RenderItem item)
        {
            if (IsGames(item) && !flat)
                Line(string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.0}, {2:0.0})", item.GetType().Name, item.Transform.Translation.X, -item.Transform.Translation.Z));
            List<string> bars = new List<string>();
            foreach (Mesh mesh in item.Meshes)
            {
                TextMesh text = mesh as TextMesh;
                if (text != null && mesh.Visible)
                    Line(text.Text);
                BorderedRectangle bar = mesh as BorderedRectangle;
                if (bar != null)
                    bars.Add(bar.Size.X.ToString("0", CultureInfo.InvariantCulture));
            }
            if (IsGames(item) && bars.Count > 0)
                Line(item.GetType().Name + " " + string.Join(" ", bars));
        }

        /// <summary>
        /// A control's visual: its first line marked when focused, the rest indented.
        /// </summary>
        internal void PrintMarked(Element element, bool focused)
        {
            Screen inner = new Screen { flat = flat };
            element.Print(inner);
            for (int i = 0; i < inner.lines.Count; i++)
                lines.Add((i == 0 ? (focused ? "> " : "  ") : "    ") + inner.lines[i]);
        }
    }
}
