// Stand-in for the Unity engine's Input System (UnityEngine.InputSystem, .Controls, .LowLevel): one
// keyboard and one mouse. Key and button state comes in as the engine takes it, through
// InputSystem.QueueStateEvent(keyboard, new KeyboardState(keys)) or (mouse, new MouseState { buttons });
// a queued state takes effect at the next frame (UnityEngine.Time.frameCount), and a key or button that
// goes down then reads wasPressedThisFrame during exactly that frame. Nothing moves the mouse.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
    // The engine's key names and numbers; users type these names in the settings file.
    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash,
        LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu,
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End,
        Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
        NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        OEM1, OEM2, OEM3, OEM4, OEM5,
    }

    public static class InputSystem
    {
        public static void QueueStateEvent<TState>(InputDevice device, TState state) where TState : struct => device.Queue(state);
    }

    public abstract class InputDevice
    {
        readonly List<(int frame, object state)> queued = new List<(int, object)>();

        internal void Queue(object state) => queued.Add((Time.frameCount, state));

        // Applies, in order, the states queued before this frame; each took effect the frame after
        // it was queued.
        internal void Update()
        {
            int now = Time.frameCount;
            while (queued.Count > 0 && queued[0].frame < now)
            {
                var (frame, state) = queued[0];
                queued.RemoveAt(0);
                Apply(state, frame + 1);
            }
        }

        protected abstract void Apply(object state, int frame);

        protected static void Set(ButtonControl button, bool down, int frame)
        {
            if (down && !button.down) button.downFrame = frame;
            button.down = down;
        }
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; } = new Keyboard();
        readonly KeyControl[] keys = new KeyControl[(int)Key.OEM5 + 1];

        public Keyboard()
        {
            for (int i = 0; i < keys.Length; i++) keys[i] = new KeyControl { keyCode = (Key)i, device = this };
        }

        public KeyControl this[Key key] => keys[(int)key];
        public KeyControl aKey => this[Key.A];
        public KeyControl dKey => this[Key.D];
        public KeyControl sKey => this[Key.S];
        public KeyControl wKey => this[Key.W];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl leftCtrlKey => this[Key.LeftCtrl];

        protected override void Apply(object state, int frame)
        {
            foreach (KeyControl k in keys) Set(k, ((KeyboardState)state).Get(k.keyCode), frame);
        }
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control delta = new Vector2Control();
        public ButtonControl leftButton;

        public Mouse() { leftButton = new ButtonControl { device = this }; }

        protected override void Apply(object state, int frame) => Set(leftButton, (((MouseState)state).buttons & 1) != 0, frame);
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;
            /// <summary>The engine's side: the value the action's control read (a wheel's notches...).</summary>
            public CallbackContext(object value) { this.value = value; }
            public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        internal InputDevice device;
        internal bool down;
        internal int downFrame = -1;
        public bool isPressed { get { device?.Update(); return down; } }
        public bool wasPressedThisFrame { get { device?.Update(); return downFrame == Time.frameCount; } }
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode;
    }

    public class Vector2Control
    {
        public Vector2 ReadValue() => default;
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    // Which keys are down, one bit a key.
    public struct KeyboardState
    {
        ulong low, high;

        public KeyboardState(params Key[] pressed)
        {
            low = high = 0;
            foreach (Key k in pressed) Set(k, true);
        }

        internal bool Get(Key key) => (((int)key < 64 ? low >> (int)key : high >> ((int)key - 64)) & 1) != 0;

        void Set(Key key, bool down)
        {
            ulong bit = 1UL << ((int)key & 63);
            if ((int)key < 64) low = down ? low | bit : low & ~bit;
            else high = down ? high | bit : high & ~bit;
        }
    }

    // Which mouse buttons are down, one bit a button (the left one first).
    public struct MouseState
    {
        public ushort buttons;
    }
}
