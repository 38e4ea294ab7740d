// Stand-in for the engine's game template (Quasar.GameUtils.Template): menu sounds, colours and
// the factory of the visuals of layouts, groups, controls and dialogs, which a game overrides.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Audios;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Input;
using Quasar.Language;
using Quasar.Meshes.Text;

namespace Quasar.GameUtils.Template
{
    public class GameTemplate
    {
        public static string Template = "Default";

        static GameTemplate current;

        protected float[] HUDRectangleMargins = new float[4];
        protected float[] HUDRectanglePatternSize = new float[2];

        protected Quasar.Audio interactionAudio;
        protected Quasar.Audio selectorAudio;
        protected Quasar.Audio cancelAudio;
        protected Quasar.Audio moveAudio;
        protected string interactAudioName = "MenuInteraction";
        protected string selectorAudioName = "MenuSelector";

        public GameTemplate()
        {
            current = this;
            interactionAudio = new SimpleAudio(SoundEffectManager.SoundEffects[interactAudioName]);
            selectorAudio = new SimpleAudio(SoundEffectManager.SoundEffects[selectorAudioName]);
            cancelAudio = new SimpleAudio(SoundEffectManager.SoundEffects["MenuBack"]);
            moveAudio = new SimpleAudio(SoundEffectManager.SoundEffects["MenuMove"]);
        }

        public static BitmapFont TitleFont
        {
            get { return BitmapFontManager.Fonts["Title"]; }
        }

        public static BitmapFont StandardFont
        {
            get { return BitmapFontManager.Fonts["Standard"]; }
        }

        public static Vector3 TitleColor { get; set; } = Vector3.One;
        public static Vector3 DialogTitleColor { get; set; } = Vector3.One;
        public static Vector3 DialogTitleColorDisabled { get; set; } = Vector3.One;

        public static Quasar.Audio InteractionAudio
        {
            get { return current.interactionAudio; }
        }

        public static Quasar.Audio SelectorAudio
        {
            get { return current.selectorAudio; }
        }

        public virtual GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            return new ControlNode(control);
        }

        public virtual DialogNode CreateDialog(Layout layout)
        {
            return new GameDialogNode(layout.ActiveDialog);
        }

        public virtual GroupNode CreateGroup(Group group)
        {
            return new GroupNode(group);
        }

        public virtual Element CreateControl(Control control)
        {
            return new ControlNode(control);
        }

        /// <summary>
        /// Fills the layout's own element; the plain template shows the title.
        /// </summary>
        protected virtual void CreateElement(Layout layout, LayoutElement element)
        {
            Items._2D.BasicText title = new Items._2D.BasicText(TitleFont, new TextDrawProperties(1, Vector2.Zero, HorizontalAlignment.CENTER), 40);
            title.Text = layout.Title;
            element.addChild(title);
        }

        internal void BuildElement(Layout layout, LayoutElement element)
        {
            CreateElement(layout, element);
        }
    }

    public class GameDialogNode : DialogNode
    {
        public GameDialogNode(Dialog dialog)
            : base(dialog)
        {
        }
    }
}

namespace Quasar.GameUtils.Template.Controls
{
    public delegate bool CreditsBoolEvent();
    public delegate void CreditsEvent();
    public delegate bool OtherGamesBoolEvent();
    public delegate void OtherGamesEvent();

    [Flags]
    public enum CreditsFunctions
    {
        Programming = 1,
        Design = 2,
        Music = 4,
        Graphics = 8,
        Marketing = 16
    }

    /// <summary>
    /// A control shown in pages: A turns to the next page (when there is one) and raises the
    /// change; B raises OnCancel, a handler of the game's own delegate type.
    /// </summary>
    public abstract class PagedControl<TCancel> : Control where TCancel : Delegate
    {
        readonly int perPage;
        int page;

        public TCancel OnCancel;

        protected PagedControl(int perPage, Layout layout)
            : base(layout)
        {
            this.perPage = perPage;
        }

        protected abstract int Count { get; }

        public int CurrentPage
        {
            get { return page; }
        }

        public int NumPages
        {
            get { return Math.Max(1, (Count + perPage - 1) / perPage); }
        }

        protected virtual void Changed()
        {
        }

        protected abstract IEnumerable<string> ItemLines(int index);

        public override void Update()
        {
            PlayerIndex who = PlayerIndex.One;
            if (Quasar.Input.Controls.ButtonA(ref who) && page < NumPages - 1)
            {
                page++;
                Changed();
            }
            if (Quasar.Input.Controls.ButtonB(ref who) && OnCancel != null)
                OnCancel.DynamicInvoke();
        }

        internal override IEnumerable<string> Lines()
        {
            for (int i = page * perPage; i < Math.Min(Count, (page + 1) * perPage); i++)
                foreach (string line in ItemLines(i))
                    yield return line;
            if (NumPages > 1)
                yield return (page + 1) + " / " + NumPages;
        }
    }

    /// <summary>
    /// Pages of items given by the game, each a few lines; a new page raises OnChange.
    /// </summary>
    public abstract class ItemsControl<TCancel, TChange> : PagedControl<TCancel>
        where TCancel : Delegate where TChange : Delegate
    {
        protected readonly List<string[]> items = new List<string[]>();

        public TChange OnChange;

        protected ItemsControl(int perPage, Layout layout)
            : base(perPage, layout)
        {
        }

        protected override int Count
        {
            get { return items.Count; }
        }

        protected override void Changed()
        {
            if (OnChange != null)
                OnChange.DynamicInvoke();
        }

        protected override IEnumerable<string> ItemLines(int index)
        {
            return items[index];
        }
    }

    public class Credits : ItemsControl<CreditsBoolEvent, CreditsEvent>
    {
        public Credits(int perPage, Layout layout)
            : base(perPage, layout)
        {
        }

        public void AddItem(string name, Texture2D texture, string information)
        {
            items.Add(new[] { name, information });
        }

        public void AddItem(string name, string group, Texture2D groupTexture, CreditsFunctions functions)
        {
            List<string> names = new List<string>();
            foreach (CreditsFunctions f in Enum.GetValues(typeof(CreditsFunctions)))
                if ((functions & f) != 0)
                    names.Add(LanguageExtender.Translate(f.ToString().ToUpperInvariant()));
            items.Add(new[] { name + " (" + group + ")", string.Join(", ", names) });
        }
    }

    public class OtherGames : ItemsControl<OtherGamesBoolEvent, OtherGamesEvent>
    {
        public OtherGames(Layout layout)
            : base(1, layout)
        {
        }

        public int CurrentItemIndex
        {
            get { return CurrentPage; }
        }

        public int NumItems
        {
            get { return items.Count; }
        }

        public void AddItem(string title, string description, Texture2D boxArt, Texture2D screenshot)
        {
            items.Add(new[] { title, description });
        }
    }
}
