/*
 * Settings row for a selector. It shows "label: value" with arrows only on the sides where more
 * options exist, and plays the selector sound on change or press instead of the interaction sound.
 */
using Quasar;
using Microsoft.Xna.Framework.Graphics;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.GameUtils.Template;
using Microsoft.Xna.Framework;

namespace Inflamous.Template
{
    public class SettingsSelectorItem : SettingsButtonItem, GroupControlElement
    {
        Selector selector;

        public SettingsSelectorItem(Selector selector)
            : base(selector)
        {
            selector.OnChange += OnChange;
            this.selector = selector;
        }


        private void OnChange(Selector selectorChanged, int selection, string value)
        {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void OnInteraction(Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void DoUpdate()
        {
            base.DoUpdate();
            // Example: label "Sound", value "On", with no previous option but a next one, gives
            // "Sound:  On >".
            text.Text = selector.Text + ": " + (selector.CanSelectPrevious ? "< " : " ") + selector.CurrentOptionValue + (selector.CanSelectNext ? " >" : " ");

        }

        public override void Dispose()
        {
            
            if (selector != null)
            {
                selector.OnChange -= OnChange;
            }

            selector = null;
            base.Dispose();
        }
    }
}
