// Stand-in for the engine's GUI controls (Quasar.GUI.Controls): groups with focus and
// navigation, buttons, selectors, button hints. Written from the game's calls.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Input;

namespace Quasar.GUI.Controls
{
    public delegate bool GroupInteractionHandler(Group group, PlayerIndex whoPressed);

    public enum GroupNavigateMode
    {
        Vertical
    }

    public class GroupConfiguration
    {
        public bool Loop { get; set; }
        public GroupNavigateMode NavigateMode { get; set; }
    }

    public class GroupConfigurationManager
    {
        readonly Dictionary<string, GroupConfiguration> configs = new Dictionary<string, GroupConfiguration>();

        public static GroupConfigurationManager Config { get; internal set; } = new GroupConfigurationManager();

        public void AddConfig(string name, GroupConfiguration config)
        {
            configs[name] = config;
        }

        /// <summary>
        /// The named configuration, or a plain vertical one that doesn't loop.
        /// </summary>
        public GroupConfiguration Get(string name)
        {
            GroupConfiguration config;
            if (name != null && configs.TryGetValue(name, out config))
                return config;
            return new GroupConfiguration();
        }
    }

    /// <summary>
    /// A column of controls with one focused; it reads the pad's directions, A and B.
    /// </summary>
    public class Group : Control
    {
        readonly List<GroupControl> controls = new List<GroupControl>();
        int focus;

        public Group(Layout layout, string id, GroupConfiguration configuration)
            : base(layout)
        {
            Id = id;
            Configuration = configuration;
        }

        public event GroupInteractionHandler OnCancel;

        public GroupConfiguration Configuration { get; private set; }

        public IList<GroupControl> Controls
        {
            get { return controls; }
        }

        public GroupControl FocusedControl
        {
            get { return controls.Count > 0 ? controls[Math.Min(focus, controls.Count - 1)] : null; }
        }

        internal bool IsFocusable
        {
            get { return controls.Count > 0; }
        }

        public void Add(GroupControl control)
        {
            control.Group = this;
            controls.Add(control);
        }

        public GroupControl Find(string id)
        {
            return controls.Find(c => c.Id == id);
        }

        internal void Remove(GroupControl control)
        {
            int index = controls.IndexOf(control);
            controls.Remove(control);
            if (index < focus || focus >= controls.Count)
                focus = Math.Max(0, focus - 1);
        }

        void Move(int step)
        {
            int next = focus + step;
            if (next < 0 || next >= controls.Count)
            {
                if (!Configuration.Loop)
                    return;
                next = (next + controls.Count) % controls.Count;
            }
            focus = next;
        }

        /// <summary>
        /// Returns true when B was taken by a cancel handler.
        /// </summary>
        internal bool HandleInput()
        {
            PlayerIndex who = PlayerIndex.One;
            if (Quasar.Input.Controls.Up(ref who))
                Move(-1);
            else if (Quasar.Input.Controls.Down(ref who))
                Move(1);
            else if (Quasar.Input.Controls.Left(ref who))
                FocusedControl.Previous(who);
            else if (Quasar.Input.Controls.Right(ref who))
                FocusedControl.Next(who);

            if (Quasar.Input.Controls.ButtonA(ref who))
                FocusedControl.Interact(who);

            if (Quasar.Input.Controls.ButtonB(ref who) && OnCancel != null)
            {
                bool handled = false;
                foreach (GroupInteractionHandler handler in OnCancel.GetInvocationList())
                    handled |= handler(this, who);
                return handled;
            }
            return false;
        }

        public override void Update()
        {
            foreach (GroupControl c in controls.ToArray())
                c.Update();
        }
    }

    /// <summary>
    /// Button hints shown at the bottom of a screen.
    /// </summary>
    public class ButtonInstructions : Control
    {
        public enum InstructionsButtons
        {
            A,
            B,
            X,
            Y,
            Start,
            Primary = A,
            OK = A,
            Yes = A,
            Secondary = B,
            CANCEL = B,
            No = B
        }

        public ButtonInstructions(Layout layout)
            : base(layout)
        {
        }

        public List<KeyValuePair<InstructionsButtons, string>> Instructions { get; } = new List<KeyValuePair<InstructionsButtons, string>>();

        public void ClearInstructions()
        {
            Instructions.Clear();
        }

        public void AddInstructions(InstructionsButtons button, string text)
        {
            Instructions.Add(new KeyValuePair<InstructionsButtons, string>(button, text));
        }

        /// <summary>
        /// The glyph of a pad button in texts.
        /// </summary>
        public static string ButtonToCharacter(InstructionsButtons button)
        {
            return "(" + button + ")";
        }

