/*
 * Runs the game loop until it exits, then disposes the game.
 */
namespace FallingBalls
{
    static class Program
    {
        static void Main()
        {
            using (FallingBalls game = new FallingBalls()) {
                game.Run();
            }
        }
    }
}
