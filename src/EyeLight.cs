using GameNetcodeStuff;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>
    /// A headlamp cyberware that switches a copied light on or off. The copy is made from the bulb of the
    /// flashlight item the sheet names, or, if there is none, from the helmet light the player wears. It is
    /// worn where the helmet light sits (or under the camera), has no collider, and is made brighter by the
    /// sheet's factor; the original is never touched. Dying ends it. Each client sends its state to the
    /// others, who build their own copy for that player.
    /// </summary>
    class EyeLight
    {
        /// <summary>
        /// Static because the sheet row is the same for every player.
        /// </summary>
        public static bool Owned => Cyberware.Has(Row.id);
        static readonly OpticsRow Row = Optics.EyeLight;

        readonly PlayerControllerB player;
        readonly AudioSource audio;
        Light beam;
        /// <summary>
        /// told is the last state sent; tellAt is when to send it again while the beam is lit.
        /// </summary>
        bool told;
        float tellAt;

        /// <summary>Seconds between repeats of the state while the beam is lit.</summary>
        const float tellEvery = 3f;

        public bool On { get; private set; }
        public string Info => beam == null ? "no beam" : $"beam {beam.type}, range {beam.range:0} m, lit {beam.enabled}";

        public EyeLight(PlayerControllerB player)
        {
            this.player = player;
            audio = player.gameplayCamera.gameObject.AddComponent<AudioSource>();
            audio.spatialBlend = 0;
            audio.playOnAwake = false;
            if (player.movementAudio != null) audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
        }

        /// <summary>What the beam was copied from and how bright it came out, as a report.</summary>
        public string Copied = "nothing yet";

        void Build() { beam = Make(player, out Copied); }

        public static Light Make(PlayerControllerB player, out string Copied)
        {
            Copied = "nothing";
            Light source = null;

            // The bulb of the flashlight item the sheet names, if the game has it.
            if (StartOfRound.Instance != null && StartOfRound.Instance.allItemsList != null)
                foreach (Item item in StartOfRound.Instance.allItemsList.itemsList)
                {
                    // The loop does not break, so when several items match, the last one wins.
                    if (item == null || item.itemName != Row.likeItem || item.spawnPrefab == null) continue;
                    FlashlightItem flashlight = item.spawnPrefab.GetComponent<FlashlightItem>();
                    if (flashlight != null && flashlight.flashlightBulb != null)
                    { source = flashlight.flashlightBulb; Copied = item.itemName + "'s bulb"; }
                }

            if (source == null)
            {
                Light[] worn = player.allHelmetLights;
                // The first worn helmet light is preferred over helmetLight.
                source = worn != null && worn.Length > 0 ? worn[0] : player.helmetLight;
                Copied = "the helmet light";
            }
            // With neither light found, there is no beam, and Toggle refuses.
            if (source == null) return null;
            var sourceHD = source.GetComponent<HDAdditionalLightData>();
            Copied += ", intensity " + (sourceHD != null ? sourceHD.intensity.ToString("0") + " " + sourceHD.lightUnit
                : source.intensity.ToString("0")) + ", angle " + source.spotAngle.ToString("0")
                + ", range " + source.range.ToString("0");

            // The copy is worn where the helmet light is, under the same parent; without a helmet light,
            // under the camera.
            var helmetMount = player.allHelmetLights != null && player.allHelmetLights.Length > 0 && player.allHelmetLights[0] != null
                ? player.allHelmetLights[0].transform
                : player.helmetLight != null ? player.helmetLight.transform : null;
            // Instantiate copies every component, including the HD light data, so the copy keeps
            // the source's shape and unit.
            GameObject copy = Object.Instantiate(source.gameObject,
                helmetMount != null ? helmetMount.parent : player.gameplayCamera.transform);
            copy.name = "ChromeCompany_EyeLight";
            // Used only without a helmet light: a small offset down and forward from the camera.
            copy.transform.localPosition = helmetMount != null ? helmetMount.localPosition : new Vector3(0, -0.05f, 0.1f);
            copy.transform.localRotation = helmetMount != null ? helmetMount.localRotation : Quaternion.identity;
            copy.transform.localScale = Vector3.one;
            Copied += "; worn at " + (helmetMount != null
                ? helmetMount.parent.name + " " + helmetMount.localPosition.ToString("0.00")
                : "the camera");
            // The source may be an inactive prefab or a switched-off light, so the copy is
            // activated here and lit only by the Light's own enabled flag.
            copy.SetActive(true);
            // Colliders are removed so the copy cannot block or be hit by anything.
            foreach (Collider collider in copy.GetComponentsInChildren<Collider>()) Object.Destroy(collider);
            var beamLight = copy.GetComponent<Light>();
            var hdSlot = copy.GetComponent<HDAdditionalLightData>();
            if (hdSlot != null)
            {
                // Under HDRP the intensity is set through the HD data in its own unit. Writing
                // Light.intensity directly would not give the intended brightness.
                hdSlot.SetIntensity(hdSlot.intensity * Row.brightness, hdSlot.lightUnit);
                Copied += "; ours " + hdSlot.intensity.ToString("0") + " " + hdSlot.lightUnit;
            }
            else
            {
                beamLight.intensity *= Row.brightness;
                Copied += "; ours " + beamLight.intensity.ToString("0");
            }
            // Every copy starts dark; the caller decides when to light it.
            beamLight.enabled = false;
            return beamLight;
        }

        /// <summary>Other players' own copies, one per player, built on demand the first time they turn theirs
        /// on. Toggling is a disable, not a destroy.</summary>
        static readonly Dictionary<int, Light> others = new Dictionary<int, Light>();

        /// <summary>How many other players' beams are showing on this client.</summary>
        public static int OthersLit { get { int n = 0; foreach (var b in others.Values) if (b != null && b.enabled) n++; return n; } }

        /// <summary>Light or blank out a remote player's beam by id. For the local player this does nothing:
        /// the local beam is the local's own toggle.</summary>
        public static void ShowOther(int playerId, bool on)
        {
            StartOfRound round = StartOfRound.Instance;
            // Out-of-range ids from the network are ignored rather than throwing.
            if (round == null || playerId < 0 || playerId >= round.allPlayerScripts.Length) return;
            PlayerControllerB who = round.allPlayerScripts[playerId];
            // The local player's beam belongs to its own EyeLight, so it is never copied here.
            if (who == null || who == GameNetworkManager.Instance.localPlayerController) return;

            others.TryGetValue(playerId, out Light beam);
            // A copy is built only on an on message, so players who never light theirs cost
            // nothing.
            if (beam == null && on) { beam = Make(who, out _); others[playerId] = beam; }
            if (beam == null) return;
            // A dead player's beam stays dark even if an on message arrives.
            beam.enabled = on && !who.isPlayerDead;
            // Any message, on or off, refreshes the timeout.
            heardAt[playerId] = Time.unscaledTime;
        }

        /// <summary>When the last sync is older than this the beam is blanked (the source went quiet, died or
        /// left), in case the off message never arrives.</summary>
        const float syncExpires = 8f;
        static readonly Dictionary<int, float> heardAt = new Dictionary<int, float>();

        /// <summary>Blank any other player's beam whose last sync is older than the timeout. Called every frame.</summary>
        public static void TendOthers()
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || others.Count == 0) return;
            foreach (KeyValuePair<int, Light> pair in others)
            {
                Light beam = pair.Value;
                if (beam == null || !beam.enabled) continue;
                // Keys only enter the map through ShowOther, which checked the id against this
                // same array.
                PlayerControllerB who = round.allPlayerScripts[pair.Key];
                heardAt.TryGetValue(pair.Key, out float at);
                // A player with no message for 8 s is blanked. With repeats every 3 s, about two
                // in a row can be missed before that.
                if (who == null || who.isPlayerDead || !who.isPlayerControlled || Time.unscaledTime - at > syncExpires)
                    beam.enabled = false;
            }
        }

        /// <summary>Switch the beam on or off, with the sheet's sound. Returns false and does nothing when not
        /// owned, dead, or when no light could be copied.</summary>
        public bool Toggle()
        {
            if (!Owned || player.isPlayerDead) return false;

            if (beam == null) Build();
            // Building can fail when no light source exists; the toggle then does nothing.
            if (beam == null) return false;

            On = !On;
            beam.enabled = On;
            AudioClip[] clips = Content.Clips(OpticsScan.AssetOut(Row.sound));
            if (clips.Length > 0) audio.PlayOneShot(clips[Random.Range(0, clips.Length)], 0.8f);
            return true;
        }

        /// <summary>Called every frame: the keystroke toggles, dying ends the beam, and the state is sent to
        /// the others on every change, plus every few seconds while it is lit, so a late joiner's copies
        /// catch up.</summary>
        public void Tick(bool pressed)
        {
            if (pressed) Toggle();
            if (beam != null)
            {
                // Death forces the state off, which also makes the check below send the off
                // message.
                if (player.isPlayerDead && On) On = false;
                if (beam.enabled != On) beam.enabled = On;
            }
            // Sends on any change. While lit, it also sends every 3 s: at 10.0 it sends and sets
            // tellAt to 13.0.
            if (On != told || (On && Time.unscaledTime >= tellAt))
            {
                told = On;
                tellAt = Time.unscaledTime + tellEvery;
                // The player's client id is sent as the player index the receiver looks up in
                // allPlayerScripts.
                Net.Send(Net.Kind.EyeLight, On ? 1 : 0, (int)player.playerClientId, 0);
            }
            // Only players who own an EyeLight run this. Other clients blank stale remote beams
            // only through their own Tick.
            TendOthers();
        }

        public void Destroy()
        {
            if (beam != null) Object.Destroy(beam.gameObject);
        }
    }
}
