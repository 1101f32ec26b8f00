namespace ChromeCompany;

using HarmonyLib;
using UnityEngine;

// Marks a weapon leaves where its round lands: sparks on some surfaces, dust on others,
// each with its own sound. Tables are from the Impacts sheet.
//
// A surface is picked by the collider that was hit: its name, then its tag. Enemy hits
// are picked by the enemy instead, per the Enemies column.
static class Impacts
{
    /// <summary>What this session's marks came out as.</summary>
    public static int Marks, Sparks, Dust, Sounds, OnEnemies;

    /// <summary>The row a hit on this surface makes: the part's name first, then its tag, then the catch-all row.</summary>
    static Sheets.ImpactsRow RowFor(Collider surface)
    {
        // Starts as the last row so a sheet with no "*" tag row still has a catch-all. The tag
        // pass below replaces it with the last "*" row it meets.
        Sheets.ImpactsRow fallback = Sheets.Impacts.All[Sheets.Impacts.All.Length - 1];
        if (surface != null)
        {
            foreach (Sheets.ImpactsRow row in Sheets.Impacts.All)
            {
                if (row.names == "-" || row.names.Length == 0) continue;
                foreach (string piece in row.names.Split('|'))
                {
                    if (piece.Length == 0) continue;
                    // The collider's own name, its parent and its grandparent are each checked for
                    // a case-insensitive substring match. The first row in sheet order wins.
                    Transform up = surface.transform;
                    for (int level = 0; level < 3 && up != null; level++, up = up.parent)
                        if (up.name.IndexOf(piece, System.StringComparison.OrdinalIgnoreCase) >= 0)
                            return row;
                }
            }
        }
        // Name matches always win over tags. This pass runs even for a null surface so that the
        // "*" row is still found.
        foreach (Sheets.ImpactsRow row in Sheets.Impacts.All)
        {
            if (row.tags == "*") { fallback = row; continue; }
            // CompareTag throws UnityException for a tag the project doesn't define, so such a tag
            // is skipped rather than ending the lookup.
            foreach (string tag in row.tags.Split('|'))
                try { if (surface != null && tag.Length > 0 && surface.CompareTag(tag)) return row; }
                catch (UnityException) { }
        }
        return fallback;
    }

    /// <summary>If this hit landed on an enemy listed in the sheet, marks it the enemy way
    /// and returns true.</summary>
    public static bool OnEnemy(Collider struck, Vector3 point, Vector3 normal)
    {
        if (struck == null) return false;

        string enemy = null;
        EnemyAICollisionDetect hitbox = struck.GetComponent<EnemyAICollisionDetect>();
        // The enemy's key is the type name of its main AI script, matched exactly and
        // case-sensitively against the Enemies column.
        if (hitbox != null && hitbox.mainScript != null) enemy = hitbox.mainScript.GetType().Name;
        else if (struck.GetComponent<DroneHitbox>() != null) enemy = "ArasakaGriffin";
        else for (Transform up = struck.transform; up != null; up = up.parent)
            if (up.name == "ChromeCompany_Boss") { enemy = "AdamSmasher"; break; }
        if (enemy == null) return false;

        foreach (Sheets.ImpactsRow row in Sheets.Impacts.All)
        {
            if (row.enemies == "-") continue;
            foreach (string piece in row.enemies.Split('|'))
                if (piece == enemy)
                {
                    Mark(row, point, normal, struck);
                    OnEnemies++;
                    return true;
                }
        }
        return false;
    }

    /// <summary>A projectile that flew from one point to another: an enemy near its end
    /// is marked the enemy way, otherwise the surface a short trace there finds.</summary>
    public static void Along(Vector3 from, Vector3 end)
    {
        StartOfRound world = StartOfRound.Instance;
        Vector3 along = end - from;
        // A flight shorter than 0.1 units is ignored, since it has no usable direction to
        // normalize.
        if (world == null || along.sqrMagnitude < 0.01f) return;
        along.Normalize();

        // Both traces start 1 unit back along the flight. This one reaches 0.6 past the end and
        // counts triggers. The surface trace below reaches 1 past the end and ignores triggers.
        if (Physics.Raycast(end - along * 1f, along, out RaycastHit shot, 1.6f, 524288, QueryTriggerInteraction.Collide))
        { OnEnemy(shot.collider, shot.point, shot.normal); return; }
        if (Physics.Raycast(end - along * 1f, along, out shot, 2f, world.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
        { At(shot.point, shot.normal, shot.collider); }
    }

    /// <summary>A mark where the round landed, as the sheet lists it for the surface.</summary>
    public static void At(Vector3 point, Vector3 normal, Collider surface)
    {
        Mark(RowFor(surface), point, normal, surface);
    }

    /// <summary>A mark by its row id.</summary>
    public static void Show(string rowId, Vector3 point, Vector3 normal)
    {
        // Every row with this id is marked, and an unknown id marks nothing.
        foreach (Sheets.ImpactsRow row in Sheets.Impacts.All)
            if (row.id == rowId) Mark(row, point, normal, null);
    }

    static void Mark(Sheets.ImpactsRow row, Vector3 point, Vector3 normal, Collider surface)
    {
        if (normal.sqrMagnitude < 0.01f) normal = Vector3.up;
        // Effects start 0.02 units off the surface along the normal. A near-zero normal was
        // replaced by up just above.
        Vector3 at = point + normal * 0.02f;
        Marks++;
        Last = row.id + " (" + (surface != null ? surface.tag : "?") + ")";

        if (row.effect == "sparks")
        {
            Sparks++;
            Color spark = new Color(row.r, row.g, row.b, 1f);
            Fx.Burst(at, normal, 55f, row.count, 2.5f, 9f, 0.012f, 0.03f, row.life,
                spark, new Color(1f, 0.3f, 0.05f, 0f), 1.2f, 0f);
            Fx.Light(null, at + normal * 0.05f, spark, 14f, 4f, 0.06f);
        }
        else
        {
            Dust++;
            Fx.Burst(at, normal, 65f, row.count, 0.4f, 1.8f, 0.12f, 0.26f, row.life,
                new Color(row.r, row.g, row.b, 0.75f), new Color(row.r, row.g, row.b, 0f), 0.05f, 1.8f);
        }

        // soundedAt is shared by every row, so within the gap only the first mark of any kind
        // sounds, while the visuals still play. Unscaled time keeps the gap from stretching with
        // the time scale.
        if (Time.unscaledTime - soundedAt < row.soundGap) return;
        soundedAt = Time.unscaledTime;
        Sounds++;
        Net.SoundAt(at, row.sound, row.volume, row.range);
    }

    /// <summary>
    /// Starting at -10 lets the first mark sound at once for any gap up to 10 seconds.
    /// </summary>
    static float soundedAt = -10f;
    public static string Last = "none";
}
