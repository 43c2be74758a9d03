/*
 * Simulates play: balls enter from a side, fall under gravity, bounce off the bottom and score
 * when they leave past the far side, while the stickman moves by his speed and dies when a ball's
 * center comes within its radius. A timer thread spawns balls at an interval that shrinks each
 * spawn down to a floor set by difficulty, so the ball list is locked by both threads. StartGame
 * must run before Update can end a game, since Update stops the timer; Reset readies another
 * round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Threading;

namespace FallingBalls
{
    class Model
    {
        private const float MAX_SPEED = 10.0f;
        private const float MIN_SPEED = 2.0f;
        public const int NUM_BALL_SIZES = 17;
        private Random random;

        private Timer timer;
        /// <summary>
        /// Pixels per second squared, applied to every ball's velocity each Update.
        /// </summary>
        private Vector2 gravity = new Vector2(0.0f, 500.0f);
        public List<BallModel> Balls { get; set; }
        public StickmanModel Stickman { get; set; }
        public Rectangle Bounds { get; set; }
        public int Score { get; set; }
        public bool PlayBounce { get; set; }
        public bool PlayScream { get; set; }
        public bool Paused { get; set; }
        public bool GameOver { get; set; }
        public int HighScoreEasy { get; set; }
        public int HighScoreMedium { get; set; }
        public int HighScoreHard { get; set; }
        public bool Mute { get; set; }

        private Skill difficulty;
        /// <summary>
        /// Setting difficulty resets the spawn timing, which also restores the starting interval
        /// after a game has shortened it.
        /// </summary>
        public Skill Difficulty {
            get { return difficulty; }
            set {
                difficulty = value;
                setTimes();
            }
        }

        /// <summary>
        /// Spawn interval in milliseconds, the amount each spawn cuts from it, and its floor.
        /// </summary>
        private int renewTime = 2000;
        private int reductionTime = 20;
        private int minTime = 300;

        /// <summary>
        /// Hard starts at the same 1000 ms as medium but shrinks more slowly; on easy, 2000 ms
        /// reaches the 300 ms floor after 85 spawns.
        /// </summary>
        protected void setTimes() {
            switch (difficulty) {
                case Skill.EASY:
                    renewTime = 2000;
                    reductionTime = 20;
                    minTime = 300;
                    break;
                case Skill.MEDIUM:
                    renewTime = 1000;
                    reductionTime = 25;
                    minTime = 250;
                    break;
                case Skill.HARD:
                    renewTime = 1000;
                    reductionTime = 15;
                    minTime = 250;
                    break;
            }
        }

        public Model(Rectangle bounds) {
            Bounds = bounds;
            Balls = new List<BallModel>();
            Stickman = new StickmanModel();
            Stickman.Position = new Vector2(
                bounds.Width/2f, bounds.Height-22);
            random = new Random();
            Score = 0;
            PlayBounce = false;
            PlayScream = false;
            Paused = false;
            Difficulty = Skill.EASY;
            GameOver = false;
            HighScoreEasy = 0;
            HighScoreMedium = 0;
            HighScoreHard = 0;
        }

        public void Update(float seconds) {

            if (Paused) {
                return;
            }

            PlayBounce = false;
            PlayScream = false;
            // The spawn timer adds balls from its own thread, so the list is locked while it is
            // walked.
            lock (Balls) {
                // Walks backwards so removing the current ball does not skip the next one.
                for (int i = Balls.Count - 1; i >= 0; i--) {

                    BallModel ball = Balls.ElementAt(i);
                    ball.Velocity += gravity * seconds;
                    ball.Position += ball.Velocity * seconds;

                    // A ball leaving past its exit side scores a point only while the stickman
                    // lives, and raises the high score of the current difficulty.
                    if (ballOffScreen(ball)) {
                        Balls.Remove(ball);
                        if (Stickman.Alive) {
                            Score += 1;
                            switch (difficulty) {
                                case Skill.EASY:
                                    HighScoreEasy = Math.Max(Score, HighScoreEasy);
                                    break;
                                case Skill.MEDIUM:
                                    HighScoreMedium = Math.Max(Score, HighScoreMedium);
                                    break;
                                case Skill.HARD:
                                    HighScoreHard = Math.Max(Score, HighScoreHard);
                                    break;
                            }
                        }                    
                    } else {
                        // Clamps the ball to the floor and reverses its vertical speed at 90%, so
                        // a ball landing at 500 px/s rebounds at 450.
                        if (ball.Position.Y + ball.Radius > Bounds.Bottom) {
                            ball.Position = new Vector2(ball.Position.X, Bounds.Bottom - ball.Radius);
                            ball.Velocity = new Vector2(ball.Velocity.X, ball.Velocity.Y * -0.9f);
                            PlayBounce = true;
                        }
                    }


                    // The hit test runs from the ball's center to the stickman's position, point
                    // to point.
                    float distanceToStickman =
                        Vector2.Distance(ball.Position, Stickman.Position);
                    if (Stickman.Alive && distanceToStickman < ball.Radius) {
                        Stickman.Alive = false;
                        PlayScream = true;
                    }

                    // Once the stickman is dead and the last ball is gone, the spawn timer stops
                    // and the game ends.
                    if (Balls.Count == 0 && !Stickman.Alive) {
                        timer.Change(Timeout.Infinite, Timeout.Infinite);
                        GameOver = true;
                    }

                }
            }

            // A dead stickman stays where he fell.
            if (Stickman.State != StickmanState.DEAD) {
                // The new X, clamped to the range from 100 to 50 pixels short of the right edge.
                float xNow = Stickman.Position.X + Stickman.Speed;
                xNow = Math.Max(100, xNow);
                xNow = Math.Min(Bounds.Right - 50, xNow);
                Stickman.Position = new Vector2(xNow, Stickman.Position.Y);
            }
        }

        /// <summary>
        /// A ball counts as gone only once fully past the edge it travels toward: the left for
        /// reversed balls, the right otherwise.
        /// </summary>
        private bool ballOffScreen(BallModel ball) {
            if (ball.reversed) {
                return (ball.Position.X < -ball.Radius);
            } else {
                return (ball.Position.X - ball.Radius > Bounds.Right);
            }
        }


        public void AddBall() {
            BallModel ball = new BallModel();
            // Size runs from 0 to 16 and sets both the radius and the sprite frame.
            ball.Size = random.Next(NUM_BALL_SIZES);
            
            // On hard, about half the balls enter from the right moving left.
            if ((difficulty == Skill.HARD) && (random.NextDouble() < 0.5)) {                
                ball.Position = new Vector2(
                    Bounds.Width + ball.Radius, 0.0f);
                ball.Velocity = new Vector2(
                    -random.Next(100, 250), 0.0f);
                ball.reversed = true;
            } else {
                // Balls start just outside the edge at the top, moving at 100 to 249 px/s.
                ball.Position = new Vector2(
                    -ball.Radius, 0.0f);
                ball.Velocity = new Vector2(
                    random.Next(100, 250), 0.0f);
                ball.reversed = false;
            }
            Balls.Add(ball);
        }

        /// <summary>
        /// Runs on a timer thread, not the game thread, so it holds the balls' lock; each spawn
        /// first shortens the next interval.
        /// </summary>
        void onTimer(object info) {
            lock (Balls) {
                // A dead stickman or a pause skips the spawn without shortening the interval,
                // while the timer keeps firing.
                if (Stickman.Alive && !Paused) {
                    renewTime -= reductionTime;
                    renewTime = Math.Max(minTime, renewTime);
                    // Re-arming with the new value times the next tick to the shorter interval,
                    // e.g. 2000 becomes 1980 on easy.
                    timer.Change(renewTime, renewTime);
                    AddBall();
                }
            }
        }

        /// <summary>
        /// The first tick comes after one second; later ones follow at the interval set by
        /// difficulty.
        /// </summary>
        public void StartGame() {
            setTimes();
            timer = new Timer(new TimerCallback(onTimer),
                null, 1000, renewTime);
        }

        /// <summary>
        /// Leaves balls, timer and spawn interval alone; the next StartGame resets the interval and
        /// creates a new timer.
        /// </summary>
        public void Reset() {
            Stickman.Position = new Vector2(
                Bounds.Width / 2f, Bounds.Height - 22);
            Stickman.Alive = true;
            Paused = false;
            GameOver = false;
            Score = 0;
        }
    }
}
