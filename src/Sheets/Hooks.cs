/*
 * Records game members as HooksRow entries, each giving a game type, a member on it, how that
 * member is used (prefix, postfix, read or call) and a purpose line that usually names the sheet
 * it serves. The rows are plain static data with no behaviour of their own, and All gathers them
 * into one array. Every row starts with verified set to false. Some purpose lines point at a
 * single setting as sheet.key, such as hordes.muteGameMusic, which the Hordes table carries as a
 * field.
 */
namespace ChromeCompany.Sheets
{
    public static class Hooks
    {
        /// <summary>
        /// A row is told apart by its type and member pair. The type may be namespace-qualified, as
        /// GameNetcodeStuff.PlayerControllerB is here, or bare, as Terminal is in the next two
        /// rows.
        /// </summary>
        public static readonly HooksRow PlayerReady = new HooksRow { id = "player_ready", type = "GameNetcodeStuff.PlayerControllerB",
            member = "ConnectClientToPlayerObject", patch = "postfix",
            purpose = "Local player exists: build blades, HUD and load owned cyberware.", verified = false };
        /// <summary>
        /// TerminalParse and TerminalSync share the Terminal type but differ in member and in patch
        /// kind, so the type alone does not pick a row.
        /// </summary>
        public static readonly HooksRow TerminalParse = new HooksRow { id = "terminal_parse", type = "Terminal", member = "ParsePlayerSentence",
            patch = "prefix", purpose = "Ripperdoc commands on the ship terminal." , verified = false};
        /// <summary>
        /// The purpose records a rule a change must keep: the member is host-only, so a guest's
        /// credit change reaches it only through Net.AddCredits. NetChannel further down is the
        /// messaging row behind that route.
        /// </summary>
        public static readonly HooksRow TerminalSync = new HooksRow { id = "terminal_sync", type = "Terminal", member = "SyncGroupCreditsServerRpc",
            patch = "read", purpose = "Change the crew's credits. Only the host may call it, so a guest's purchase, refund or death sale is sent to the host over the mod's channel first (Net.AddCredits).", verified = false };
        /// <summary>
        /// The type here is the interface IHittable with member Hit. PlayerHit later writes the
        /// same interface method in explicit form, IHittable.Hit, on PlayerControllerB, so the two
        /// rows are not interchangeable.
        /// </summary>
        public static readonly HooksRow HitEnemy = new HooksRow { id = "hit_enemy", type = "IHittable", member = "Hit", patch = "read",
            purpose = "Blade damage, the same call the knife and shovel use." , verified = false};
        public static readonly HooksRow Noise = new HooksRow { id = "noise", type = "RoundManager", member = "PlayAudibleNoise", patch = "read",
            purpose = "Blade swings can be heard by enemies." , verified = false};
        public static readonly HooksRow HudPlayerinfo = new HooksRow { id = "hud_playerinfo", type = "HUDManager", member = "PlayerInfo", patch = "read",
            purpose = "Hide the vanilla health and stamina icon under the new HUD." , verified = false};
        /// <summary>
        /// On PlayerControllerB, PlayerDamage, PlayerUpdate and TerminalScroll are the prefix rows,
        /// and PlayerReady, PlayerJump and PlayerHit are the postfix rows. The other rows on that
        /// type are read rows.
        /// </summary>
        public static readonly HooksRow PlayerDamage = new HooksRow { id = "player_damage", type = "GameNetcodeStuff.PlayerControllerB",
            member = "DamagePlayer", patch = "prefix", purpose = "Extra player health: incoming damage is scaled down (survival sheet)." , verified = false};
        /// <summary>
        /// Clock and ClockMinutes both read TimeOfDay: the hour field serves the boss and
        /// normalizedTimeOfDay serves the horde. Quota and NewQuota sit on the same type.
        /// </summary>
        public static readonly HooksRow Clock = new HooksRow { id = "clock", type = "TimeOfDay", member = "hour", patch = "read",
            purpose = "The boss appears from its spawn hour." , verified = false};
        public static readonly HooksRow ClockMinutes = new HooksRow { id = "clock_minutes", type = "TimeOfDay", member = "normalizedTimeOfDay", patch = "read",
            purpose = "The time on the game's clock, for the horde's random release (hordes sheet)." , verified = false};
        /// <summary>
        /// outsideAINodes here and insideAINodes in InsideNodes are separate field rows. The boss
        /// draws on the outside list and the horde on the inside one.
        /// </summary>
        public static readonly HooksRow OutsideNodes = new HooksRow { id = "outside_nodes", type = "RoundManager", member = "outsideAINodes", patch = "read",
            purpose = "Where outside the boss can appear." , verified = false};
        /// <summary>
        /// MenuStart and RoundStart both name a member called Start, and only the type field tells
        /// them apart. The member name alone is not a key.
        /// </summary>
        public static readonly HooksRow MenuStart = new HooksRow { id = "menu_start", type = "MenuManager", member = "Start", patch = "postfix",
            purpose = "Swap the main menu music for Cyberpunk's (music sheet) and add the line under the title (menu sheet)." , verified = false};
        public static readonly HooksRow RoundStart = new HooksRow { id = "round_start", type = "StartOfRound", member = "Start", patch = "postfix",
            purpose = "Swap the ship speaker's start-of-save recording (shipIntroSpeechSFX) for Cyberpunk's (music sheet)." , verified = false};
        /// <summary>
        /// A read row can name a method as well as a field, as with SpawnEnemyGameObject here and
        /// with Hit and PlayAudibleNoise above. Their purpose lines describe these as the game's
        /// own calls.
        /// </summary>
        public static readonly HooksRow SpawnEnemy = new HooksRow { id = "spawn_enemy", type = "RoundManager", member = "SpawnEnemyGameObject", patch = "read",
            purpose = "The horde hotkey spawns enemies with the game's own call (hordes sheet)." , verified = false};
        public static readonly HooksRow InsideNodes = new HooksRow { id = "inside_nodes", type = "RoundManager", member = "insideAINodes", patch = "read",
            purpose = "Where inside the facility the horde can appear." , verified = false};
        /// <summary>
        /// This row reads Landmine.SpawnExplosion for the rocket. The Landmine row further down
        /// calls ExplodeMineServerRpc on the same type.
        /// </summary>
        public static readonly HooksRow Explosion = new HooksRow { id = "explosion", type = "Landmine", member = "SpawnExplosion", patch = "read",
            purpose = "The launcher's rocket explodes with the game's own explosion (launchers sheet)." , verified = false};
        /// <summary>
        /// Stamina names the sprintMeter field rather than a method. Its purpose adds to whatever
        /// the game regenerates in a frame; it does not replace that amount.
        /// </summary>
        public static readonly HooksRow Stamina = new HooksRow { id = "stamina", type = "GameNetcodeStuff.PlayerControllerB", member = "sprintMeter",
            patch = "read", purpose = "Faster stamina regeneration: whatever the game gives back in a frame is topped up (upgrades sheet)." , verified = false};
        public static readonly HooksRow PlayerUpdate = new HooksRow { id = "player_update", type = "GameNetcodeStuff.PlayerControllerB",
            member = "Update", patch = "prefix",
            purpose = "Snappier movement: the eased direction and sprint build-up are pushed along before the game uses them (movement sheet)." , verified = false};
        /// <summary>
        /// PlayerUpdate and PlayerJump both serve the movement sheet, one as a prefix on Update and
        /// one as a postfix on the jump input handler.
        /// </summary>
        public static readonly HooksRow PlayerJump = new HooksRow { id = "player_jump", type = "GameNetcodeStuff.PlayerControllerB",
            member = "Jump_performed", patch = "postfix", purpose = "The jump leaves the ground at once (movement sheet)." , verified = false};
        /// <summary>
        /// EnemyKilled and SeekerBlast are both postfixes on a member named KillEnemy, one on
        /// EnemyAI and one on SandSpiderAI. Quota is the read row that this bounty pays into.
        /// </summary>
        public static readonly HooksRow EnemyKilled = new HooksRow { id = "enemy_killed", type = "EnemyAI", member = "KillEnemy", patch = "postfix",
            purpose = "A monster died: pay its bounty toward the quota (bounties sheet)." , verified = false};
        public static readonly HooksRow Quota = new HooksRow { id = "quota", type = "TimeOfDay", member = "quotaFulfilled", patch = "read",
            purpose = "Bounties are added to the quota the same way the selling desk adds a sale." , verified = false};
        /// <summary>
        /// SpawnedEnemies and SpawnedObjects are different lists. RoundManager.SpawnedEnemies feeds
        /// the optics scan, while NetworkSpawnManager.SpawnedObjects is used to find host-spawned
        /// enemies by network id.
        /// </summary>
        public static readonly HooksRow SpawnedEnemies = new HooksRow { id = "spawned_enemies", type = "RoundManager", member = "SpawnedEnemies", patch = "read",
            purpose = "The optics scan highlights every living monster in this list (optics sheet)." , verified = false};
        public static readonly HooksRow HelmetLights = new HooksRow { id = "helmet_lights", type = "GameNetcodeStuff.PlayerControllerB",
            member = "allHelmetLights", patch = "read",
            purpose = "Where the built-in headlamp shines from, and its fallback beam when the item it copies is missing (optics sheet)." , verified = false};
        /// <summary>
        /// The purpose records a side effect a maintainer must handle: the mod's arms are switched
        /// off along with the player's model at death and have to be switched back on when the
        /// player is shown.
        /// </summary>
        public static readonly HooksRow PlayerModel = new HooksRow { id = "player_model", type = "GameNetcodeStuff.PlayerControllerB",
            member = "DisablePlayerModel", patch = "read",
            purpose = "Death switches off every skinned model under the player, the mod's arms included; they are switched back on when shown." , verified = false};
        /// <summary>
        /// MainEntrance and OutsideNodes together place the boss: the entrance position while the
        /// player is inside the facility, and the outside nodes otherwise.
        /// </summary>
        public static readonly HooksRow MainEntrance = new HooksRow { id = "main_entrance", type = "RoundManager",
            member = "FindMainEntrancePosition", patch = "read",
            purpose = "Where the boss waits while the player is inside the facility." , verified = false};
        /// <summary>
        /// EnemyHit and PlayerHit are the two ways dealing damage gives sanity back, one for each
        /// kind of target. KillPlayer, ListenerLowpass, UnderwaterFilters and ScreenVolumes are the
        /// other sanity rows.
        /// </summary>
        public static readonly HooksRow EnemyHit = new HooksRow { id = "enemy_hit", type = "EnemyAI", member = "HitEnemyOnLocalClient", patch = "postfix",
            purpose = "Damage the player deals to a monster gives sanity back (sanity sheet)." , verified = false};
        public static readonly HooksRow PlayerHit = new HooksRow { id = "player_hit", type = "GameNetcodeStuff.PlayerControllerB",
            member = "IHittable.Hit", patch = "postfix",
            purpose = "Damage the player deals to another player gives sanity back (sanity sheet)." , verified = false};
        public static readonly HooksRow KillPlayer = new HooksRow { id = "kill_player", type = "GameNetcodeStuff.PlayerControllerB",
            member = "KillPlayer", patch = "read", purpose = "Sanity at zero kills the player (sanity sheet)." , verified = false};
        public static readonly HooksRow ListenerLowpass = new HooksRow { id = "listener_lowpass", type = "HUDManager",
            member = "audioListenerLowPass", patch = "read",
            purpose = "The game's own underwater muffling filter, lowered further as sanity falls (sanity sheet)." , verified = false};
        /// <summary>
        /// The purpose depends on order: the game eases its filter open in this member every frame,
        /// so the sanity muffling is written after it, onto the same audioListenerLowPass that
        /// ListenerLowpass reads.
        /// </summary>
        public static readonly HooksRow UnderwaterFilters = new HooksRow { id = "underwater_filters", type = "HUDManager",
            member = "UnderwaterScreenFilters", patch = "postfix",
            purpose = "Re-apply the sanity muffling right after the game eases its filter open each frame." , verified = false};
        public static readonly HooksRow ScreenVolumes = new HooksRow { id = "screen_volumes", type = "HUDManager",
            member = "insanityScreenFilter", patch = "read",
            purpose = "Which layer the game keeps its screen-effect volumes on, so the sanity blur is seen by the same camera." , verified = false};
        /// <summary>
        /// NewQuota and DayEnd both act around the quota. DayEnd's purpose places it just before
        /// the game checks the quota, and NewQuota acts when a quota is met.
        /// </summary>
        public static readonly HooksRow NewQuota = new HooksRow { id = "new_quota", type = "TimeOfDay", member = "SetNewProfitQuota",
            patch = "prefix", purpose = "A quota was met: pay its amount into the crew's credits (economy.quota_payout)." , verified = false};
        /// <summary>
        /// The type is fully qualified in the Unity.Netcode namespace, as in SpawnedObjects. The
        /// guest credit route described in TerminalSync depends on this row.
        /// </summary>
        public static readonly HooksRow NetChannel = new HooksRow { id = "net_channel", type = "Unity.Netcode.CustomMessagingManager",
            member = "RegisterNamedMessageHandler", patch = "read",
            purpose = "The mod's own messages between players (Net.cs): Adam Smasher, horde, bounties, shots, rocket blasts." , verified = false};
        /// <summary>
        /// FiredClients and SaveReset both clear cyberware when the crew is fired. SaveReset acts
        /// where saved values are reset, and FiredClients covers the players who are not the host.
        /// </summary>
        public static readonly HooksRow FiredClients = new HooksRow { id = "fired_clients", type = "StartOfRound",
            member = "EndPlayersFiredSequenceClientRpc", patch = "postfix",
            purpose = "Players who are not the host lose their cyberware when the crew is fired." , verified = false};
        public static readonly HooksRow AllPlayers = new HooksRow { id = "all_players", type = "StartOfRound", member = "allPlayerScripts",
            patch = "read", purpose = "Adam Smasher's nearest outside target, the horde's keep-away, who a rocket blast caught." , verified = false};
        public static readonly HooksRow HealthUi = new HooksRow { id = "health_ui", type = "HUDManager", member = "UpdateHealthUI", patch = "read",
            purpose = "Show health given back by the Blood Pump (upgrades.regenPercent)." , verified = false};
        /// <summary>
        /// The member here is a path, itemProperties.isScrap, through a field of GrabbableObject
        /// rather than a single member. SpikeTrap adds a third hazard kind to the Landmine and
        /// Turret objects named here.
        /// </summary>
        public static readonly HooksRow ScrapItems = new HooksRow { id = "scrap_items", type = "GrabbableObject", member = "itemProperties.isScrap",
            patch = "read", purpose = "What the Zetatech scrap scan highlights; Landmine and Turret objects are its hazards." , verified = false};
        /// <summary>
        /// ScrapValues and DayEnd both act on the host only, according to their purposes.
        /// ScrapValues is placed before the values are sent to everyone.
        /// </summary>
        public static readonly HooksRow ScrapValues = new HooksRow { id = "scrap_values", type = "RoundManager",
            member = "waitForScrapToSpawnToSync", patch = "prefix",
            purpose = "Host: multiply the values of the scrap just scattered through the facility before they are sent to everyone (scrap sheet)." , verified = false};
        public static readonly HooksRow DayEnd = new HooksRow { id = "day_end", type = "StartOfRound", member = "PassTimeToNextDay",
            patch = "prefix",
            purpose = "Host, as the ship leaves and just before the game checks the quota: hand over the scrap aboard if it meets the quota (scrap sheet)." , verified = false};
        /// <summary>
        /// No network row is needed for the pose: the purpose notes that the game already sends
        /// each player's pose, so only the holder sets the flags.
        /// </summary>
        public static readonly HooksRow BodyPose = new HooksRow { id = "body_pose", type = "GameNetcodeStuff.PlayerControllerB",
            member = "playerBodyAnimator", patch = "read",
            purpose = "The holder of a mod weapon sets the game's own Grab / item hold flags on their body so others see a fitting pose (worn sheet); the game sends a player's pose to everyone itself." , verified = false};
        public static readonly HooksRow SuitMaterials = new HooksRow { id = "suit_materials", type = "StartOfRound", member = "unlockablesList",
            patch = "read", purpose = "Each suit's material: its picture is exported, and replaced by the player's own repaint (skins sheet)." , verified = false};
        /// <summary>
        /// MaskedTouch, MaskedThinking and SpawnedObjects all serve the Cyber Psycho.
        /// MaskedThinking skips only the Masked's own decisions on the host, and leaves its
        /// movement and position sync running.
        /// </summary>
        public static readonly HooksRow MaskedTouch = new HooksRow { id = "masked_touch", type = "MaskedPlayerEnemy",
            member = "OnCollideWithPlayer", patch = "prefix",
            purpose = "A Cyber Psycho's touch kills outright, or does nothing to a player in Berserk (psycho sheet)." , verified = false};
        public static readonly HooksRow SpawnedObjects = new HooksRow { id = "spawned_objects", type = "Unity.Netcode.NetworkSpawnManager",
            member = "SpawnedObjects", patch = "read",
            purpose = "Find the Cyber Psycho or Chrome Compressor the host has just spawned, on every machine, by its network id." , verified = false};
        public static readonly HooksRow MaskedThinking = new HooksRow { id = "masked_thinking", type = "MaskedPlayerEnemy",
            member = "DoAIInterval", patch = "prefix",
            purpose = "While a Cyber Psycho is stalking, peeking or running, the Masked's own decisions (which chase any player it sees) are skipped on the host; only its movement and position sync run." , verified = false};
        public static readonly HooksRow SaveReset = new HooksRow { id = "save_reset", type = "GameNetworkManager", member = "ResetSavedGameValues",
            patch = "postfix", purpose = "Getting fired wipes cyberware along with everything else." , verified = false};
        /// <summary>
        /// The type and the component it names are both called OccludeAudio, and this row reads
        /// that type's lowPassOverride field.
        /// </summary>
        public static readonly HooksRow OccludeAudio = new HooksRow { id = "occlude_audio", type = "OccludeAudio", member = "lowPassOverride",
            patch = "read",
            purpose = "The game's own part that muffles a sound behind a wall of the building; added to each gunshot heard from another player or a Space Scav (acoustics sheet)." , verified = false};
        public static readonly HooksRow FootstepTags = new HooksRow { id = "footstep_tags", type = "StartOfRound", member = "footstepSurfaces",
            patch = "read",
            purpose = "The tags the game puts on floors and walls to pick a footstep sound (Metal, Concrete, Gravel and so on); read off whatever a bullet stops in to choose sparks or dust (impacts sheet)." , verified = false};
        /// <summary>
        /// Turret, Landmine, BigDoor and CoilheadCooldown are the call rows. Turret and Landmine
        /// also rely on a second method, ToggleTurretServerRpc or ToggleMineServerRpc, which
        /// appears only in the purpose text and not in the member field.
        /// </summary>
        public static readonly HooksRow Turret = new HooksRow { id = "turret", type = "Turret",
            member = "EnterBerserkModeServerRpc", patch = "call",
            purpose = "The Canto short-circuits a turret into the firing-all-round state the game puts it in when struck; ToggleTurretServerRpc turns it off and on again (canto sheet)." , verified = false};
        public static readonly HooksRow Landmine = new HooksRow { id = "landmine", type = "Landmine", member = "ExplodeMineServerRpc",
            patch = "call",
            purpose = "The Canto sets a landmine off, or turns it off and on again with ToggleMineServerRpc (canto sheet)." , verified = false};
        public static readonly HooksRow SpikeTrap = new HooksRow { id = "spike_trap", type = "SpikeRoofTrap", member = "trapActive",
            patch = "read", purpose = "Found by the Zetatech scrap scanner and shown as a hazard (optics sheet)." , verified = false};
        public static readonly HooksRow BigDoor = new HooksRow { id = "big_door", type = "TerminalAccessibleObject",
            member = "SetDoorOpenServerRpc", patch = "call",
            purpose = "The Canto opens or shuts one of the facility sliding doors (canto sheet)." , verified = false};
        /// <summary>
        /// This is the one row whose purpose names two sheets, scavs and canto, so a change to it
        /// affects both.
        /// </summary>
        public static readonly HooksRow CoilheadCooldown = new HooksRow { id = "coilhead_cooldown", type = "SpringManAI",
            member = "SetCoilheadOnCooldownClientRpc", patch = "call",
            purpose = "The game folding a Coil-head up for a while; used by scav shots (scavs sheet) and by the Canto turning one off (canto sheet)." , verified = false};
        /// <summary>
        /// All three Seeker rows sit on SandSpiderAI: two prefixes take away the spider's webs and
        /// bite, and one postfix adds the blast on death.
        /// </summary>
        public static readonly HooksRow SeekerWebs = new HooksRow { id = "seeker_webs", type = "SandSpiderAI",
            member = "AttemptPlaceWebTrap", patch = "prefix", purpose = "A Seeker Mine spins no webs (seeker sheet)." , verified = false};
        public static readonly HooksRow SeekerTouch = new HooksRow { id = "seeker_touch", type = "SandSpiderAI",
            member = "OnCollideWithPlayer", patch = "prefix", purpose = "A Seeker Mine does not bite: touching a player kills it (seeker sheet)." , verified = false};
        public static readonly HooksRow SeekerBlast = new HooksRow { id = "seeker_blast", type = "SandSpiderAI", member = "KillEnemy",
            patch = "postfix", purpose = "A Seeker Mine goes off like a landmine when it dies (seeker sheet)." , verified = false};
        public static readonly HooksRow TerminalScroll = new HooksRow { id = "terminal_scroll", type = "GameNetcodeStuff.PlayerControllerB",
            member = "ScrollMouse_performed", patch = "prefix",
            purpose = "The terminal scrolls by a share of the screen per wheel notch, not a third of the page (gamehud.terminalScroll)." , verified = false};
        /// <summary>
        /// hordes.muteGameMusic points at the HordesRow field of that name, which TestHorde in
        /// Hordes sets to true.
        /// </summary>
        public static readonly HooksRow OutsideMusic = new HooksRow { id = "outside_music", type = "SoundManager", member = "SetOutsideMusicValues",
            patch = "postfix", purpose = "The game's outside music is silenced while the horde music plays (hordes.muteGameMusic)." , verified = false};

