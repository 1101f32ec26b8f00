/*
 * Defines the single Cerberus MK-II row, which sets its hour window, countdown, alert tip texts,
 * spawn distance, sight and chase numbers, takedown framing, taunts, glitches and sound names, and
 * exposes it through All.
 */
namespace ChromeCompany.Sheets {
    public static class Cerberus {
        /// <summary>
        /// taunts packs eight lines into one string separated by |, each line ending in its own
        /// punctuation. spawnDistance at 90 lies beyond seeRange at 70, and chaseSpeed at 16 is
        /// over four times wanderSpeed at 3.5.
        /// </summary>
        public static readonly CerberusRow Mk2 = new CerberusRow{id="mk2",name="Cerberus MK-II",viewmodel="cerberus",scale=1,lastDay=false,fromHour=15,toHour=20,countdown=30,tip1Title="NETWATCH ALERT",tip1Body="A rogue AI has escaped from the Cynosure facility and is controlling a Cerberus MK-II. It is headed to your location now.",countTitle="CERBERUS MK-II INBOUND",spawnDistance=90,checkFor=4,wanderSpeed=3.5f,chaseSpeed=16,seeRange=70,seeAngle=75,hiddenWithin=15,stillSpeed=0.3f,nearSense=4,loseAfter=6,killRange=2.6f,killTime=8,takedownBack=1.45f,takedownScale=1,takedownLook=1,povViewmodel="cerberus_pov",chaseFear=1.4f,stepEvery=2.2f,voice="voice_cb_waste",voiceRange=150,taunts="I'm going to find you.|I know you're here.|You can't hide.|It's only a matter of time.|I can hear you breathing.|Your suit is telling me where you are.|Run. It changes nothing.|There is no outside.",tauntMin=5,tauntMax=13,tauntFor=3.2f,tauntSize=17,glitchMin=4,glitchMax=10,glitchFor=2.5f,sndMove="snd_cb_mov",sndChase="snd_cb_chase",sndStep="snd_cb_step",sndAlert="snd_cb_alert",sndKill="snd_cb_kill",sndAppear="snd_cb_appear",verified=false};
        public static readonly CerberusRow[] All = new[]{Mk2};
    }
}
