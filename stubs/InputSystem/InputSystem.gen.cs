// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace UnityEngine.InputSystem.Controls
{
    public partial class ButtonControl
    {
        public bool isPressed;
        public bool wasPressedThisFrame;
    }
    public partial class Vector2Control
    {
        public global::UnityEngine.Vector2 ReadValue() { return default; }
    }
}
namespace UnityEngine.InputSystem
{
    public partial class InputAction
    {
        public partial struct CallbackContext
        {
        }
    }
    public partial class InputSystem
    {
        public static void QueueStateEvent(global::UnityEngine.InputSystem.Keyboard a0, global::UnityEngine.InputSystem.LowLevel.KeyboardState a1) {  }
    }
    public enum Key { A, Backspace, C, Comma, D, Digit0, Digit7, Digit8, Digit9, I, J, K, L, LeftAlt, LeftBracket, LeftShift, M, Minus, None, O, Period, R, RightAlt, RightBracket, RightShift, S, Space, U, V, W, X, Z }
    public partial class Keyboard
    {
        public object aKey;
        public static global::UnityEngine.InputSystem.Keyboard current;
        public object dKey;
        public object leftCtrlKey;
        public object sKey;
        public object spaceKey;
        public object wKey;
    }
    public partial class Mouse
    {
        public static global::UnityEngine.InputSystem.Mouse current;
        public global::UnityEngine.InputSystem.Controls.Vector2Control delta;
        public global::UnityEngine.InputSystem.Controls.ButtonControl leftButton;
    }
}
namespace UnityEngine.InputSystem.LowLevel
{
    public partial struct KeyboardState
    {
    }
}
