using System;
using System.Collections.Generic;
using System.Collections;
using BepInEx.Configuration;
using ChromeCompany.Sheets;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

namespace ChromeCompany
{
    // the terminal screen wears the menu theme, kept by MenuThemeKeeper,
    // and the terminal's light takes on the theme's hue.
    [HarmonyPatch(typeof(Terminal), "Start")]
    internal static class TerminalThemePatch
    {
        public static string Report = "not applied";
        static void Postfix(Terminal __instance)
        {
            try
            {
                MenuRow tm = Sheets.Menu.Terminal;
                // the keeper check stops a second keeper if Start runs again on the same screen.
                if (__instance.terminalUIScreen != null
                    && __instance.terminalUIScreen.GetComponent<MenuThemeKeeper>() == null)
                    __instance.terminalUIScreen.gameObject
                        .AddComponent<MenuThemeKeeper>().Begin(tm);
                if (__instance.terminalLight != null)
                {
                    Color.RGBToHSV(new Color(tm.r, tm.g, tm.b), out float th,
                        out float ts, out float tv);
                    Color.RGBToHSV(__instance.terminalLight.color, out _, out float ls,
                        out float lv);
                    // keeps the light's own brightness and takes only the theme's hue; saturation
                    // is raised to at least 0.6 so a pale light still shows the hue.
                    __instance.terminalLight.color = Color.HSVToRGB(th,
                        Mathf.Max(ls, 0.6f), lv);
                }
                Report = "terminal screen and glow kept in "
                    + tm.r + ", " + tm.g + ", " + tm.b;
            }
            catch (Exception e) { Report = "failed: " + e.Message;
                Plugin.Log.LogWarning("Terminal theme: " + e); }
        }
    }
    // the boombox plays the songs the music sheet lists for it, loaded
    // once and handed to every boombox as it starts.
    internal static class BoomboxMusic
    {
        static readonly List<AudioClip> songs = new List<AudioClip>();
        public static int Swapped;
        public static string Report = "not loaded";

        [HarmonyPatch(typeof(BoomboxItem), "Start")]
        class StartPatch
        {
            static void Postfix(BoomboxItem __instance)
            {
                // a failed swap is swallowed so it cannot break the boombox's own Start.
                try { Apply(__instance); } catch (Exception) { }
            }
        }

        public static IEnumerator Preload()
        {
            List<string> names = new List<string>();
            foreach (MusicRow m in Music.All)
            {
                if (m.where != "boombox") continue;
                string name = m.asset;
                foreach (AssetsRow a in Assets.All)
                    if (a.id == m.asset) name = a.@out;
                List<AudioClip> tracks = new List<AudioClip>();
                yield return Content.LoadVoice(name, tracks);
                // a row that loads nothing is skipped, and only its first clip is kept.
                if (tracks.Count > 0)
                {
                    songs.Add(tracks[0]);
                    names.Add(m.id + " " + tracks[0].length.ToString("0") + " s");
                }
            }
            Report = songs.Count + " song(s): " + string.Join(", ", names.ToArray());
            if (songs.Count > 0) Plugin.Log.LogInfo("Boombox: " + Report + ".");
            // Start runs before these finish, so settle the boombox
            // already out there
            foreach (BoomboxItem b in UnityEngine.Object.FindObjectsOfType<BoomboxItem>())
                Apply(b);
        }

        public static void Apply(BoomboxItem box)
        {
            // with no songs loaded the boombox keeps the game's own.
            if (box == null || songs.Count == 0) return;
            box.musicAudios = songs.ToArray();
            // counts every call, so a boombox settled again by Preload counts twice.
            Swapped++;
        }
    }
    // while the horde's music plays and the sheet asks for it, the game's
    // outside music is stopped and kept silent.
    [HarmonyPatch(typeof(SoundManager), "SetOutsideMusicValues")]
    internal static class HordeHushPatch
    {
        static void Postfix(SoundManager __instance)
        {
            if (!HordeMusic.Playing || !Sheets.Hordes.TestHorde.muteGameMusic
                || __instance.musicSource == null) return;
            // runs after the game sets its values, so each call undoes them.
            __instance.playingOutsideMusic = false;
            if (__instance.musicSource.isPlaying)
            {
                __instance.musicSource.Stop();
                // counted only when music was actually stopped.
                HordeMusicWatch.GameMusicHushed++;
            }
            __instance.musicSource.volume = 0f;
        }
    }
    // the Old Bird's little brother: a smaller copy of it, told apart by
    // its network id, which stays on the ground.
    internal static class MiniBirds
    {
        // the network ids of the copies.
        static readonly HashSet<ulong> ids = new HashSet<ulong>();
        public static int Made;
        public static int Shrunk;
        public static int Grounded;

        public static bool Is(EnemyAI bird)
        {
            // the count test spares the lookup while no copies exist.
            return bird != null && bird.NetworkObject != null
                && ids.Count > 0 && ids.Contains(bird.NetworkObjectId);
        }

        // the copies gone with the scene: ids carried across a scene could
        // name another object.
        public static void Forget() { ids.Clear(); }

