// Stand-in for Rewired: a player's actions, answered from the host's input (Rewired.InputHost).
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        internal Player() { }

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public float GetAxis(string actionName) => InputHost.Axis(actionName);

        public bool GetButtonDown(string actionName) => InputHost.Down(actionName);

        public bool GetButtonUp(string actionName) => InputHost.Up(actionName);

        // No joystick is connected.
        public sealed class ControllerHelper
        {
            internal ControllerHelper() { }

            public IList<Joystick> Joysticks { get; } = new Joystick[0];

            public int joystickCount => Joysticks.Count;
        }
    }
}