        internal override IEnumerable<string> Lines()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<InstructionsButtons, string> i in Instructions)
                parts.Add(ButtonToCharacter(i.Key) + " " + i.Value);
            yield return string.Join("  ", parts);
        }
    }
}

namespace Quasar.GUI.Controls.GroupControls
{
    public delegate void ButtonHandler(Button buttonPressed, PlayerIndex whoPressed);
    public delegate void SelectorHandler(Selector selectorChanged, int selection, string value);

    public interface IGroupControlCreator
    {
        GroupControl ParseXml(XElement xe, Layout layout);
    }

    /// <summary>
    /// Makes the controls of a layout file by their element name: Button, Selector, or a
    /// registered factory's type.
    /// </summary>
    public class GroupControlCreatorManager
    {
        readonly Dictionary<string, IGroupControlCreator> factories = new Dictionary<string, IGroupControlCreator>();

        public static GroupControlCreatorManager Instance { get; internal set; } = new GroupControlCreatorManager();

        public void addFactory(string type, IGroupControlCreator creator)
        {
            factories[type] = creator;
        }

        internal GroupControl Create(XElement xe, Layout layout)
        {
            GroupControl control;
            switch (xe.Name.LocalName)
            {
                case "Button":
                    control = new Button(layout);
                    break;
                case "Selector":
                    control = new Selector(layout);
                    break;
                default:
                    return factories[xe.Name.LocalName].ParseXml(xe, layout);
            }
            control.parseXml(xe);
            return control;
        }
    }

    public abstract class GroupControl : Control
    {
        protected GroupControl(Layout layout)
            : base(layout)
        {
        }

        public Group Group { get; internal set; }

        public bool Focused
        {
            get { return Group != null && Group.FocusedControl == this && !Layout.IsDialogShown; }
        }

        internal virtual void Interact(PlayerIndex who)
        {
        }

        internal virtual void Next(PlayerIndex who)
        {
        }

        internal virtual void Previous(PlayerIndex who)
        {
        }
    }

    public class Button : GroupControl
    {
        public Button(Layout layout)
            : base(layout)
        {
        }

        public event ButtonHandler OnInteraction;

        public override string ControlType
        {
            get { return "Button"; }
        }

        internal override void Interact(PlayerIndex who)
        {
            if (OnInteraction != null)
                OnInteraction(this, who);
        }

        internal override IEnumerable<string> Lines()
        {
            yield return Text;
        }
    }

    /// <summary>
    /// A button with options keyed by value; Left and Right change the current one.
    /// </summary>
    public class Selector : Button
    {
        protected SortedList<int, string> options = new SortedList<int, string>();
        protected int currentOption;

        public Selector(Layout layout)
            : base(layout)
        {
        }

        public event SelectorHandler OnChange;

        public override string ControlType
        {
            get { return "Selector"; }
        }

        public bool Loop { get; set; }

        public SortedList<int, string> Options
        {
            get { return options; }
        }

        /// <summary>
        /// The current option's value; setting another one raises the change event.
        /// </summary>
        public int CurrentOption
        {
            get { return currentOption; }
            set
            {
                if (currentOption == value)
                    return;
                currentOption = value;
                SendEvent();
            }
        }

        public string CurrentOptionValue
        {
            get
            {
                string value;
                return options.TryGetValue(currentOption, out value) ? value : "";
            }
        }

        public virtual bool CanSelectNext
        {
            get { return Loop ? options.Count > 1 : options.IndexOfKey(currentOption) < options.Count - 1; }
        }

        public virtual bool CanSelectPrevious
        {
            get { return Loop ? options.Count > 1 : options.IndexOfKey(currentOption) > 0; }
        }

        public void addOption(int value, string text)
        {
            options[value] = text;
        }

        public override void parseXml(XElement xe)
        {
            base.parseXml(xe);
            Loop = xe.ParseXMLBoolAttribute("loop", false);
        }

        protected virtual void SendEvent()
        {
            if (OnChange != null)
                OnChange(this, currentOption, CurrentOptionValue);
        }

        internal override void Next(PlayerIndex who)
        {
            if (!CanSelectNext)
                return;
            int index = options.IndexOfKey(currentOption) + 1;
            currentOption = options.Keys[index % options.Count];
            SendEvent();
        }

        internal override void Previous(PlayerIndex who)
        {
            if (!CanSelectPrevious)
                return;
            int index = options.IndexOfKey(currentOption) - 1;
            currentOption = options.Keys[(index + options.Count) % options.Count];
            SendEvent();
        }

        internal override IEnumerable<string> Lines()
        {
            yield return Text + ": " + (CanSelectPrevious ? "< " : "") + CurrentOptionValue + (CanSelectNext ? " >" : "");
        }
    }
}
