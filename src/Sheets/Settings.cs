/*
 * Holds fixed tuning data as rows. Each static class groups rows of one type, gives every row its
 * own static readonly field built with an object initializer, and ends with an All array that
 * lists those same fields in declaration order. Nothing here computes anything; every row sets
 * verified to false. Several string fields pack lists as pipe-separated entries, some written as
 * name:number pairs. Many string fields hold "-" and several numeric fields hold -1.
 */
namespace ChromeCompany.Sheets
{
    /// <summary>
    /// Every row has the same set of columns whatever its kind, so a theme or lettering row still
    /// carries file, under, y and menuFile. Subtitle and Logo name HeaderImage in under, while
    /// Background, Visualizer and Credit name MenuContainer.
    /// </summary>
    public static class Menu
    {
        public static readonly MenuRow Subtitle = new MenuRow { id="subtitle", kind="text", text="-", file="-", under="HeaderImage", y=-76f, size=22f, r=0.93f, g=0.2f, b=0.2f, menuFile="-", verified=false };
        public static readonly MenuRow Logo = new MenuRow { id="logo", kind="logo", text="-", file="atlas_makers/militech_l", under="HeaderImage", y=0f, size=1.5f, r=0.93f, g=0.12f, b=0.12f, menuFile="menu_logo.png", verified=false };
        public static readonly MenuRow Theme = new MenuRow { id="theme", kind="theme", text="-", file="-", under="-", y=0f, size=1f, r=0.99f, g=0.93f, b=0.04f, menuFile="-", verified=false };
        public static readonly MenuRow Lettering = new MenuRow { id="lettering", kind="lettering", text="-", file="-", under="-", y=0f, size=0f, r=1f, g=1f, b=1f, menuFile="-", verified=false };
        public static readonly MenuRow Background = new MenuRow { id="background", kind="image", text="-", file="menu_background", under="MenuContainer", y=0f, size=0f, r=1f, g=1f, b=1f, menuFile="-", verified=false };
        /// <summary>
        /// BackgroundSweep keeps numbers in its string fields: text is "0.5" and file is "0.32",
        /// the same value as its float size. Editing one of the two copies of 0.32 leaves them out
        /// of step.
        /// </summary>
        public static readonly MenuRow BackgroundSweep = new MenuRow { id="background_sweep", kind="sweep", text="0.5", file="0.32", under="-", y=7.5f, size=0.32f, r=1f, g=1f, b=1f, menuFile="-", verified=false };
        /// <summary>
        /// Visualizer also stores numbers as text: "48" in text and two space-separated numbers,
        /// "28 14", in file.
        /// </summary>
        public static readonly MenuRow Visualizer = new MenuRow { id="visualizer", kind="wave", text="48", file="28 14", under="MenuContainer", y=21f, size=90f, r=0.99f, g=0.93f, b=0.04f, menuFile="-", verified=false };
        public static readonly MenuRow Terminal = new MenuRow { id="terminal", kind="terminal", text="-", file="-", under="-", y=0f, size=0f, r=0.99f, g=0.93f, b=0.04f, menuFile="-", verified=false };
        public static readonly MenuRow Credit = new MenuRow { id="credit", kind="credit", text="Cyberpunk assets belong to CD Projekt Red and the Cyberpunk 2077 dev team", file="-", under="MenuContainer", y=18f, size=11f, r=1f, g=1f, b=1f, menuFile="-", verified=false };
        /// <summary>
        /// Static field initializers run in textual order, so All must stay below the rows it
        /// lists; placed above them it would capture nulls. readonly fixes only the array
        /// reference, so its elements and each row's fields can still be assigned at run time. The
        /// same holds for every All array below.
        /// </summary>
        public static readonly MenuRow[] All = new MenuRow[] { Subtitle, Logo, Theme, Lettering, Background, BackgroundSweep, Visualizer, Terminal, Credit };
    }

