/*
 * Menu entry that draws a button's text and animates it according to focus. While focused, the
 * text color pulses between two oranges, the item scales around 1.2, and the text jitters by a
 * random offset on each update. When unfocused, color and scale ease back toward a light cream and
 * 1, and the jitter stops. Pressing the button plays the interaction sound. When the button is
 * removed, the item detaches itself from its parent.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar;
using Microsoft.Xna.Framework.Graphics;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Meshes.Text;
using Quasar.Global;
using Quasar.GUI.Elements;
using Quasar.GameUtils.Template;

namespace Inflamous.Template
{
    public class SettingsButtonItem : RenderItem, GroupControlElement
    {
        Button button;
        protected TextMesh text;

        RenderItem textItem;

        public SettingsButtonItem(Button button)
        {
            text = new TextMesh(ExtendedGameTemplate.MenuFont, new TextDrawProperties(1f, Vector2.Zero, Quasar.Meshes.Text.HorizontalAlignment.Center), 30, false);
            text.Offset = new Vector2(0f, 5f);

            // The label is copied only here. Subclasses that need live text overwrite text.Text in
            // DoUpdate.
            text.Text = button.Text;
            text.Scale = 1f;
            textItem = new RenderItem(text);

            addChild(textItem);

            this.button = button;

            button.OnInteraction += OnInteraction;
            button.OnRemoved += OnRemoved;
        }

        void OnRemoved(Quasar.GUI.Control c)
        {
            if (Parent != null)
                Parent.removeChild(this);
        }

        protected virtual void OnInteraction(Quasar.GUI.Controls.GroupControls.Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameTemplate.InteractionAudio.Start();
        }

        protected override void DoUpdate()
        {
            if (button.Focused)
            {
                // The blend factor is sin(4t)·0.5+1, which swings between 0.5 and 1.5. The scale
                // varies by ±0.025 around 1.2.
                text.FirstMaterial.Diffuse = Vector3.Lerp(GameMath.RGBToVector(243, 83, 0), GameMath.RGBToVector(255, 83, 0), (float)(Math.Sin(4f * Timer.DefaultTimer.TotalTimeSeconds) * 0.5f + 1));
                Transform.Scale = new Vector3(1.2f + 0.025f * (float)Math.Sin(3f * Timer.DefaultTimer.TotalTimeSeconds));

                textItem.Transform.Translation = new Vector3(GameMath.RandomVector2(-1f, 1f), 0f);
            }
            else
            {
                // Each update moves 15% of the remaining distance toward the idle color and unit
                // scale, giving an eased return after focus is lost.
                text.FirstMaterial.Diffuse = Vector3.Lerp(text.FirstMaterial.Diffuse, GameMath.RGBToVector(255, 228, 167), 0.15f);
                Transform.Scale = Vector3.Lerp(Transform.Scale, Vector3.One, 0.15f);

                textItem.Transform.Translation = Vector3.Zero;
            }

            base.DoUpdate();
        }

        public Element Element
        {
            get { return this; }
        }

        /// <summary>
        /// Fixed row height of 70 reported to the group layout.
        /// </summary>
        public float Height
        {
            get { return 70; }
        }

        /// <summary>
        /// Unsubscribes from the button's events before clearing the reference, so a button that
        /// outlives this item no longer calls into it.
        /// </summary>
        public override void Dispose()
        {
            if (button != null)
            {
                button.OnInteraction -= OnInteraction;
                button.OnRemoved -= OnRemoved;
            }
            button = null;
            base.Dispose();
        }
    }
}
