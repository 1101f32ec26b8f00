/*
 * Defines one Canto MK.6 row that bundles key bindings, cooldowns and timings, overlay and
 * highlight colour values, icon names from one atlas and sound clip names, and exposes it through
 * All.
 */
namespace ChromeCompany.Sheets {
    public static class Canto {
        /// <summary>
        /// The four key fields hold four different letters, and controlCooldown at 120 is four
        /// times the general cooldown of 30.
        /// </summary>
        public static readonly CantoRow CantoMk6 = new CantoRow{id="canto_mk6",name="Canto MK.6",key="Z",keyShort="C",keyOff="V",keyControl="X",controlCooldown=120,controlTime=15,controlHideHud=true,controlGlitch=0.6f,iconControl="TakeControl",sndControl="snd_canto_off",cooldown=30,range=40,overlayAlpha=0.16f,bandAlpha=0.05f,bandTime=2.6f,fade=0.5f,r=1,g=0.12f,b=0.1f,highlightAlpha=0.5f,offTime=30,coilOff=10,smasherDamage=8,jitterTime=3,shakeTime=2.2f,shakeAmount=0.02f,arcTime=1.8f,screamVolume=2,shortHeard=30,atlas="atlas_quickhacks",iconShort="OverLoad",iconOff="ToggleState",sndOpen="snd_canto_open",sndTarget="snd_canto_target",sndShort="snd_canto_short",sndOff="snd_canto_off",sndScreamM="snd_canto_scream_m",sndScreamF="snd_canto_scream_f",verified=false};
        public static readonly CantoRow[] All = new[]{CantoMk6};
    }
}
