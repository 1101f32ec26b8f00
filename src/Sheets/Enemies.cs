/*
 * Defines the single Adam Smasher enemy row, covering health, spawn hour and distance, movement
 * and dashes, melee, pellet shots and rockets, prey targeting, voice and sound names, and exposes
 * it through All.
 */
namespace ChromeCompany.Sheets {
    public static class Enemies {
        /// <summary>
        /// prey holds two aiClass strings separated by |, which match the Eyeless Dog and Forest
        /// Keeper rows in Bounties. Three pellets at 16 damage each total 48 when every pellet
        /// lands. The first-kill and per-kill health and damage fields and staggerEvery are all 0.
        /// </summary>
        public static readonly EnemiesRow AdamSmasher = new EnemiesRow{id="adam_smasher",name="Adam Smasher",viewmodel="smasher",scale=1.4f,health=270,healthFirst=0,healthPerKill=0,damageFirst=0,damagePerKill=0,spawnHour=20,spawnDistance=45,reward=600,walkSpeed=5.7f,sprintSpeed=15,sprintBeyond=2,meleeRange=3.2f,meleeDamage=46,meleeCooldown=1,shootMin=7,shootMax=30,shootDamage=16,shootPellets=3,shootAccuracy=0.45f,shootCooldown=2.67f,aimTime=0.47f,rocketCooldown=6.67f,rocketDamage=45,rocketBlast=6,rocketPush=12,rocketMin=12,rocketMax=45,rocketAim=0.6f,rocketBirdVolleys=1.5f,prey="MouthDogAI|ForestGiantAI",preyRange=28,preyShotsMin=1,preyShotsMax=2,preyShotEvery=0.87f,birdTruce=20,dashCooldown=5.33f,dashSpeed=22.5f,dashTime=0.7f,staggerEvery=0,voiceEvery=14,tipTitle="ADAM SMASHER",tipBody="Arasaka's borg has made planetfall. He is hunting you.",voice="voice_smasher",sndStep="snd_sm_step",stepRange=65,sndRun="snd_sm_run",sndDash="snd_sm_dash",sndAim="snd_sm_aim",sndShot="snd_sm_shot",sndMelee="snd_sm_melee",sndEffort="snd_sm_effort",sndPain="snd_sm_pain",sndDeath="snd_sm_death",sndArrive="snd_sm_arrive",verified=false};
        public static readonly EnemiesRow[] All = new[]{AdamSmasher};
    }
}
