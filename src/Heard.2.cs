/*
 * Plays a sound one player triggers on every other player's copy, placed at that player. Send
 * turns an asset id into its index in Assets.All and passes it through Net.Send with the sender's
 * client id and a loop length. FromPlayer takes those values and finds the controlled player with
 * that id, skipping the local player. It then picks a random clip and plays it from a new
 * AudioSource parented 1.4 m above him, with linear falloff out to the Sandevistan hear range. The
 * source's holder is then destroyed on a timer.
 */
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // When a player uses an ability, everyone else hears it - the dash, the stand call, the ring,
    // a weapon - played over that player and heavy with distance, so it comes from where he is.
    internal static class Heard
    {
        /// <summary>
        /// Linear scan that returns the first asset whose id matches, or -1 when none does.
        /// </summary>
        static int IndexOf(string assetId)
        {
            for (int i = 0; i < Assets.All.Length; i++) if (Assets.All[i].id == assetId) return i;
            return -1;
        }

        /// <summary>
        /// Sends the index rather than the id, so an unknown id or a null player sends nothing.
        /// </summary>
        public static void Send(PlayerControllerB me, string assetId, float loopFor = 0)
        {
            int index = IndexOf(assetId);
            if (me == null || index < 0)
                return;
            Net.Send(Net.Kind.Heard, index, (int)me.playerClientId, loopFor);
        }

        public static void FromPlayer(int assetIndex, int clientId, float loopFor)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || assetIndex < 0 || assetIndex >= Assets.All.Length)
                return;

            // If several controlled players share the id, the last one in the list wins.
            PlayerControllerB who = null;
            foreach (PlayerControllerB player in round.allPlayerScripts)
                if (player != null && (int)player.playerClientId == clientId && player.isPlayerControlled)
                    who = player;
            if (who == null)
                return;
            // The local player is skipped, so only the others hear it.
            if (GameNetworkManager.Instance != null && who == GameNetworkManager.Instance.localPlayerController)
                return;

            AudioClip[] clips = Content.Clips(Assets.All[assetIndex].@out);
            // Falls back to clips under the asset's id when the @out name yields none.
            if (clips.Length == 0)
                clips = Content.Clips(Assets.All[assetIndex].id);
            if (clips.Length == 0)
                return;
            AudioClip clip = clips[UnityEngine.Random.Range(0, clips.Length)];

            GameObject holder = new GameObject("ChromeCompany_Heard");
            holder.transform.SetParent(who.transform, false);
            holder.transform.localPosition = Vector3.up * 1.4f;
            AudioSource source = holder.AddComponent<AudioSource>();
            source.spatialBlend = 1;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.minDistance = 1;
            source.maxDistance = Abilities.Sandevistan.hearRange;
            source.dopplerLevel = 0;
            // The player's own mixer group, so it sits in the world like his footsteps do.
            if (who.movementAudio != null)
                source.outputAudioMixerGroup = who.movementAudio.outputAudioMixerGroup;
            // A positive loopFor loops the clip until the holder is destroyed, e.g. 2.5 s later;
            // otherwise the clip plays once and the holder goes 0.5 s after it ends.
            if (loopFor > 0)
            {
                source.clip = clip;
                source.loop = true;
                source.volume = 0.9f;
                source.Play();
                Object.Destroy(holder, loopFor);
            }
            else
            {
                source.PlayOneShot(clip, 0.9f);
                Object.Destroy(holder, clip.length + 0.5f);
            }
            // Counts sounds actually started, not messages received.
            Played++;
        }

        public static int Played;
    }
}
