/*
 * Displays a GUI Button as an animated menu entry. The button's text is copied once into a
 * TextMesh inside a child item. The interaction sound plays when the button reports an
 * interaction. The entry removes itself from its parent when the button is removed. Each frame, a
 * focused entry pulses in colour and scale and jitters sideways. An unfocused entry eases back to
 * a cream colour, unit scale and no offset. Dispose detaches both button handlers.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Meshes.Text;

using Quasar.Elements.Cameras;
using Quasar.GUI.Controls;
using Quasar.GUI.Elements;

using Quasar.Global;
using Quasar;
using Quasar.GameUtils.Template;
namespace Inflamous.Template
{
    public class MenuButtonItem : RenderItem, GroupControlElement
    {
        Button button;
        protected TextMesh text;
        RenderItem textItem;

        public MenuButtonItem(Button button)
        {
            text = new TextMesh(ExtendedGameTemplate.MenuFont, new TextDrawProperties(1, new Vector2(0, 0), HorizontalAlignment.LEFT_ALIGNED), 30);
            text.Offset = new Vector2(0, 5);
            // The text is copied only here, so later changes to button.Text do not show up.
            text.Text = button.Text;
            text.Scale = 1.0f;

            textItem = new RenderItem();
            base.addChild(textItem);
            textItem.addMesh(text);
            this.button = button;

            button.OnInteraction += OnInteraction;
            button.OnRemoved += OnRemoved;
        }

        void OnRemoved(Quasar.GUI.Control c)
        {
            if (Parent != null)
            {
                Parent.removeChild(this);
            }
        }

        protected virtual void OnInteraction(Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameTemplate.InteractionAudio.Start();
        }

        protected override void DoUpdate()
        {
            #region Focused
            if (button.Focused)
            {
                // The lerp factor sin*0.5 + 1 ranges from 0.5 to 1.5, and Vector3.Lerp does not
                // clamp it. The colour therefore swings past both endpoints, which differ only in
                // red (243 against 255).
                text.FirstMaterial.Diffuse = Vector3.Lerp
                    (
                        GameMath.RGBToVector(243, 83, 0),
                        GameMath.RGBToVector(255, 83, 0),
                        (float)(Math.Sin(4 * Timer.DefaultTimer.TotalTimeSeconds) * 0.5f) + 1
                    );

                // The scale oscillates between 1.175 and 1.225, at 3 radians per second of total
                // time.
                Transform.Scale = new Vector3(1.2f + 0.025f * (float)Math.Sin(2 * 1.5f * Timer.DefaultTimer.TotalTimeSeconds));

                // A fresh offset from GameMath.RandomVector2(-1, 1) is taken every frame, on top
                // of a fixed shift of 15 to the right, which makes the focused text shake.
                textItem.Transform.Translation = new Vector3(GameMath.RandomVector2(-1, 1), 0) + new Vector3(15.0f, 0, 0);
            }
            #endregion

            #region Not focused
            else
            {
                // The colour and scale move 15% of the remaining distance each frame, so how fast
                // they settle depends on the frame rate.
                text.FirstMaterial.Diffuse = Vector3.Lerp(text.FirstMaterial.Diffuse, GameMath.RGBToVector(255, 228, 167), 0.15f);
                Transform.Scale = Vector3.Lerp(Transform.Scale, Vector3.One, 0.15f);

                textItem.Transform.Translation = Vector3.Zero;
            }
            #endregion

            base.DoUpdate();
        }

        public Element Element
        {
            get { return this; }
        }

        public float Height
        {
            get
            {
                // The height is fixed at 60 whatever the text size.
                return 60;
            }
        }

        public override void Dispose()
        {
            // Unsubscribing stops the button from calling into a disposed item. Setting the field
            // to null afterwards means a second Dispose skips this block.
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
