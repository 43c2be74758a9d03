/*
 * Exercises Model, the game's state without graphics, on an 800 by 480 screen, with no device. It
 * calls Update with chosen time steps and places balls by hand. Balls fall, bounce on the floor,
 * and leave past the edge they travel towards, which scores a point. High scores follow the
 * current difficulty, and spawn side, speed and timing depend on difficulty. The stickman moves by
 * its speed within bounds.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace FallingBalls.Tests
{
    public class ModelTests
    {
        static readonly Rectangle screen = new Rectangle(0, 0, 800, 480);

        static BallModel ball(float x, float y, float speedX, bool reversed = false) {
            // Only the horizontal speed is chosen, so each ball starts with no vertical motion.
            // reversed marks a ball that comes in from the right and moves left, as the spawn test
            // shows.
            return new BallModel { Position = new Vector2(x, y), Velocity = new Vector2(speedX, 0), Size = 0, reversed = reversed };
        }

        [Fact]
        public void ABallFallsBouncesOnTheFloorAndScoresWhenItLeavesTheScreen() {
            Model model = new Model(screen);
            BallModel falling = ball(600, 0, 100);
            model.Balls.Add(falling);
            bool bounced = false;
            // At most 300 frames of 1/30 s, 10 s of game time, ending once the ball has gone. At
            // 100 px/s from x 600, the right edge is about 2 s away.
            for (int frame = 0; frame < 300 && model.Balls.Count > 0; frame++) {
                model.Update(1 / 30f);
                // On the bounce frame the ball must rest exactly on the floor (Bottom minus its
                // radius) with its vertical velocity turned upward.
                if (model.PlayBounce) {
                    bounced = true;
                    Assert.Equal(screen.Bottom - falling.Radius, falling.Position.Y);
                    Assert.True(falling.Velocity.Y < 0);
                }
            }
            Assert.True(bounced);
            Assert.Empty(model.Balls);
            // One point, and the easy high score follows it, since EASY is the default difficulty.
            Assert.Equal(1, model.Score);
            Assert.Equal(1, model.HighScoreEasy);
        }

        [Fact]
        public void ABallLeavesOnlyPastTheEdgeItMovesTowards() {
            Model model = new Model(screen);
            // Each starts off-screen on the side it enters from. Update(0) moves nothing, so only
            // the leaving rule decides, and both must stay.
            BallModel leftward = ball(830, 100, 0, true);
            BallModel rightward = ball(-30, 100, 0);
            model.Balls.Add(leftward);
            model.Balls.Add(rightward);
            model.Update(0);
            Assert.Equal(new[] { leftward, rightward }, model.Balls);
            // Now each is 21 px past the edge it travels towards, so both leave and each scores.
            leftward.Position = new Vector2(-21, 100);
            rightward.Position = new Vector2(821, 100);
            model.Update(0);
            Assert.Empty(model.Balls);
            Assert.Equal(2, model.Score);
        }

        [Fact]
        public void TheHighScoreOfTheCurrentDifficultyRisesWithTheScoreOnly() {
            Model model = new Model(screen);
            model.Difficulty = Skill.HARD;
            model.HighScoreHard = 2;
            // The score goes from 0 to 1, which does not beat the stored hard high score of 2, so
            // that stays.
            model.Balls.Add(ball(900, 100, 1));
            model.Update(0);
            Assert.Equal(2, model.HighScoreHard);
            model.Balls.Add(ball(900, 100, 1));
            // With the score at 2, the next leaving ball makes 3 and raises only the hard high
            // score.
            model.Score = 2;
            model.Update(0);
            Assert.Equal(3, model.HighScoreHard);
            Assert.Equal(0, model.HighScoreEasy);
            Assert.Equal(0, model.HighScoreMedium);
        }

        [Fact]
        public void OnHardBallsComeFromBothSidesAndOtherwiseFromTheLeft() {
            Model model = new Model(screen);
            // Fifty spawns give many samples: off HARD, every one must come from the left moving
            // right at 100 px/s or more.
            for (int i = 0; i < 50; i++) model.AddBall();
            Assert.All(model.Balls, b => Assert.True(!b.reversed && b.Position.X < 0 && b.Velocity.X >= 100));
            model.Balls.Clear();
            model.Difficulty = Skill.HARD;
            for (int i = 0; i < 50; i++) model.AddBall();
            Assert.Contains(model.Balls, b => !b.reversed);
            Assert.All(model.Balls.FindAll(b => b.reversed), b => Assert.True(b.Position.X > screen.Right && b.Velocity.X <= -100));
            Assert.Contains(model.Balls, b => b.reversed);
        }

        [Theory]
        [InlineData(Skill.EASY, 2000, 20, 300)]
        [InlineData(Skill.MEDIUM, 1000, 25, 250)]
        [InlineData(Skill.HARD, 1000, 15, 250)]
        public void TheSpawnTimingFollowsTheDifficulty(Skill difficulty, int renew, int reduction, int min) {
            Model model = new Model(screen);
            // HARD is set first, so each case also shows the timing fields being rewritten when
            // the difficulty changes away from HARD.
            model.Difficulty = Skill.HARD;
            model.Difficulty = difficulty;
            Assert.Equal(new[] { renew, reduction, min },
                new[] { OnGame.Field<int>(model, "renewTime"), OnGame.Field<int>(model, "reductionTime"), OnGame.Field<int>(model, "minTime") });
        }

        [Fact]
        public void TheStickmanMovesBySpeedWithinItsBoundsAndNotOnceDeadOrPaused() {
            Model model = new Model(screen);
            // Update(0) still moves the stickman, so Speed is applied per update rather than
            // scaled by time: -10 from the start at 400 gives 390.
            model.Stickman.Speed = -10;
            model.Update(0);
            Assert.Equal(390, model.Stickman.Position.X);
            // -1000 would reach -610 but stops at the left bound, 100; later +1000 stops at the
            // right bound, 750.
            model.Stickman.Speed = -1000;
            model.Update(0);
            Assert.Equal(100, model.Stickman.Position.X);
            model.Stickman.Speed = 1000;
            // While paused, the stickman stays put.
            model.Paused = true;
            model.Update(0);
            Assert.Equal(100, model.Stickman.Position.X);
            model.Paused = false;
            model.Update(0);
            Assert.Equal(750, model.Stickman.Position.X);
            // A dead stickman ignores its speed.
            model.Stickman.Alive = false;
            model.Stickman.Speed = -10;
            model.Update(0);
            Assert.Equal(750, model.Stickman.Position.X);
        }
    }
}
