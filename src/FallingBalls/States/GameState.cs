/*
 * Runs one round of play: each Update turns tilt and touch into the stickman's speed and the pause
 * toggle, steps the model by the elapsed seconds, then plays any sounds the model flagged. Draw
 * shows the balls, the stickman by state, both scores and the pause button. The constructor loads
 * the assets and starts the tilt sensor and the model's spawn timer; when the model reports game
 * over, the menu state takes over.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Devices.Sensors;
using ElreLix;

namespace FallingBalls.States
{
    class GameState : ElreLix.State
    {

        Model model;

        SoundEffect spring;
        SoundEffect scream;

        SpriteFont arial;

        /// <summary>
        /// One sprite serves every ball; its frame is set per ball just before drawing.
        /// </summary>
        MultiSprite ballSprite; 
        AnimatedSprite stickRun;
        AnimatedSprite stickStand;
        BitSprite blood;

        Button pauseBtn;

        private Accelerometer accelSensor;
        private bool accelActive;
        /// <summary>
        /// Latest tilt reading, written by the sensor's event handler.
        /// </summary>
        private Vector3 accelReading = new Vector3();        

        public GameState(Game game, Model model) : base(game) {

            this.model = model;

            spring = game.Content.Load<SoundEffect>("spring");
            scream = game.Content.Load<SoundEffect>("scream");
            arial = game.Content.Load<SpriteFont>("Arial");

            ballSprite = new MultiSprite(
                game.Content.Load<Texture2D>("balls"));

            // Cuts a 4 by 5 grid of 200-pixel cells but keeps only the first 17, one per ball
            // size.
            ballSprite.AddFrames(200, 200, 4, 5, Model.NUM_BALL_SIZES);

            stickRun = new AnimatedSprite(
                game.Content.Load<Texture2D>("stickman"));

            // Twelve running frames of 30 by 40 pixels in one row.
            stickRun.AddFrames(30, 40, 1, 12);

            stickStand = new AnimatedSprite(
                game.Content.Load<Texture2D>("stickstand"));

            stickStand.AddFrames(20, 40, 1, 8);

            blood = new BitSprite(
                game.Content.Load<Texture2D>("blood"));

            pauseBtn = new Button(
                game.Content.Load<Texture2D>("pause_button"));
            // Frame 0 shows while playing and frame 1 while paused.
            pauseBtn.AddFrames(50, 60, 1, 2);
            // Placed 40 pixels in from the right edge, halfway down.
            pauseBtn.Position = new Vector2(
                game.GraphicsDevice.Viewport.Width-40,
                game.GraphicsDevice.Viewport.Height/2);


            // initialize accelerometer sensor
            accelSensor = new Accelerometer();
            accelSensor.ReadingChanged += new EventHandler<AccelerometerReadingEventArgs>(AccelerometerReadingChanged);
            // If the sensor cannot start, tilt steering stays off for the round.
            try {
                accelSensor.Start();
                accelActive = true;
            } catch (AccelerometerFailedException) {
                // could not start the accelerometer; handle the exception
                accelActive = false;
            } catch (UnauthorizedAccessException) {
                // must declare ID_CAP_SENSORS in the WMAppManifest.xml file
                accelActive = false;
            }
            // Starts the spawn timer; each round creates its own.
            model.StartGame();
        }

        public override void Update(GameTime gameTime) {

            handleInput();
            // Stepping by real elapsed seconds keeps ball motion tied to time rather than frame
            // count.
            model.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            playSounds();

            // The model is reset before the menu state takes over, so the next game starts with
            // score zero and a living stickman; this round's tilt sensor stops, as the next round
            // starts its own.
            if (model.GameOver) {
                model.Reset();
                accelSensor.Stop();
                Manager.ChangeState(new MainMenuState(game, model));
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)        {
            spriteBatch.Begin();
            drawBalls(spriteBatch);
            drawStickman(gameTime, spriteBatch);
            drawScore(spriteBatch);
            pauseBtn.Draw(spriteBatch);
            spriteBatch.End();

            base.Draw(gameTime, spriteBatch);
        }
        /// <summary>
        /// Input counts only while the stickman lives, so a dead stickman cannot pause the game.
        /// </summary>
        private void handleInput() {
            if (model.Stickman.Alive) {
                if (accelActive) {
                    // Tilt between -0.1 and 0.1 is a dead zone; beyond it speed is 20 pixels per
                    // update per unit of tilt, e.g. Y = -0.5 gives speed 10, moving right.
                    if (accelReading.Y > -0.1 && accelReading.Y < 0.1) {
                        model.Stickman.Speed = 0.0f;
                    } else {
                        model.Stickman.Speed = -accelReading.Y * 20;
                    }
                }
                // A positive X reading reverses the direction, e.g. speed 10 becomes -10.
                if (accelReading.X > 0) {
                    model.Stickman.Speed *= -1.0f;
                }
                TouchCollection touches = TouchPanel.GetState();
                foreach (TouchLocation touch in touches) {
                    // Any new touch stops the stickman; a touch on the pause button also toggles
                    // pause and swaps the button's frame.
                    if (touch.State == TouchLocationState.Pressed) {
                        model.Stickman.Speed = 0.0f;
                        if (pauseBtn.hitTest(touch.Position)) {
                            model.Paused = !model.Paused;
                            pauseBtn.FrameNum = (model.Paused) ? 1 : 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sounds follow the flags the model set during its last step; mute skips them all.
        /// </summary>
        private void playSounds() {
            if (model.Mute) {
                return;
            }
            if (model.PlayBounce) {
                spring.Play();
            }
            if (model.PlayScream) {
                scream.Play();
            }
        }

        protected void drawBalls(SpriteBatch spriteBatch) {
            // The model's spawn timer adds balls from its own thread under this lock.
            lock (model.Balls) {
                foreach (BallModel ball in model.Balls) {
                    ballSprite.FrameNum = ball.Size;
                    ballSprite.Draw(spriteBatch, ball.Position);
                }
            }
        }

        protected void drawStickman(GameTime gameTime, SpriteBatch spriteBatch) {
            // Only the sprite shown is advanced, so each animation holds its frame while the other
            // is on screen; the running sprite is mirrored for leftward motion.
            switch (model.Stickman.State) {
                case StickmanState.LEFT:
                    stickRun.Update(gameTime);
                    stickRun.FlipX = true;
                    stickRun.Draw(spriteBatch, model.Stickman.Position);
                    break;
                case StickmanState.RIGHT:
                    stickRun.Update(gameTime);
                    stickRun.FlipX = false;
                    stickRun.Draw(spriteBatch, model.Stickman.Position);
                    break;
                case StickmanState.STAND:
                    stickStand.Update(gameTime);
                    stickStand.Draw(spriteBatch, model.Stickman.Position);
                    break;
                case StickmanState.DEAD:
                    blood.Draw(spriteBatch, model.Stickman.Position);
                    break;
            }
                
        }

        /// <summary>
        /// The score sits at the top right, 5 pixels in, measured so longer numbers grow leftward;
        /// the high score for the chosen difficulty sits at the top left.
        /// </summary>
        protected void drawScore(SpriteBatch spriteBatch) {

            string text = "Score: " + model.Score;

            Vector2 size = arial.MeasureString(text);
            Vector2 pos = new Vector2(
                game.GraphicsDevice.Viewport.Width - size.X - 5, 0);
            spriteBatch.DrawString(arial, text, pos, Color.Black);

            switch (model.Difficulty) {
                case Skill.EASY:
                    text = "High Score (easy): " + model.HighScoreEasy;
                    break;
                case Skill.MEDIUM:
                    text = "High Score (medium): " + model.HighScoreMedium;
                    break;
                case Skill.HARD:
                    text = "High Score (hard): " + model.HighScoreHard;
                    break;
            }
            pos.X = 5;
            spriteBatch.DrawString(arial, text, pos, Color.Black);
        }

        /// <summary>
        /// Copies the three axes for handleInput to read on the next update.
        /// </summary>
        public void AccelerometerReadingChanged(object sender, AccelerometerReadingEventArgs e) {
            accelReading.X = (float) e.X;
            accelReading.Y = (float) e.Y;
            accelReading.Z = (float) e.Z;
        }
    }
}
