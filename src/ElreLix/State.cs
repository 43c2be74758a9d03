/*
 * Base for a game screen: holds the game and the manager that runs it, with empty Update and Draw
 * for subclasses to override.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ElreLix;


namespace ElreLix {
    public class State {

        protected Game game;
        public StateManager Manager { set; get; }

        public State(Game game) {
            this.game = game;
        }

        public virtual void Update(GameTime gameTime) {

        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch) {

        }
    }
}
