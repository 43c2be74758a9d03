/*
 * Steps a frame-based sprite through its frames on elapsed game time, wrapping to frame zero after
 * the last.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ElreLix
{
    public class AnimatedSprite :MultiSprite
    {
        private int timeSinceLastUpdate;
        public int MillisPerFrame { set; get; }
        public AnimatedSprite(Texture2D texture) : base(texture) {
            timeSinceLastUpdate = 0;
            MillisPerFrame = 33;
        }

        public override void Update(GameTime gameTime) {
            timeSinceLastUpdate += gameTime.ElapsedGameTime.Milliseconds;
            if (timeSinceLastUpdate >= MillisPerFrame) {
                // Subtracting keeps the overflow: 40 ms against 33 per frame moves one frame and
                // carries 7 ms into the next Update.
                timeSinceLastUpdate -= MillisPerFrame;
                frameNum++;
                if (frameNum >= frames.Count) {
                    frameNum = 0;
                }
            }
        }        
    }
}
