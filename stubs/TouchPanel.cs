using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

// Stand-in for the phone's touch screen, which MonoGame's desktop build does not report: the
// mouse's left button is one touch, Pressed on the frame it goes down, Moved while it is held and
// Released on the frame it comes up. It is compiled into the game in place of MonoGame's own.
namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
        private static bool wasDown;

        // A test hands in the touch of the next GetState() here; the program never does.
        internal static TouchLocation? Next;

        public static TouchCollection GetState() {
            if (Next.HasValue) {
                TouchLocation touch = Next.Value;
                Next = null;
                return new TouchCollection(new[] { touch });
            }
            MouseState mouse = Mouse.GetState();
            bool down = mouse.LeftButton == ButtonState.Pressed;
            TouchLocationState state = down ? (wasDown ? TouchLocationState.Moved : TouchLocationState.Pressed)
                : (wasDown ? TouchLocationState.Released : TouchLocationState.Invalid);
            wasDown = down;
            if (state == TouchLocationState.Invalid) {
                return new TouchCollection(new TouchLocation[0]);
            }
            return new TouchCollection(new[] { new TouchLocation(0, state, new Vector2(mouse.X, mouse.Y)) });
        }
    }
}
