// Stand-in for the engine's host (Quasar.Global.Engine and XNAGame). No window, graphics device
// or sound device is created: the game's loop runs headless at a fixed 1/60 s a frame, pad One
// is driven by typed commands, and "show" prints the screen as text (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.ContentPipeline;
using Quasar.GameUtils.Game;
using Quasar.Input;

namespace Quasar.Global
{
    public static class Engine
    {
        /// <summary>
        /// Milliseconds of one frame.
        /// </summary>
        public const double FrameInterval = 1000.0 / 60.0;

        public static BaseGame Game { get; internal set; }
        public static ContentManager ContentManager { get; internal set; } = new ContentManager();

        public static Point BackBufferSize { get; internal set; }

        public static float AspectRatio
        {
            get { return (float)BackBufferSize.X / BackBufferSize.Y; }
        }
    }

    public class XNAGame
    {
        static readonly Dictionary<string, Buttons> buttons = new Dictionary<string, Buttons>(StringComparer.OrdinalIgnoreCase)
        {
            { "A", Buttons.A }, { "B", Buttons.B }, { "X", Buttons.X }, { "Y", Buttons.Y },
            { "Start", Buttons.Start }, { "LT", Buttons.LeftTrigger }, { "RT", Buttons.RightTrigger },
            { "Up", Buttons.DPadUp }, { "Down", Buttons.DPadDown }, { "Left", Buttons.DPadLeft }, { "Right", Buttons.DPadRight }
        };

        BaseGame game;
        TextWriter output;

        public XNAGame(int width, int height, bool fullScreen, bool multiSampling, bool vSync)
        {
            Engine.BackBufferSize = new Point(width, height);
        }

        public void Run(BaseGame game)
        {
            Run(game, Console.In, Console.Out);
        }

        /// <summary>
        /// Starts the game, then reads one command a line until quit, the end of the input or the
        /// game's own end; the game is then disposed.
        /// </summary>
        public void Run(BaseGame game, TextReader input, TextWriter output)
        {
            this.game = game;
            this.output = output;
            Reset(game);
            game.Start();
            Frame();

            string line;
            while (!game.Finished && (line = input.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "quit")
                    break;
                if (!Command(words))
                    output.WriteLine("unknown command: " + line);
            }
            game.Dispose();
            output.Flush();
        }

        bool Command(string[] words)
        {
            Buttons button;
            if (words.Length == 1 && buttons.TryGetValue(words[0], out button))
            {
                Frame(button);
                Frame();
                return true;
            }
            switch (words[0])
            {
                case "show":
                    Screen.Print(game, output);
                    return true;
                case "wait":
                    int frames;
                    if (words.Length != 2 || !int.TryParse(words[1], out frames))
                        return false;
                    for (int i = 0; i < frames && !game.Finished; i++)
                        Frame();
                    return true;
                case "stick":
                    float x, y;
                    if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        return false;
                    Gamepad.Instance(PlayerIndex.One).LeftStick = new Vector2(MathHelper.Clamp(x, -1, 1), MathHelper.Clamp(y, -1, 1));
                    return true;
            }
            return false;
        }

        /// <summary>
        /// One frame with the given buttons down on pad One.
        /// </summary>
        void Frame(params Buttons[] down)
        {
            if (game.Finished)
                return;
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                Gamepad.Instance(p).NextFrame(p == PlayerIndex.One ? down : new Buttons[0]);
            Timer.DefaultTimer.Clock();
            game.MainLoop();
        }

        /// <summary>
        /// The engine's state starts afresh with each run.
        /// </summary>
        static void Reset(BaseGame game)
        {
            Engine.Game = game;
            Engine.ContentManager = new ContentManager();
            Timer.DefaultTimer = new Timer();
            GameMath.Random = new GameRandom(0);
            Gamepad.ResetAll();
            Controls.Reset();
            GUI.TemplateManager.Templates = new GUI.TemplateCollection();
            GUI.Controls.GroupConfigurationManager.Config = new GUI.Controls.GroupConfigurationManager();
            GUI.Controls.GroupControls.GroupControlCreatorManager.Instance = new GUI.Controls.GroupControls.GroupControlCreatorManager();
            GameUtils.Logic.Mode.GameManager.Clear();
            GameUtils.Storage.StorageManager.Reset(game.Container);
            GameUtils.Awards.AwardManager.Reset();
            GameUtils.Stats.StatsManager.Reset();
        }
    }
}
