/*
 * Four possible states of the stickman: STAND, LEFT, RIGHT and DEAD.
 */
namespace FallingBalls
{
    enum StickmanState
    {
        STAND, LEFT, RIGHT, DEAD
    }
}
