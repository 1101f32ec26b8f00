/*
 * Holds one static row per bountied enemy, each pairing a lowercase id, an aiClass string and a
 * display name with a reward, and gathers all 27 rows into All. Every row sets directKill to 4 and
 * verified to false, so reward is the only number that varies, from 5 for Tulip Snake and
 * Manticoil up to 200 for Old Bird. Other sheets refer to these rows by text alone: the prey list
 * in Enemies names MouthDogAI and ForestGiantAI, which match the Eyeless Dog and Forest Keeper
 * aiClass values here.
 */
namespace ChromeCompany.Sheets {
    public static class Bounties {
        /// <summary>
        /// Each id is lowercase snake_case and unique within this sheet, and aiClass and name are
        /// separate strings, so editing one of the three never changes the others.
        /// </summary>
        public static readonly BountiesRow HoardingBug = new BountiesRow{id="hoarding_bug",aiClass="HoarderBugAI",name="Hoarding Bug",directKill=4,reward=10,verified=false};
        public static readonly BountiesRow BunkerSpider = new BountiesRow{id="bunker_spider",aiClass="SandSpiderAI",name="Bunker Spider",directKill=4,reward=15,verified=false};
        public static readonly BountiesRow Masked = new BountiesRow{id="masked",aiClass="MaskedPlayerEnemy",name="Masked",directKill=4,reward=15,verified=false};
        public static readonly BountiesRow Thumper = new BountiesRow{id="thumper",aiClass="CrawlerAI",name="Thumper",directKill=4,reward=20,verified=false};
        public static readonly BountiesRow Bracken = new BountiesRow{id="bracken",aiClass="FlowermanAI",name="Bracken",directKill=4,reward=30,verified=false};
        public static readonly BountiesRow EyelessDog = new BountiesRow{id="eyeless_dog",aiClass="MouthDogAI",name="Eyeless Dog",directKill=4,reward=15,verified=false};
        public static readonly BountiesRow ForestKeeper = new BountiesRow{id="forest_keeper",aiClass="ForestGiantAI",name="Forest Keeper",directKill=4,reward=50,verified=false};
        public static readonly BountiesRow Maneater = new BountiesRow{id="maneater",aiClass="CaveDwellerAI",name="Maneater",directKill=4,reward=60,verified=false};
        public static readonly BountiesRow Nutcracker = new BountiesRow{id="nutcracker",aiClass="NutcrackerEnemyAI",name="Nutcracker",directKill=4,reward=25,verified=false};
        public static readonly BountiesRow SnareFlea = new BountiesRow{id="snare_flea",aiClass="CentipedeAI",name="Snare Flea",directKill=4,reward=15,verified=false};
        public static readonly BountiesRow BaboonHawk = new BountiesRow{id="baboon_hawk",aiClass="BaboonBirdAI",name="Baboon Hawk",directKill=4,reward=10,verified=false};
        public static readonly BountiesRow TulipSnake = new BountiesRow{id="tulip_snake",aiClass="FlowerSnakeEnemy",name="Tulip Snake",directKill=4,reward=5,verified=false};
        public static readonly BountiesRow Manticoil = new BountiesRow{id="manticoil",aiClass="DoublewingAI",name="Manticoil",directKill=4,reward=5,verified=false};
        public static readonly BountiesRow KidnapperFox = new BountiesRow{id="kidnapper_fox",aiClass="BushWolfEnemy",name="Kidnapper Fox",directKill=4,reward=30,verified=false};
        public static readonly BountiesRow GiantSapsucker = new BountiesRow{id="giant_sapsucker",aiClass="GiantKiwiAI",name="Giant Sapsucker",directKill=4,reward=40,verified=false};
        public static readonly BountiesRow Butler = new BountiesRow{id="butler",aiClass="ButlerEnemyAI",name="Butler",directKill=4,reward=10,verified=false};
        /// <summary>
        /// The name differs from the id here, Backwater Gunkfish against gunkfish, and the aiClass
        /// differs from both, so none of the three can stand in for another; Irradiated Bunker
        /// Spider below is another such case.
        /// </summary>
        public static readonly BountiesRow Gunkfish = new BountiesRow{id="gunkfish",aiClass="StingrayAI",name="Backwater Gunkfish",directKill=4,reward=10,verified=false};
        public static readonly BountiesRow CadaverBloom = new BountiesRow{id="cadaver_bloom",aiClass="CadaverBloomAI",name="Cadaver Bloom",directKill=4,reward=40,verified=false};
        public static readonly BountiesRow CyberPsycho = new BountiesRow{id="cyber_psycho",aiClass="CyberPsycho",name="Cyber Psycho",directKill=4,reward=100,verified=false};
        public static readonly BountiesRow IrradiatedThumper = new BountiesRow{id="irradiated_thumper",aiClass="IrradiatedCrawlerAI",name="Irradiated Thumper",directKill=4,reward=40,verified=false};
        public static readonly BountiesRow IrradiatedSpider = new BountiesRow{id="irradiated_spider",aiClass="IrradiatedSandSpiderAI",name="Irradiated Bunker Spider",directKill=4,reward=40,verified=false};
        /// <summary>
        /// Old Bird's reward of 200 is the largest in the sheet, twice the 100 given for Cyber
        /// Psycho and Scav Boss.
        /// </summary>
        public static readonly BountiesRow OldBird = new BountiesRow{id="old_bird",aiClass="RadMechAI",name="Old Bird",directKill=4,reward=200,verified=false};
        /// <summary>
        /// From Space Scav to Seeker Mine the aiClass ends in neither AI nor Enemy, as with Cyber
        /// Psycho above, so aiClass can't be built from the id or name and has to be kept exactly
        /// as written.
        /// </summary>
        public static readonly BountiesRow SpaceScav = new BountiesRow{id="space_scav",aiClass="SpaceScav",name="Space Scav",directKill=4,reward=20,verified=false};
        public static readonly BountiesRow Netrunner = new BountiesRow{id="netrunner",aiClass="Netrunner",name="Netrunner",directKill=4,reward=80,verified=false};
        public static readonly BountiesRow ScavBoss = new BountiesRow{id="scav_boss",aiClass="ScavBoss",name="Scav Boss",directKill=4,reward=100,verified=false};
        /// <summary>
        /// Shares its display name with the griffin row in Drones; the two sheets match only by
        /// text, which the compiler does not check.
        /// </summary>
        public static readonly BountiesRow ArasakaGriffin = new BountiesRow{id="arasaka_griffin",aiClass="ArasakaGriffin",name="Arasaka Griffin",directKill=4,reward=30,verified=false};
        public static readonly BountiesRow SeekerMine = new BountiesRow{id="seeker_mine",aiClass="SeekerMine",name="Seeker Mine",directKill=4,reward=20,verified=false};
        /// <summary>
        /// All lists the 27 rows in declaration order; taking each row once, the rewards add up to
        /// 1035. It has to stay below the row fields, because static initializers run in textual
        /// order and an All placed earlier would capture rows that were not yet assigned. A row
        /// left out of All can still be reached through its field, but not by iterating All.
        /// </summary>
        public static readonly BountiesRow[] All = new[]{HoardingBug,BunkerSpider,Masked,Thumper,Bracken,EyelessDog,ForestKeeper,Maneater,Nutcracker,SnareFlea,BaboonHawk,TulipSnake,Manticoil,KidnapperFox,GiantSapsucker,Butler,Gunkfish,CadaverBloom,CyberPsycho,IrradiatedThumper,IrradiatedSpider,OldBird,SpaceScav,Netrunner,ScavBoss,ArasakaGriffin,SeekerMine};
    }
}
