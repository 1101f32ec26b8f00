using System;
using System.Collections.Generic;
using System.IO;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany;

internal static class CustomSuits
{
    public static int Bought;
    public static string Report = "not added";
    public static string Replaced;   // the game's suit that a picture was painted over
    public static bool Glowing;      // a panel that glows in the dark

    // the names the shaders use for the colour map; the picture goes into each one the material has
    private static readonly string[] Slots = { "_BaseColorMap", "_MainTex", "_BaseMap" };

    // Loads a picture from the override folder; null when it is missing or cannot be read.
    public static Texture2D Picture(string file, string name)
    {
        // Pictures are read only from the "override" folder under Content.DataDir; file is a name
        // relative to it.
        string path = Path.Combine(Path.Combine(Content.DataDir, "override"), file);
        if (!File.Exists(path))
        {
            return null;
        }
        // The 2x2 size is only a placeholder, because LoadImage resizes the texture to the image.
        // The true argument asks for mipmaps.
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, true);
        if (!texture.LoadImage(File.ReadAllBytes(path)))
        {
            // A failed load destroys the texture, so that repeated failures do not leave unused
            // textures behind.
            UnityEngine.Object.Destroy(texture);
            return null;
        }
        texture.name = name;
        // Repeat makes UVs outside 0..1 tile the picture instead of stretching its edge pixels.
        texture.wrapMode = TextureWrapMode.Repeat;
        return texture;
    }

    // the suit's place in the ship's unlockables, found by its name. -1 when the ship does not carry it.
    public static int IndexOf(string id)
    {
        StartOfRound round = StartOfRound.Instance;
        if (round == null || round.unlockablesList == null)
        {
            return -1;
        }
        // The first sheet row with this id wins, and its display name is looked up in the ship's
        // list. The result is -1 when the id is not in the sheet or the name is not in the list.
        foreach (Sheets.SuitsRow row in Sheets.Suits.All)
        {
            if (row.id == id)
            {
                return round.unlockablesList.unlockables
                    .FindIndex(u => u != null && u.unlockableName == row.name);
            }
        }
        return -1;
    }

    // bought, or simply free to start with
    public static bool Owned(string id)
    {
        int index = IndexOf(id);
        if (index < 0)
        {
            return false;
        }
        // The index is valid here, because IndexOf has already checked the instance and the list.
        UnlockableItem unlockable = StartOfRound.Instance.unlockablesList.unlockables[index];
        return unlockable.alreadyUnlocked || unlockable.hasBeenUnlockedByPlayer;
    }

    public static string Buy(Terminal terminal, Sheets.ShopRow row, string name)
    {
        int index = IndexOf(row.grants);
        if (index < 0)
        {
            // AddSuits skips a row whose picture cannot be loaded, so its name never reaches the
            // list.
            return name + " is not on this ship (its picture is missing).";
        }
        if (Owned(row.grants))
        {
            return name + " is already on the ship's suit rack.";
        }
        // The checks run in this order: on the ship, not owned, affordable. A price equal to the
        // credits is enough.
        if (terminal.groupCredits < row.price)
        {
            return "Not enough credits.\n" + name + " costs $" + row.price + " and the crew has $" + terminal.groupCredits + ".";
        }
        // the host takes the money and puts the suit on the rack
        int left = terminal.groupCredits - row.price;
        StartOfRound.Instance.BuyShipUnlockableServerRpc(index, left);
        terminal.PlayTerminalAudioServerRpc(0);
        // This counts purchases sent from this client, not ones the host has confirmed.
        Bought++;
        return name + " bought for $" + row.price + ". It is on the ship's suit rack.\n\nCrew credits: $" + left;
    }

    // A panel that glows in the dark: the alpha of a separate glow picture becomes the
    // emission map, tinted and scaled by the row. Without one the emission is switched off.
    private static void Glow(Material material, Sheets.SuitsRow row)
    {
        if (!material.HasProperty("_EmissiveColor"))
        {
            return;
        }
        // "-" in glowFile means the suit has no glow picture.
        Texture2D glow = row.glowFile == "-" ? null : Picture(row.glowFile, "ChromeCompany_SuitGlow_" + row.id);
        // A copied material keeps the template's emission, so the emission is cleared explicitly
        // rather than left as it was.
        if (glow == null || row.glowStrength <= 0f)
        {
            material.SetColor("_EmissiveColor", Color.black);
            if (material.HasProperty("_EmissiveColorMap"))
            {
                material.SetTexture("_EmissiveColorMap", null);
            }
            material.DisableKeyword("_EMISSIVE_COLOR_MAP");
            return;
        }
        // HDRP multiplies the emission map's RGB by the colour: the alpha carries the
        // shape, so it is copied into the RGB.
        Color32[] pixels = glow.GetPixels32();
        for (int i = 0; i < pixels.Length; i++)
        {
            byte value = pixels[i].a;
            pixels[i] = new Color32(value, value, value, 255);
        }
        glow.SetPixels32(pixels);
        glow.Apply();
        material.SetTexture("_EmissiveColorMap", glow);
        // The colour is multiplied by the strength. Example: (0, 1, 0.5) at strength 3 gives RGB
        // (0, 3, 1.5).
        material.SetColor("_EmissiveColor", new Color(row.glowR, row.glowG, row.glowB, 1f) * row.glowStrength);
        // HDRP samples the emission map only when this keyword is on.
        material.EnableKeyword("_EMISSIVE_COLOR_MAP");
        Glowing = true;
    }

    [HarmonyPatch(typeof(StartOfRound), "Start")]
    private static class Redress
    {
        // Every player already wearing the painted-over suit is switched into it again,
        // so the new look shows on everyone.
        private static void Postfix(StartOfRound __instance)
        {
            try
            {
                // Replaced stays null unless some row painted over a suit, so there is nothing to
                // redress.
                if (Replaced == null)
                {
                    return;
                }
                // currentSuitID is an index into this list, so the painted suit's index is found
                // by its name.
                int index = __instance.unlockablesList.unlockables
                    .FindIndex(u => u != null && u.unlockableName == Replaced);
                if (index < 0)
                {
                    return;
                }
                foreach (PlayerControllerB player in __instance.allPlayerScripts)
                {
                    if (player != null && player.currentSuitID == index)
                    {
                        UnlockableSuit.SwitchSuitForPlayer(player, index, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so that they do not escape into the game's Start.
                Plugin.Log.LogWarning("Suits redress: " + ex.Message);
            }
        }
    }

    // Before StartOfRound.Awake: new suits are added to the ship's list, and the suits
    // named in "replaces" are painted over.
    [HarmonyPatch(typeof(StartOfRound), "Awake")]
    private static class AddSuits
    {
        /// <summary>
        /// A prefix, so the list already holds the new suits when Awake itself runs.
        /// </summary>
        private static void Prefix(StartOfRound __instance)
        {
            try
            {
                List<UnlockableItem> unlockables = __instance.unlockablesList == null ? null : __instance.unlockablesList.unlockables;
                if (unlockables == null)
                {
                    return;
                }
                int added = 0;
                foreach (Sheets.SuitsRow row in Sheets.Suits.All)
                {
                    // Painting-over rows are handled in the second loop. A name already in the
                    // list is skipped, so running this again adds no duplicate.
                    if (row.replaces != "-" || unlockables.Exists(u => u != null && u.unlockableName == row.name))
                    {
                        continue;
                    }
                    // The likeSuit template is tried first, then any suit. Entries without a
                    // suitMaterial are not suits and are never used.
                    UnlockableItem template = unlockables.Find(u => u != null && u.suitMaterial != null && u.unlockableName == row.likeSuit)
                        ?? unlockables.Find(u => u != null && u.suitMaterial != null);
                    Texture2D picture = Picture(row.file, "ChromeCompany_Suit_" + row.id);
                    if (template == null || picture == null)
                    {
                        // Report holds only the latest skip, and a later added count replaces it.
                        Report = "skipped " + row.name + (picture == null ? " (no " + row.file + ")" : " (no suit to copy)");
                        continue;
                    }
                    // MemberwiseClone is a shallow copy: every field of the template is kept.
                    // Reference fields stay shared with it, hence the new material below.
                    UnlockableItem copy = (UnlockableItem)typeof(object)
                        .GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(template, null);
                    copy.unlockableName = row.name;
                    // each copy gets its own material, so the picture is not shared
                    // with the suit it was copied from
                    copy.suitMaterial = new Material(template.suitMaterial) { name = "ChromeCompany_Suit_" + row.id };
                    foreach (string property in Slots)
                    {
                        if (copy.suitMaterial.HasProperty(property))
                        {
                            copy.suitMaterial.SetTexture(property, picture);
                        }
                    }
                    if (copy.suitMaterial.HasProperty("_BaseColor"))
                    {
                        copy.suitMaterial.SetColor("_BaseColor", Color.white);
                    }
                    Glow(copy.suitMaterial, row);
                    // Free rows count as owned from the start. The copy must not inherit the
                    // template's bought or stored state.
                    copy.alreadyUnlocked = row.free;
                    copy.hasBeenUnlockedByPlayer = false;
                    copy.inStorage = false;
                    unlockables.Add(copy);
                    added++;
                }
                if (added > 0)
                {
                    Report = added + " suit(s) added; the list has " + unlockables.Count;
                }

                // This pass runs after the additions, so a row may paint over a suit that was
                // added above.
                foreach (Sheets.SuitsRow row in Sheets.Suits.All)
                {
                    if (row.replaces == "-")
                    {
                        continue;
                    }
                    UnlockableItem target = unlockables.Find(u => u != null && u.suitMaterial != null && u.unlockableName == row.replaces);
                    // This changes the target's own material in place. Everything that uses that
                    // material shows the new picture.
                    Texture2D picture = Picture(row.file, "ChromeCompany_Suit_" + row.id);
                    if (target == null || picture == null)
                    {
                        Report += "; not painted over " + row.replaces + (picture == null ? " (no " + row.file + ")" : " (no such suit)");
                        continue;
                    }
                    foreach (string property in Slots)
                    {
                        if (target.suitMaterial.HasProperty(property))
                        {
                            target.suitMaterial.SetTexture(property, picture);
                        }
                    }
                    if (target.suitMaterial.HasProperty("_BaseColor"))
                    {
                        target.suitMaterial.SetColor("_BaseColor", Color.white);
                    }
                    Glow(target.suitMaterial, row);
                    // When several rows paint over suits, only the last one is kept for the
                    // redress.
                    Replaced = row.replaces;
                    Report += "; " + row.name + " painted over " + row.replaces + (Glowing ? " with its glow" : "");
                }
                Plugin.Log.LogInfo("Suits: " + Report);
            }
            catch (Exception ex)
            {
                // Suits added before the exception stay in the list.
                Report = "failed: " + ex.Message;
                Plugin.Log.LogWarning("Suits: " + ex);
            }
        }
    }
}
