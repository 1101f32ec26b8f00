/*
 * Shows the bare arms only for the length of a gesture, on the same camera bone and head offset as
 * the mantis blades row. Act and TestHold start a role's clip and set until; Visible stays true
 * until that time. Tick advances the clip only while visible, and LateTick presents it only while
 * visible and the player is alive.
 */
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // The bare hands, shown for the length of a gesture.
    internal class Hands : FirstPersonRig
    {
        private float until;

        public bool Visible => Time.unscaledTime < until;

        public Hands(PlayerControllerB player, string viewModelName)
            : base(player, viewModelName, Weapons.MantisBlades.cameraBone, new Vector3(Weapons.MantisBlades.headX, Weapons.MantisBlades.headY, Weapons.MantisBlades.headZ)) { }

        public bool Act(string role)
        {
            AnimationsRow? anim = Anim(role);
            if (view == null || anim == null) return false;

            // Clip duration over speed, with speed floored at 0.01; a zero length is refused.
            float seconds = view.DurationOf(anim.Value.clip) / Mathf.Max(0.01f, anim.Value.speed);
            if (seconds <= 0f) return false;

            view.Play(anim.Value.clip, false, anim.Value.speed, 0f);
            until = Time.unscaledTime + seconds;
            ShowProps(role, seconds);
            return true;
        }

        public bool TestHold(string role, float fraction, float seconds)
        {
            AnimationsRow? anim = Anim(role);
            if (view == null || anim == null) return false;

            view.Play(anim.Value.clip, false, anim.Value.speed, 0f);
            // Starts partway through the clip, kept visible for the given seconds and played on
            // from there by Tick.
            view.Seek(fraction);
            until = Time.unscaledTime + seconds;
            ShowProps(role, seconds);
            return true;
        }

        public void Tick()
        {
            if (view != null && Visible) view.Advance(Time.unscaledDeltaTime);
        }

        public void LateTick()
        {
            Present(Visible && !player.isPlayerDead);
        }
    }
}
