using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // First-person hands, shown while one of their animations plays.
    internal class Hands : FirstPersonRig
    {
        private float until;

        /// <summary>
        /// Unscaled time, so a changed timescale doesn't stretch or cut the showing.
        /// </summary>
        public bool Visible { get { return Time.unscaledTime < until; } }

        public Hands(PlayerControllerB player, string viewModelName) : base(player, viewModelName,
            Sheets.Weapons.MantisBlades.cameraBone,
            new Vector3(Sheets.Weapons.MantisBlades.headX, Sheets.Weapons.MantisBlades.headY, Sheets.Weapons.MantisBlades.headZ))
        { }

        // Plays a role's clip once and keeps the hands shown for as long as it lasts.
        public bool Act(string role)
        {
            Sheets.AnimationsRow? row = Anim(role);
            if (view == null || row == null) return false;

            // Shown time is the clip length over its speed, e.g. a 1.2 s clip at speed 2 shows for
            // 0.6 s. Speed is floored at 0.01 so a zero speed can't divide by zero.
            float length = view.DurationOf(row.Value.clip) / Mathf.Max(0.01f, row.Value.speed);
            // A clip with no length is refused rather than shown for no time.
            if (length <= 0f) return false;

            view.Play(row.Value.clip, false, row.Value.speed, 0f);
            until = Time.unscaledTime + length;
            ShowProps(role, length);
            return true;
        }

        // Holds the chosen frame of a role still in its file's own pose, for framing clips to edit.
        public bool TestHold(string role, float fraction, float seconds)
        {
            Sheets.AnimationsRow? row = Anim(role);
            if (view == null || row == null) return false;

            view.Play(row.Value.clip, false, row.Value.speed, 0f);
            // Seek comes after Play, so it positions the clip just started.
            view.Seek(fraction);
            until = Time.unscaledTime + seconds;
            ShowProps(role, seconds);
            return true;
        }

        public void Tick()
        {
            // The view is advanced by hand with unscaled time, and only while shown.
            if (view != null && Visible) view.Advance(Time.unscaledDeltaTime);
        }

        public void LateTick()
        {
            // Death hides the hands even in the middle of a clip.
            Present(Visible && !player.isPlayerDead);
        }
    }
}
