using GameNetcodeStuff;
using HarmonyLib;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace ChromeCompany
{
    // Suits from suits.csv, one row per suit:
    //   replaces '-'  a new suit, a copy of the suit named in likeSuit (or any suit the ship
    //                 carries) wearing the row's picture; free or bought at the terminal
    //   otherwise     the named suit is repainted with the row's picture
    //   file          a picture in override
    internal static class CustomSuits
    {
        /// <summary>
        /// Counts suits bought through Buy in this session only; it is never saved or reset here.
        /// </summary>
        public static int Bought;
        public static string Replaced; // the suit you repainted, to stay what it is [suit]
        public static bool Glowing; // some suits glow in the dark [suit]

        // a picture from the override folder, loaded at whatever resolution it is
        public static Texture2D Picture(string file, string name)
        {
            string path = Path.Combine(Path.Combine(Content.DataDir, "override"), file);
            if (!File.Exists(path)) return null;
            // The 2x2 size is only a placeholder, since LoadImage resizes the texture to the image
            // it reads. Mipmaps are on so that distant suits sample smaller copies.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, true);
            // On a failed decode the texture is destroyed, so no half-loaded texture is leaked or
            // returned.
            if (!ImageConversion.LoadImage(texture, File.ReadAllBytes(path)))
            {
                UnityEngine.Object.Destroy(texture);
                return null;
            }
            texture.name = name;
            // Repeat wrapping keeps suit UVs that run past 0..1 tiling instead of smearing the
            // edge pixels.
            texture.wrapMode = TextureWrapMode.Repeat;
            return texture;
        }

        // the index a suit has in the ship's unlockable list, matched by its name (-1 if missing)
        public static int IndexOf(string id)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || round.unlockablesList == null) return -1;
            // Only the first row with this id is used, and the suit is found by that row's name,
            // so two rows with one id resolve to the first.
            foreach (Sheets.SuitsRow row in Sheets.Suits.All)
            {
                if (row.id == id)
                {
                    // This local copy gives the lambda a variable of its own for the row that
                    // matched.
                    var row1 = row;
                    return round.unlockablesList.unlockables.FindIndex(u => u != null && u.unlockableName == row1.name);
                }
            }
            return -1;
        }

        // owned if it is unlocked or has been bought by anyone this save
        public static bool Owned(string id)
        {
            int index = IndexOf(id);
            if (index < 0) return false;
            UnlockableItem item = StartOfRound.Instance.unlockablesList.unlockables[index];
            // Either flag counts as owned, so a free suit (alreadyUnlocked) can never be bought.
            return item.alreadyUnlocked || item.hasBeenUnlockedByPlayer;
        }

        // Ship-side purchase: same rule as the terminal's buy-unlockable command.
        // The suit then sits in the ship's suit rack to take.
        public static string Buy(Terminal terminal, Sheets.ShopRow row, string name)
        {
            int index = IndexOf(row.grants);
            if (index < 0) return name + " is not on this ship (its picture is missing).";
            if (Owned(row.grants)) return name + " is already on the ship's suit rack.";
            if (terminal.groupCredits < row.price)
                return "Not enough credits.\n" + name + " costs $" + row.price + " and the crew has $" + terminal.groupCredits + ".";
            // The new balance is worked out here and sent along with the index, so the server sets
            // credits to it. For example, $500 minus a $120 suit sends 380.
            int left = terminal.groupCredits - row.price;
            // The balance shown below is the local estimate; the server's reply is what the crew
            // actually ends up with.
            StartOfRound.Instance.BuyShipUnlockableServerRpc(index, left);
            terminal.PlayTerminalAudioServerRpc(0);
            Bought++;
            return name + " bought for $" + row.price + ". It is on the ship's suit rack.\n\nCrew credits: $" + left;
        }

        // A suit that shines: its glow picture becomes the emissive map, tinted and scaled
        // by the row's glow colour and strength.
        private static void Glow(Material material, Sheets.SuitsRow row)
        {
            // Materials without an emissive colour are left untouched, including any glow they
            // already had.
            if (!material.HasProperty("_EmissiveColor")) return;
            Texture2D mask = row.glowFile == "-" ? null : Picture(row.glowFile, "ChromeCompany_SuitGlow_" + row.id);
            if (mask == null || row.glowStrength <= 0)
            {
                // no glow asked for: emission off
                material.SetColor("_EmissiveColor", Color.black);
                if (material.HasProperty("_EmissiveColorMap")) material.SetTexture("_EmissiveColorMap", null);
                material.DisableKeyword("_EMISSIVE_COLOR_MAP");
                return;
            }

            // the picture's opacity becomes the glow: opaque parts light up,
            // the transparent parts stay dark
            Color32[] pixels = mask.GetPixels32();
            for (int i = 0; i < pixels.Length; i++)
            {
                byte a = pixels[i].a;
                pixels[i] = new Color32(a, a, a, 255);
            }
            mask.SetPixels32(pixels);
            // Apply(true) uploads the change and rebuilds the mipmaps from the greyscale pixels.
            mask.Apply(true);

            material.SetTexture("_EmissiveColorMap", mask);
            // Strength multiplies the colour past 1, which HDR emission allows. For example, red 1
            // at strength 3 gives (3,0,0).
            material.SetColor("_EmissiveColor", new Color(row.glowR, row.glowG, row.glowB, 1) * row.glowStrength);
            material.EnableKeyword("_EMISSIVE_COLOR_MAP");
            // This is set by any glowing row and never cleared, so later report lines say "with
            // its glow" even for rows that have none.
            Glowing = true;
        }

        // what the suits actually did, for the monitor and the log
        public static string Report = "not added";

        // the texture slots a suit's material may read - all three are set
        private static readonly string[] Slots = { "_BaseColorMap", "_MainTex", "_BaseMap" };

        // players already wearing the repainted suit put it on again
        [HarmonyPatch(typeof(StartOfRound), "Start")]
        private static class Redress
        {
            private static void Postfix(StartOfRound __instance)
            {
                try
                {
                    // Replaced holds only the last row that repainted a suit, so only wearers of
                    // that one suit are re-dressed.
                    if (Replaced == null) return;
                    int replacedIndex = __instance.unlockablesList.unlockables.FindIndex(u => u != null && u.unlockableName == Replaced);
                    if (replacedIndex < 0) return;
                    foreach (PlayerControllerB player in __instance.allPlayerScripts)
                        if (player != null && player.currentSuitID == replacedIndex)
                            UnlockableSuit.SwitchSuitForPlayer(player, replacedIndex, false);
                }
                catch (Exception e) { Plugin.Log.LogWarning("Suits redress: " + e.Message); }
            }
        }

        // before the ship wakes up: add the new suits, repaint the old ones
        [HarmonyPatch(typeof(StartOfRound), "Awake")]
        private static class AddSuits
        {
            /// <summary>
            /// This runs as a Prefix so the list is complete before Awake uses it. Suits added
            /// after that would not get matching indices on every machine.
            /// </summary>
            private static void Prefix(StartOfRound __instance)
            {
                try
                {
                    var list = __instance.unlockablesList != null ? __instance.unlockablesList.unlockables : null;
                    if (list == null) return;
                    int added = 0;

                    // first the new suits, so the repainting can copy one of them
                    foreach (Sheets.SuitsRow row in Sheets.Suits.All)
                    {
                        if (row.replaces != "-") continue;
                        string suitName = row.name;
                        // A second Awake in the same session, for example after a reload, finds
                        // the suit already there and does not add a duplicate.
                        if (list.Exists(u => u != null && u.unlockableName == suitName)) continue; // already added
                        // When likeSuit is not found, the first suit with a material is used
                        // instead.
                        UnlockableItem source = list.Find(u => u != null && u.suitMaterial != null && u.unlockableName == row.likeSuit);
                        if (source == null) source = list.Find(u => u != null && u.suitMaterial != null);
                        Texture2D texture = Picture(row.file, "ChromeCompany_Suit_" + row.id);
                        if (source == null || texture == null)
                        {
                            // This overwrites the report rather than appending, so only the last
                            // skipped suit is named.
                            Report = "skipped " + row.name + (texture == null ? " (no " + row.file + ")" : " (no suit to copy)");
                            continue;
                        }

                        // the base game's suit, with a material of its own wearing the picture
                        UnlockableItem suit = (UnlockableItem)typeof(object)
                            .GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(source, null);
                        suit.unlockableName = row.name;
                        // The copy needs a material of its own. Setting textures on the shared one
                        // would repaint the source suit as well.
                        Material material = new Material(source.suitMaterial);
                        material.name = "ChromeCompany_Suit_" + row.id;
                        suit.suitMaterial = material;
                        foreach (string slot in Slots)
                            if (suit.suitMaterial.HasProperty(slot))
                                suit.suitMaterial.SetTexture(slot, texture);
                        // A white base colour shows the picture untinted; any other tint would
                        // multiply into it.
                        if (suit.suitMaterial.HasProperty("_BaseColor")) suit.suitMaterial.SetColor("_BaseColor", Color.white);
                        Glow(suit.suitMaterial, row);
                        // A free suit starts unlocked. Otherwise the save's unlock state, applied
                        // after Awake, decides ownership.
                        suit.alreadyUnlocked = row.free;
                        suit.hasBeenUnlockedByPlayer = false;
                        suit.inStorage = false;
                        // Appended at the end, so existing suits keep their indices. The rows must
                        // load in the same order on every machine for these indices to match.
                        list.Add(suit);
                        added++;
                    }
                    if (added > 0) Report = added + " suit(s) added; the list has " + list.Count;

                    // then paint a picture over every suit that has this one's name (only the local
                    // material changes - across the network a suit is just its index)
                    foreach (Sheets.SuitsRow row in Sheets.Suits.All)
                    {
                        if (row.replaces == "-") continue;
                        var row2 = row;
                        // Only the first suit with that name is painted, even though more could
                        // share it.
                        UnlockableItem suit = list.Find(u => u != null && u.suitMaterial != null && u.unlockableName == row2.replaces);
                        Texture2D texture = Picture(row.file, "ChromeCompany_Suit_" + row.id);
                        if (suit == null || texture == null)
                        {
                            Report += "; not painted over " + row.replaces + (texture == null ? " (no " + row.file + ")" : " (no such suit)");
                            continue;
                        }

                        // This is the shared material, so every object using it shows the new
                        // picture.
                        foreach (string slot in Slots)
                            if (suit.suitMaterial.HasProperty(slot))
                                suit.suitMaterial.SetTexture(slot, texture);
                        if (suit.suitMaterial.HasProperty("_BaseColor")) suit.suitMaterial.SetColor("_BaseColor", Color.white);
                        Glow(suit.suitMaterial, row);
                        Replaced = row.replaces;
                        Report += "; " + row.name + " painted over " + row.replaces + (Glowing ? " with its glow" : "");
                    }
                    Plugin.Log.LogInfo("Suits: " + Report);
                }
                catch (Exception e) { Report = "failed: " + e.Message; Plugin.Log.LogWarning("Suits: " + e); }
            }
        }
    }
}