        /// <summary>
        /// Static initializers run in textual order, so All must stay below every row; declared
        /// above them, it would be filled with nulls. Each row above appears here once, in
        /// declaration order, and a new row is left out unless it is added to this list.
        /// </summary>
        public static readonly HooksRow[] All = new[] { PlayerReady, TerminalParse, TerminalSync, HitEnemy, Noise, HudPlayerinfo, PlayerDamage, Clock,
            ClockMinutes, OutsideNodes, MenuStart, RoundStart, SpawnEnemy, InsideNodes, Explosion, Stamina, PlayerUpdate, PlayerJump, EnemyKilled, Quota,
            SpawnedEnemies, HelmetLights, PlayerModel, MainEntrance, EnemyHit, PlayerHit, KillPlayer, ListenerLowpass, UnderwaterFilters, ScreenVolumes,
            NewQuota, NetChannel, FiredClients, AllPlayers, HealthUi, ScrapItems, ScrapValues, DayEnd, BodyPose, SuitMaterials, MaskedTouch, SpawnedObjects,
            MaskedThinking, SaveReset, OccludeAudio, FootstepTags, Turret, Landmine, SpikeTrap, BigDoor, CoilheadCooldown, SeekerWebs, SeekerTouch, SeekerBlast,
            TerminalScroll, OutsideMusic };
    }
}
