/*
 * Draws an elevator switch as a child switch model placed at the switch's world position. It
 * listens for the switch's state event, and on each event it plays a click sound and recolors the
 * model's second material: ambient (0,0,1) while on, grey (0.4,0.4,0.4) when off.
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
    class ElevatorSwitchItem : RenderItem
    {
        ElevatorSwitch elevatorSwitch;
        Audio switchAudio;
        RenderItem ri;

        public ElevatorSwitchItem(ElevatorSwitch elevatorSwitch)
        {
            this.elevatorSwitch = elevatorSwitch;
            elevatorSwitch.OnSwitchState += new ElevatorSwitch.ElevatorSwitchHandler(elevatorSwitch_OnSwitchState);

            ri = Quasar.Xml.ModelLoader.LoadModelDefinition("Pieces/SwitchModel");
            // Starts with the same ambient that the handler sets for the on state.
            ri.Mesh.Materials[1].Ambient = Vector3.UnitZ;
            addChild(ri);
            Transform.Translation = elevatorSwitch.WorldPosition;
            switchAudio = new SimpleAudio(SoundEffectManager.SoundEffects["Switch"]);
        }
        void elevatorSwitch_OnSwitchState(ElevatorSwitch s)
        {
            switchAudio.Start();
            // ElevatorSwitch.Update raises this event only at the moment it latches off, so in
            // practice this branch turns the model grey.
            if (s.IsOn)
                ri.Mesh.Materials[1].Ambient = Vector3.UnitZ;
            else
                ri.Mesh.Materials[1].Ambient = new Vector3(0.4f);
        }

    }
}
