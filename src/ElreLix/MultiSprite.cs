/*
 * Draws one rectangle of a sprite sheet at a time, centered on the given position, mirrored when
 * FlipX is set and faded when disabled. Frames are listed in order by AddFrame or cut from a grid
 * by AddFrames, and FrameNum picks the one Draw uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ElreLix
{
    public class MultiSprite : BitSprite 
    {
        
        protected List<Rectangle> frames;
        protected int frameNum;
        public bool FlipX { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// A negative value or an empty list resets to frame zero; a value past the last frame is
        /// ignored and the current frame stays.
        /// </summary>
        public int FrameNum {
            set {
                if (value < 0 || frames.Count == 0) {
                    frameNum = 0;
                } else if (value < frames.Count) {
                    frameNum = value;
                }
            }
            get { return frameNum; }
        }
        public MultiSprite(Texture2D texture) : base(texture) {
            frames = new List<Rectangle>();
            Enabled = true;
        }

        public void AddFrame(Rectangle frame) {
            frames.Add(frame);
        }
        public void AddFrames(int frameWidth, int frameHeight,
                              int rows, int cols) {
            AddFrames(frameWidth, frameHeight, rows, cols, int.MaxValue);
        }
        public void AddFrames(int frameWidth, int frameHeight,
                              int rows, int cols, int maxFrames) {
            // Walks row by row, left to right, so with 5 columns frame 7 is at row 1, column 2;
            // maxFrames caps the total list size, counting frames already added.
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < cols; j++) {
                    if (frames.Count < maxFrames) {
                        AddFrame(new Rectangle(frameWidth*j, frameHeight*i, frameWidth, frameHeight));
                    }
                }
            }
        }
        
        public override void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            Color color = Color.White;
            // A disabled sprite is drawn with alpha 32 of 255.
            color.A = (byte)(Enabled ? 255 : 32);

            // An out-of-range frame number draws nothing.
            if (frameNum >= 0 && frames.Count > frameNum) {
                Rectangle frame = frames[frameNum];

                if (FlipX) {
                    spriteBatch.Draw(texture, position, 
                        frame, color, 0.0f, 
                        new Vector2(frame.Width / 2, frame.Height / 2), 
                        1.0f, SpriteEffects.FlipHorizontally, 0.0f);
                } else {
                    spriteBatch.Draw(texture, position, 
                        frame, color, 0.0f,
                        new Vector2(frame.Width / 2, frame.Height / 2), 
                        1.0f, SpriteEffects.None, 0.0f);
                }

            }

        }
    }
}
