/*
 * Runs one state at a time and forwards Update and Draw to it; switching points the new state's
 * Manager back here so the state can switch itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ElreLix;

namespace ElreLix {
    public class StateManager {
        
        State currentState;

        public StateManager(State state) {
            // The starting state must not be null, since ChangeState dereferences it.
            ChangeState(state);
        }

        public State CurrentState {
            get { return currentState; }
        }
        public void ChangeState(State state) {
            currentState = state;
            currentState.Manager = this;
        }

        public virtual void Update(GameTime gameTime) {
            currentState.Update(gameTime);
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
            currentState.Draw(gameTime, spriteBatch);
        }
    }
}
