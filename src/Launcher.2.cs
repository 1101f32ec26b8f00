using System.Linq;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany {
    /// <summary>
    /// The shoulder rocket launcher: a first-person arm that plays its fire clip, launches a rocket
    /// at the clip's hit point, and then has to cool down before it can fire again.
    /// </summary>
    internal class Launcher : FirstPersonRig {
        private enum State { Hidden, Firing, Lowering }

        /// <summary>The layers the aiming ray and the rocket's sweep collide with.</summary>
        internal const int HitMask = 1084754248;

        /// <summary>
        /// The lower clip is left empty, so after firing the arm goes straight back to Hidden and
        /// the Lowering state is not entered.
        /// </summary>
        private readonly AnimationsRow? fire, lower;
        private readonly Transform muzzle;
        private State state = State.Hidden;
        private bool launched, loweredSound;
        private float readyAt, holdUntil;

        private static LaunchersRow Row => Launchers.ProjectileLauncher;

        /// <summary>Shown while firing or lowering, and while a test hold lasts.</summary>
        public bool Visible => state != State.Hidden || Time.unscaledTime < holdUntil;
        /// <summary>
        /// Game time is used here, so the cooldown pauses with the game while the animation runs on
        /// unscaled time.
        /// </summary>
        public bool Ready => Time.time >= readyAt;

        /// <summary>1 when loaded, rising to 1 again as the cooldown passes, for the hold to show.</summary>
        public float CooldownFraction =>
            Ready ? 1f : 1f - Mathf.Clamp01((readyAt - Time.time) / Mathf.Max(0.01f, Row.cooldown));
        public string StateName => state.ToString() + " " + ClipName;
        public int Fired;

        public Launcher(GameNetcodeStuff.PlayerControllerB player)
            : base(player, Row.viewmodel, Row.cameraBone, new Vector3(Row.headX, Row.headY, Row.headZ)) {
            fire = Anim("fire");
            lower = null;
            muzzle = view != null ? view.Bone(Row.muzzleBone) : null;
        }

        /// <summary>Fires when the arm is idle, the cooldown has passed, the hands are free and the
        /// player is alive.</summary>
        public bool TryFire() {
            if (state != State.Hidden || !Ready || !HandsFree || player.isPlayerDead) return false;
            // The cooldown starts at the trigger, not at the launch, so the clip's length counts
            // toward it.
            readyAt = Time.time + Row.cooldown;
            launched = false;
            loweredSound = false;
            PlaySound(Row.sndEquip, 0.9f * Sheets.Acoustics.Gunshots.handling);
            // Without an arm model or a fire clip the rocket leaves at once and the state stays
            // Hidden.
            if (view == null || !fire.HasValue) { Launch(); return true; }
            view.SetVisible(Row.ammoPart, true);
            PlayClip(fire);
            state = State.Firing;
            return true;
        }

        /// <summary>
        /// Shows the fire clip from the given fraction for the given number of seconds without firing,
        /// for checking the arm's pose.
        /// </summary>
        public bool TestHold(float fraction, float seconds) {
            if (view == null || !fire.HasValue) return false;
            view.SetVisible(Row.ammoPart, true);
            PlayClip(fire);
            view.Seek(fraction);
            holdUntil = Time.unscaledTime + seconds;
            return true;
        }

        public void Tick() {
            if (view == null) return;
            if (state == State.Hidden) {
                if (Time.unscaledTime < holdUntil) view.Advance(Time.unscaledDeltaTime);
                return;
            }
            // A death mid-clip drops the arm without launching the rocket the clip had not yet
            // reached.
            if (player.isPlayerDead) { state = State.Hidden; return; }
            view.Advance(Time.unscaledDeltaTime);
            if (state == State.Firing) {
                // The rocket leaves at the clip's hit point; the launched flag keeps it to one
                // rocket per shot.
                if (!launched && view.Progress >= fire.Value.hitAt) Launch();
                if (!loweredSound && view.Progress >= 0.7f) {
                    loweredSound = true;
                    PlaySound(Row.sndUnequip, 0.8f * Sheets.Acoustics.Gunshots.handling);
                }
                if (view.Finished) {
                    // Covers a clip whose hit point was never reached, so every started shot
                    // launches exactly once.
                    if (!launched) Launch();
                    if (lower.HasValue) {
                        PlayClip(lower, 0.05f);
                        PlaySound(Row.sndUnequip, 0.8f * Sheets.Acoustics.Gunshots.handling);
                        state = State.Lowering;
                    }
                    else state = State.Hidden;
                }
            }
            else if (state == State.Lowering && view.Finished) state = State.Hidden;
        }

        /// <summary>
        /// Shows the arm while it is visible and the player is alive.
        /// </summary>
        public void LateTick() { Present(Visible && !player.isPlayerDead); }

        /// <summary>
        /// A ray from the camera finds the first thing in its range that is not the player, then the
        /// rocket is launched from the muzzle toward that point, with flash, light, smoke and noise.
        /// </summary>
        private void Launch() {
            launched = true;
            Fired++;
            var lens = player.gameplayCamera.transform;
            var origin = muzzle != null ? muzzle.position
                : lens.position + lens.forward * 0.5f - lens.right * 0.25f - lens.up * 0.15f;
            var end = lens.position + lens.forward * Row.range;
            /// <summary>Hits are taken in order of distance, and the player's own colliders are
            /// passed over.</summary>
            foreach (var hit in Physics.RaycastAll(lens.position, lens.forward, Row.range, HitMask, QueryTriggerInteraction.Ignore)
                         .OrderBy(h => h.distance)) {
                // The aim ray starts inside the player, so their own colliders would otherwise be
                // the nearest hit.
                if (hit.collider.transform.IsChildOf(player.transform)) continue;
                end = hit.point;
                break;
            }
            var direction = (end - origin).normalized;
            /// <summary>When the way from the muzzle strays more than sixty degrees from the look
            /// direction, the rocket flies along the look direction instead.</summary>
            if (Vector3.Dot(direction, lens.forward) < 0.5f) direction = lens.forward;
            GameObject body = null;
            if (view != null) {
                body = view.Detach(Row.ammoPart);
                // The rocket model is taken off the arm and flies as the rocket's body; the arm's
                // copy is hidden until the next shot shows it again.
                view.SetVisible(Row.ammoPart, false);
            }
            Rocket.Launch(origin, direction, body, player);
            PlaySound(Row.sndFire, 1f, Row.fireVolume);
            // Sent with the direction and origin so other clients can fly a matching rocket.
            Net.Send(Net.Kind.Launch, 0, (int)player.playerClientId, 0, direction, origin);
            Fx.Flash(origin, direction, Row.flashSize, Content.GlowTexture(AssetOut(Row.flashTexture)));
            Fx.Light(null, origin + direction * 0.2f, new Color(1f, 0.7f, 0.4f), Row.flashLight, 12, 0.12f);
            Fx.Burst(origin, direction, 14f, 26, 6f, 16f, 0.020f, 0.05f, 0.35f,
                     new Color(1f, 0.8f, 0.4f, 1), new Color(1f, 0.3f, 0.05f, 0), 0.3f, 0f);
            Fx.Burst(origin, direction, 25f, 10, 0.5f, 2.5f, 0.15f, 0.3f, 1.1f,
                     new Color(0.6f, 0.6f, 0.6f, 0.5f), new Color(0.3f, 0.3f, 0.3f, 0), -0.05f, 1.5f);
            if (RoundManager.Instance != null)
                RoundManager.Instance.PlayAudibleNoise(player.transform.position, Row.noiseRange * 0.5f);
        }

        internal static string AssetOut(string assetId) {
            foreach (var a in Assets.All) if (a.id == assetId) return a.@out;
            // An id that is not in the asset list is passed through as it is.
            return assetId;
        }
    }
}
