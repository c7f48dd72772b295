// Stand-in for the InControl input library: the active device's Direction and Action1, which the
// host sets from its input.
namespace InControl
{
    public class TwoAxisInputControl
    {
        public float X, Y;
    }

    public class InputControl
    {
        public bool IsPressed;

        public static implicit operator bool(InputControl control) { return control.IsPressed; }
    }

    public class InputDevice
    {
        public readonly TwoAxisInputControl Direction = new TwoAxisInputControl();
        public readonly InputControl Action1 = new InputControl();
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; } = new InputDevice();
    }
}
