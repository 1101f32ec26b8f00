using GameNetcodeStuff;
using System.Collections.Generic;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>
    /// Two cyberware passives that both reveal what is hidden: KiroshiOptics (monsters) and ScrapScanner
    /// (loot and hazards). Press once and the things in range are tinted through walls for the row's
    /// duration, in the row's colours: one for the item the row names, one for other scrap, one for
    /// landmines, turrets and spike traps. The renderers are copied onto a child GameObject with our own
    /// material, and the originals are never touched. Nothing moves and nothing is pickup-able by being
    /// scanned.
    /// </summary>
    class OpticsScan
    {
        /// <summary>
        /// The sheet row this scan reads its range, duration, cooldown, colours, sound and special
        /// item from.
        /// </summary>
        public readonly OpticsRow Row;
        readonly PlayerControllerB player;
        readonly AudioSource audio;

        Material highlight, hazard, specialPaint;
        /// <summary>
        /// TryStart only ever adds to this, so it is a running total of special items tinted across
        /// every scan, not just the last one.
        /// </summary>
        public int Specials;
        /// <summary>
        /// Every copy made by the current scan. Stop destroys them all and empties the list, so it
        /// must hold exactly the copies made since TryStart.
        /// </summary>
        readonly List<GameObject> ghosts = new List<GameObject>();
        public bool Active { get; private set; }
        /// <summary>
        /// Both are Time.time stamps. endsAt is set when a scan starts and readyAt when it stops,
        /// so the cooldown runs from the stop, not from the start.
        /// </summary>
        float endsAt, readyAt;
        /// <summary>
        /// Rises from 0 to 1 while a scan runs and falls back after it, for an overlay to fade
        /// with.
        /// </summary>
        public float Blend { get; private set; }

        public int Highlighted { get; private set; }

        /// <summary>How many hazards the last scrap scan tinted.</summary>
        public int Hazards { get; private set; }

        /// <summary>Whether the materials show through walls or only in the player's view, for a debug report.</summary>
        public string MaterialInfo { get; private set; }

        /// <summary>
        /// Checked on every start, so ownership is tested each press rather than held from when the
        /// scan was made.
        /// </summary>
        public bool Owned => Cyberware.Has(Row.id);

        /// <summary>Seconds until the scan can run again; zero while it runs.</summary>
        public float CooldownLeft => Active ? 0f : Mathf.Max(0f, readyAt - Time.time);

        /// <summary>While running, the part of the scan left; otherwise how far the cooldown has come.</summary>
        public float CooldownFraction => Active
            ? Mathf.Clamp01((endsAt - Time.time) / Row.duration)
            : 1f - Mathf.Clamp01(CooldownLeft / (Row.cooldown * Cyberware.CooldownTimes));

        public OpticsScan(PlayerControllerB player, OpticsRow row)
        {
            this.player = player;
            Row = row;
            // Sits on the camera's object and is never removed here, so each OpticsScan adds one
            // more AudioSource to that camera.
            audio = player.gameplayCamera.gameObject.AddComponent<AudioSource>();
            audio.spatialBlend = 0;  // 2D, so it follows the player
            audio.playOnAwake = false;
            // Routes the scan sound through the same mixer as the player's own movement sounds, so
            // the game's volume settings apply to it.
            if (player.movementAudio != null) audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
            MaterialInfo = "not built";
        }

        /// <summary>The highlight material in the row's colour, built once on first use and shared by every
        /// thing highlighted with it.</summary>
        Material Highlight()
        {
            // Built lazily and cached, so every tinted renderer shares one material and changing
            // the row's colour later has no effect on it.
            if (highlight == null) highlight = Paint(new Color(Row.r, Row.g, Row.b, Row.alpha));
            return highlight;
        }

        /// <summary>A flat material that shows through walls. `Hidden/Internal-Colored` is the colour shader
        /// with the depth test set to always, which is what a thru-walls highlight wants. If it is missing,
        /// a sprite or UI shader, which only shows in view.</summary>
        Material Paint(Color colour)
        {
            Material mat;
            Shader colored = Shader.Find("Hidden/Internal-Colored");
            if (colored != null)
            {
                mat = new Material(colored);
                // SrcAlpha over One is additive blending: the tint adds light to what is behind
                // it, and alpha sets how strongly.
                mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
                mat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Back);
                // No depth writes, so the copy never hides anything drawn after it.
                mat.SetInt("_ZWrite", 0);
                mat.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);  // always on top
                MaterialInfo = "through walls";
            }
            else
            {
                mat = new Material(Shader.Find("Sprites/Default") ?? Shader.Find("UI/Default"));
                MaterialInfo = "in view only (shader missing)";
            }
            mat.color = colour;
            // 3500 sits past the transparent queue at 3000, so the tint is drawn after the world
            // it overlays.
            mat.renderQueue = 3500;  // draw after the opaque world
            return mat;
        }

        /// <summary>A highlight material that shows through walls, for things tinted outside the scan.
        /// Same recipe as the scan's own.</summary>
        internal static Material PaintThrough(Color colour)
        {
            // Keep these settings in step with Paint, so tints from outside the scan look the same
            // as the scan's own.
            Shader colored = Shader.Find("Hidden/Internal-Colored");
            Material mat;
            if (colored != null)
            {
                mat = new Material(colored);
                mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
                mat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Back);
                mat.SetInt("_ZWrite", 0);
                mat.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
            }
            else mat = new Material(Shader.Find("Sprites/Default") ?? Shader.Find("UI/Default"));
            mat.color = colour;
            mat.renderQueue = 3500;
            return mat;
        }

        /// <summary>Colour a whole model with the given material, collecting the copies into this scan's list.</summary>
        bool Mark(GameObject target, Material material) => MarkInto(target, material, ghosts);

        /// <summary>The same, for a caller that keeps its own list of copies and removes them on its own
        /// schedule.</summary>
        internal static bool MarkInto(GameObject target, Material material, List<GameObject> ghosts)
        {
            bool marked = false;
            // One flat copy of every mesh, recoloured, presented over the original. New renderers and a new
            // material mean nothing else has to be moved or changed. A skinned mesh keeps its rig so it is
            // drawn posed; a mesh without one is drawn through its filter.
            foreach (Renderer source in target.GetComponentsInChildren<Renderer>())
            {
                // Disabled renderers, particles, lines and trails are skipped: they have no mesh
                // to copy, or are hidden now.
                if (!source.enabled || source is ParticleSystemRenderer || source is LineRenderer
                 || source is TrailRenderer) continue;
                SkinnedMeshRenderer skinned = source as SkinnedMeshRenderer;
                MeshRenderer still = source as MeshRenderer;
                Mesh shared = skinned != null ? skinned.sharedMesh
                    : still != null && still.GetComponent<MeshFilter>() != null ? still.GetComponent<MeshFilter>().sharedMesh : null;
                if (shared == null) continue;
                // The copy takes the source's layer, so the same cameras that see the original
                // also see the tint.
                var ghost = new GameObject("ChromeCompany_Scan") { layer = source.gameObject.layer };
                // Parented with worldPositionStays false, so the copy sits exactly on its source
                // and moves with it.
                ghost.transform.SetParent(source.transform, false);
                // At least one slot even for a mesh that reports no submeshes, with every slot
                // given the same tint.
                Material[] mats = new Material[Mathf.Max(1, shared.subMeshCount)];
                for (int i = 0; i < mats.Length; i++) mats[i] = material;
                Renderer drawn;
                if (skinned != null)
                {
                    var copy = ghost.AddComponent<SkinnedMeshRenderer>();
                    copy.sharedMesh = shared;
                    // Sharing the source's bones makes the copy follow the animation pose instead
                    // of drawing in bind pose.
                    copy.bones = skinned.bones;
                    copy.rootBone = skinned.rootBone;
                    copy.localBounds = skinned.localBounds;
                    // Keeps the skinned copy updating even when its bounds are off screen, since
                    // it is meant to be seen through walls.
                    copy.updateWhenOffscreen = true;
                    drawn = copy;
                }
                else
                {
                    ghost.AddComponent<MeshFilter>().sharedMesh = shared;
                    drawn = ghost.AddComponent<MeshRenderer>();
                }
                drawn.sharedMaterials = mats;
                // The tint must not cast or receive shadows, or it would darken the scene around
                // what it marks.
                drawn.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                drawn.receiveShadows = false;
                ghosts.Add(ghost);
                marked = true;
            }
            return marked;
        }

        /// <summary>Switch the scan on: find the things in range and tint them. Returns false if the scan is
        /// already running, not owned, still cooling down, or the player is dead.</summary>
        public bool TryStart()
        {
            // Returning early leaves every counter and copy from the last scan untouched.
            if (Active || !Owned || Time.time < readyAt || player.isPlayerDead) return false;
            Active = true;
            endsAt = Time.time + Row.duration;
            // Highlighted counts per scan, unlike Specials.
            Highlighted = 0;

            // The row's sound id goes through the assets sheet first; an empty result just means
            // silence.
            AudioClip[] clips = Content.Clips(AssetOut(Row.sound));
            if (clips.Length > 0)
            {
                AudioClip clip = clips[Random.Range(0, clips.Length)];
                if (Row.loopSound) { audio.clip = clip; audio.loop = true; audio.volume = 0.9f; audio.Play(); }
                else audio.PlayOneShot(clip, 0.9f);
            }
            // The scan makes a noise that can be heard: for the whole duration if the sound loops, once otherwise.
            Heard.Send(player, Row.sound, Row.loopSound ? Row.duration : 0f);

            // Range is measured from the camera, not the player's feet.
            Vector3 where = player.gameplayCamera.transform.position;

            // ScrapScanner: every piece of scrap in range that is not in the ship, held or pocketed.
            // The item the row names gets its own colour, the rest the row's main one.
            if (Row.finds == "scrap")
            {
                // Only scrap scans reset this, so after a monster scan it still holds the last
                // scrap scan's count.
                Hazards = 0;
                foreach (var item in Object.FindObjectsOfType<GrabbableObject>())
                {
                    if (item == null || item.itemProperties == null || !item.itemProperties.isScrap
                     || item.isInShipRoom || item.isHeld || item.isPocketed) continue;
                    if (Vector3.Distance(item.transform.position, where) > Row.range) continue;
                    // A specialItem of "-" means the row has no special item.
                    bool special = Row.specialItem != "-" && Scrapyard.Original(item.itemProperties) == Row.specialItem;
                    // Built only when a special item is actually found, then kept for later scans.
                    if (special && specialPaint == null)
                        specialPaint = Paint(new Color(Row.specialR, Row.specialG, Row.specialB, Row.alpha));
                    // An item counts only if at least one of its renderers could be copied.
                    if (Mark(item.gameObject, special ? specialPaint : Highlight()))
                    {
                        Highlighted++;
                        if (special) Specials++;
                    }
                }

                // Plus anything that hurts: landmines that have not gone off, spike traps and turrets,
                // in the hazard colour, at the same range.
                if (hazard == null) hazard = Paint(new Color(Row.hazardR, Row.hazardG, Row.hazardB, Row.alpha));
                // A landmine that has already gone off is left out.
                foreach (var mine in Object.FindObjectsOfType<Landmine>())
                    if (mine != null && !mine.hasExploded && Vector3.Distance(mine.transform.position, where) <= Row.range
                     && Mark(mine.gameObject, hazard)) Hazards++;
                foreach (var spikes in Object.FindObjectsOfType<SpikeRoofTrap>())
                {
                    if (spikes == null || Vector3.Distance(spikes.transform.position, where) > Row.range) continue;
                    // The whole networked object is marked, so every mesh of the trap is tinted
                    // and not just the part holding the script.
                    var net = spikes.GetComponentInParent<Unity.Netcode.NetworkObject>();
                    if (Mark(net != null ? net.gameObject : spikes.gameObject, hazard)) Hazards++;
                }
                foreach (var turret in Object.FindObjectsOfType<Turret>())
                {
                    if (turret == null || Vector3.Distance(turret.transform.position, where) > Row.range) continue;
                    // The turret's parent is marked so its base and housing are tinted along with
                    // it.
                    var root = turret.transform.parent != null ? turret.transform.parent.gameObject : turret.gameObject;
                    if (Mark(root, hazard)) Hazards++;
                }
                // A scrap scan returns here and never looks for enemies.
                return true;
            }

            // KiroshiOptics: every living spawned enemy in range, plus the boss if there is one.
            if (RoundManager.Instance != null)
                foreach (var enemy in RoundManager.Instance.SpawnedEnemies)
                    if (enemy != null && !enemy.isEnemyDead
                     && Vector3.Distance(enemy.transform.position, where) <= Row.range
                     && Mark(enemy.gameObject, Highlight())) Highlighted++;

            // There may be no rig or no boss; either way the boss step is skipped.
            Boss guard = Rig.Instance != null && Rig.Instance.Bosses != null ? Rig.Instance.Bosses.Boss : null;
            if (guard != null && guard.Alive && guard.Body != null
             && Vector3.Distance(guard.Position, where) <= Row.range
             && Mark(guard.Body, Highlight())) Highlighted++;
            return true;
        }

        /// <summary>Stop the scan early (or by timeout, which is the same thing) and start the cooldown.</summary>
        public void Stop()
        {
            // Stopping twice does nothing, so the cooldown is not pushed back by a second call.
            if (!Active) return;
            Active = false;
            // CooldownTimes scales the row's cooldown; it must match CooldownFraction.
            readyAt = Time.time + Row.cooldown * Cyberware.CooldownTimes;
            // Only a looping sound is cut off; a one-shot plays out.
            if (Row.loopSound && audio != null) { audio.loop = false; audio.Stop(); }
            // The null check covers copies already destroyed along with the object they were
            // parented to.
            foreach (var g in ghosts) if (g != null) Object.Destroy(g);
            ghosts.Clear();
        }

        /// <summary>Start it, wind it down at the end, and fade the blend in or out over a quarter of a second.</summary>
        public void Tick(bool pressed)
        {
            if (pressed) TryStart();
            // A scan ends by timeout or death through the same Stop, so the cooldown always
            // starts.
            if (Active && (Time.time >= endsAt || player.isPlayerDead)) Stop();
            // Four units per unscaled second means a full fade takes 0.25 s, even if the game's
            // time scale is slowed. Death snaps it straight to 0.
            Blend = player.isPlayerDead ? 0 : Mathf.MoveTowards(Blend, Active ? 1 : 0, Time.unscaledDeltaTime * 4);
        }

        public void Destroy() => Stop();

        internal static string AssetOut(string assetId)
        {   // The output the assets sheet gives this id, or the id itself if the sheet has no row for it.
            // The first row with a matching id wins.
            foreach (AssetsRow asset in Assets.All) if (asset.id == assetId) return asset.@out;
            return assetId;
        }
    }
}