    /// <summary>
    /// Four modifier rows with chance values 3, 6, 3 and 6. Each notMoons is a pipe-separated list
    /// of moon names. Irradiated is the only row that sets horde and irradiated to true.
    /// </summary>
    public static class Modifiers
    {
        /// <summary>
        /// Only AdamSmasher sets smasherHour (14) and a drone list in name:count form, "griffin:2".
        /// The other three rows hold -1 and "-" in those two fields.
        /// </summary>
        public static readonly ModifiersRow AdamSmasher = new ModifiersRow { id="adam_smasher", name="Adam Smasher", chance=3, notMoons="Artifice|Embrion", horde=false, hunters=true, normalScavs=true, gameSpawns="all", smasherHour=14f, smasherDrones="griffin:2", cerberusFrom=-1f, cerberusTo=-1f, scavTimes="-", bossHour=-1f, drifterGroups=0, bugKind="-", bugMax=0, bugFrom=0f, bugTo=0f, alsoKinds="-", alsoFrom=-1f, alsoTo=-1f, irradiated=false, scrapTimes=1f, tipTitle="-", tipBody="-", verified=false };
        /// <summary>
        /// scavTimes holds six values in rising order, from 8.5 to 19. bugKind names one class
        /// capped at bugMax 5 between bugFrom 8.5 and bugTo 10. alsoKinds uses name:count pairs
        /// with its own window, alsoFrom 9 to alsoTo 16.
        /// </summary>
        public static readonly ModifiersRow ScavInfested = new ModifiersRow { id="scav_infested", name="Scav Infested", chance=6, notMoons="Artifice|Embrion", horde=false, hunters=false, normalScavs=false, gameSpawns="none", smasherHour=-1f, smasherDrones="-", cerberusFrom=-1f, cerberusTo=-1f, scavTimes="8.5|9.5|10.5|14|17|19", bossHour=9f, drifterGroups=3, bugKind="HoarderBugAI", bugMax=5, bugFrom=8.5f, bugTo=10f, alsoKinds="SandSpiderAI:2|SeekerMine:2", alsoFrom=9f, alsoTo=16f, irradiated=false, scrapTimes=2f, tipTitle="-", tipBody="-", verified=false };
        /// <summary>
        /// Cerberus is the only row with a cerberusFrom/cerberusTo pair (10 to 13). It gives
        /// gameSpawns as three pipe-separated AI class names, where AdamSmasher and Irradiated use
        /// "all" and ScavInfested uses "none". Its scrapTimes of 4 is the highest of the four rows.
        /// </summary>
        public static readonly ModifiersRow Cerberus = new ModifiersRow { id="cerberus", name="Rogue AI", chance=3, notMoons="Artifice|Embrion", horde=false, hunters=false, normalScavs=false, gameSpawns="MouthDogAI|SandSpiderAI|CrawlerAI", smasherHour=-1f, smasherDrones="-", cerberusFrom=10f, cerberusTo=13f, scavTimes="-", bossHour=-1f, drifterGroups=0, bugKind="-", bugMax=0, bugFrom=0f, bugTo=0f, alsoKinds="-", alsoFrom=-1f, alsoTo=-1f, irradiated=false, scrapTimes=4f, tipTitle="-", tipBody="-", verified=false };
        public static readonly ModifiersRow Irradiated = new ModifiersRow { id="irradiated", name="Irradiated", chance=6, notMoons="Artifice|Embrion", horde=true, hunters=true, normalScavs=true, gameSpawns="all", smasherHour=-1f, smasherDrones="-", cerberusFrom=-1f, cerberusTo=-1f, scavTimes="-", bossHour=-1f, drifterGroups=0, bugKind="-", bugMax=0, bugFrom=0f, bugTo=0f, alsoKinds="-", alsoFrom=-1f, alsoTo=-1f, irradiated=true, scrapTimes=1f, tipTitle="-", tipBody="-", verified=false };
        public static readonly ModifiersRow[] All = new ModifiersRow[] { AdamSmasher, ScavInfested, Cerberus, Irradiated };
    }

    /// <summary>
    /// The aiClass value CrawlerAI is the same class name that Modifiers.Cerberus.gameSpawns and
    /// Reactor.Fission.insideSpawn use. Renaming it in one place leaves the strings out of step.
    /// </summary>
    public static class Monsters
    {
        public static readonly MonstersRow Thumper = new MonstersRow { id="thumper", aiClass="CrawlerAI", flinchRest=5f, speedTimes=2f, irradiated=false, verified=false };
        public static readonly MonstersRow[] All = new MonstersRow[] { Thumper };
    }

