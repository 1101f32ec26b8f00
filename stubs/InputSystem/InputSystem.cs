// Stand-in for the Unity engine's Input System (UnityEngine.InputSystem, .Controls, .LowLevel): one
// keyboard and one mouse. Key state comes in as the engine takes it, through
// InputSystem.QueueStateEvent(keyboard, new KeyboardState(keys)); a queued state takes effect at the
// next frame (UnityEngine.Time.frameCount), and a key that goes down then reads wasPressedThisFrame
// during exactly that frame. Nothing moves the mouse, so it reads zero and no button held.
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
        public static void QueueStateEvent(Keyboard device, KeyboardState state) => device.Queue(state);
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        readonly KeyControl[] keys = new KeyControl[(int)Key.OEM5 + 1];
        readonly List<(int frame, KeyboardState state)> queued = new List<(int, KeyboardState)>();

        public Keyboard()
        {
            for (int i = 0; i < keys.Length; i++) keys[i] = new KeyControl { keyCode = (Key)i, keyboard = this };
        }

        public KeyControl this[Key key] => keys[(int)key];
        public KeyControl aKey => this[Key.A];
        public KeyControl dKey => this[Key.D];
        public KeyControl sKey => this[Key.S];
        public KeyControl wKey => this[Key.W];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl leftCtrlKey => this[Key.LeftCtrl];

        internal void Queue(KeyboardState state) => queued.Add((Time.frameCount, state));

        // Applies, in order, the states queued before this frame; each took effect the frame after
        // it was queued.
        internal void Update()
        {
            int now = Time.frameCount;
            while (queued.Count > 0 && queued[0].frame < now)
            {
                var (frame, state) = queued[0];
                queued.RemoveAt(0);
                foreach (KeyControl k in keys)
                {
                    bool down = state.Get(k.keyCode);
                    if (down && !k.down) k.downFrame = frame + 1;
                    k.down = down;
                }
            }
        }
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control delta = new Vector2Control();
        public ButtonControl leftButton = new ButtonControl();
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
        internal Keyboard keyboard;
        internal bool down;
        internal int downFrame = -1;
        public bool isPressed { get { keyboard?.Update(); return down; } }
        public bool wasPressedThisFrame { get { keyboard?.Update(); return downFrame == Time.frameCount; } }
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
}
