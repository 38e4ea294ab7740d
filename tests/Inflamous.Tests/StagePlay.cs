using System.Xml.Linq;
using Inflamous.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.Global;
using Quasar.Input;

namespace Inflamous.Tests
{
    /// <summary>
    /// A stage loaded from a level as the stage loader builds it, driven a frame at a time with
    /// pad One's input, as the engine's loop drives it.
    /// </summary>
    class StagePlay
    {
        public readonly Stage Stage = new Stage();

        public StagePlay(string level)
        {
            GameMath.Random = new GameRandom(0);
            Gamepad.ResetAll();
            Stage.LoadLevel(LevelDefinition.FromXml(XElement.Parse(level)));
            Stage.SetPlayer(PlayerIndex.One);
        }

        public Player Player
        {
            get { return Stage.Player; }
        }

        /// <summary>
        /// A 20 by 20 room with the player at (5, 5); items and pieces as a level file has them.
        /// </summary>
        public static string Level(string items, string pieces = "", string size = "20,20", string spawn = "5,5")
        {
            return "<Level size=\"" + size + "\" bgScene=\"Test\"><Pieces>" + pieces + "</Pieces><SpawnPoint position=\"" + spawn + "\"/>"
                + (items.Contains("<Victims") ? items : items + "<Victims/>") + "</Level>";
        }

        public Victim Victim(int index)
        {
            return Stage.Victims[index];
        }

        /// <summary>
        /// Starts the game and, after the given wait, presses A ten times: the stage plays.
        /// </summary>
        public StagePlay Start(double wait = 0)
        {
            Stage.StartGame();
            Wait(wait);
            for (int i = 0; i < Stage.StartButtonPressesNeeded; i++)
                Press(Buttons.A);
            return this;
        }

        public void Frame(params Buttons[] buttons)
        {
            Gamepad.Instance(PlayerIndex.One).NextFrame(buttons);
            Timer.DefaultTimer.Clock();
            Stage.Update();
        }

        public void Press(Buttons button)
        {
            Frame(button);
            Frame();
        }

        public void Wait(double seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
                Frame();
        }

        public void Stick(float x, float y)
        {
            Gamepad.Instance(PlayerIndex.One).LeftStick = new Vector2(x, y);
        }
    }
}