    /// <summary>
    /// A single moon row. Its id "luna", name "37 Opposition" and word "opposition" are three
    /// separate strings. Netrunner.alwaysMoons spells the word with a capital O.
    /// </summary>
    public static class Moons
    {
        /// <summary>
        /// interiors weights Level1Flow at 70 and Level2Flow at 30, which sum to 100; onlyInterior
        /// names a third flow. propGroupMin 2 is below propGroupMax 4, and seekerFrom 16 runs to
        /// seekerTo 20. oldBirdFrom and oldBirdTo are both 18, so that window has zero width.
        /// description is split into labelled sections by " | ".
        /// </summary>
        public static readonly MoonsRow Luna = new MoonsRow { id="luna", name="37 Opposition", word="opposition", sunlight=false, sky="black", price=100, likeMoon="Experimentation", scrapLike="Rend", bundle="moon_luna", prefab="Luna_built", scale=5f, doorOut=0.3f, mainDoorOut=0.25f, deathClear=6f, risk="B", props=6, propGroupMin=2, propGroupMax=4, propScale=2f, propSeed=77, propDoorClear=12f, propApart=30f, propLogo="atlas_makers/arasaka", interiors="Level1Flow:70|Level2Flow:30", onlyInterior="GrandArmoryFlow", interiorTileSize=1f, outsideSpawns=false, seekers=4, seekerFrom=16f, seekerTo=20f, seekersInsideChance=100, seekersInside=4, seekerDoorClear=55f, oldBirdOpen=true, oldBirdDormant=true, listAfter="Adamance", oldBirdChance=50, oldBirdCount=1, oldBirdFrom=18f, oldBirdTo=18f, description="POPULATION: None | CONDITIONS: A landing shelf high inside an abandoned megastructure. | FAUNA: Unknown", shipX=2.87f, shipZ=-14.22f, shipFloorY=0.28f, shipDrop=1.75f, padShiftX=0f, padShiftZ=0f, shipFromX=-1f, shipFromZ=0f, lampMaterial="hud", glowR=1f, glowG=0.05f, glowB=0.03f, glowStrength=6f, lampCandela=25f, lampRange=12f, barCandela=1200f, barRange=110f, brighten=1f, bakeSize=700f, bakeHeight=160f, nodeStart=12f, nodeRadius=230f, nodeApart=12f, verified=false };
        public static readonly MoonsRow[] All = new MoonsRow[] { Luna };
    }

    /// <summary>
    /// The single movement row: sprintAccel 16 is above walkAccel 14, and airAccel 5 is the lowest
    /// of the three.
    /// </summary>
    public static class Movement
    {
        public static readonly MovementRow Feel = new MovementRow { id="feel", flinch=false, walkAccel=14f, sprintAccel=16f, airAccel=5f, sprintRamp=5f, jumpForce=5.45f, instantJump=true, airMomentum=true, verified=false };
        public static readonly MovementRow[] All = new MovementRow[] { Feel };
    }

    public static class Moves
    {
        /// <summary>
        /// distance over time gives 4.5 / 0.18 = 25 per second. cooldown 0.9 is five times time.
        /// staminaCost is written as a fraction, 0.12.
        /// </summary>
        public static readonly MovesRow Dash = new MovesRow { id="dash", needs="leg_tendons", name="Dash", key="Q", distance=4.5f, time=0.18f, cooldown=0.9f, staminaCost=0.12f, noiseRange=6f, sound="snd_dash", hudIcon="icon_dash", verified=false };
        public static readonly MovesRow[] All = new MovesRow[] { Dash };
    }

