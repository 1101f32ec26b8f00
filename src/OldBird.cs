using System;
using System.Collections;
using System.Collections.Generic;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany
{
    // The game's Old Birds as the mod uses them. By the game's own rules they cannot die, so the host keeps a
    // health for each (the healthFrom enemy's sheet health times healthTimes) and takes every hit off it; at
    // nothing left the bird goes down on every machine: it keels over in fallTime seconds and stops thinking.
    internal static class OldBird
    {
        private static readonly Dictionary<ulong, float> health = new Dictionary<ulong, float>();
        private static readonly HashSet<ulong> down = new HashSet<ulong>();
        private static readonly string[] killers = { "a player", "Adam Smasher", "the reactor", "a hit from nobody" };
        public static string Last = "none";

        private static OldbirdRow Row => Oldbird.OldBird;

        /// <summary>The health a bird starts with: healthFrom's sheet health times healthTimes, at least 1.</summary>
        private static float Full
        {
            get
            {
                float from = 0f;
                foreach (EnemiesRow e in Enemies.All) if (e.id == Row.healthFrom) from = e.health;
                return Mathf.Max(1f, from * Row.healthTimes);
            }
        }

        /// <summary>smasherKillTime above 0 paces his fight so a bird falls in that time.</summary>
        public static bool SmasherPaced => Row.smasherKillTime > 0f;

        /// <summary>What one of his volleys, one every `every` seconds, takes off a bird to down it in
        /// smasherKillTime; 0 when the fight is not paced.</summary>
        public static float SmasherVolley(float every) => SmasherPaced ? Full * every / Row.smasherKillTime : 0f;

        public static float HealthOf(RadMechAI bird)
        {
            if (bird == null) return 0f;
            return health.TryGetValue(bird.NetworkObjectId, out float left) ? left : Full;
        }

        /// <summary>A bird that is gone counts as down too.</summary>
        public static bool IsDown(RadMechAI bird) => bird == null || down.Contains(bird.NetworkObjectId);

        /// <summary>The nearest standing Old Bird within range, or null.</summary>
        public static RadMechAI NearestTo(Vector3 at, float range)
        {
            RadMechAI best = null;
            float bestDist = range;
            if (RoundManager.Instance == null) return null;
            foreach (EnemyAI e in RoundManager.Instance.SpawnedEnemies)
            {
                var bird = e as RadMechAI;
                if (bird == null || bird.isEnemyDead || IsDown(bird)) continue;
                float d = Vector3.Distance(at, bird.transform.position);
                if (d <= bestDist) { bestDist = d; best = bird; }
            }
            return best;
        }

        public static void HostSetHealth(ulong id, float hp) { health[id] = hp; }

        /// <summary>Host: takes damage off the bird; by is 0 for a player, 1 for Adam Smasher, 2 for the reactor, 3 for a hit from nobody.</summary>
        public static void HostDamage(RadMechAI bird, float damage, int by)
        {
            if (!Net.IsHost || IsDown(bird) || damage <= 0f) return;
            float left = HealthOf(bird) - damage;
            health[bird.NetworkObjectId] = left;
            if (left <= 0f) HostKill(bird, by);
        }

        /// <summary>Host: downs the bird on every machine, drops a Chrome Compressor where it stood and, for a
        /// player's kill, pays its bounty.</summary>
        public static void HostKill(RadMechAI bird, int by)
        {
            if (!Net.IsHost || IsDown(bird)) return;
            ulong id = bird.NetworkObjectId;
            health[id] = 0f;
            // the way it falls is rolled here and sent, so it falls the same way everywhere
            Vector3 fall = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.forward;
            Net.Send(Net.Kind.OldBirdDown, unchecked((int)id), by, 0f, fall, default(Vector3));
            Down(id, fall);
            Compressor.HostDrop(bird.transform.position + Vector3.up * 0.4f, false);
            if (by == 0)
            {
                Quests.HostKill(bird);
                Bounty.HostPay("RadMechAI");
            }
            Last = "Old Bird " + id + " downed by " + killers[Mathf.Clamp(by, 0, killers.Length - 1)] + " (full health " + Full + ")";
            Plugin.Log.LogInfo(Last);
        }

        /// <summary>Every machine: the bird stops thinking and keels over toward `fall`.</summary>
        public static void Down(ulong id, Vector3 fall)
        {
            if (!down.Add(id)) return;
            NetworkManager nm = NetworkManager.Singleton;
            NetworkObject no = null;
            if (nm == null || nm.SpawnManager == null || !nm.SpawnManager.SpawnedObjects.TryGetValue(id, out no) || no == null) return;
            RadMechAI bird = no.GetComponent<RadMechAI>();
            if (bird == null) return;
            bird.isEnemyDead = true;
            if (bird.agent != null) bird.agent.enabled = false;
            if (bird.creatureAnimator != null) bird.creatureAnimator.enabled = false;
            bird.enabled = false;
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Fall(bird, fall));
        }

        // Tips it 85 degrees about its feet, slowly at first, over fallTime seconds.
        private static IEnumerator Fall(RadMechAI bird, Vector3 fall)
        {
            fall.y = 0f;
            if (fall.sqrMagnitude < 0.01f) fall = bird.transform.forward;
            Quaternion from = bird.transform.rotation;
            Quaternion to = Quaternion.AngleAxis(85f, Vector3.Cross(Vector3.up, fall.normalized)) * from;
            for (float t = 0f; t < Row.fallTime && bird != null; t += Time.deltaTime)
            {
                float k = t / Row.fallTime;
                bird.transform.rotation = Quaternion.Slerp(from, to, k * k);
                yield return null;
            }
            if (bird != null) bird.transform.rotation = to;
        }

        // The birds gone with the scene: ids carried across a scene could name another object.
        public static void Forget()
        {
            health.Clear();
            down.Clear();
        }

        // The game's hit on an Old Bird (a player's weapon or blast, on the host) comes off the health kept here.
        [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.HitEnemy))]
        private static class HitPatch
        {
            private static void Prefix(EnemyAI __instance, int force, PlayerControllerB playerWhoHit)
            {
                if (__instance is RadMechAI bird && Net.IsHost && !Rocket.BossBlasting)
                    HostDamage(bird, force, playerWhoHit != null || Rocket.PlayerBlasting ? 0 : 3);
            }
        }

        // The game's aiming stumbles now and then while a bird roams; the error is swallowed and counted,
        // so the bird keeps going.
        [HarmonyPatch(typeof(RadMechAI), "SetAimingGun")]
        internal static class AimPatch
        {
            public static int Swallowed;
            public static string LastSwallowed = "none";

            private static Exception Finalizer(Exception __exception)
            {
                if (__exception == null) return null;
                Swallowed++;
                LastSwallowed = __exception.GetType().Name + ": " + __exception.Message;
                return null;
            }
        }
    }
}
