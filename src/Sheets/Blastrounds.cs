/*
 * Defines the single Kolac blast-round row, with its timing, ranges, damage, glow colour and
 * arming sound, and lists it in All.
 */
namespace ChromeCompany.Sheets {
    public static class Blastrounds {
        public static readonly BlastroundsRow Kolac = new BlastroundsRow{id="kolac",gun="kolac",delay=1,killRange=0,damageRange=3,playerDamage=30,push=4,enemyDamage=8,glowR=1,glowG=0.25f,glowB=0.1f,sndArm="snd_kolac_arm",armVolume=0.6f,verified=false};
        public static readonly BlastroundsRow[] All = new[]{Kolac};
    }
}
