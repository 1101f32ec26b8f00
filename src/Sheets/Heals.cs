/*
 * Defines the healing items as fixed, read-only rows and gathers them in one array that other code
 * can loop over.
 */
namespace ChromeCompany.Sheets
{
    public static class Heals
    {
        public static readonly HealsRow Stim = new HealsRow { id = "stim", name = "MaxDoc", key = "B", restores = "health", heal = 72, charges = 2, rechargeTime = 40f, useCooldown = 1f, sound = "snd_stim", sndEmpty = "snd_stim_empty", sndReady = "snd_stim_ready", fxR = 0.25f, fxG = 1f, fxB = 0.55f, fxAlpha = 0.32f, fxTime = 1.6f, sndFxOn = "snd_heal_fx_on", sndFxOff = "snd_heal_fx_off", itemR = 1f, itemG = 1f, itemB = 1f, hudIcon = "icon_stim", verified = false };
        /// <summary>
        /// Uses the same sounds and fx timing as Stim but restores sanity, with one charge and a
        /// much longer rechargeTime of 300.
        /// </summary>
        public static readonly HealsRow Amino = new HealsRow { id = "amino", name = "Amino Blockers", key = "N", restores = "sanity", heal = 100, charges = 1, rechargeTime = 300f, useCooldown = 1f, sound = "snd_stim", sndEmpty = "snd_stim_empty", sndReady = "snd_stim_ready", fxR = 1f, fxG = 0.5f, fxB = 0.05f, fxAlpha = 0.32f, fxTime = 1.6f, sndFxOn = "snd_heal_fx_on", sndFxOff = "snd_heal_fx_off", itemR = 1f, itemG = 0.45f, itemB = 0.05f, hudIcon = "icon_amino", verified = false };
        /// <summary>
        /// Stim sits at index 0 and Amino at index 1; a row left out of this array is not reached
        /// through All.
        /// </summary>
        public static readonly HealsRow[] All = new HealsRow[] { Stim, Amino };
    }
}
