using System;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using Xunit;

namespace ChromeCompany.Tests
{
    /// <summary>The game's butler, by its class name (the black market's cleaver opens on its kill).</summary>
    public class ButlerEnemyAI : EnemyAI { }

    /// <summary>Sanity and cyberpsychosis (job 15), the economy (job 16), moon modifiers and spawn rates (job 18).</summary>
    public class EconomyTests
    {
        static Transform prefabs;

        /// <summary>A prefab as the game keeps it: out of the running scene, copied on Instantiate.</summary>
        static GameObject Prefab(string name, params Type[] parts)
        {
            if (prefabs == null)
            {
                var holder = new GameObject("test prefabs");
                holder.SetActive(false);
                prefabs = holder.transform;
            }
            var prefab = new GameObject(name, parts);
            prefab.transform.SetParent(prefabs, false);
            return prefab;
        }

        /// <summary>An enemy spawned by the round from its type's prefab, as the game spawns one.</summary>
        static T Enemy<T>(bool outside = false) where T : EnemyAI
        {
            var type = ScriptableObject.CreateInstance<EnemyType>();
            type.enemyName = typeof(T).Name;
            type.enemyPrefab = Prefab(typeof(T).Name, typeof(NetworkObject), typeof(T));
            type.enemyPrefab.GetComponent<T>().enemyType = type;
            RoundManager.Instance.SpawnEnemyGameObject(Vector3.zero, 0f, -1, type).TryGet(out NetworkObject made);
            var enemy = made.GetComponent<T>();
            enemy.enemyHP = 2;
            enemy.isOutside = outside;
            return enemy;
        }

        /// <summary>A scrap item of the game's item list, with its prefab.</summary>
        static Item Scrap(string name, Type kind = null)
        {
            var item = ScriptableObject.CreateInstance<Item>();
            item.itemName = name;
            item.isScrap = true;
            item.spawnPrefab = Prefab(name, typeof(NetworkObject), kind ?? typeof(GrabbableObject));
            item.spawnPrefab.GetComponent<GrabbableObject>().itemProperties = item;
            StartOfRound.Instance.allItemsList.itemsList.Add(item);
            return item;
        }

        static void Land()
        {
            if (!StartOfRound.Instance.shipHasLanded) StartOfRound.Instance.StartGame();
            Host.Frames(2);
        }

        static void Orbit()
        {
            if (!StartOfRound.Instance.inShipPhase) StartOfRound.Instance.EndGameServerRpc(0);
            Host.Frames(2);
        }

        static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += 0.25f) EngineHost.RunFrame(0.25f);
        }

        // ---------------------------------------------------------------- job 16: quota and bounties

        [Fact]
        public void MeetingTheQuotaWiresACutOfItToTheCrew()
        {
            Game.Start();
            var time = TimeOfDay.Instance;
            time.profitQuota = 130;
            time.quotaFulfilled = 140;
            int credits = Host.Terminal.groupCredits;

            time.SetNewProfitQuota();

            Assert.Equal(credits + 130 * Sheets.Economy.QuotaPayout.amount / 100, Host.Terminal.groupCredits);
        }

        [Fact]
        public void AKillAfterThePlayersHitPaysItsBountyOnceAndAnUnhitKillPaysNothing()
        {
            Game.Start();
            Land();
            try
            {
                var time = TimeOfDay.Instance;
                var bug = Enemy<HoarderBugAI>();
                int before = time.quotaFulfilled;
                bug.HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
                Assert.True(bug.isEnemyDead);
                Assert.Equal(before + Sheets.Bounties.HoardingBug.reward, time.quotaFulfilled);
                Assert.Contains("HOARDING BUG", Bounty.Line);

                bug.KillEnemy();                                  // a second call on the same body
                var unhit = Enemy<HoarderBugAI>();
                unhit.KillEnemyOnOwnerClient();                   // died with no player's hit
                Assert.Equal(before + Sheets.Bounties.HoardingBug.reward, time.quotaFulfilled);

                Orbit();                                          // no bounty outside a round
                var late = Enemy<HoarderBugAI>();
                late.HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
                Assert.True(late.isEnemyDead);
                Assert.Equal(before + Sheets.Bounties.HoardingBug.reward, time.quotaFulfilled);
            }
            finally { Orbit(); }
        }

        [Fact]
        public void KillingAButlerPutsTheCleaverOnTheBlackMarket()
        {
            Game.Start();
            Host.Terminal.groupCredits = 1000;
            Assert.DoesNotContain("CLEAVER", Host.Type("blackmarket").ToUpperInvariant());
            Assert.DoesNotContain("fitted", Host.Type("buy cleaver"));
            Land();
            try
            {
                Enemy<ButlerEnemyAI>().HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
            }
            finally { Orbit(); }
            Assert.Contains("CLEAVER", Host.Type("blackmarket").ToUpperInvariant());
        }

        // ---------------------------------------------------------------- job 15: sanity

        [Fact]
        public void ChromeOverTheLimitDrainsSanityOnAMoonAndAKillRefillsIt()
        {
            Game.Start();
            Host.Terminal.groupCredits = 5000;
            Host.Type("buy launcher");
            Host.Type("buy armor");
            Host.Type("buy bloodpump");
            Assert.Contains("26 / 16", Host.Type("ripperdoc"));
            Land();
            try
            {
                Psychosis.Value = 80f;
                Seconds(10f);
                Assert.InRange(Psychosis.Value, 80f - 10 * 0.025f * 10 - 0.1f, 80f - 10 * 0.025f * 10 + 0.1f);

                float drained = Psychosis.Value;
                Enemy<HoarderBugAI>().HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
                Assert.Equal(drained + Sheets.Sanity.Meter.gainPerKill, Psychosis.Value, 1);
            }
            finally
            {
                Orbit();
                Host.Type("sell launcher");
                Host.Type("sell armor");
                Host.Type("sell bloodpump");
            }
            Assert.Contains("0 / 16", Host.Type("ripperdoc"));
        }
    }
}
