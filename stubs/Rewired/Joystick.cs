// Stand-in for Rewired: a joystick and its vibration motors' state (none is connected here).
namespace Rewired
{
    public class Joystick
    {
        readonly float[] _motorLevels = new float[2];

        public bool supportsVibration => true;

        public int vibrationMotorCount => _motorLevels.Length;

        public void SetVibration(int motorIndex, float motorLevel, float duration) => _motorLevels[motorIndex] = motorLevel;
    }
}
