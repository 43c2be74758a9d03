/*
 * Adds a hit test to a multi-frame sprite so it can act as a tappable button.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace ElreLix
{
    public class Button : MultiSprite
    {
        public Button(Texture2D texture) : base(texture) { }

        public bool hitTest(Vector2 point)
        {
            Rectangle frame = frames[frameNum];
            // The box is centred on Position and sized by the current frame, so a 100-wide frame
            // at X 90 accepts X from 40 to 139.
            Rectangle rect = new Rectangle((int)Position.X - frame.Width / 2, (int)Position.Y - frame.Height / 2, frame.Width, frame.Height);
            return rect.Contains((int)point.X, (int)point.Y);
        }
    }
}
