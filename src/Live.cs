using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// What the game has live right now: every enemy type its moons can spawn, and every item lying
    /// about, held or aboard. Looked up afresh on each read, so nothing stale is kept.
    /// </summary>
    internal static class Live
    {
        /// <summary>Each enemy type on any moon's inside, outside or daytime list, once.</summary>
        public static List<EnemyType> EnemyTypes
        {
            get
            {
                var types = new List<EnemyType>();
                StartOfRound round = StartOfRound.Instance;
                if (round == null || round.levels == null) return types;
                foreach (SelectableLevel level in round.levels)
                {
                    if (level == null) continue;
                    foreach (List<SpawnableEnemyWithRarity> list in new[] { level.Enemies, level.OutsideEnemies, level.DaytimeEnemies })
                        if (list != null)
                            foreach (SpawnableEnemyWithRarity entry in list)
                                if (entry != null && entry.enemyType != null && !types.Contains(entry.enemyType))
                                    types.Add(entry.enemyType);
                }
                return types;
            }
        }

        /// <summary>The first enemy type that answers to the test, or null.</summary>
        public static EnemyType Type(Func<EnemyType, bool> test)
        {
            foreach (EnemyType type in EnemyTypes)
                if (test(type)) return type;
            return null;
        }

        /// <summary>Every item object in the world.</summary>
        public static GrabbableObject[] Items => UnityEngine.Object.FindObjectsOfType<GrabbableObject>();
    }
}
