// Stand-in for the engine's input (Quasar.Input). There is no real pad: the host (XNAGame) sets
// each frame's state of the pads from typed commands; "pressed" means down this frame and not
// the last.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Quasar.Input
{
    public class Gamepad
    {
        static readonly Gamepad[] pads = { new Gamepad { Connected = true }, new Gamepad(), new Gamepad(), new Gamepad() };
        static float deadZone;

        readonly HashSet<Buttons> down = new HashSet<Buttons>();
        readonly HashSet<Buttons> wasDown = new HashSet<Buttons>();

        public static bool VibrationEnabled { get; set; } = true;

        public static Gamepad Instance(PlayerIndex index)
        {
            return pads[(int)index];
        }

        public static void SetDeadZone(float value)
        {
            deadZone = value;
        }

        /// <summary>
        /// Only pad One is plugged in.
        /// </summary>
        public bool Connected { get; internal set; }

        /// <summary>
        /// The left stick, (0, 0) inside the dead zone.
        /// </summary>
        public Vector2 LeftStick { get; internal set; }

        public Vector2 Movement
        {
            get { return LeftStick.Length() <= deadZone ? Vector2.Zero : LeftStick; }
        }

        /// <summary>
        /// There is no motor to run.
        /// </summary>
        public void vibrateFor(float left, float right, int milliseconds)
        {
        }

        public bool Pressed(Buttons button)
        {
            return down.Contains(button) && !wasDown.Contains(button);
        }

        /// <summary>
        /// Starts a frame with these buttons down.
        /// </summary>
        internal void NextFrame(IEnumerable<Buttons> buttons)
        {
            wasDown.Clear();
            wasDown.UnionWith(down);
            down.Clear();
            down.UnionWith(buttons);
        }

        internal static void ResetAll()
        {
            foreach (Gamepad pad in pads)
            {
                pad.down.Clear();
                pad.wasDown.Clear();
                pad.LeftStick = Vector2.Zero;
                pad.Connected = pad == pads[0];
            }
        }
    }

    /// <summary>
    /// Pad queries. Menus answer to the pads in PlayerIndices (any pad when empty), or only to the
    /// forced one while it is set.
    /// </summary>
    public static class Controls
    {
        static readonly List<PlayerIndex> indices = new List<PlayerIndex>();
        static PlayerIndex? forced;

        public static List<PlayerIndex> PlayerIndices
        {
            get { return indices; }
        }

        public static void SetIndex(PlayerIndex index)
        {
            indices.Clear();
            indices.Add(index);
        }

        public static void ClearIndices()
        {
            indices.Clear();
        }

        public static void SetForcedPlayerIndex(PlayerIndex index)
        {
            forced = index;
        }

        public static void ClearForcedPlayerIndex()
        {
            forced = null;
        }

        internal static void Reset()
        {
            indices.Clear();
            forced = null;
        }

        static bool Pressed(Buttons button, ref PlayerIndex who)
        {
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
            {
                bool allowed = forced.HasValue ? forced.Value == p : indices.Count == 0 || indices.Contains(p);
                if (allowed && Gamepad.Instance(p).Pressed(button))
                {
                    who = p;
                    return true;
                }
            }
            return false;
        }

        static bool Pressed(Buttons button)
        {
            PlayerIndex who = PlayerIndex.One;
            return Pressed(button, ref who);
        }

        public static bool ButtonA() { return Pressed(Buttons.A); }
        public static bool ButtonB() { return Pressed(Buttons.B); }
        public static bool ButtonX() { return Pressed(Buttons.X); }
        public static bool ButtonY() { return Pressed(Buttons.Y); }

        public static bool ButtonA(ref PlayerIndex who) { return Pressed(Buttons.A, ref who); }
        public static bool ButtonB(ref PlayerIndex who) { return Pressed(Buttons.B, ref who); }
        public static bool ButtonX(ref PlayerIndex who) { return Pressed(Buttons.X, ref who); }
        public static bool ButtonY(ref PlayerIndex who) { return Pressed(Buttons.Y, ref who); }
        public static bool Up(ref PlayerIndex who) { return Pressed(Buttons.DPadUp, ref who); }
        public static bool Down(ref PlayerIndex who) { return Pressed(Buttons.DPadDown, ref who); }
        public static bool Left(ref PlayerIndex who) { return Pressed(Buttons.DPadLeft, ref who); }
        public static bool Right(ref PlayerIndex who) { return Pressed(Buttons.DPadRight, ref who); }

        public static bool ButtonA(PlayerIndex player) { return Gamepad.Instance(player).Pressed(Buttons.A); }
        public static bool ButtonX(PlayerIndex player) { return Gamepad.Instance(player).Pressed(Buttons.X); }
        public static bool Start(PlayerIndex player) { return Gamepad.Instance(player).Pressed(Buttons.Start); }
        public static bool LeftTrigger(PlayerIndex player) { return Gamepad.Instance(player).Pressed(Buttons.LeftTrigger); }
        public static bool RightTrigger(PlayerIndex player) { return Gamepad.Instance(player).Pressed(Buttons.RightTrigger); }

        public static Vector2 Movement(PlayerIndex player)
        {
            return Gamepad.Instance(player).Movement;
        }
    }
}
