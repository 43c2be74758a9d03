extern alias stubs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using ElreLix;

namespace FallingBalls.Tests
{
    /// <summary>
    /// The graphics device belongs to the thread that made it, so every test that needs the game
    /// runs on this one thread, against one game started once as the program starts it.
    /// </summary>
    static class OnGame
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly List<FallingBalls> started = new List<FallingBalls>();
        static FallingBalls shared;

        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 30.0));

        static OnGame() {
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        public static void Run(Action<FallingBalls> test) {
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim()) {
                work.Add(() => {
                    try {
                        test(shared = shared ?? Start());
                    } catch (Exception e) {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            failure?.Throw();
        }

        /// <summary>
        /// Starts a game as the program does, up to its first frame. Each stays referenced, never
        /// disposed nor finalized: one game's teardown takes down the display that all share.
        /// </summary>
        public static FallingBalls Start() {
            FallingBalls game = new FallingBalls();
            started.Add(game);
            game.RunOneFrame();
            return game;
        }

        public static Model NewModel(Game game) {
            return new Model(game.GraphicsDevice.Viewport.Bounds);
        }

        /// <summary>Hands the state one touch, through the touch screen's stand-in, and one frame.</summary>
        public static void Touch(State state, TouchLocationState touchState, Vector2 position) {
            stubs::Microsoft.Xna.Framework.Input.Touch.TouchPanel.Next = new TouchLocation(1, touchState, position);
            state.Update(Frame);
        }

        public static T Field<T>(object owner, string name) {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }
}
