/*
 * Entry point: builds the game with the command-line arguments, runs it, then disposes it.
 */
using LumenLiquid;

namespace LumenLiquid
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (Main game = new Main(args))
                game.Run();
        }
    }
}
