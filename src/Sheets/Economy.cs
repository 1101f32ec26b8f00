/*
 * Collects twelve economy and panel rows that share one shape: an amount, a saveKey, and a tip
 * title and body. The same columns hold different kinds of value from row to row. saveKey is a
 * prefixed storage-style string for starter credits, a key name for the ability rows and a dash
 * for the rest. amount is a credit sum in some rows and a small count or a code in others.
 */
namespace ChromeCompany.Sheets {
    public static class Economy {
        /// <summary>
        /// This saveKey is a full prefixed string, unlike the dash or single key name used by every
        /// other row.
        /// </summary>
        public static readonly EconomyRow StarterCredits = new EconomyRow{id="starter_credits",amount=440,saveKey="ChromeCompany_StarterCredits",tipTitle="RIPPERDOC ONLINE",tipBody="Starter credits wired. At the ship terminal type RIPPERDOC for cyberware or GUNSHOP for weapons.",verified=false};
        /// <summary>
        /// The {0} in tipBody is a composite-format placeholder, so this text takes one argument
        /// when it is formatted.
        /// </summary>
        public static readonly EconomyRow QuotaPayout = new EconomyRow{id="quota_payout",amount=100,saveKey="-",tipTitle="QUOTA MET",tipBody="E$ {0} wired to the crew account.",verified=false};
        public static readonly EconomyRow DevGrant = new EconomyRow{id="dev_grant",amount=5000,saveKey="-",tipTitle="DEV PANEL",tipBody="This is for weapon and cyberware testing.",verified=false};
        public static readonly EconomyRow DevCompressor = new EconomyRow{id="dev_compressor",amount=1,saveKey="-",tipTitle="COMPRESSOR",tipBody="puts a Chrome Compressor on the ship floor by the terminal",verified=false};
        /// <summary>
        /// Every ability row from here to DevDrone, apart from DevUnlock, pairs amount 1 with a
        /// saveKey naming the key its tipBody tells the player to press: Digit0, then Digit9 down
        /// to Digit7, then LeftBracket and RightBracket for [ and ].
        /// </summary>
        public static readonly EconomyRow DevPsycho = new EconomyRow{id="dev_psycho",amount=1,saveKey="Digit0",tipTitle="PSYCHO",tipBody="ability: press 0 on a moon to spawn a Cyber Psycho at a random spot",verified=false};
        public static readonly EconomyRow DevEnemies = new EconomyRow{id="dev_enemies",amount=1,saveKey="Digit9",tipTitle="ENEMIES",tipBody="ability: press 9 on a moon for a still line-up of the mod's monsters, 9 again to remove it",verified=false};
        public static readonly EconomyRow DevCerberus = new EconomyRow{id="dev_cerberus",amount=1,saveKey="Digit8",tipTitle="CERBERUS",tipBody="ability: press 8 on a moon to start the Cerberus MK-II warning and countdown",verified=false};
        public static readonly EconomyRow DevSmasher = new EconomyRow{id="dev_smasher",amount=1,saveKey="Digit7",tipTitle="SMASHER",tipBody="ability: press 7 on a moon to bring Adam Smasher down somewhere outside",verified=false};
        /// <summary>
        /// DevUnlock is the only row in the sheet with amount 0.
        /// </summary>
        public static readonly EconomyRow DevUnlock = new EconomyRow{id="dev_unlock",amount=0,saveKey="-",tipTitle="UNLOCK",tipBody="free, opens everything the black market sells for this save (host)",verified=false};
        public static readonly EconomyRow DevSeeker = new EconomyRow{id="dev_seeker",amount=1,saveKey="LeftBracket",tipTitle="SEEKER",tipBody="ability: press [ on a moon to put a Seeker Mine a few metres in front of you",verified=false};
        public static readonly EconomyRow DevDrone = new EconomyRow{id="dev_drone",amount=1,saveKey="RightBracket",tipTitle="DRONE",tipBody="ability: press ] on a moon to send a Griffin drone in nearby (outside)",verified=false};
        public static readonly EconomyRow DevCode = new EconomyRow{id="dev_code",amount=6193,saveKey="-",tipTitle="DEV PANEL",tipBody="the code typed after DEV to open the panel; until then DEV does nothing",verified=false};
        /// <summary>
        /// All keeps the twelve rows in declaration order and sits after their fields, so each row
        /// is assigned before the array is built.
        /// </summary>
        public static readonly EconomyRow[] All = new[]{StarterCredits,QuotaPayout,DevGrant,DevCompressor,DevPsycho,DevEnemies,DevCerberus,DevSmasher,DevUnlock,DevSeeker,DevDrone,DevCode};
    }
}
