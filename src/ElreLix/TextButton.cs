/*
 * Draws a string aligned around a point and tests taps against the same aligned box. The string's
 * measured size is kept in step with the text, so hitTest and Draw apply matching offsets.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
namespace ElreLix
{
    public class TextButton
    {
        private string text;
        private SpriteFont font;
        private Vector2 size;

        public Vector2 Position { get; set; }
        public Color TextColor { get; set; }
        public AlignmentType HAlignment { get; set; }
        public AlignmentType VAlignment { get; set; }
        public string Text
        {
            get { return text; }
            set { text = value;
                  // Re-measuring here keeps hitTest and Draw in step whenever the text changes,
                  // and it needs font to be set already.
                  size = font.MeasureString(text); }
        }

        public TextButton(SpriteFont font, string text)
        {
            // font must be assigned before Text, because the Text setter measures with it.
            this.font = font;
            Text = text;
            size = font.MeasureString(text);
            TextColor = Color.Black;
            HAlignment = AlignmentType.CENTER;
            VAlignment = AlignmentType.MIDDLE;
        }

        public bool hitTest(Vector2 point)
        {
            int X = (int)Position.X, Y = (int)Position.Y;
            // Only CENTER and RIGHT shift X, and only MIDDLE and BOTTOM shift Y; any other value
            // leaves that edge at Position. A size of 80x20 at (100,50), centred and
            // middle-aligned, gives a box starting at (60,40).
            if (HAlignment == AlignmentType.CENTER) X -= (int)size.X / 2;
            else if (HAlignment == AlignmentType.RIGHT) X -= (int)size.X;
            if (VAlignment == AlignmentType.MIDDLE) Y -= (int)size.Y / 2;
            else if (VAlignment == AlignmentType.BOTTOM) Y -= (int)size.Y;
            Rectangle rect = new Rectangle(X, Y, (int)size.X, (int)size.Y);
            return rect.Contains((int)point.X, (int)point.Y);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, Position);
        }

        public virtual void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            Vector2 pos = position;
            if (HAlignment == AlignmentType.CENTER) pos.X = pos.X - size.X / 2;
            else if (HAlignment == AlignmentType.RIGHT) pos.X = pos.X - size.X;
            if (VAlignment == AlignmentType.MIDDLE) pos.Y = pos.Y - size.Y / 2;
            else if (VAlignment == AlignmentType.BOTTOM) pos.Y = pos.Y - size.Y;
            // Needs a SpriteBatch on which Begin has already been called.
            spriteBatch.DrawString(font, Text, pos, TextColor);
        }

    }
    public enum AlignmentType { LEFT, RIGHT, CENTER, TOP, MIDDLE, BOTTOM }
}
