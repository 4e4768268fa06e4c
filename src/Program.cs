/*
 * Starts the program: creates the game, runs its loop, and disposes it once Run returns.
 */
namespace Legends
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (LegendsGame game = new LegendsGame())
            {
                game.Run();
            }
        }
    }
}
