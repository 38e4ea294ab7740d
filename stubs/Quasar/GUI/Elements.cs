// Stand-in for the engine's GUI visuals (Quasar.GUI.Elements) and the scene that shows a
// layout: the visual tree is built through the layout's template, so the game's own items run.
using System.Collections.Generic;
using Quasar.Global;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.GameUtils.Template;
using Quasar.Scenes;

namespace Quasar.GUI.Elements
{
    /// <summary>
    /// The visual of a control inside a group.
    /// </summary>
    public interface GroupControlElement
    {
        Element Element { get; }
    }

    /// <summary>
    /// The visuals of a group's controls, one under the other; the focused one is marked.
    /// </summary>
    public class GroupNode : Element
    {
        public enum VerticalLayout
        {
            Top,
            Center
        }

        readonly List<KeyValuePair<GroupControl, Element>> items = new List<KeyValuePair<GroupControl, Element>>();

        public GroupNode(Group group)
        {
            Group = group;
        }

        public Group Group { get; private set; }
        public VerticalLayout VerticalMode { get; set; } = VerticalLayout.Center;

        internal void Add(GroupControl control, GroupControlElement visual)
        {
            if (visual == null)
                return;
            items.Add(new KeyValuePair<GroupControl, Element>(control, visual.Element));
            addChild(visual.Element);
        }

        internal override void Print(Screen screen)
        {
            foreach (KeyValuePair<GroupControl, Element> item in items)
                if (item.Value.Parent == this && item.Value.Visible)
                    screen.PrintMarked(item.Value, item.Key.Focused);
        }
    }

    public class DialogNode : Element
    {
        public DialogNode(Dialog dialog)
        {
            Dialog = dialog;
        }

        public Dialog Dialog { get; private set; }

        internal override void Print(Screen screen)
        {
            screen.Line("[" + Dialog.Title + "]");
            screen.Line(Dialog.Text);
            for (int i = 0; i < Dialog.OptionTexts.Length; i++)
                screen.Line((i == Dialog.FocusedOption ? "> " : "  ") + Dialog.OptionTexts[i]);
        }
    }

    public class LayoutElement : Element
    {
    }

    /// <summary>
    /// The engine's own visual of a control: it shows the control's lines.
    /// </summary>
    public class ControlNode : Element, GroupControlElement
    {
        readonly Control control;

        public ControlNode(Control control)
        {
            this.control = control;
        }

        public Element Element
        {
            get { return this; }
        }

        internal override void Print(Screen screen)
        {
            foreach (string line in control.Lines())
                screen.Line(line);
        }
    }
}

namespace Quasar.GUI
{
    /// <summary>
    /// Shows a layout: its template builds the title element, the groups and controls (also
    /// those added later) and the dialog on top.
    /// </summary>
    public class LayoutScene : Scene2D
    {
        readonly Layout layout;
        readonly GameTemplate template;
        readonly LayoutElement root = new LayoutElement();
        readonly HashSet<Control> shown = new HashSet<Control>();
        Dialog dialog;
        Element dialogNode;

        public LayoutScene(Layout layout)
        {
            this.layout = layout;
            template = TemplateManager.Templates.Get(layout.Template);
            template.BuildElement(layout, root);
            Add(root);
            Sync();
        }

        /// <summary>
        /// Adds visuals for controls added since, and swaps the dialog visual.
        /// </summary>
        void Sync()
        {
            foreach (Control control in layout.Controls)
            {
                if (!shown.Add(control))
                    continue;
                Group group = control as Group;
                if (group != null)
                {
                    GroupNode node = template.CreateGroup(group);
                    foreach (GroupControl c in group.Controls)
                        node.Add(c, template.CreateGroupControl(c, group));
                    root.addChild(node);
                }
                else
                {
                    root.addChild(template.CreateControl(control));
                }
            }

            if (layout.ActiveDialog != dialog)
            {
                if (dialogNode != null)
                    Remove(dialogNode);
                dialog = layout.ActiveDialog;
                dialogNode = dialog == null ? null : template.CreateDialog(layout);
                if (dialogNode != null)
                    Add(dialogNode);
            }
        }

        public override void Update()
        {
            Sync();
            base.Update();
        }

        internal override void Print(Screen screen)
        {
            Sync();
            base.Print(screen);
        }
    }
}
