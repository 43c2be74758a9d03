/*
 * Drives the game's screens, each a State run by a StateManager, through touches, timer calls and
 * tilt readings on the shared game. It checks the model and buttons they change. tap sends a
 * Released touch at a button's position through OnGame.Touch, which is how the menu buttons are
 * pressed here, while the splash and the pause button react to Pressed. Sounds are counted from
 * the audio library's private list of playing instances, so tests compare counts before and after.
 * The licence flag is shared by all tests and is put back in finally blocks.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using ElreLix;
using FallingBalls.States;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Marketplace;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace FallingBalls.Tests
{
    public class ScreenTests
    {
        static void tap(State state, string button) {
            // A button's Position is its centre, per the hit test in ElreLixTests, so the touch
            // lands inside it.
            OnGame.Touch(state, TouchLocationState.Released, OnGame.Field<Button>(state, button).Position);
        }

        static int frameOf(State state, string button) {
            return OnGame.Field<Button>(state, button).FrameNum;
        }

        static int soundsPlayed() {
            // This relies on the private names SoundEffectInstancePool and _playingInstances in
            // MonoGame's audio assembly.
            Type pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            return ((IList)pool.GetField("_playingInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count;
        }

        [Fact]
        public void TheGameStartsOnTheSplash() {
            OnGame.Run(shared => {
                // A fresh game rather than the shared one, so the first screen after start-up is
                // seen; OnGame keeps it referenced.
                FallingBalls game = OnGame.Start();
                Assert.IsType<SplashState>(game.Manager.CurrentState);
                Assert.Equal(new Rectangle(0, 0, 800, 480), OnGame.Field<Model>(game, "model").Bounds);
                // Draws one splash frame, then reads the top-left pixel of the back buffer and
                // expects the splash's background colour.
                game.Manager.Draw(OnGame.Frame, OnGame.Field<SpriteBatch>(game, "spriteBatch"));
                Color[] corner = new Color[1];
                game.GraphicsDevice.GetBackBufferData(new Rectangle(0, 0, 1, 1), corner, 0, 1);
                Assert.Equal(new Color(0x3a, 0x6e, 0xa5), corner[0]);
            });
        }

        [Fact]
        public void ANewTouchOnTheSplashOpensTheMenuWithTheSameModel() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                StateManager manager = new StateManager(new SplashState(game, model));
                // A Moved touch is not a new one, so the splash stays; only Pressed opens the
                // menu.
                OnGame.Touch(manager.CurrentState, TouchLocationState.Moved, new Vector2(10, 10));
                Assert.IsType<SplashState>(manager.CurrentState);
                OnGame.Touch(manager.CurrentState, TouchLocationState.Pressed, new Vector2(10, 10));
                MainMenuState menu = Assert.IsType<MainMenuState>(manager.CurrentState);
                // The menu gets the same manager and the same model, so settings carry across
                // screens.
                Assert.Same(manager, menu.Manager);
                Assert.Same(model, OnGame.Field<Model>(menu, "model"));
            });
        }

        [Fact]
        public void ATrialSelectsOnlyEasyAndAFullLicenceEveryDifficulty() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                // Starting on HARD means the EASY seen later must come from the easy tap, with the
                // disabled medium and hard taps doing nothing.
                model.Difficulty = Skill.HARD;
                MainMenuState menu = new MainMenuState(game, model);
                Assert.False(OnGame.Field<Button>(menu, "mediumButton").Enabled);
                tap(menu, "easyButton");
                tap(menu, "mediumButton");
                tap(menu, "hardButton");
                Assert.Equal(Skill.EASY, model.Difficulty);
                // Frame 1 marks the selected difficulty button, and frame 0 the others.
                Assert.Equal(new[] { 1, 0, 0 }, new[] { frameOf(menu, "easyButton"), frameOf(menu, "mediumButton"), frameOf(menu, "hardButton") });

                // The licence is read while the menu is built and the buttons keep what they got,
                // so the flag is restored right after construction.
                LicenseInformation.Trial = false;
                try {
                    menu = new MainMenuState(game, model);
                } finally {
                    LicenseInformation.Trial = true;
                }
                Assert.True(OnGame.Field<Button>(menu, "hardButton").Enabled);
                tap(menu, "mediumButton");
                Assert.Equal(Skill.MEDIUM, model.Difficulty);
                tap(menu, "hardButton");
                Assert.Equal(Skill.HARD, model.Difficulty);
                Assert.Equal(new[] { 0, 0, 1 }, new[] { frameOf(menu, "easyButton"), frameOf(menu, "mediumButton"), frameOf(menu, "hardButton") });
            });
        }

        [Fact]
        public void MuteTogglesTheModelAndTheButtonAndSilencesTheMenu() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                MainMenuState menu = new MainMenuState(game, model);
                // The tap that mutes plays no click, and the tap that unmutes plays exactly one.
                int played = soundsPlayed();
                tap(menu, "muteButton");
                Assert.True(model.Mute);
                Assert.Equal(1, frameOf(menu, "muteButton"));
                Assert.Equal(played, soundsPlayed());
                tap(menu, "muteButton");
                Assert.False(model.Mute);
                Assert.Equal(0, frameOf(menu, "muteButton"));
                Assert.Equal(played + 1, soundsPlayed());
            });
        }

        [Fact]
        public void BuyFullReachesTheStoreOnlyInTrial() {
            OnGame.Run(game => {
                // Show writes its message to the console here, so console output is captured and
                // restored afterwards.
                TextWriter console = Console.Out;
                StringWriter said = new StringWriter();
                Console.SetOut(said);
                try {
                    tap(new MainMenuState(game, OnGame.NewModel(game)), "buyFullButton");
                    Assert.Contains("no store", said.ToString());
                    // Cleared so the full-licence tap can be shown to write nothing.
                    said.GetStringBuilder().Clear();
                    LicenseInformation.Trial = false;
                    tap(new MainMenuState(game, OnGame.NewModel(game)), "buyFullButton");
                    Assert.Equal("", said.ToString());
                } finally {
                    LicenseInformation.Trial = true;
                    Console.SetOut(console);
                }
            });
        }

        [Fact]
        public void PlayStartsARoundWhoseBallsSpawnOnTheTimerAndScoreWhenTheyLeave() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                // Muted so that the bounce below must add no playing sound, which is checked at
                // the end.
                model.Mute = true;
                StateManager manager = new StateManager(new MainMenuState(game, model));
                int played = soundsPlayed();
                tap(manager.CurrentState, "playButton");
                GameState play = Assert.IsType<GameState>(manager.CurrentState);
                // The first ball comes from the model's timer on another thread, so this waits up
                // to 40 × 50 ms = 2 s for it.
                for (int wait = 0; wait < 40 && model.Balls.Count == 0; wait++) Thread.Sleep(50);
                BallModel ball = Assert.Single(model.Balls);
                // Resting on the floor, so the next update counts as a bounce.
                ball.Position = new Vector2(150, model.Bounds.Bottom - ball.Radius);
                play.Update(OnGame.Frame);
                Assert.True(model.PlayBounce);
                // Past the right edge, which an easy ball moves towards, so the next update
                // removes it and scores.
                ball.Position = new Vector2(model.Bounds.Right + ball.Radius, 0);
                play.Update(OnGame.Frame);
                Assert.Empty(model.Balls);
                Assert.Equal(1, model.Score);
                Assert.Equal(1, model.HighScoreEasy);
                Assert.Equal(played, soundsPlayed());
            });
        }

        [Fact]
        public void BallsSpawnedOnTheTimerThreadWhileTheRoundIsDrawnAreAllKept() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                // One thread calls the model's private onTimer 1000 times while this thread keeps
                // drawing the round. Draw must read the ball list while balls are added, and every
                // added ball must remain. The range allows up to ten balls beyond the 1000 calls.
                GameState play = new GameState(game, model);
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                MethodInfo onTimer = typeof(Model).GetMethod("onTimer", BindingFlags.NonPublic | BindingFlags.Instance);
                Thread timer = new Thread(() => {
                    for (int spawn = 0; spawn < 1000; spawn++) {
                        onTimer.Invoke(model, new object[] { null });
                        Thread.Sleep(1);
                    }
                });
                timer.Start();
                while (timer.IsAlive) play.Draw(OnGame.Frame, batch);
                Assert.InRange(model.Balls.Count, 1000, 1010);
            });
        }

        [Fact]
        public void TiltSteersTheStickmanThroughTheDeadZoneAndDirectionRule() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                GameState play = new GameState(game, model);
                // Hands one reading straight to the handler, runs one update, and checks the
                // resulting speed and pose.
                Action<double, double, float, StickmanState> tilt = (x, y, speed, state) => {
                    play.AccelerometerReadingChanged(null, new AccelerometerReadingEventArgs(x, y, -1));
                    play.Update(OnGame.Frame);
                    Assert.Equal(speed, model.Stickman.Speed);
                    Assert.Equal(state, model.Stickman.State);
                };
                // A Y of 0.09 is too small to steer, so the stickman stands still.
                tilt(0, 0.09, 0, StickmanState.STAND);
                // A positive Y steers left at -10, and the same update moves the stickman from 400
                // to 390.
                tilt(0, 0.5, -10, StickmanState.LEFT);
                Assert.Equal(390, model.Stickman.Position.X);
                tilt(0, -0.5, 10, StickmanState.RIGHT);
                // With X at 0.5, the same Y of -0.5 now gives left, so X also enters the direction
                // rule.
                tilt(0.5, -0.5, -10, StickmanState.LEFT);
            });
        }

        [Fact]
        public void TheFirstTapOnPauseStopsTheRoundAndTheSecondResumesIt() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                GameState play = new GameState(game, model);
                Vector2 pause = OnGame.Field<Button>(play, "pauseBtn").Position;
                BallModel ball = new BallModel { Position = new Vector2(300, 100) };
                model.Balls.Add(ball);
                play.AccelerometerReadingChanged(null, new AccelerometerReadingEventArgs(0, 0.5, -1));
                // A press away from the pause button must not pause, and the stickman must still
                // be at 400 after that frame.
                OnGame.Touch(play, TouchLocationState.Pressed, new Vector2(10, 10));
                Assert.False(model.Paused);
                Assert.Equal(400, model.Stickman.Position.X);
                // A Pressed touch on the pause button pauses and shows its frame 1.
                OnGame.Touch(play, TouchLocationState.Pressed, pause);
                Assert.True(model.Paused);
                Assert.Equal(1, frameOf(play, "pauseBtn"));
                // While paused, an update leaves the ball where it was.
                Vector2 stopped = ball.Position;
                play.Update(OnGame.Frame);
                Assert.Equal(stopped, ball.Position);
                // The second press resumes the round, and the update in the same touch moves the
                // ball again.
                OnGame.Touch(play, TouchLocationState.Pressed, pause);
                Assert.False(model.Paused);
                Assert.Equal(0, frameOf(play, "pauseBtn"));
                Assert.NotEqual(stopped, ball.Position);
            });
        }

        [Fact]
        public void ABallOnTheStickmanKillsItAndOnceEveryBallHasLeftTheMenuReturns() {
            OnGame.Run(game => {
                Model model = OnGame.NewModel(game);
                StateManager manager = new StateManager(new GameState(game, model));
                // Just above the stickman, so the first update counts as a hit.
                BallModel ball = new BallModel { Position = model.Stickman.Position - new Vector2(0, 10) };
                model.Balls.Add(ball);
                int played = soundsPlayed();
                manager.Update(OnGame.Frame);
                Assert.Equal(StickmanState.DEAD, model.Stickman.State);
                // The death plays one sound.
                Assert.Equal(played + 1, soundsPlayed());
                // The round outlasts the death and goes on until every ball has gone.
                Assert.IsType<GameState>(manager.CurrentState);
                // Sending the last ball off ends the round. The high score stays 0, and the menu
                // returns with the stickman alive again and GameOver cleared.
                ball.Position = new Vector2(model.Bounds.Right + 100, 0);
                manager.Update(OnGame.Frame);
                Assert.Equal(0, model.HighScoreEasy);
                Assert.IsType<MainMenuState>(manager.CurrentState);
                Assert.True(model.Stickman.Alive);
                Assert.False(model.GameOver);
            });
        }
    }
}
