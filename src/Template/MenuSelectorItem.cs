/*
 * Turns a Selector into a menu button that plays the selector sound when its value changes or it
 * is pressed. On every update it rewrites its label from the selector's text and current value,
 * with arrows only where a move is possible. Dispose detaches from the selector's OnChange event.
 */
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Template.Controls;

namespace Inflamous.Template {
    public class MenuSelectorItem : MenuButtonItem, GroupControlElement {

        /// <summary>
        /// The constructor subscribes to the selector's OnChange here; Dispose removes that
        /// handler.
        /// </summary>
        public MenuSelectorItem(Selector selector)
            : base(selector) {
                selector.OnChange += new SelectorHandler(OnChange);

                this.selector = selector;
        }

        Selector selector;

        void OnChange(Selector selectorChanged, int selection, string value) {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void OnInteraction(Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed) {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void DoUpdate() {
            base.DoUpdate();

            // For example, Level with value 3 / 10, a previous option available and no next one,
            // shows "Level: < 3 / 10". With no previous option there are two spaces after the
            // colon and no arrow.
            text.Text = selector.Text + ": " + (selector.CanSelectPrevious ? "< " : " ") + selector.CurrentOptionValue + (selector.CanSelectNext ? " >" : "");
        }

        public override void Dispose() {
            // The null check lets a second Dispose skip unsubscribing, since the field is cleared
            // below.
            if (selector != null)
                selector.OnChange -= OnChange;
            selector = null;

            base.Dispose();
        }
    }
}
