/*
 * Holds a single launcher row that gathers a key, bone names, speed, drop and range values, damage
 * numbers, sound names, light values, a hudIcon id and two tip strings. All contains just this
 * entry.
 */
namespace ChromeCompany.Sheets
{
    public static class Launchers
    {
        /// <summary>
        /// hudIcon icon_launcher equals the id of Hud's IconLauncher row, and id
        /// projectile_launcher equals the ware of Implants.LoadLauncher.
        /// </summary>
        public static readonly LaunchersRow ProjectileLauncher = new LaunchersRow { id = "projectile_launcher", name = "Projectile Launch System", key = "F", viewmodel = "launcher", cooldown = 13f, cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, muzzleBone = "launcher_ammo_base", ammoPart = "launcher_ammo", speed = 40f, drop = 2f, range = 90f, radius = 0.12f, killRange = 1.5f, damageRange = 6.5f, playerDamage = 40, bossDamage = 24, enemyTimes = 2f, pushForce = 30f, noiseRange = 60f, sndEquip = "snd_pls_equip", fireVolume = 1.6f, sndFire = "snd_pls_fire", sndUnequip = "snd_pls_unequip", sndExplode = "snd_pls_explode", flashTexture = "tex_muzzle", flashSize = 0.28f, flashLight = 40f, trailLight = 12f, blastLight = 300f, blastLightTime = 0.5f, hudIcon = "icon_launcher", tipBlades = "Retract the Mantis Blades first.", tipGun = "Holster the pistol first.", wornArm = "left", wornFor = 1f, verified = false };

        public static readonly LaunchersRow[] All =
        {
            ProjectileLauncher
        };
    }
}
