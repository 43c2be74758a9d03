/*
 * Difficulty levels the player can choose from the main menu.
 */
namespace FallingBalls
{
    public enum Skill
    {
        EASY, MEDIUM, HARD
    }
}
