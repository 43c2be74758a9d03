/*
 * Holds the stickman's position, speed and life, and derives his state from them: death overrides
 * motion, positive speed means right, negative left, zero standing.
 */
using Microsoft.Xna.Framework;

namespace FallingBalls
{
    class StickmanModel
    {
        public Vector2 Position { get; set; }
        public float Speed { get; set; }
        public bool Alive { get; set; }
        public StickmanState State { 
            get  {
                if (!Alive) {
                    return StickmanState.DEAD;
                } else if (Speed > 0) {
                    return StickmanState.RIGHT;
                } else if (Speed < 0) {
                    return StickmanState.LEFT;
                } else {
                    return StickmanState.STAND;
                }
            }
        }
        
        /// <summary>
        /// Starts alive at speed zero, so the first state is STAND.
        /// </summary>
        public StickmanModel() {
            Alive = true;
        }
    }
}
