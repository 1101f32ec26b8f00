/*
 * Send turns an asset id into its catalogue index and sends it with the sender's client id, loop
 * time and volume. FromPlayer runs on receipt: it finds that player, skips the local one, picks a
 * random clip and plays it from a temporary object 1.4 units above the player. That object is
 * destroyed once the sound is done.
 */
using GameNetcodeStuff;
using System.Linq;
using UnityEngine;

namespace ChromeCompany
{
    // Plays a sound from the asset catalogue at a player's head for everyone else, sent over the network.
    internal static class Heard
    {
        public static int Played;   // sounds played so far

        /// <summary>
        /// This is a linear scan that returns the first match or -1. The index is sent instead of
        /// the id, so both ends need the catalogue in the same order.
        /// </summary>
        private static int IndexOf(string assetId)
        {
            var all = Sheets.Assets.All;
            for (int i = 0; i < all.Length; i++) if (all[i].id == assetId) return i;
            return -1;
        }

        public static void Send(PlayerControllerB me, string assetId, float loopFor = 0f, float volume = 0f)
        {
            int index = IndexOf(assetId);
            if (me == null || index < 0) return;
            // Volume rides in the vector's x; 0 means the receiver uses its default of 0.9.
            Net.Send(Net.Kind.ConstantNoise, index, (int)me.playerClientId, loopFor, new Vector3(volume, 0f, 0f));
        }

        public static void FromPlayer(int assetIndex, int clientId, float loopFor, float volume = 0f)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || assetIndex < 0 || assetIndex >= Sheets.Assets.All.Length) return;

            PlayerControllerB from = null;
            foreach (PlayerControllerB p in round.allPlayerScripts)
                if (p != null && (int)p.playerClientId == clientId && p.isPlayerControlled) from = p;
            if (from == null || (GameNetworkManager.Instance != null && from == GameNetworkManager.Instance.localPlayerController)) return;

            AudioClip[] clips = Content.Clips(Sheets.Assets.All[assetIndex].@out);
            // When the asset's output name has no clips, the raw id is tried as a fallback.
            if (clips.Length == 0) clips = Content.Clips(Sheets.Assets.All[assetIndex].id);
            if (clips.Length == 0) return;
            AudioClip clip = clips[Random.Range(0, clips.Length)];

            GameObject made = new GameObject("ChromeCompany_Heard");
            made.transform.SetParent(from.transform, false);
            made.transform.localPosition = Vector3.up * 1.4f;

            AudioSource source = made.AddComponent<AudioSource>();
            source.spatialBlend = 1f;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.minDistance = 1f;
            // Volume falls linearly from 1 unit out to the Sandevistan hear range.
            source.maxDistance = Sheets.Abilities.Sandevistan.hearRange;
            source.dopplerLevel = 0f;
            if (from.movementAudio != null) source.outputAudioMixerGroup = from.movementAudio.outputAudioMixerGroup;
            float max = volume > 0f ? volume : 0.9f;

            if (loopFor > 0f)
            {   // looped until the object is destroyed after loopFor seconds
                source.clip = clip;
                source.loop = true;
                source.volume = max;
                source.Play();
                Object.Destroy(made, loopFor);
            }
            else
            {
                source.PlayOneShot(clip, max);
                // The object is kept half a second past the clip, so a 2 s clip frees it after 2.5
                // s.
                Object.Destroy(made, clip.length + 0.5f);
            }
            Played++;
        }
    }
}