    /// <summary>
    /// id is unique, but where is shared: four rows use "horde" and three use "boombox", so a match
    /// on where yields several rows. ShipIntro is the only row with asset "-" and the only one with
    /// a nonzero gap (0.35). The horde rows alone set fadeOut, each to 5.
    /// </summary>
    public static class Music
    {
        public static readonly MusicRow MainMenu = new MusicRow { id="main_menu", where="main_menu", asset="mus_menu", volume=0.275f, gap=0f, fadeOut=0f, verified=false };
        public static readonly MusicRow ShipIntro = new MusicRow { id="ship_intro", where="ship_intro", asset="-", volume=0.6f, gap=0.35f, fadeOut=0f, verified=false };
        public static readonly MusicRow Horde = new MusicRow { id="horde", where="horde", asset="mus_rebel_path", volume=0.1f, gap=0f, fadeOut=5f, verified=false };
        public static readonly MusicRow HordeMaelstrom = new MusicRow { id="horde_maelstrom", where="horde", asset="mus_horde_maelstrom", volume=0.1f, gap=0f, fadeOut=5f, verified=false };
        public static readonly MusicRow HordeScavA = new MusicRow { id="horde_scav_a", where="horde", asset="mus_horde_scav_a", volume=0.1f, gap=0f, fadeOut=5f, verified=false };
        public static readonly MusicRow HordeScavB = new MusicRow { id="horde_scav_b", where="horde", asset="mus_horde_scav_b", volume=0.1f, gap=0f, fadeOut=5f, verified=false };
        public static readonly MusicRow BoomboxStay = new MusicRow { id="boombox_stay", where="boombox", asset="mus_boombox_stay", volume=1f, gap=0f, fadeOut=0f, verified=false };
        public static readonly MusicRow BoomboxFade = new MusicRow { id="boombox_fade", where="boombox", asset="mus_boombox_fade", volume=1f, gap=0f, fadeOut=0f, verified=false };
        public static readonly MusicRow BoomboxDelicate = new MusicRow { id="boombox_delicate", where="boombox", asset="mus_boombox_delicate", volume=1f, gap=0f, fadeOut=0f, verified=false };
        public static readonly MusicRow[] All = new MusicRow[] { MainMenu, ShipIntro, Horde, HordeMaelstrom, HordeScavA, HordeScavB, BoomboxStay, BoomboxFade, BoomboxDelicate };
    }

    public static class Netrunner
    {
        /// <summary>
        /// hackMin 30 and hackMax 60 bound a range. Each of the three quickhacks has its own name
        /// field plus tuning and sound fields: short, shutdown and sanity. alwaysMoons and
        /// neverMoons are pipe-separated lists that share no name. processor repeats the last entry
        /// of shutdownSpares, "enhanced_processor".
        /// </summary>
        public static readonly NetrunnerRow Runner = new NetrunnerRow { id="runner", name="Netrunner", health=1, alwaysMoons="Opposition|Artifice|Assurance", neverMoons="Embrion|Experimentation", chance=30, hackMin=30f, hackMax=60f, hackTime=10f, hackGrace=60f, dropChance=60, title="BREACH DETECTED", icon="skull", r=1f, g=0.2f, b=0.18f, shortName="SHORT CIRCUIT", shortDamage=50, shortArcs=3f, shutdownName="CYBERWARE SHUTDOWN", shutdownTime=10f, shutdownSpares="subdermal_armor|amino|stim|holster_system|enhanced_processor", sanityName="SANITY DEPLETER", sanityRate=5f, sanityTime=15f, sanityFloor=15f, sndStart="snd_nr_start", sndLoop="snd_nr_loop", sndDone="snd_nr_done", sndCancel="snd_nr_cancel", sndShort="snd_nr_short", sndShutdown="snd_nr_shutdown", sndSanity="snd_nr_sanity", volume=0.8f, processor="enhanced_processor", cantoRange=80f, cantoAngle=6f, recline=38f, seatHeight=0.5f, bodyForward=0f, bodyDown=0f, chairR=0.1f, chairG=0.1f, chairB=0.12f, screens=3, screenWide=0.42f, screenAway=0.55f, screenR=1f, screenG=0.08f, screenB=0.06f, screenLight=220f, verified=false };
        public static readonly NetrunnerRow[] All = new NetrunnerRow[] { Runner };
    }

    public static class Oldbird
    {
        /// <summary>
        /// healthFrom stores "adam_smasher", the id of Modifiers.AdamSmasher, as a plain string.
        /// Renaming that id without changing this value leaves the two strings unmatched.
        /// </summary>
        public static readonly OldbirdRow OldBird = new OldbirdRow { id="old_bird", healthFrom="adam_smasher", healthTimes=1f, smasherKillTime=0f, fallTime=1f, smasherRange=1000f, smasherHold=18f, verified=false };
        public static readonly OldbirdRow[] All = new OldbirdRow[] { OldBird };
    }

