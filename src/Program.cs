using Quasar.GameUtils.Template;
using Quasar.Global;

namespace Inflamous
{
#if WINDOWS || XBOX
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            XNAGame game = new XNAGame(1280, 720, true, true, true);
            var inflamousGame = new InflamousGame();
            game.Run(inflamousGame);
        }
    }
#endif
}
