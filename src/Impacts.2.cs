using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany {
    /// <summary>
    /// Sparks and dust where rounds land, picked by the surface that was struck, with a sound that is
    /// held back for each row's gap so bursts of fire do not stack it.
    /// </summary>
    internal static class Impacts {
        public static int Marks, Sparks, Dust, Sounds, OnEnemies;
        static float soundedAt = -10f;
        public static string Last = "none";

        /// <summary>What a struck surface is: first by a word in the name of the object or one of its
        /// two nearest parents, then by its tag, else the catch-all row (or the sheet's last).</summary>
        static ImpactsRow RowFor(Collider surface) {
            // Without a catch-all row the last row of the sheet is what an unmatched surface falls
            // back to, so the sheet must not be empty.
            var fallback = Sheets.Impacts.All[Sheets.Impacts.All.Length - 1];
            /// <summary>A name wins ahead of a tag. Parents are looked at too, since the mesh that was
            /// hit is often a child of the object named for what it is.</summary>
            if (surface != null)
                foreach (var row in Sheets.Impacts.All) {
                    // A row whose names are "-" or empty takes part only in the tag pass below.
                    if (row.names == "-" || row.names.Length == 0) continue;
                    foreach (var word in row.names.Split('|')) {
                        if (word.Length == 0) continue;
                        var at = surface.transform;
                        // Walks at most three transforms: the struck one and its two nearest
                        // parents, stopping early at the root.
                        for (int up = 0; up < 3 && at != null; up++, at = at.parent)
                            if (at.name.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0)
                                return row;
                    }
                }
            foreach (var row in Sheets.Impacts.All) {
                // The "*" row is never matched by tag; it only replaces the fallback, and a later
                // "*" row wins over an earlier one.
                if (row.tags == "*") { fallback = row; continue; }
                foreach (var tag in row.tags.Split('|')) {
                    try {
                        // CompareTag throws for a tag that is not defined in the project, so one
                        // bad sheet entry must not stop the search.
                        if (surface != null && tag.Length > 0 && surface.CompareTag(tag)) return row;
                    }
                    catch (UnityException) { /* a tag that is not defined */ }
                }
            }
            return fallback;
        }

        /// <summary>
        /// Whether what was struck is an enemy: by its collision script, by a drone hitbox, or by the
        /// boss's root object among its parents. The enemy's type name is matched against the sheet's
        /// enemy lists, and a match is marked with that row.
        /// </summary>
        public static bool OnEnemy(Collider struck, Vector3 point, Vector3 normal) {
            if (struck == null) return false;
            string enemy = null;
            var callback = struck.GetComponent<EnemyAICollisionDetect>();
            if (callback != null && callback.mainScript != null)
                enemy = callback.mainScript.GetType().Name;
            else if (struck.GetComponent<DroneHitbox>() != null)
                enemy = "ArasakaGriffin";
            else
                for (var node = struck.transform; node != null; node = node.parent)
                    if (node.name == "ChromeCompany_Boss") { enemy = "AdamSmasher"; break; }
            // Colliders that are not one of the three kinds of enemy return false so the caller
            // can treat them as an ordinary surface.
            if (enemy == null) return false;
            foreach (var row in Sheets.Impacts.All) {
                if (row.enemies == "-") continue;
                // Names are compared exactly and with case, unlike surface names, so they must
                // match the type name as written.
                foreach (var name in row.enemies.Split('|'))
                    if (name == enemy) { Mark(row, point, normal, struck); OnEnemies++; return true; }
            }
            return false;
        }

        /// <summary>
        /// Looks along the shot from a metre short of where it ended: an enemy hitbox within reach is
        /// marked as a hit on that enemy, otherwise the first solid surface within two metres gets an
        /// impact mark.</summary>
        public static void Along(Vector3 from, Vector3 end) {
            var round = StartOfRound.Instance;
            var way = end - from;
            // A shot shorter than ten centimetres has no usable direction to cast along.
            if (round == null || way.sqrMagnitude < 0.01f) return;
            way.Normalize();
            // Both rays start a metre short of the end so the surface at the end is crossed rather
            // than started inside. The enemy ray reaches 0.6 m past the end, the surface ray a
            // full metre past it.
            if (Physics.Raycast(end - way * 1f, way, out RaycastHit hit, 1.6f, 524288, QueryTriggerInteraction.Collide))
                OnEnemy(hit.collider, hit.point, hit.normal);
            else if (Physics.Raycast(end - way * 1f, way, out hit, 2f, round.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                At(hit.point, hit.normal, hit.collider);
        }

        public static void At(Vector3 point, Vector3 normal, Collider surface) {
            var row = RowFor(surface);
            Mark(row, point, normal, surface);
        }

        /// <summary>
        /// Every row with the given id is marked, so a duplicate id shows more than one effect; an
        /// unknown id shows nothing.
        /// </summary>
        public static void Show(string rowId, Vector3 point, Vector3 normal) {
            foreach (var row in Sheets.Impacts.All)
                if (row.id == rowId) Mark(row, point, normal, null);
        }

        static void Mark(ImpactsRow row, Vector3 point, Vector3 normal, Collider surface) {
            // A zero normal would leave the mark and its spray without a direction, so straight up
            // is used instead.
            if (normal.sqrMagnitude < 0.01f) normal = Vector3.up;
            // Lifted two centimetres off the surface so particles do not start inside it.
            var at = point + normal * 0.02f;
            Marks++;
            Last = row.id + " (" + (surface != null ? surface.tag : "?") + ")";
            if (row.effect == "sparks") {
                Sparks++;
                var colour = new Color(row.r, row.g, row.b, 1);
                Fx.Burst(at, normal, 55, row.count, 2.5f, 9f, 0.012f, 0.03f, row.life, colour,
                         new Color(1f, 0.3f, 0.05f, 0), 1.2f, 0);
                Fx.Light(null, at + normal * 0.05f, colour, 14, 4f, 0.06f);
            }
            else {
                Dust++;
                Fx.Burst(at, normal, 65, row.count, 0.4f, 1.8f, 0.12f, 0.26f, row.life,
                         new Color(row.r, row.g, row.b, 0.75f), new Color(row.r, row.g, row.b, 0), 0.05f, 1.8f);
            }
            // The gap is shared across all rows: one timestamp holds back every impact sound,
            // whatever surface the earlier one came from.
            if (Time.unscaledTime - soundedAt < row.soundGap) return;
            soundedAt = Time.unscaledTime;
            Sounds++;
            Net.SoundAt(at, row.sound, row.volume, row.range);
        }
    }
}