        // on the host only: spawns a copy, sets its health from the sheet,
        // tells the clients its scale and shrinks it here.
        public static bool HostSpawn(RoundManager round, EnemyType type, Vector3 at, float yaw)
        {
            if (!Net.IsHost || round == null || type == null) return false;
            NetworkObjectReference r = round.SpawnEnemyGameObject(at, yaw, -1, type);
            NetworkObject no;
            if (!r.TryGet(out no, null) || no == null) return false;
            ulong id = no.NetworkObjectId;
            // the id goes in before the bird's Start runs, which is later in the frame, so the
            // Start prefix already sees it as a copy.
            ids.Add(id);
            ScavsRow scav = Scavs.SpaceScav;
            // falls back to 18 health when the sheet's range is reversed or its top is not above
            // zero.
            float hp = scav.healthMax >= scav.healthMin && scav.healthMax > 0
                ? UnityEngine.Random.Range(scav.healthMin, scav.healthMax + 1) : 18f;
            OldBird.HostSetHealth(id, hp);
            Net.Send(Net.Kind.Scale, (int)id, 0, Sheets.Oldbird.OldBird.miniScale, default(Vector3), default(Vector3));
            // the scale message goes out to the clients, so the host shrinks its own copy here.
            Shrink(id, Sheets.Oldbird.OldBird.miniScale);
            Net.Send(Net.Kind.Hosted, (int)id, 0, 0f, default(Vector3), default(Vector3));
            ArcadeRun.Side(id, false);
            Made++;
            Plugin.Log.LogInfo("Mini Old Bird: in at " + at.ToString("0")
                + " with " + hp.ToString() + " health.");
            return true;
        }

        // marks the id as a copy and shrinks the bird once it turns up.
        public static void Shrink(ulong id, float scale)
        {
            ids.Add(id);
            if (Rig.Instance != null)
                Rig.Instance.StartCoroutine(ShrinkLater(id, scale));
        }

        // an Old Bird starting as a copy, below the map or on a client does
        // not need nests: the nest requirement is lifted and its nests are
        // taken out of the round's list for the start, and both are put
        // back afterwards.
        [HarmonyPatch(typeof(EnemyAI), "Start")]
        class StartPatch
        {
            public struct Kept
            {
                public EnemyType type;
                public bool required;
                public List<EnemyAINestSpawnObject> nests;
            }
            static void Prefix(EnemyAI __instance, out Kept __state)
            {
                __state = new Kept();
                try
                {
                    if (!(__instance is RadMechAI) || __instance.enemyType == null
                        || RoundManager.Instance == null) return;
                    bool isHost = Net.IsHost;
                    bool keep = __instance.transform.position.y < -80f
                        || (isHost && MiniBirds.Is(__instance));
                    // a host starting an ordinary bird on the map keeps the nest rule and the
                    // nests; every client start and every kept start gets past this.
                    if (isHost && !keep) return;
                    __state.type = __instance.enemyType;
                    __state.required = __instance.enemyType.requireNestObjectsToSpawn;
                    __instance.enemyType.requireNestObjectsToSpawn = false;
                    if (keep || !isHost)
                    {
                        __state.nests = new List<EnemyAINestSpawnObject>();
                        List<EnemyAINestSpawnObject> nests = RoundManager.Instance.enemyNestSpawnObjects;
                        // walks backwards so RemoveAt never shifts an entry not yet looked at;
                        // Insert(0) keeps the taken nests in their list order.
                        for (int i = nests.Count - 1; i >= 0; i--)
                            if (nests[i] != null && nests[i].enemyType == __instance.enemyType)
                            {
                                __state.nests.Insert(0, nests[i]);
                                nests.RemoveAt(i);
                            }
                    }
                }
                catch (Exception e) { Plugin.Log.LogWarning("Old Bird start: " + e.Message); }
            }
            static void Postfix(Kept __state)
            {
                try
                {
                    // type is still null when the prefix left early or threw before storing it, so
                    // there is nothing to put back.
                    if (__state.type == null) return;
                    __state.type.requireNestObjectsToSpawn = __state.required;
                    if (__state.nests != null && RoundManager.Instance != null)
                        foreach (EnemyAINestSpawnObject n in __state.nests)
                            if (n != null && !RoundManager.Instance.enemyNestSpawnObjects.Contains(n))
                                RoundManager.Instance.enemyNestSpawnObjects.Add(n);
                }
                catch (Exception) { }
            }
        }

        class MiniMark : MonoBehaviour { }

        // waits up to five seconds for the bird to turn up, then shrinks it
        // once; the mark keeps it from being shrunk twice.
        static IEnumerator ShrinkLater(ulong id, float scale)
        {
            // 50 tries at 0.1 s each gives about five seconds; real time, so a changed time scale
            // does not stretch the wait.
            for (int tries = 0; tries < 50; tries++)
            {
                NetworkManager nm = NetworkManager.Singleton;
                NetworkObject no = null;
                EnemyAI bird = null;
                if (nm != null && nm.SpawnManager != null
                    && nm.SpawnManager.SpawnedObjects.TryGetValue(id, out no)
                    && no != null)
                    bird = no.GetComponent<RadMechAI>();
                if (bird != null)
                {
                    if (bird.GetComponent<MiniMark>() == null)
                    {
                        bird.gameObject.AddComponent<MiniMark>();
                        // multiplies the current scale, e.g. 0.4 on a scale of 2 gives 0.8; the
                        // floor of 0.01 keeps a zero or negative sheet value from flattening or
                        // mirroring the bird.
                        bird.transform.localScale *= Mathf.Max(0.01f, scale);
                        Shrunk++;
                    }
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        // the copies never take off.
        [HarmonyPatch(typeof(RadMechAI), "StartFlying")]
        class NoFlyPatch
        {
            static bool Prefix(RadMechAI __instance)
            {
                // returning false skips the game's StartFlying, so only copies are held down.
                if (!MiniBirds.Is(__instance)) return true;
                MiniBirds.Grounded++;
                return false;
            }
        }
        // nor end a search routine, which leads to taking off.
        [HarmonyPatch(typeof(RadMechAI), "FinishedCurrentSearchRoutine")]
        class NoTakeOffPatch
        {
            static bool Prefix(RadMechAI __instance)
            {
                // false skips the original for copies; other birds run it as usual.
                return !MiniBirds.Is(__instance);
            }
        }
    }
}
