// Stand-in for the Unity engine: audio. Clips really hold their samples (Create/SetData/GetData);
// sources keep their settings and play silently (a playing source stops at the end of its clip).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }
    public enum AudioClipLoadType { DecompressOnLoad }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioSourceCurveType { CustomRolloff }
    public enum AudioReverbPreset { User = 27 }
    public enum FFTWindow { Blackman }

    public sealed class AudioClip : Object
    {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        // Samples from offsetSamples on; false for a clip whose samples were never given.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (this.data == null) return false;
            int start = offsetSamples * channels;
            // Copies only up to the end of the clip and leaves the rest of the buffer as it was;
            // Unity wraps around and fills the rest from the clip's start.
            Array.Copy(this.data, start, data, 0, Math.Min(data.Length, this.data.Length - start));
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            if (this.data == null) return false;
            int start = offsetSamples * channels;
            // Writes past the clip's end are dropped here; Unity wraps them around to the clip's
            // start.
            Array.Copy(data, 0, this.data, start, Math.Min(data.Length, this.data.Length - start));
            return true;
        }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>();
        readonly Dictionary<AudioSourceCurveType, AnimationCurve> curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();

        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public int priority { get; set; } = 128;
        public bool loop { get; set; }
        public bool mute { get; set; }
        /// <summary>
        /// Only stored in this stub, and nothing here starts the source because of it; Unity starts
        /// the clip by itself when this is true.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; }
        public float time { get; set; }
        public bool isPlaying => playing.Contains(this);

        public void Play() { time = 0f; playing.Add(this); }
        public void Stop() { playing.Remove(this); time = 0f; }
        /// <summary>
        /// Both overloads do nothing here; Unity plays the clip once on this source, alongside
        /// whatever it is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) => curves[type] = curve;
        // Nothing is heard, so the spectrum is silent.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);

        internal static void Advance(float dt)
        {
            if (AudioListener.pause) return;
            foreach (var s in new List<AudioSource>(playing))
            {
                s.time += dt;
                float length = s.clip == null ? 0f : s.clip.length;
                if (s == null || s.clip == null || (!s.loop && s.time >= length)) s.Stop();
                else if (s.loop && length > 0f) s.time %= length;
            }
        }
    }

    public class AudioListener : AudioBehaviour
    {
        public static bool pause { get; set; }
    }

    public sealed class AudioLowPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000f; }
    public sealed class AudioHighPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000f; }
    public sealed class AudioDistortionFilter : Behaviour { public float distortionLevel { get; set; } = 0.5f; }

    public sealed class AudioEchoFilter : Behaviour
    {
        public float delay { get; set; } = 500f;
        public float decayRatio { get; set; } = 0.5f;
        public float dryMix { get; set; } = 1f;
        public float wetMix { get; set; } = 1f;
    }

    public sealed class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
        public float dryLevel { get; set; }
        public float room { get; set; }
        public float roomHF { get; set; }
        public float roomLF { get; set; }
        public float decayTime { get; set; } = 1f;
        public float decayHFRatio { get; set; } = 0.5f;
        public float reflectionsLevel { get; set; } = -10000f;
        public float reflectionsDelay { get; set; }
        public float reverbLevel { get; set; }
        public float reverbDelay { get; set; } = 0.04f;
        public float hfReference { get; set; } = 5000f;
        public float lfReference { get; set; } = 250f;
        public float diffusion { get; set; } = 100f;
        public float density { get; set; } = 100f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
