/*
 * Plays a one-off gunshot at a world position. It spawns a temporary speaker with a 3D AudioSource
 * and plays a random clip from Content.Clips. If a listener exists and muffling is on, it adds a
 * low-pass filter that is set much lower when a line cast to the listener hits something.
 * Positions counted as indoors also get a reverb filter tuned from the sheet row. The speaker
 * destroys itself after the clip plus any reverb tail, and every played shot updates the public
 * counters and the Last summary.
 */
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Gunshot playback: anything below y -80 counts as indoors and gets a
    // reverb tail from the Gunshots sheet row; shots heard through a wall are
    // low-passed, harder the farther away they are.
    internal static class Acoustics
    {
        static AcousticsRow Row => ChromeCompany.Sheets.Acoustics.Gunshots;

        /// <summary>
        /// ShotAt increments these counters and overwrites Last once for every shot that actually
        /// plays.
        /// </summary>
        public static int Shots, Muffled, Indoors; public static string Last = "none";

        public static bool InsideAt(Vector3 at) => at.y < -80f;

        /// <summary>
        /// This value is added to the speaker's lifetime so an indoor reverb tail is not cut off;
        /// outdoors it adds nothing.
        /// </summary>
        public static float Tail(bool inside) => inside ? Row.inDecay : 0f;

        public static void Echo(GameObject speaker, bool inside)
        {
            // Echo reuses a filter that is already on the object, so calling it twice does not
            // stack filters; outdoors the filter is only disabled and keeps its old settings.
            var filter = speaker.GetComponent<AudioReverbFilter>()
                ?? speaker.AddComponent<AudioReverbFilter>();
            filter.enabled = inside;
            if (!inside) return;
            filter.reverbPreset = AudioReverbPreset.User;
            // Only room, decay time and reverb level come from the sheet row; every other reverb
            // parameter is fixed here.
            filter.dryLevel = 0f;
            filter.room = Row.inRoom;
            filter.roomHF = -400f;
            filter.roomLF = 0f;
            filter.decayTime = Row.inDecay;
            filter.decayHFRatio = 0.7f;
            filter.reflectionsLevel = -1500f;
            filter.reflectionsDelay = 0.01f;
            filter.reverbLevel = Row.inReverb;
            filter.reverbDelay = 0.02f;
            filter.hfReference = 5000f;
            filter.lfReference = 250f;
            filter.diffusion = 100f;
            filter.density = 100f;
        }

        /// <summary>
        /// By default muffling is on and there is no bass cut; assetId, gain and bassCut go
        /// straight to Content.Clips.
        /// </summary>
        public static void ShotAt(Vector3 at, string assetId, float reach, float gain)
            => ShotAt(at, assetId, reach, gain, true);
        public static void ShotAt(Vector3 at, string assetId, float reach, float gain, bool muffle)
            => ShotAt(at, assetId, reach, gain, muffle, 0f);
        public static void ShotAt(Vector3 at, string assetId, float reach, float gain, bool muffle, float bassCut)
        {
            var clips = Content.Clips(assetId, gain, bassCut);
            // When there are no clips, nothing is created, played or counted.
            if (clips.Length == 0) return;
            bool inside = InsideAt(at);
            var speaker = new GameObject("ChromeCompany_Shot"); speaker.transform.position = at;
            var source = speaker.AddComponent<AudioSource>();
            source.spatialBlend = 1f; source.rolloffMode = AudioRolloffMode.Linear;
            // Linear rolloff from 3 m out to reach means reach is the distance at which the shot
            // fades to silence.
            source.minDistance = 3f; source.maxDistance = reach; source.dopplerLevel = 0f;
            var listener = StartOfRound.Instance != null && StartOfRound.Instance.audioListener != null
                ? StartOfRound.Instance.audioListener.transform : null;
            var me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // The shot is routed through the local player's movement audio mixer group so it is
            // mixed with that group.
            if (me != null && me.movementAudio != null) source.outputAudioMixerGroup = me.movementAudio.outputAudioMixerGroup;
            float volume = 1f;
            var clip = clips[Random.Range(0, clips.Length)];
            bool blocked = false;
            // Without a listener, or with muffle off, no low-pass filter is added and the shot
            // counts as in the open.
            if (listener != null && muffle)
            {
                blocked = Physics.Linecast(at, listener.position, 256, QueryTriggerInteraction.Ignore);
                var low = speaker.AddComponent<AudioLowPassFilter>();
                // Behind a wall, the cutoff is 2500 divided by the distance over half the reach,
                // clamped to 900–4000. With reach 100: at 50 m the cutoff is 2500, at 10 m it is
                // 4000, and at 200 m it is 900.
                low.cutoffFrequency = blocked ? Mathf.Clamp(2500f / Mathf.Max(0.01f, Vector3.Distance(listener.position, at) / (reach / 2f)), 900f, 4000f) : 10000f;
                if (blocked) Muffled++;
                // If adding OccludeAudio fails, the error is only logged and the shot still plays.
                try { speaker.AddComponent<OccludeAudio>(); }
                catch (System.Exception exception) { Plugin.Log.LogWarning("Shot muffling: " + exception.Message); }
            }
            Echo(speaker, inside);
            source.PlayOneShot(clip, volume); Shots++; if (inside) Indoors++;
            Last = assetId + (inside ? ", indoors" : ", outdoors") + (blocked ? ", behind a wall" : ", in the open");
            // The extra half second is a margin after the clip and tail before the speaker is
            // removed.
            Object.Destroy(speaker, clip.length + Tail(inside) + 0.5f);
        }
    }
}
