// Stand-in for the engine's sections (Quasar.GameUtils.Sections) and game base
// (Quasar.GameUtils.Game): a game shows one section at a time, plus extra sections around it;
// switching happens at the start of the next frame.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Input;
using Quasar.Render;

namespace Quasar.GameUtils.Sections
{
    public class GameSection : IDisposable
    {
        readonly List<Scene> scenes = new List<Scene>();
        readonly List<RenderProcess> renderProcesses = new List<RenderProcess>();
        bool scenesInitialized;

        protected RenderPass2D mainRenderPass;

        public GameSection(uint id)
        {
            Id = id;
        }

        public uint Id { get; private set; }

        public RenderPass2D MainRenderPass
        {
            get { return mainRenderPass; }
        }

        internal List<Scene> Scenes
        {
            get { return scenes; }
        }

        public List<PlayerIndex> PlayerIndices
        {
            get { return Controls.PlayerIndices; }
        }

        public void AddScene(Scene scene)
        {
            scenes.Add(scene);
        }

        public void AddExtraRenderProcess(RenderProcess process)
        {
            renderProcesses.Add(process);
        }

        protected virtual void initScenes()
        {
        }

        /// <summary>
        /// The plain main pass draws every scene.
        /// </summary>
        protected virtual void initRenderProcesses()
        {
            mainRenderPass = new RenderPass2D(false);
            foreach (Scene scene in scenes)
                mainRenderPass.addSource(scene);
        }

        /// <summary>
        /// Sets up scenes and render passes once: a section whose main pass already exists keeps
        /// it.
        /// </summary>
        public virtual void InitSection()
        {
            if (!scenesInitialized)
            {
                scenesInitialized = true;
                initScenes();
            }
            if (mainRenderPass == null)
                initRenderProcesses();
        }

        /// <summary>
        /// The section's own work of a frame; the engine updates its scenes after it.
        /// </summary>
        public virtual void MainLoop()
        {
        }

        public virtual void UpdateScenes()
        {
            foreach (Scene scene in scenes.ToArray())
                if (scene.Enabled)
                    scene.Update();
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A section shown beside the current one (a background, notices).
    /// </summary>
    public class ExtraSection : GameSection
    {
        public enum Priority
        {
            Invariable,
            Low,
            High
        }

        public ExtraSection(Priority priority)
            : base(uint.MaxValue)
        {
            SectionPriority = priority;
        }

        public Priority SectionPriority { get; private set; }
    }

    /// <summary>
    /// A section showing a layout; it routes the layout's button and cancel events.
    /// </summary>
    public class GUISection : GameSection
    {
        public GUISection(uint id, string layoutName)
            : this(id, Layout.Load(layoutName))
        {
        }

        public GUISection(uint id, Layout layout)
            : base(id)
        {
            Layout = layout;
        }

        public Layout Layout { get; private set; }

        public void RegisterButtonEvent(string path, ButtonHandler handler)
        {
            Button button = Layout.GetControl(path) as Button;
            if (button != null)
                button.OnInteraction += handler;
        }

        public void UnRegisterButtonEvent(string path, ButtonHandler handler)
        {
            Button button = Layout.GetControl(path) as Button;
            if (button != null)
                button.OnInteraction -= handler;
        }

        public void RegisterGroupCancelEvent(string groupName, GroupInteractionHandler handler)
        {
            Group group = Layout.GetControl(groupName) as Group;
            if (group != null)
                group.OnCancel += handler;
        }

        protected override void initScenes()
        {
            AddScene(new LayoutScene(Layout));
        }

        public override void MainLoop()
        {
            Layout.Update();
            base.MainLoop();
        }

        public override void Dispose()
        {
            Layout.Dispose();
            base.Dispose();
        }
    }
}

namespace Quasar.GameUtils.Game
{
    using Quasar.GameUtils.Sections;

    public class BaseGame : IDisposable
    {
        public const string ContainerName = "Game";

        readonly List<ExtraSection> extraSections = new List<ExtraSection>();
        GameSection current;
        GameSection nextSection;
        uint? nextSectionId;

        protected int state;

        public BaseGame(string containerName)
        {
            Container = containerName;
        }

        public string Container { get; private set; }
        public bool Finished { get; private set; }

        public GameSection CurrentSection
        {
            get { return current; }
        }

        internal List<ExtraSection> ExtraSections
        {
            get { return extraSections; }
        }

        public uint NextGameSectionId
        {
            set { nextSectionId = value; }
        }

        public GameSection NextGameSection
        {
            set { nextSection = value; }
        }

        public void GoToMainMenu()
        {
            NextGameSectionId = 0;
        }

        /// <summary>
        /// Ends the run after this frame; the host then disposes the game.
        /// </summary>
        public void FinishGame()
        {
            Finished = true;
        }

        /// <summary>
        /// The same extra section may be added by several sections; each remove takes one away.
        /// </summary>
        public void AddExtraSection(ExtraSection section)
        {
            extraSections.Add(section);
            section.InitSection();
        }

        public void RemoveExtraSection(ExtraSection section)
        {
            extraSections.Remove(section);
        }

        internal void Start()
        {
            LoadTemplate();
            PreloadThings();
            LoadConfig();
            InitGame();
        }

        protected virtual void LoadTemplate()
        {
        }

        protected virtual void PreloadThings()
        {
        }

        protected void preloadAssetDir<T>(string directory)
        {
        }

        public virtual void LoadConfig()
        {
        }

        public virtual void InitGame()
        {
            GoToMainMenu();
        }

        protected virtual bool IsSignInSafe(int state)
        {
            return true;
        }

        protected virtual bool IsMenuState(int state)
        {
            return true;
        }

        public virtual GameSection GetSection(int sectionId)
        {
            return null;
        }

        /// <summary>
        /// Switches to a requested section (the new one is made before the old one goes), then
        /// runs the section's frame and the extra sections' scenes.
        /// </summary>
        public virtual void MainLoop()
        {
            GameSection next = nextSection;
            if (next == null && nextSectionId.HasValue)
                next = GetSection((int)nextSectionId.Value);
            nextSection = null;
            nextSectionId = null;
            if (next != null)
            {
                GameSection old = current;
                current = next;
                state = (int)next.Id;
                if (old != null)
                    old.Dispose();
                current.InitSection();
            }

            if (current != null)
            {
                current.MainLoop();
                current.UpdateScenes();
            }
            foreach (ExtraSection extra in new HashSet<ExtraSection>(extraSections))
                extra.UpdateScenes();
        }

        public virtual void Dispose()
        {
            if (current != null)
                current.Dispose();
            current = null;
        }
    }

    public static class GameUtils
    {
        /// <summary>
        /// Offers the full version. There is no marketplace here: the game stays in trial.
        /// </summary>
        public static void TryBuy(PlayerIndex player, Layout layout)
        {
            Guide.ShowMarketplace(player);
        }
    }
}
