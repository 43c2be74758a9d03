/*
 * Holds one ball's motion state; the radius grows with size, so size 0 gives 20 and size 16 gives
 * 100.
 */
using Microsoft.Xna.Framework;

namespace FallingBalls
{
    class BallModel
    {
        public Vector2 Position { get; set; }
        public Vector2 Velocity { get; set; }
        public int Size { get; set; }
        public bool reversed { get; set; }
        public float Radius { get { return (Size * 5 + 20); } }
    }
}
