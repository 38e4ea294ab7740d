/*
 * Runs the program's entry point on fresh storage with the console redirected, feeds it the input
 * "show" and checks the screen: the main menu lines, the trial notice and its OK prompt.
 */
using System;
using System.IO;
using Xunit;

namespace Inflamous.Tests
{
    public class StartTests
    {
        [Fact]
        public void ProgramStartsAtTheMainMenuWithTheTrialNotice()
        {
            GameRun.NewProcess(GameRun.NewStorage());
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter screen = new StringWriter();
            // The finally restores the real console streams even if the entry point throws, so
            // later tests still write to them.
            try
            {
                Console.SetIn(new StringReader("show\n"));
                Console.SetOut(screen);
                typeof(InflamousGame).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }

            string[] lines = screen.ToString().Replace("\r", "").Split('\n');
            Assert.Equal(new[] { "== MainMenuSection ==", "Inflamous", "  Solo", "  Extras", "  Unlock", "  Exit", "[Trial mode]" }, lines[0..7]);
            Assert.StartsWith("You are playing the trial of inflamous.", lines[7]);
            Assert.Equal("> OK", lines[8]);
        }
    }
}
