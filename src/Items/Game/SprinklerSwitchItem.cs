/*
 * Draws a sprinkler switch in the same way as the elevator switch item, using the same switch
 * model and click sound. The second material's ambient is (1,0,0) while the switch is on and grey
 * (0.4,0.4,0.4) when off. On each OnSwitchState event it plays the click and updates the color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Global;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using Quasar.Items;
using Quasar.Particles;
using Quasar.Particles.Emitters;
using Quasar.Effects;
using Quasar.Audios;
using Inflamous.Logic;

namespace Inflamous.Items.Game
{
    class SprinklerSwitchItem : RenderItem
    {
        SprinklerSwitch sprinklerSwitch;
        Audio switchAudio;
        RenderItem ri;
        public SprinklerSwitchItem(SprinklerSwitch sprinklerSwitch)
        {
            this.sprinklerSwitch = sprinklerSwitch;
            sprinklerSwitch.OnSwitchState += new SprinklerSwitch.SprinklerSwitchHandler(sprinklerSwitch_OnSwitchState);
            ri = Quasar.Xml.ModelLoader.LoadModelDefinition("Pieces/SwitchModel");
            // Starts with the same ambient that the handler uses for the on state.
            ri.Mesh.Materials[1].Ambient = Vector3.UnitX;
            addChild(ri);
            Transform.Translation = sprinklerSwitch.WorldPosition;
            switchAudio = new SimpleAudio(SoundEffectManager.SoundEffects["Switch"]);
        }
        void sprinklerSwitch_OnSwitchState(SprinklerSwitch s)
        {
            switchAudio.Start();
            if(s.IsOn)
                ri.Mesh.Materials[1].Ambient = Vector3.UnitX;
            else
                ri.Mesh.Materials[1].Ambient = new Vector3(0.4f);
        }

    }
}
