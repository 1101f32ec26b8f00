/*
 * Static ability table with one row, Sandevistan (id "sandevistan", named "Berserk", key C). All
 * holds that single row for code that walks every ability.
 */
using UnityEngine;

namespace ChromeCompany.Sheets
{
    public static class Abilities
    {
        public static readonly AbilitiesRow Sandevistan = new AbilitiesRow() { id = "sandevistan", name = "Berserk", key = "C", duration = 5f, cooldown = 120f, timeScale = 1f, dashForce = 0f, fovKick = 12f, saturation = 210f, contrast = 200f, vignette = 0.22f, vignetteR = 0.75f, vignetteG = 0f, vignetteB = 0f, shake = 0.56f, shakeSpeed = 7f, hearRange = 12f, sndOn = "snd_berserk_on", sndOff = "snd_berserk_off", hudIcon = "icon_sandy", verified = false };
        public static readonly AbilitiesRow[] All = new AbilitiesRow[] { Sandevistan };
    }
}
