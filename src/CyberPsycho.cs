/*
 * Turns the game's own Masked enemy into the Cyber Psycho by spawning one on the host and tracking
 * marked network ids on every machine. HostSpawn spawns a Masked and broadcasts its id. Each
 * machine's Mark records the id, shows a tip and starts Dress, which attaches a PsychoLook once
 * the object exists locally. The ids and looks collections are the shared state that all the
 * Harmony patches consult. The patches change only marked Masked: thinking while steered, hits,
 * footsteps, touch kills and a single loot drop on death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection.Emit;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // The Cyber Psycho: the game's own Masked enemy, spawned by the host and dressed and steered on each client.
    internal static class CyberPsycho
    {
        /// <summary>
        /// Network object ids of every Cyber Psycho known on this machine; Is, Mark and Forget are
        /// its only readers and writers.
        /// </summary>
        private static readonly HashSet<ulong> ids = new HashSet<ulong>();
        public static string LastSpawn = "none";

        /// <summary>
        /// Running counters kept on this machine, raised by HostSpawn, Dress and the touch patch.
        /// </summary>
        public static int Spawned, Dressed, Barred, Kills;
        // Shrugged counts touches that did not kill the local player because his sandevistan was active.
        public static int Shrugged;

        private static PsychoRow Row => Psycho.CyberPsycho;

        /// <summary>
        /// The Count check skips the NetworkObject lookup entirely while no Cyber Psycho has been
        /// marked.
        /// </summary>
        public static bool Is(EnemyAI enemy)
        {
            return enemy != null && ids.Count > 0 && enemy.NetworkObject != null && ids.Contains(enemy.NetworkObject.NetworkObjectId);
        }

        /// <summary>Spawns one at a point, or asks the host to.</summary>
        public static void RequestAt(Vector3 at)
        {
            // The host spawns directly; a client only sends the point, so the spawn itself always
            // happens on the host.
            if (Net.IsHost)
            {
                HostSpawn(at);
                return;
            }
            Net.Send(Net.Kind.PsychoSpawn, 0, 0, 0f, at, new Vector3());
        }

        // True on any moon whose name contains one of the names in psycho.notMoons.
        public static bool BarredHere
        {
            get
            {
                StartOfRound round = StartOfRound.Instance;
                // With no round or level the moon name is empty, so no non-empty entry can match
                // and nothing is barred.
                string moon = round != null && round.currentLevel != null ? round.currentLevel.PlanetName ?? "" : "";
                foreach (string bar in Row.notMoons.Split('|'))
                {
                    // Blank entries are skipped, because IndexOf of an empty string returns 0 and
                    // would bar every moon. For example, with notMoons "Titan| |Rend" and planet
                    // "8 Titan", "Titan" matches and the moon is barred.
                    if (bar.Trim().Length > 0 && moon.IndexOf(bar.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>The host: spawns one near the given point.</summary>
        public static bool HostSpawn(Vector3 near)
        {
            // This check runs before the host and landing checks, so Barred also counts calls that
            // those checks would have refused.
            if (BarredHere)
            {
                Barred++;
                Plugin.Log.LogInfo("Cyber Psycho: none on this moon (psycho.notMoons).");
                return false;
            }
            try
            {
                RoundManager roundManager = RoundManager.Instance;
                StartOfRound start = StartOfRound.Instance;
                if (!Net.IsHost || roundManager == null || start == null || start.inShipPhase)
                {
                    LastSpawn = "refused: not landed, or not the host";
                    return false;
                }

                EnemyType maskedType = null;
                // FindObjectsOfTypeAll also returns loaded assets that are not in the scene, and
                // the first EnemyType whose prefab carries a MaskedPlayerEnemy is used.
                EnemyType[] all = Resources.FindObjectsOfTypeAll<EnemyType>();
                foreach (EnemyType e in all)
                {
                    if (e != null && e.enemyPrefab != null && e.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null)
                    {
                        maskedType = e;
                        break;
                    }
                }
                if (maskedType == null)
                {
                    LastSpawn = "refused: the game has no Masked to build it from";
                    return false;
                }

                Vector3 where = near;
                NavMeshHit hit;
                // Snaps to the nearest NavMesh point within 12 units; if there is none, the raw
                // point is used.
                if (NavMesh.SamplePosition(near, out hit, 12f, NavMesh.AllAreas)) where = hit.position;

                // Uses a random yaw; the -1 index together with the explicit EnemyType passes the
                // enemy's type directly rather than an index.
                NetworkObjectReference reference = roundManager.SpawnEnemyGameObject(where, UnityEngine.Random.Range(0f, 360f), -1, maskedType);
                NetworkObject spawned;
                if (!reference.TryGet(out spawned) || spawned == null)
                {
                    LastSpawn = "refused: the game did not spawn it";
                    return false;
                }

                Spawned++;
                LastSpawn = "spawned at " + where.ToString("0") + ", network id " + spawned.NetworkObjectId;
                Plugin.Log.LogInfo("Cyber Psycho: " + LastSpawn);
                // The id travels in the message's int field, and unchecked keeps the narrowing
                // from throwing even in a checked build.
                Net.Send(Net.Kind.PsychoMark, unchecked((int)spawned.NetworkObjectId), 0, 0f, new Vector3(), new Vector3());
                // The host marks its own copy, because the message it sends serves the other
                // machines.
                Mark(spawned.NetworkObjectId);
                return true;
            }
            catch (Exception e)
            {
                LastSpawn = "failed: " + e.Message;
                Plugin.Log.LogWarning("Cyber Psycho: " + e);
                return false;
            }
        }

        public static void Mark(ulong id)
        {
            // A repeated id returns here, so the tip and Dress run only once per id even if the
            // mark arrives twice.
            if (!ids.Add(id)) return;
            if (Row.announce && HUDManager.Instance != null)
            {
                HUDManager.Instance.DisplayTip(Row.tipTitle, Row.tipBody, true, false, "LC_Tip1");
            }
            // Without a Rig there is no coroutine host, so the id stays marked but gets no look on
            // this machine.
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Dress(id));
        }

        public static void Forget()
        {
            // Afterwards Is is false for every enemy and no patch affects any Masked until Mark
            // runs again.
            ids.Clear();
            looks.Clear();
        }

        /// <summary>Told who it is hunting and that the hunt changed.</summary>
        public static void Phase(ulong id, bool sprinting, int quarryId)
        {
            PsychoLook look;
            // Calls for an id with no look yet, for example before Dress has found it, are
            // ignored.
            if (looks.TryGetValue(id, out look) && look != null)
            {
                // The quarry is kept only while sprinting and is reset to -1 otherwise.
                look.QuarryId = sprinting ? quarryId : -1;
                look.SetSprinting(sprinting);
            }
        }

        // Waits for the spawned Masked to appear on this machine, then puts its look on it.
        private static IEnumerator Dress(ulong id)
        {
            // Tries 50 times at 0.1 s of real time, about 5 seconds, and real time keeps the wait
            // independent of timeScale.
            for (int tries = 0; tries < 50; tries++)
            {
                NetworkManager manager = NetworkManager.Singleton;
                NetworkObject found = null;
                if (manager != null && manager.SpawnManager != null)
                {
                    manager.SpawnManager.SpawnedObjects.TryGetValue(id, out found);
                }
                MaskedPlayerEnemy masked = found != null ? found.GetComponent<MaskedPlayerEnemy>() : null;
                if (masked != null)
                {
                    // An existing look is not replaced, and in that case it is neither stored
                    // again nor counted.
                    if (masked.GetComponent<PsychoLook>() == null)
                    {
                        PsychoLook look = masked.gameObject.AddComponent<PsychoLook>();
                        look.Begin(masked);
                        looks[id] = look;
                        Dressed++;
                    }
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
            Plugin.Log.LogWarning("Cyber Psycho: network object " + id + " never appeared on this machine.");
        }

        // This client's look component for each Cyber Psycho, by network id.
        private static readonly Dictionary<ulong, PsychoLook> looks = new Dictionary<ulong, PsychoLook>();

        // While this client steers him, the AI interval only moves the agent to its destination and syncs position.
        [HarmonyPatch(typeof(MaskedPlayerEnemy), "DoAIInterval")]
        private static class ThinkPatch
        {
            private static bool Prefix(MaskedPlayerEnemy __instance)
            {
                // Returning true runs the game's own DoAIInterval; returning false skips it.
                if (!Is(__instance)) return true;
                PsychoLook look;
                // Unmarked enemies, enemies without a look, and any time the look is not steering
                // all fall back to the normal AI.
                if (!looks.TryGetValue(__instance.NetworkObjectId, out look) || look == null || !look.Steering) return true;

                // During a special animation even the position sync is skipped.
                if (__instance.inSpecialAnimation) return false;
                if (__instance.moveTowardsDestination && __instance.agent != null &&
                    __instance.agent.enabled && __instance.agent.isOnNavMesh)
                {
                    __instance.agent.SetDestination(__instance.destination);
                }
                __instance.SyncPositionToClients();
                return false;
            }
        }

        // Unless psycho.stagger is set, a hit neither stuns nor staggers him; the hit sound still plays.
        [HarmonyPatch(typeof(MaskedPlayerEnemy), "HitEnemy")]
        private static class NoStaggerPatch
        {
            public static int Shrugged;
            private static void Postfix(MaskedPlayerEnemy __instance, bool playHitSFX)
            {
                // The postfix runs after the original hit, so the stun and animation it set are
                // undone here.
                if (Sheets.Psycho.CyberPsycho.stagger || !Is(__instance) || __instance.isEnemyDead)
                {
                    return;
                }
                // A timer of -1 is what the touch patch reads as not stunned, so a hit never stops
                // his touch from killing.
                __instance.stunNormalizedTimer = -1f;
                if (__instance.creatureAnimator != null)
                {
                    // Clears the hit trigger the original may have set, so the stagger animation
                    // does not play.
                    __instance.creatureAnimator.ResetTrigger("HitEnemy");
                }
                // play the hit sound when the hit itself did not
                if (!playHitSFX && __instance.enemyType != null && __instance.enemyType.hitBodySFX != null && __instance.creatureSFX != null)
                {
                    __instance.creatureSFX.PlayOneShot(__instance.enemyType.hitBodySFX);
                }
                Shrugged++;
            }
        }

        // While he sprints, each footstep is stomped again through his look.
        [HarmonyPatch(typeof(MaskedPlayerEnemy), "PlayFootstepSound")]
        private static class LoudStepPatch
        {
            public static int Steps;
            private static void Postfix(MaskedPlayerEnemy __instance)
            {
                try
                {
                    PsychoLook look;
                    // Extra steps are added only while the look reports sprinting and he is alive.
                    if (__instance == null || !looks.TryGetValue(__instance.NetworkObjectId, out look) ||
                        look == null || !look.Sprinting || __instance.isEnemyDead)
                    {
                        return;
                    }
                    StartOfRound round = StartOfRound.Instance;
                    Traverse f = Traverse.Create(__instance);
                    // Both are private fields of the enemy, read through Traverse.
                    int surface = f.Field("currentFootstepSurfaceIndex").GetValue<int>();
                    int previous = f.Field("previousFootstepClip").GetValue<int>();
                    if (round == null || surface < 0 || surface >= round.footstepSurfaces.Length)
                    {
                        return;
                    }
                    AudioClip[] clips = round.footstepSurfaces[surface].clips;
                    if (clips == null || clips.Length == 0)
                    {
                        return;
                    }
                    // The index is clamped into the clip array; for example, previous 7 with 5
                    // clips gives clips[4].
                    look.Stomp(clips[Mathf.Clamp(previous, 0, clips.Length - 1)]);
                    Steps++;
                }
                catch (Exception)
                {
                }
            }
        }

        // His touch kills outright, unless he is dead or stunned, or the local player's sandevistan is active.
        [HarmonyPatch(typeof(MaskedPlayerEnemy), "OnCollideWithPlayer")]
        private static class TouchPatch
        {
            private static bool Prefix(MaskedPlayerEnemy __instance, Collider other)
            {
                // For a marked Masked every path below returns false, so the game's own collision
                // handling never runs for him.
                if (!Is(__instance)) return true;
                // While stunned (timer at 0 or above) or dead, his touch does nothing.
                if (__instance.isEnemyDead || __instance.stunNormalizedTimer >= 0f) return false;

                PlayerControllerB player = __instance.MeetsStandardPlayerCollisionConditions(other);
                if (player == null || player.isPlayerDead) return false;

                Rig rig = Rig.Instance;
                // a local player under an active sandevistan is not killed
                if (rig != null && rig.Player == player && rig.Sandevistan != null && rig.Sandevistan.Active)
                {
                    Shrugged++;
                    return false;
                }

                Kills++;
                // Kills with no body velocity, using the death animation index configured for him.
                player.KillPlayer(Vector3.zero, true, CauseOfDeath.Strangulation, Sheets.Psycho.CyberPsycho.deathAnimation);
                return false;
            }
        }

        // On the host, his loot drops once when he dies.
        [HarmonyPatch(typeof(EnemyAI), "KillEnemy")]
        private static class DeathPatch
        {
            /// <summary>
            /// Network ids whose loot has already dropped, so a repeated KillEnemy for the same id
            /// drops nothing.
            /// </summary>
            private static readonly HashSet<ulong> dropped = new HashSet<ulong>();
            private static void Postfix(EnemyAI __instance)
            {
                // isEnemyDead is read after the original has run, so a call that left him alive
                // drops no loot.
                if (!Net.IsHost || !Is(__instance) || !__instance.isEnemyDead) return;
                if (dropped.Add(__instance.NetworkObjectId)) Compressor.HostDrop(__instance.transform.position);
            }
        }
    }
}
