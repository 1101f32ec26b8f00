// Stand-in for the Unity engine: the animator. It has no controller, so no layers or states of its
// own; the parameters, layer weights and states set on it are kept and read back.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate }
    public enum AnimatorUpdateMode { Normal }
    public enum AnimatorControllerParameterType { Bool = 4 }

    public sealed class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class Animator : Behaviour
    {
        // Layer names (a controller would give them; none is loaded here).
        internal readonly List<string> layers = new List<string>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        readonly Dictionary<int, int> states = new Dictionary<int, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }

        public int layerCount => layers.Count;
        public int GetLayerIndex(string layerName) => layers.IndexOf(layerName);
        public string GetLayerName(int layerIndex) => layers[layerIndex];
        public float GetLayerWeight(int layerIndex) => weights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f;
        public void SetLayerWeight(int layerIndex, float weight) => weights[layerIndex] = weight;

        public AnimatorControllerParameter[] parameters =>
            bools.Keys.Select(n => new AnimatorControllerParameter { name = n, type = AnimatorControllerParameterType.Bool }).ToArray();
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        /// <summary>
        /// Any name is stored here and then listed by parameters; Unity only sets a parameter that
        /// its controller defines and logs a warning for any other name.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// Does nothing in this stub; Unity clears the trigger so it no longer fires.
        /// </summary>
        public void ResetTrigger(string name) { }

        public static int StringToHash(string name) => (int)Crc.Of(Encoding.UTF8.GetBytes(name));
        /// <summary>
        /// Always false here; Unity reports whether that layer has the state.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) => false;
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer, float normalizedTime) => states[layer] = stateNameHash;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { shortNameHash = states.TryGetValue(layerIndex, out int h) ? h : 0 };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
    }

    internal static class Crc
    {
        // CRC-32 (the one PNG and zlib use).
        internal static uint Of(IEnumerable<byte> data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            return ~crc;
        }
    }
}