    /// <summary>
    /// Optics rows share one layout across kinds.
    /// </summary>
    public static class Optics
    {
        /// <summary>
        /// KiroshiOptics has the same sound and range (120) as ScrapScanner, but its hazard and
        /// special colours are all zero and specialItem is "-".
        /// </summary>
        public static readonly OpticsRow KiroshiOptics = new OpticsRow { id="kiroshi_optics", name="Kiroshi Optics", kind="scan", key="V", duration=4f, cooldown=60f, range=120f, r=1f, g=0.25f, b=0.2f, alpha=0.45f, finds="monsters", hazardR=0f, hazardG=0f, hazardB=0f, specialItem="-", specialR=0f, specialG=0f, specialB=0f, screenAlpha=0.2f, likeItem="-", brightness=0f, sound="snd_optics_scan", loopSound=false, hudIcon="icon_optics", verified=false };
        /// <summary>
        /// EyeLight, of kind light, sets duration, cooldown, range and every colour and alpha field
        /// to 0. It fills likeItem and brightness instead, and both scan rows leave those two at
        /// "-" and 0.
        /// </summary>
        public static readonly OpticsRow EyeLight = new OpticsRow { id="eye_light", name="Built-in Headlamp", kind="light", key="Y", duration=0f, cooldown=0f, range=0f, r=0f, g=0f, b=0f, alpha=0f, finds="monsters", hazardR=0f, hazardG=0f, hazardB=0f, specialItem="-", specialR=0f, specialG=0f, specialB=0f, screenAlpha=0f, likeItem="Pro-flashlight", brightness=0.55f, sound="snd_optics_light", loopSound=false, hudIcon="icon_eye_light", verified=false };
        /// <summary>
        /// ScrapScanner is the only row with hazard and special colours set and with loopSound
        /// true. Its cooldown of 30 is half of KiroshiOptics' 60.
        /// </summary>
        public static readonly OpticsRow ScrapScanner = new OpticsRow { id="scrap_scanner", name="Zetatech Scrap Scanner Optics", kind="scan", key="H", duration=7f, cooldown=30f, range=120f, r=0.66f, g=0.3f, b=1f, alpha=0.5f, finds="scrap", hazardR=1f, hazardG=0.5f, hazardB=0.05f, specialItem="Apparatus", specialR=0.1f, specialG=1f, specialB=0.2f, screenAlpha=0.2f, likeItem="-", brightness=0f, sound="snd_optics_scan", loopSound=true, hudIcon="icon_scrap", verified=false };
        public static readonly OpticsRow[] All = new OpticsRow[] { KiroshiOptics, EyeLight, ScrapScanner };
    }

    public static class Psycho
    {
        /// <summary>
        /// Distances rise from stalkMin 30 to stalkMax 100 to stalkFar 150. runAnimAbove 9 sits
        /// between stalkWalk 7.6 and stalkRun 14. notMoons holds a single name with no pipe. The
        /// colour channels are 0–1 floats, and eyeGlow 8 is a separate multiplier field.
        /// </summary>
        public static readonly PsychoRow CyberPsycho = new PsychoRow { id="cyber_psycho", name="The Cyber Psycho", notMoons="Orion", healthTimes=4.5f, extraHealth=6, announce=false, followInside=true, leaveWhenAlone=true, deathAnimation=1, stagger=false, maskR=0.02f, maskG=0.02f, maskB=0.02f, eyeR=1f, eyeG=1f, eyeB=1f, eyeGlow=8f, suitGrey=0.6f, bloodR=0.36f, bloodG=0.01f, bloodB=0.01f, bloodSplats=30, bloodSize=0.045f, laughEvery=9f, laughClip=1, stalkMin=30f, stalkMax=100f, stalkFar=150f, holdFor=12f, freezeOutOfSight=true, stalkWalk=7.6f, stalkRun=14f, commitFor=12f, seenWithin=60f, seenAngle=65f, creepAfter=2f, creepStep=3f, creepMin=6f, creepRest=8f, creepCatch=4f, acceleration=1000f, turnSpeed=720f, runAnimAbove=9f, chaseFear=1.4f, chaseFearStart=1f, peekAfter=4f, peekFor=2.5f, peekStep=1.6f, sprintAfter=45f, sprintFor=15f, sprintTimes=4f, restAfterKill=60f, restAfterMiss=45f, sprintStepVolume=1.25f, sprintStepRange=70f, heartVolume=0.4f, heartRange=400f, tipTitle="MAXTAC ALERT", tipBody="A cyber psycho has been reported near your position. Proceed with caution.", verified=false };
        public static readonly PsychoRow[] All = new PsychoRow[] { CyberPsycho };
    }

