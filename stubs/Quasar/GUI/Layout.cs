// Stand-in for the engine's GUI (Quasar.GUI): layouts loaded from Content/Layouts by name,
// groups and controls found by "Group/Control" paths, focus, dialogs and messages. Input comes
// from Quasar.Input.Controls; the visuals are built by the registered template (LayoutScene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Input;
using Quasar.Language;

namespace Quasar.GUI
{
    public delegate bool LayoutInteractionHandler(Layout layout, PlayerIndex whoPressed);
    public delegate void ControlHandler(Control control);
    public delegate void DialogHandler(DialogResult result, PlayerIndex whoPressed);

    public enum DialogOptions
    {
        OK,
        YES_NO,
        YesNo = YES_NO
    }

    public enum DialogResult
    {
        PosoitiveButton,
        NegativeButton,
        OK = PosoitiveButton,
        Yes = PosoitiveButton,
        No = NegativeButton
    }

    /// <summary>
    /// Anything a layout holds. Update runs once a frame while its layout updates.
    /// </summary>
    public class Control : IDisposable
    {
        public Control(Layout layout)
        {
            Layout = layout;
        }

        public event ControlHandler OnRemoved;

        public Layout Layout { get; private set; }
        public string Id { get; set; }
        public string Text { get; set; } = "";

