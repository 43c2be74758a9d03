/*
 * Shows the splash image full-screen from the top-left corner until a new touch arrives, then
 * hands the shared model to a new main menu state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;


using ElreLix;

namespace FallingBalls.States
{
    class SplashState : ElreLix.State
    {
        
        Model model;
        Texture2D splash;

        public SplashState(FallingBalls game, Model model):base(game) {
            this.model = model;
            splash = game.Content.Load<Texture2D>("splash");
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
            TouchCollection touches = TouchPanel.GetState();
            // Each pressed touch in the same frame creates and switches to another menu state; the
            // last one stays current.
            foreach (TouchLocation touch in touches) {
                if (touch.State == TouchLocationState.Pressed) {
                    Manager.ChangeState(new MainMenuState(game, model));
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
            spriteBatch.Begin();
            spriteBatch.Draw(splash, new Vector2(0, 0), Color.White);
            spriteBatch.End();
            base.Draw(gameTime, spriteBatch);
        }
    }
}