    /// <summary>
    /// Rewards never drop going down the list, from 100 at Q01 to 3000 at Q10. Six rows use need 1
    /// with count false. Q02, Q04 and Q10 set count true, and Q07 uses need 10 to match the 10% in
    /// its title.
    /// </summary>
    public static class Quests
    {
        public static readonly QuestsRow Q01 = new QuestsRow { id="q01", title="Extract with a minimum of one scrap", reward=100, kind="extract", need=1, count=false, item="-", target="-", weapon="-", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q02 = new QuestsRow { id="q02", title="Kill at least 3 hoarding bugs", reward=160, kind="kill", need=3, count=true, item="-", target="HoarderBugAI", weapon="-", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q03 = new QuestsRow { id="q03", title="Extract with an Arasaka Weapon Schematic", reward=160, kind="extract", need=1, count=false, item="Metal sheet", target="-", weapon="-", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q04 = new QuestsRow { id="q04", title="Kill 3 enemies with the combat knife", reward=220, kind="kill", need=3, count=true, item="-", target="-", weapon="combat_knife", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q05 = new QuestsRow { id="q05", title="Detonate the reactor and get to orbit alive", reward=400, kind="reactor", need=1, count=false, item="-", target="-", weapon="-", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q06 = new QuestsRow { id="q06", title="Kill a scav with the short circuit quickhack", reward=600, kind="hack_kill", need=1, count=false, item="-", target="-", weapon="-", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q07 = new QuestsRow { id="q07", title="Reach 10% sanity and survive", reward=600, kind="sanity", need=10, count=false, item="-", target="-", weapon="-", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q08 = new QuestsRow { id="q08", title="Travel to Embrion while it is eclipsed, extract with at least 1 piece of scrap, and survive", reward=1000, kind="extract", need=1, count=false, item="-", target="-", weapon="-", moon="Embrion", weather="Eclipsed", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        public static readonly QuestsRow Q09 = new QuestsRow { id="q09", title="Extract from any moon while the Cerberus MK-II is active", reward=1400, kind="cerberus", need=1, count=false, item="-", target="-", weapon="-", moon="-", weather="-", afterHour=0f, schematicRarity=30, rewardItem="-", rewardText="-", verified=false };
        /// <summary>
        /// afterHour 23.5 encodes the title's 11:30 pm in hours: 23 hours plus 0.5 × 60 = 30
        /// minutes; every other row uses 0. Q10 is also the only row that sets rewardItem and
        /// rewardText.
        /// </summary>
        public static readonly QuestsRow Q10 = new QuestsRow { id="q10", title="Extract from the moon Artifice while it is eclipsed, past 11:30 pm, with a minimum of 3 scrap items", reward=3000, kind="extract", need=3, count=true, item="-", target="-", weapon="-", moon="Artifice", weather="Eclipsed", afterHour=23.5f, schematicRarity=30, rewardItem="kolac", rewardText="Kolac EAMR", verified=false };
        public static readonly QuestsRow[] All = new QuestsRow[] { Q01, Q02, Q03, Q04, Q05, Q06, Q07, Q08, Q09, Q10 };
    }

    public static class Quotacreep
    {
        /// <summary>
        /// The caps are whole multiples of the rates: maxExtra 1 equals 50 × ratePerQuota 0.02, and
        /// maxEarlier 300 equals 15 × earlierPerQuota 20.
        /// </summary>
        public static readonly QuotacreepRow Quota = new QuotacreepRow { id="quota", ratePerQuota=0.02f, earlierPerQuota=20f, maxExtra=1f, maxEarlier=300f, verified=false };
        public static readonly QuotacreepRow[] All = new QuotacreepRow[] { Quota };
    }

    public static class Reactor
    {
        /// <summary>
        /// value 400 and valueMax 1000 bound a range. insideSpawn and outsideSpawn use
        /// pipe-separated name:count pairs, the same form as Modifiers.ScavInfested.alsoKinds.
        /// armBody contains a {0} composite-format item, which string.Format replaces with its
        /// first argument; countdown is 20. Fog colour channels are 0–1 floats.
        /// </summary>
        public static readonly ReactorRow Fission = new ReactorRow { id="fission", value=400, valueMax=1000, holdDamage=1, quietPickup=true, armNotice=false, holdEvery=1f, ambientFlash=1f, ambientFlashFor=3f, dropOnlyInShip=false, dropTitle="FISSION REACTOR", dropBody="Too unstable to put down out here. Carry it into the ship.", alarmVolume=0.2f, alarmRange=45f, countdown=20f, spawnAfter=60f, insideSpawn="CrawlerAI:3|SandSpiderAI:3|SpringManAI:1", outsideSpawn="MouthDogAI:3|ForestGiantAI:1", smasherReturn=300f, radiationPerSecond=1, ambientEvery=5f, flash=0.5f, flashFor=4f, sound="snd_pls_explode", soundVolume=1f, fogR=0.05f, fogG=0.26f, fogB=0.07f, fogDistance=110f, armTitle="FISSION REACTOR UNSTABLE", armBody="Containment lost. Detonation in {0} seconds. Get clear, or get behind closed ship doors.", fledTitle="ADAM SMASHER HAS FLED", fledBody="He got clear of the blast. He will be back to finish you later.", verified=false };
        public static readonly ReactorRow[] All = new ReactorRow[] { Fission };
    }

    /// <summary>
    /// Reskins are keyed by moon name in moon, with ids in lower case.
    /// </summary>
    public static class Reskins
    {
        /// <summary>
        /// Assurance is the only row that fills describe and sky, sets grey to true, gives disc
        /// colours and a doorLightRange (22), and places props (6). Offense and Embrion keep "-" in
        /// those strings, -1 in each disc channel and 0 in doorLightRange and props, and both use
        /// propSeed 1.
        /// </summary>
        public static readonly ReskinsRow Assurance = new ReskinsRow { id="assurance", moon="Assurance", describe="Orbiting a blue supergiant star.", grey=true, greyCap=2048, sky="black", sunR=0.54f, sunG=0.81f, sunB=0.94f, discR=1f, discG=1f, discB=1f, doorLightR=1f, doorLightG=0.05f, doorLightB=0.03f, doorLightRange=22f, props=6, propGroupMin=2, propGroupMax=4, propScale=2f, propSeed=31, propApart=30f, propDoorClear=14f, propShipClear=24f, propSink=0.3f, verified=false };
        public static readonly ReskinsRow Offense = new ReskinsRow { id="offense", moon="Offense", describe="-", grey=false, greyCap=2048, sky="-", sunR=1f, sunG=0.58f, sunB=0.26f, discR=-1f, discG=-1f, discB=-1f, doorLightR=1f, doorLightG=1f, doorLightB=1f, doorLightRange=0f, props=0, propGroupMin=2, propGroupMax=4, propScale=2f, propSeed=1, propApart=30f, propDoorClear=14f, propShipClear=24f, propSink=0.3f, verified=false };
        public static readonly ReskinsRow Embrion = new ReskinsRow { id="embrion", moon="Embrion", describe="-", grey=false, greyCap=2048, sky="-", sunR=0.94f, sunG=0.86f, sunB=1f, discR=-1f, discG=-1f, discB=-1f, doorLightR=1f, doorLightG=1f, doorLightB=1f, doorLightRange=0f, props=0, propGroupMin=2, propGroupMax=4, propScale=2f, propSeed=1, propApart=30f, propDoorClear=14f, propShipClear=24f, propSink=0.3f, verified=false };
        public static readonly ReskinsRow[] All = new ReskinsRow[] { Assurance, Offense, Embrion };
    }
}