        public virtual string ControlType
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Reads id and text (a language key) from the layout file.
        /// </summary>
        public virtual void parseXml(XElement xe)
        {
            Id = xe.GetXMLAttribute("id");
            string text = xe.GetXMLAttribute("text");
            if (text != null)
                Text = LanguageExtender.Translate(text);
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Lines the engine's own visual of this control shows.
        /// </summary>
        internal virtual IEnumerable<string> Lines()
        {
            yield break;
        }

        internal void Removed()
        {
            if (OnRemoved != null)
                OnRemoved(this);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A message or a question over a layout; it takes the input until answered.
    /// </summary>
    public class Dialog
    {
        readonly DialogHandler handler;
        readonly long openTime;
        readonly int delay;

        internal Dialog(string title, string text, DialogOptions options, int delay, DialogHandler handler)
        {
            Title = title;
            Text = text;
            Options = options;
            this.delay = delay;
            this.handler = handler;
            openTime = Timer.DefaultTimer.TotalTime;
            OptionTexts = options == DialogOptions.YES_NO
                ? new[] { LanguageExtender.Translate("YES"), LanguageExtender.Translate("NO") }
                : new[] { LanguageExtender.Translate("OK") };
        }

        public string Title { get; private set; }
        public string Text { get; private set; }
        public DialogOptions Options { get; private set; }
        public string[] OptionTexts { get; private set; }
        public int FocusedOption { get; private set; }

        /// <summary>
        /// Moves the focus between the options; A answers the focused one, B answers No (or
        /// closes a message). Returns true once answered.
        /// </summary>
        internal bool Update()
        {
            if (Timer.DefaultTimer.TotalTime - openTime < delay)
                return false;
            PlayerIndex who = PlayerIndex.One;
            if (Quasar.Input.Controls.Up(ref who) || Quasar.Input.Controls.Left(ref who))
                FocusedOption = Math.Max(0, FocusedOption - 1);
            if (Quasar.Input.Controls.Down(ref who) || Quasar.Input.Controls.Right(ref who))
                FocusedOption = Math.Min(OptionTexts.Length - 1, FocusedOption + 1);
            if (Quasar.Input.Controls.ButtonA(ref who))
                return Answer(FocusedOption == 0 ? DialogResult.PosoitiveButton : DialogResult.NegativeButton, who);
            if (Quasar.Input.Controls.ButtonB(ref who))
                return Answer(Options == DialogOptions.YES_NO ? DialogResult.NegativeButton : DialogResult.OK, who);
            return false;
        }

        bool Answer(DialogResult result, PlayerIndex who)
        {
            if (handler != null)
                handler(result, who);
            return true;
        }
    }

    public class Layout : IDisposable
    {
        readonly List<Control> controls = new List<Control>();
        readonly Queue<Dialog> dialogs = new Queue<Dialog>();

        public Layout(string title, string template)
        {
            Title = title;
            Template = template;
        }

        public event LayoutInteractionHandler OnCancel;

        public string Title { get; set; }
        public string Template { get; private set; }

        public IList<Control> Controls
        {
            get { return controls; }
        }

        public Dialog ActiveDialog
        {
            get { return dialogs.Count > 0 ? dialogs.Peek() : null; }
        }

        public bool IsDialogShown
        {
            get { return dialogs.Count > 0; }
        }

        /// <summary>
        /// Loads Content/Layouts/name.xml: a Layout element (title key, template name) holding
        /// Group elements (id, config) whose children are controls by type name.
        /// </summary>
        public static Layout Load(string name)
        {
            XElement root = XDocument.Parse(Engine.ContentManager.Load<ContentPipeline.XmlSource>("Layouts/" + name).XmlCode).Root;
            string title = root.GetXMLAttribute("title");
            Layout layout = new Layout(title == null ? "" : LanguageExtender.Translate(title), root.GetXMLAttribute("template") ?? TemplateManager.Templates.Default);
            foreach (XElement xg in root.Elements("Group"))
            {
                Group group = new Group(layout, xg.GetXMLAttribute("id"), GroupConfigurationManager.Config.Get(xg.GetXMLAttribute("config")));
                foreach (XElement xc in xg.Elements())
                    group.Add(GroupControlCreatorManager.Instance.Create(xc, layout));
                layout.AddControl(group);
            }
            return layout;
        }

        public void AddControl(Control control)
        {
            controls.Add(control);
        }

        /// <summary>
        /// Finds "Group" or "Group/Control".
        /// </summary>
        public Control GetControl(string path)
        {
            string[] parts = path.Split('/');
            foreach (Control c in controls)
            {
                if (c.Id != parts[0])
                    continue;
                if (parts.Length == 1)
                    return c;
                Group group = c as Group;
                return group == null ? null : group.Find(parts[1]);
            }
            return null;
        }

        public void Remove(string path)
        {
            Control c = GetControl(path);
            if (c == null)
                return;
            GroupControl gc = c as GroupControl;
            if (gc != null && gc.Group != null)
                gc.Group.Remove(gc);
            else
                controls.Remove(c);
            c.Removed();
        }

        public void ShowMessage(string title, string text)
        {
            ShowDialog(title, text, DialogOptions.OK, null);
        }

        public void ShowDialog(string title, string text, DialogOptions options, DialogHandler handler)
        {
            ShowDialog(title, text, options, 0, handler);
        }

        /// <summary>
        /// The dialog takes no input for the first delay ms.
        /// </summary>
        public void ShowDialog(string title, string text, DialogOptions options, int delay, DialogHandler handler)
        {
            dialogs.Enqueue(new Dialog(title, text, options, delay, handler));
        }

        /// <summary>
        /// A shown dialog takes the input; else the focused group navigates and B goes to the
        /// group's cancel, then (if no group handler took it) to the layout's.
        /// </summary>
        public void Update()
        {
            Dialog dialog = ActiveDialog;
            if (dialog != null)
            {
                if (dialog.Update() && dialogs.Count > 0 && dialogs.Peek() == dialog)
                    dialogs.Dequeue();
                return;
            }

            bool handled = false;
            foreach (Control c in controls.ToArray())
            {
                Group group = c as Group;
                if (group != null && group.IsFocusable)
                {
                    handled = group.HandleInput();
                    break;
                }
            }
            foreach (Control c in controls.ToArray())
                c.Update();

            PlayerIndex who = PlayerIndex.One;
            if (!handled && Quasar.Input.Controls.ButtonB(ref who) && OnCancel != null)
                OnCancel(this, who);
        }

        public void Dispose()
        {
            foreach (Control c in controls)
                c.Dispose();
        }
    }

    public class TemplateCollection
    {
        readonly Dictionary<string, GameUtils.Template.GameTemplate> templates = new Dictionary<string, GameUtils.Template.GameTemplate>();

        /// <summary>
        /// The first template added.
        /// </summary>
        public string Default { get; private set; }

        public void AddTemplate(string name, GameUtils.Template.GameTemplate template)
        {
            templates[name] = template;
            if (Default == null)
                Default = name;
        }

        public GameUtils.Template.GameTemplate Get(string name)
        {
            return templates[name];
        }
    }

    public static class TemplateManager
    {
        public static TemplateCollection Templates { get; internal set; } = new TemplateCollection();
    }
}
