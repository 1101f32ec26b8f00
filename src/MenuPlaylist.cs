using System.Collections.Generic;
using ChromeCompany.Sheets;
using UnityEngine;

namespace ChromeCompany
{
    // Plays the main menu's tracks one after another; a single track loops.
    internal class MenuPlaylist : MonoBehaviour
    {
        private AudioSource source;
        private List<AudioClip> tracks;
        private AudioClip vanilla;
        private float lastTime;

        public void Begin(AudioSource source, List<AudioClip> tracks, AudioClip vanilla)
        {
            this.source = source; this.tracks = tracks; this.vanilla = vanilla;
        }

        private void Update()
        {
            if (source == null || tracks == null) return;
            // The game's own menu music took the source over: start the first
            // track again.
            if (source.clip == vanilla && vanilla != null && source.isPlaying) Play(0);
            int i = tracks.IndexOf(source.clip);
            if (i < 0) return;
            // One track loops on its own; with more, looping is off so each one ends and the next
            // can start.
            source.loop = tracks.Count == 1;
            source.volume = Sheets.Music.MainMenu.volume;
            // The last playing time is kept, because after a stop the source's time no longer
            // shows where the track reached.
            if (source.isPlaying) { lastTime = source.time; return; }
            // Stopped at its end: move on to the next track.
            if (source.clip.length > 1f && lastTime > source.clip.length - 0.5f) Play((i + 1) % tracks.Count);
        }

        private void Play(int index)
        {
            lastTime = 0f;
            source.clip = tracks[index];
            source.Play();
        }
    }
}
