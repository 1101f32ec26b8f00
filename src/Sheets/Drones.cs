/*
 * Defines the single Arasaka Griffin drone row, covering health, flight, sight, burst fire, sound
 * volumes and ranges, and the glowing dot and diode settings, and exposes it through All.
 */
namespace ChromeCompany.Sheets {
    public static class Drones {
        /// <summary>
        /// With burst 10 and shotGap 0.1, a burst spans nine gaps, 0.9 from the first shot to the
        /// last. idleClip lists four clip names separated by |, and crouchSightRange at 45 is
        /// shorter than sightRange at 55.
        /// </summary>
        public static readonly DronesRow Griffin = new DronesRow{id="griffin",name="Arasaka Griffin",viewmodel="griffin",scale=1,idleClip="idle|hover|fly_idle|stand",health=16,cruiseHeight=14,cruiseSpeed=3,chaseSpeed=9,sightRange=55,sightAngle=180,crouchSightRange=45,stillSpeed=0.4f,engageDistance=22,engageHeight=9,chargeTime=1,burst=10,shotGap=0.1f,burstRestMin=6,burstRestMax=9,hitChance=0.8f,spread=3,shotDamage=10,accel=7,tilt=14,moveMin=50,moveMax=100,pool=4,loseAfter=5,minClearance=4,hitRadius=1.6f,sndEngine="snd_gf_engine",engineVolume=0.3f,engineRange=60,sndCharge="snd_gf_charge",chargeVolume=0.8f,sndFire="snd_gf_fire",fireVolume=0.8f,fireRange=100,muffled=true,sndAlert="snd_gf_alert",alertVolume=0.5f,alertRange=60,sndDeath="snd_gf_death",chargeRange=60,deathRange=60,dotSize=0.05f,dotUp=0,dotR=1,dotG=0.04f,dotB=0.03f,dotGlow=10,diodeParts="griffin_mesh.2",diodeGlow=6,verified=false};
        public static readonly DronesRow[] All = new[]{Griffin};
    }
}
