/*
 * Draws a whole texture centered on a position: the offset, set once from the texture's size,
 * shifts the top-left corner back by half the width and height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ElreLix
{
    public class BitSprite 
    {
        protected Texture2D texture;
        protected Vector2 offset;
        public Vector2 Position { get; set; }
        public BitSprite(Texture2D texture) {
            this.texture = texture;
            // Integer halves truncate, so a texture 31 pixels wide gives an X offset of -15.
            offset = new Vector2(-texture.Width/2, -texture.Height/2);
        }

        public virtual void Update(GameTime gameTime) {
        }
        public void Draw(SpriteBatch spriteBatch) {
            Draw(spriteBatch, Position);
        }
        public virtual void Draw(SpriteBatch spriteBatch, Vector2 position) {
            spriteBatch.Draw(texture, position+offset, Color.White);
        }

    }
}
