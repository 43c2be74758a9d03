/*
 * Checks the ElreLix sprite classes on the shared game's graphics device. It covers how
 * MultiSprite lays out frames cut from a sheet and clamps FrameNum, and how AnimatedSprite
 * advances frames as elapsed time builds up. It also covers where Button and TextButton report a
 * hit. Each test runs through OnGame.Run, because a texture needs the device and so the thread
 * that made it. Private state is read by reflection through OnGame.Field.
 */
using System;
using System.Collections.Generic;
using ElreLix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace FallingBalls.Tests
{
    public class ElreLixTests
    {
        [Fact]
        public void AddFramesFillsRowByRowUpToTheCapAndFrameNumStaysOnAFrame() {
            OnGame.Run(game => {
                MultiSprite balls = new MultiSprite(new Texture2D(game.GraphicsDevice, 1000, 800));
                // With no frames yet, any FrameNum reads back as 0.
                balls.FrameNum = 2;
                Assert.Equal(0, balls.FrameNum);
                balls.AddFrame(new Rectangle(0, 0, 1, 1));
                // On a 1000-wide sheet the 200 by 200 cells follow the one 1 by 1 frame five to a
                // row (x 0 to 800). The list is expected to stop at 17 frames in all, so 16 cells
                // are added and the last one sits at row 3, y 600.
                balls.AddFrames(200, 200, 4, 5, 17);
                List<Rectangle> frames = OnGame.Field<List<Rectangle>>(balls, "frames");
                Assert.Equal(17, frames.Count);
                Assert.Equal(new Rectangle(800, 0, 200, 200), frames[5]);
                Assert.Equal(new Rectangle(0, 200, 200, 200), frames[6]);
                Assert.Equal(new Rectangle(0, 600, 200, 200), frames[16]);
                // A value past the last index keeps the last valid one, 16, and a negative value
                // gives 0.
                balls.FrameNum = 16;
                balls.FrameNum = 17;
                Assert.Equal(16, balls.FrameNum);
                balls.FrameNum = -1;
                Assert.Equal(0, balls.FrameNum);
            });
        }

        [Fact]
        public void AnAnimatedSpriteStepsOnceItsTimeHasBuiltUpAndWrapsAfterTheLast() {
            OnGame.Run(game => {
                AnimatedSprite stickman = new AnimatedSprite(new Texture2D(game.GraphicsDevice, 60, 40));
                stickman.AddFrames(30, 40, 1, 2);
                // Steps come on the 2nd, 4th and 5th updates of 20 ms each. So a step needs more
                // than 20 ms built up, and the leftover time must carry over, or the 5th update
                // could not step again right after the 4th. After frame 1 the index wraps to 0.
                GameTime twentyMillis = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
                List<int> frames = new List<int>();
                for (int i = 0; i < 5; i++) {
                    stickman.Update(twentyMillis);
                    frames.Add(stickman.FrameNum);
                }
                Assert.Equal(new[] { 0, 1, 1, 0, 1 }, frames);
            });
        }

        [Fact]
        public void AButtonIsHitWithinItsCurrentFrameAroundItsCentre() {
            OnGame.Run(game => {
                Button pause = new Button(new Texture2D(game.GraphicsDevice, 100, 60));
                pause.AddFrames(50, 60, 1, 2);
                pause.AddFrame(new Rectangle(0, 0, 10, 10));
                pause.Position = new Vector2(100, 100);
                // Position is the centre of the 50 by 60 frame, so the hit area spans x 75 to 124
                // and y 70 to 129. These checks probe both inclusive corners and the first pixels
                // outside on the right and at the top.
                Assert.True(pause.hitTest(new Vector2(75, 70)));
                Assert.True(pause.hitTest(new Vector2(124, 129)));
                Assert.False(pause.hitTest(new Vector2(125, 100)));
                Assert.False(pause.hitTest(new Vector2(100, 69)));
                // Frame 2 is only 10 by 10, so (75,70) now falls outside: the hit area follows the
                // current frame's size.
                pause.FrameNum = 2;
                Assert.False(pause.hitTest(new Vector2(75, 70)));
            });
        }

        [Fact]
        public void ATextButtonIsHitWhereItsAlignmentPlacesIt() {
            OnGame.Run(game => {
                SpriteFont arial = game.Content.Load<SpriteFont>("Arial");
                TextButton text = new TextButton(arial, "Play");
                // The text given to the constructor is replaced, so the hit area must follow the
                // new text's measured size.
                text.Text = "High Score";
                text.Position = new Vector2(400, 200);
                Vector2 size = arial.MeasureString("High Score");
                int width = (int)size.X, height = (int)size.Y;
                // For each alignment the expected top-left corner is the position shifted by none,
                // half or all of the measured size. For example, CENTER with MIDDLE gives (400 -
                // width/2, 200 - height/2) with integer halves.
                foreach (var (h, left) in new[] { (AlignmentType.LEFT, 400), (AlignmentType.CENTER, 400 - width / 2), (AlignmentType.RIGHT, 400 - width) }) {
                    foreach (var (v, top) in new[] { (AlignmentType.TOP, 200), (AlignmentType.MIDDLE, 200 - height / 2), (AlignmentType.BOTTOM, 200 - height) }) {
                        text.HAlignment = h;
                        text.VAlignment = v;
                        // The box includes its top-left pixel and the pixel at width-1, height-1.
                        // It excludes one pixel to the left and the row just below.
                        Assert.True(text.hitTest(new Vector2(left, top)));
                        Assert.True(text.hitTest(new Vector2(left + width - 1, top + height - 1)));
                        Assert.False(text.hitTest(new Vector2(left - 1, top)));
                        Assert.False(text.hitTest(new Vector2(left, top + height)));
                    }
                }
            });
        }
    }
}
