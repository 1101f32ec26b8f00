// Stand-in for the engine: the audio mixer group an AudioSource plays through (inert).
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
