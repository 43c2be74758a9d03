using System;
using System.Threading;
using Microsoft.Xna.Framework.Input;

// Stand-in for the phone's tilt sensor. The left and right arrow keys tilt it by half a g about
// the phone's long axis (Y), so that the game's own arithmetic steers left and right; otherwise it
// reads level. As on the phone, readings come from a timer thread; one is sent when it changes.
namespace Microsoft.Devices.Sensors
{
    public class AccelerometerReadingEventArgs : EventArgs
    {
        public AccelerometerReadingEventArgs(double x, double y, double z) {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }

    public class AccelerometerFailedException : Exception
    {
    }

    public class Accelerometer
    {
        private Timer timer;
        private double lastY;

        public event EventHandler<AccelerometerReadingEventArgs> ReadingChanged;

        public void Start() {
            timer = new Timer(onTimer, null, 0, 20);
        }

        public void Stop() {
            timer.Dispose();
        }

        private void onTimer(object info) {
            KeyboardState keys = Keyboard.GetState();
            double y = (keys.IsKeyDown(Keys.Left) ? 0.5 : 0.0) - (keys.IsKeyDown(Keys.Right) ? 0.5 : 0.0);
            if (y != lastY) {
                lastY = y;
                ReadingChanged(this, new AccelerometerReadingEventArgs(0.0, y, -1.0));
            }
        }
    }
}
