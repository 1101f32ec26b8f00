/*
 * Gives every peer in a session one shared named-message channel for the mod, on top of the game's
 * network manager. Ensure registers Receive on that channel, and Send or Post packs each message
 * into the same fixed layout: a kind byte, two ints, a float and two vectors. Receive unpacks a
 * message, lets the host drop kinds only it sends, and has the host relay player events to
 * everyone else. Handle then hands the message to the matching game feature. Helpers for group
 * credits, a codec self-test and one-shot positional sounds share the IsHost check and the
 * counters.
 */
using System;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// Holds static state only: the bound manager and the traffic counters stay set across sessions
    /// until Ensure sees a different or stopped manager.
    /// </summary>
    internal static class Net
    {
        /// <summary>
        /// The name under which Receive is registered and every message is sent; every peer must
        /// use the same name or their messages never meet.
        /// </summary>
        private const string Channel = "ChromeCompany.1";
        /// <summary>
        /// Holds the manager Receive was last registered on; Post sends nothing while this is null.
        /// </summary>
        private static NetworkManager bound;
        /// <summary>
        /// Counts one per message handed to the transport, so a host with three remote clients adds
        /// three for a single Send.
        /// </summary>
        public static int Sent;
        /// <summary>
        /// Counts every message that Receive read whole, including ones the host then drops.
        /// </summary>
        public static int Received;
        /// <summary>
        /// Per-kind receive counts indexed by the kind byte; kinds with a value of 64 or more are
        /// counted only in Received.
        /// </summary>
        public static readonly int[] Seen = new int[64];

        public static bool IsHost
        {
            get
            {
                var n = NetworkManager.Singleton;
                // With no manager, or one that is not listening, this is true, so offline play
                // takes the host's paths and runs host-only logic locally.
                return n == null || !n.IsListening || n.IsServer;
            }
        }

        /// <summary>
        /// True once Ensure has registered the handler on a manager, until Ensure finds the manager
        /// gone or stopped.
        /// </summary>
        public static bool Bound => bound != null;

        // ---- the channel --------------------------------------------------------------------

        public enum Kind : byte
        {
            Quota = 1,
            Horde = 2,
            Shot = 3,
            Blast = 4,
            BossState = 5,
            BossHurt = 6,
            BossVoice = 7,
            BossHit = 8,
            Credits = 9,
            Held = 10,
            Lamp = 11,
            Psycho = 12,
            PsychoAsk = 13,
            Compressor = 14,
            LoadBonus = 15,
            PsychoPhase = 16,
            CompressorAsk = 17,
            Swing = 18,
            Launch = 19,
            Eddies = 20,
            ReactorArm = 21,
            ReactorBlast = 22,
            Irradiated = 23,
            Showcase = 24,
            ShowcaseAsk = 25,
            CerberusWarn = 26,
            CerberusState = 27,
            CerberusAsk = 28,
            OldBirdDown = 29,
            Delivered = 30,
            Scav = 31,
            ScavSay = 32,
            ScavMode = 33,
            ScavShot = 34,
            ScavHold = 35,
            Canto = 36,
            CantoFx = 37,
            Quest = 38,
            QuestPaid = 39,
            QuestBlow = 40,
            SmasherAsk = 41,
            Modifier = 42,
            Seeker = 43,
            SeekerPop = 44,
            Netrunner = 45,
            NetHack = 46,
            NetHackDone = 47,
            DroneState = 48,
            DroneShot = 49,
            DroneDeath = 50,
            DroneHurt = 51,
            Unlocks = 52,
            Control = 53,
            QuestLow = 54,
            BerserkFx = 55,
            HeardFx = 56,
            ShipUpgrades = 57,
            ShipBuy = 58,
            DevSeekerAsk = 59,
            DevDroneAsk = 60,
            WeaponDropAsk = 61,
            WeaponLie = 62,
            WeaponTakeAsk = 63,
            WeaponTaken = 64,
            BossAlarm = 65,
            AccmBonus = 66,
            Wares = 67,
            GameMode = 68,
            Arcade = 69,
            Side = 70,
            MiniBird = 71,
            /// <summary>
            /// Aliases from here on share the value of an earlier kind, so they go over the wire as
            /// that kind and reach the same case in Handle; when a kind with aliases is turned into
            /// text for a log, any of its names may be the one printed.
            /// </summary>
            WeaponDrop = WeaponDropAsk,
            WeaponOnFloor = WeaponLie,
            WeaponTakeReq = WeaponTakeAsk,
            Aboard = Delivered,
            Award = Quota,
            Sandevistan = BerserkFx,
            Blow = QuestBlow,
            BossSound = BossVoice,
            Bounty = Quota,
            Salvage = Quota,
            Breach = NetHack,
            BreachDone = NetHackDone,
            Spawn = Netrunner,
            CantoArcs = CantoFx,
            CantoAsk = Canto,
            Knife = Blast,
            CerberusShow = CerberusAsk,
            CompressorDrop = Compressor,
            ConstantNoise = HeardFx,
            Cyber = Psycho,
            PsychoMark = Psycho,
            PsychoSpawn = PsychoAsk,
            Cyberware = Wares,
            DroneShow = DevDroneAsk,
            DroneDown = DroneDeath,
            DroneHit = DroneHurt,
            SeekerShow = DevSeekerAsk,
            SeekerBorn = Seeker,
            SmasherShow = SmasherAsk,
            Eddy = Eddies,
            EyeLight = Lamp,
            Gamemode = GameMode,
            Hosted = Side,
            Scale = MiniBird,
            IrradiatedBurst = Blast,
            IrradiatedMark = Irradiated,
            Moon = Modifier,
            Opens = Unlocks,
            Paid = QuestPaid,
            SanityLow = QuestLow,
            Proof = Swing,
            ScavBoss = BossAlarm,
            ScavLook = Scav,
            ShipTell = ShipUpgrades,
            Worn = Held,
            Boss = ReactorBlast,
        }

        // What a Blast message's a stands for (see Handle): 2 is the boss's rocket in flight.
        public enum BlastFor
        {
            Rocket = 2,
        }

        /// <summary>
        /// Must run once the manager is listening, and again for each new session, before Send has
        /// any effect; a call on an already bound manager does nothing.
        /// </summary>
        public static void Ensure()
        {
            var n = NetworkManager.Singleton;
            // Clearing bound here makes Post a no-op until a listening manager with a messaging
            // manager is available again.
            if (n == null || !n.IsListening || n.CustomMessagingManager == null)
            {
                bound = null;
                return;
            }
            // Returning on the same manager keeps the handler from being registered twice on one
            // session.
            if (bound == n) return;
            try
            {
                // bound is set only after registration succeeds, so a failed attempt is logged and
                // tried again on the next call.
                n.CustomMessagingManager.RegisterNamedMessageHandler(Channel, Receive);
                bound = n;
                Plugin.Log.LogInfo("Network channel open (" + (n.IsServer ? "host" : "client") + ").");
            }
            catch (Exception e) { Plugin.Log.LogWarning("Network channel: " + e.Message); }
        }

        /// <summary>
        /// Passes ulong.MaxValue as the excluded id, so on the host the message goes to every
        /// connected client except the host itself.
        /// </summary>
        public static void Send(Kind kind, int a = 0, int b = 0, float f = 0, Vector3 v1 = default, Vector3 v2 = default)
        { Post(kind, a, b, f, v1, v2, ulong.MaxValue); }

        /// <summary>
        /// On the host, except names the client a relayed message came from, so that client is
        /// skipped; on a client, except is never used.
        /// </summary>
        private static void Post(Kind kind, int a, int b, float f, Vector3 v1, Vector3 v2, ulong except)
        {
            var n = bound;
            // Checks the live manager again, because it can stop listening after Ensure bound it.
            if (n == null || !n.IsListening || n.CustomMessagingManager == null) return;
            try
            {
                // The layout is 1 + 4 + 4 + 4 + 12 + 12 = 37 bytes, which fits the 64-byte buffer;
                // a maxSize of -1 leaves the writer fixed at that size.
                using (var w = new FastBufferWriter(64, Allocator.Temp, -1))
                {
                    // The order of these six writes is the wire format; Receive and RoundTrip read
                    // back in exactly this order, and changing one side alone breaks every
                    // message.
                    byte k = (byte)kind;
                    w.WriteValueSafe(ref k);
                    w.WriteValueSafe(ref a);
                    w.WriteValueSafe(ref b);
                    w.WriteValueSafe(ref f);
                    w.WriteValueSafe(ref v1);
                    w.WriteValueSafe(ref v2);
                    // A client talks only to the host; the host fans out to the clients, so
                    // client-to-client traffic always passes through the host's relay in Receive.
                    if (n.IsServer)
                    {
                        // The host never sends to itself, and never echoes back to whoever sent it.
                        foreach (ulong id in n.ConnectedClientsIds)
                            if (id != n.LocalClientId && id != except)
                            {
                                // ReliableSequenced delivers each message once and in send order,
                                // which keeps paired messages such as state updates from arriving
                                // out of turn.
                                n.CustomMessagingManager.SendNamedMessage(Channel, id, w, NetworkDelivery.ReliableSequenced);
                                Sent++;
                            }
                    }
                    else
                    {
                        n.CustomMessagingManager.SendNamedMessage(Channel, NetworkManager.ServerClientId, w, NetworkDelivery.ReliableSequenced);
                        Sent++;
                    }
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Network send " + kind + ": " + e.Message); }
        }

        /// <summary>
        /// Runs on the network thread of Netcode's message dispatch for every message on the
        /// channel; anything thrown here, such as a short read, is logged and drops only that
        /// message.
        /// </summary>
        private static void Receive(ulong sender, FastBufferReader r)
        {
            try
            {
                r.ReadValueSafe(out byte k);
                r.ReadValueSafe(out int a);
                r.ReadValueSafe(out int b);
                r.ReadValueSafe(out float f);
                r.ReadValueSafe(out Vector3 v1);
                r.ReadValueSafe(out Vector3 v2);
                // An unknown byte still casts to Kind and then matches no case in Handle, so it is
                // counted and ignored.
                var kind = (Kind)k;
                Received++;
                if (k < Seen.Length) Seen[k]++;
                var net = NetworkManager.Singleton;
                // Uses the live manager's IsServer instead of IsHost, so a stopped or missing
                // manager counts as not host here.
                bool host = net != null && net.IsServer;

                // The host ignores kinds that only it sends.
                if (host)
                {
                    // These are the host's own announcements; a copy reaching the host is
                    // discarded before both the relay and Handle, so the host never applies its
                    // own broadcast twice.
                    if (kind == Kind.Quota || kind == Kind.Horde || kind == Kind.BossState
                        || kind == Kind.BossHurt || kind == Kind.BossVoice || kind == Kind.Psycho
                        || kind == Kind.Compressor || kind == Kind.LoadBonus || kind == Kind.PsychoPhase
                        || kind == Kind.Eddies || kind == Kind.ReactorArm || kind == Kind.ReactorBlast
                        || kind == Kind.Irradiated || kind == Kind.Showcase || kind == Kind.CerberusWarn
                        || kind == Kind.CerberusState || kind == Kind.OldBirdDown || kind == Kind.Delivered
                        || kind == Kind.Scav || kind == Kind.ScavSay || kind == Kind.ScavMode
                        || kind == Kind.ScavShot || kind == Kind.ScavHold || kind == Kind.CantoFx
                        || kind == Kind.Quest || kind == Kind.QuestPaid
                        || kind == Kind.Modifier || kind == Kind.Seeker || kind == Kind.Netrunner
                        || kind == Kind.NetHack || kind == Kind.DroneState || kind == Kind.DroneShot
                        || kind == Kind.DroneDeath || kind == Kind.Unlocks
                        || kind == Kind.ShipUpgrades || kind == Kind.WeaponLie || kind == Kind.WeaponTaken
                        || kind == Kind.BossAlarm || kind == Kind.GameMode
                        || kind == Kind.Arcade || kind == Kind.Side
                        || kind == Kind.MiniBird)
                        return; // not a request, the host already knows
                }

                // Relay: the host forwards a player's event to everyone else, so no client misses it.
                if (host && (kind == Kind.Shot || kind == Kind.Blast || kind == Kind.Held || kind == Kind.Wares
                    || kind == Kind.Lamp || kind == Kind.Swing || kind == Kind.Launch
                    || kind == Kind.NetHackDone || kind == Kind.BerserkFx || kind == Kind.HeardFx))
                    Post(kind, a, b, f, v1, v2, sender);

                // Requests (the Ask kinds, ShipBuy, Credits and similar) are acted on only here;
                // on a client their cases check IsHost and do nothing.
                Handle(kind, a, b, f, v1, v2);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Network receive: " + e.Message); }
        }

        /// <summary>
        /// Each case unpacks the generic fields for one feature: a and b are indexes, flags or ids,
        /// f often carries a bool as a value above 0.5, and v2.x sometimes carries an extra number
        /// or flag.
        /// </summary>
        private static void Handle(Kind kind, int a, int b, float f, Vector3 v1, Vector3 v2)
        {
            // Fetched once for the boss cases, each of which checks it for null before use.
            var rig = Rig.Instance;
            switch (kind)
            {
                case Kind.Quota:
                {
                    var tod = TimeOfDay.Instance;
                    // Every peer that handles this adds a to its own quota tally, so the host must
                    // not also handle its own copy.
                    if (tod != null) { tod.quotaFulfilled += a; tod.UpdateProfitQuotaCurrentTime(); }
                    // b picks the announcement: an index into Bounties shows that bounty, -2
                    // announces salvage worth a, and -1 shows the boss bounty tip;
                    // Send(Kind.Quota, 500, -1) adds 500 and reads "Bounty paid: E$ 500".
                    int i = b;
                    if (i >= 0 && i < Sheets.Bounties.All.Length) Bounty.Show(Sheets.Bounties.All[i]);
                    else if (i == -2) Salvage.Announce(a);
                    else if (i == -1 && HUDManager.Instance != null)
                        HUDManager.Instance.DisplayTip(Sheets.Enemies.AdamSmasher.name.ToUpperInvariant() + " FLATLINED",
                            "Bounty paid: E$ " + a + ", and counted toward the quota.", false, false, "LC_Tip1");
                    break;
                }

                case Kind.Horde:
                    // f carries a bool: anything above 0.5 is true.
                    Horde.Announce(a, b, f > 0.5f);
                    break;

                case Kind.Shot:
                    // a is a gun index; an index outside Guns is ignored, and so is the whole
                    // shot.
                    if (a >= 0 && a < Sheets.Guns.All.Length)
                    {
                        var g = Sheets.Guns.All[a];
                        // The tracer is drawn from v1 to v2 only for guns with a positive
                        // tracerTime; impacts are drawn along the same line regardless.
                        if (g.tracerTime > 0) Fx.Tracer(v1, v2, g.tracerWidth, g.tracerTime);
                        Impacts.Along(v1, v2);
                        // The fire sound plays only when b is 0; any other b gives tracer and
                        // impacts with no sound.
                        if (b == 0) Acoustics.ShotAt(v1, g.sndFire, 80, g.fireVolume, true, g.bassCut);
                    }
                    break;

                case Kind.Blast:
                    // a picks the effect: 1 an irradiated burst for b, 2 the boss rocket launching
                    // from v1 toward v2, 3 the boss rocket exploding, 4 lodging blast round b, and
                    // any other value a plain remote blast at v1; the host skips 2 and 3.
                    if (a == 1) Irradiated.Burst(b, v1);
                    else if (a == (int)BlastFor.Rocket) { if (!IsHost) Rocket.BossLaunch(v1, v2, 0f, true); }
                    else if (a == 3) { if (!IsHost) Rocket.BossBlast(v1); }
                    else if (a == 4) { if (b >= 0 && b < Sheets.Blastrounds.All.Length) BlastRound.Lodge(Sheets.Blastrounds.All[b], v1, null, null); }
                    else Rocket.RemoteBlast(v1);
                    break;

                case Kind.BossState:
                    // v2 carries two extra numbers in its x and y.
                    if (rig != null && rig.Bosses != null) rig.Bosses.FromHost(a, b, f, v1, v2.x, v2.y);
                    break;

                case Kind.BossHurt:
                    // The third argument is v2.x truncated to an int, so 2.9 arrives as 2.
                    Boss.HurtLocal(a, b, (int)v2.x, f, v1);
                    break;

                case Kind.BossVoice:
                    if (rig != null && rig.Bosses != null && rig.Bosses.Boss != null) rig.Bosses.Boss.SpeakLine(a);
                    break;

                case Kind.Credits:
                {
                    // Only the host writes the group credits, and syncs them from there.
                    var t = UnityEngine.Object.FindObjectOfType<Terminal>();
                    var net = NetworkManager.Singleton;
                    if (t != null && net != null && net.IsServer)
                    {
                        // Clamped at zero: 30 credits and a delta of -50 leave 0, and the RPC then
                        // pushes the new total to everyone.
                        t.groupCredits = Mathf.Max(0, t.groupCredits + a);
                        t.SyncGroupCreditsServerRpc(t.groupCredits, t.numberOfItemsInDropship);
                    }
                    break;
                }

                case Kind.MiniBird:
                    MiniBirds.Shrink((ulong)a, f);
                    break;
                case Kind.GameMode:
                    Modes.FromHost(a);
                    break;
                case Kind.Arcade:
                    ArcadeRun.FromHost(a, b);
                    break;
                case Kind.Side:
                    ArcadeRun.Side((ulong)a, b == 1);
                    break;

                case Kind.ShipUpgrades:
                    ShipUpgrades.FromHost(a);
                    break;

                case Kind.ShipBuy:
                    ShipUpgrades.HostBought(a);
                    break;

                case Kind.HeardFx:
                    Heard.FromPlayer(a, b, f, v1.x);
                    break;

                case Kind.BerserkFx:
                    // The argument order is reversed here: b is passed first and a becomes a bool
                    // that is true only when a is 1.
                    Sandevistan.HeardFrom(b, a == 1);
                    break;

                case Kind.QuestLow:
                    Quests.HostLowSanity(a);
                    break;

                case Kind.Control:
                    TakeControl.FromNet(a, b, f, v1, v2);
                    break;

                case Kind.Psycho:
                    CyberPsycho.Mark((ulong)a);
                    break;
                case Kind.PsychoPhase:
                    // f is rounded to the nearest int, so a phase sent as 2.6 arrives as 3.
                    CyberPsycho.Phase((ulong)a, b == 1, Mathf.RoundToInt(f));
                    break;
                case Kind.PsychoAsk:
                    if (IsHost) CyberPsycho.HostSpawn(v1);
                    break;
                case Kind.Compressor:
                    Compressor.Mark((ulong)a);
                    break;

                case Kind.Swing:
                    if (a >= 0 && a < Sheets.Weapons.All.Length)
                    {
                        var w = Sheets.Weapons.All[a];
                        // b picks the sound: 2 the surface hit at 0.8 of hitVolume (1.0 gives
                        // 0.8), 1 the flesh hit at full hitVolume, anything else the swing at
                        // swingVolume; the sound is heard out to the weapon's heardWithin.
                        string snd = b == 2 ? w.sndHitSurface : b == 1 ? w.sndHitFlesh : w.sndSwing;
                        float vol = b == 2 ? 0.8f * w.hitVolume : b == 1 ? w.hitVolume : w.swingVolume;
                        SoundAt(v1, snd, vol, w.heardWithin);
                    }
                    // An out-of-range weapon index plays nothing.
                    break;

                case Kind.Launch:
                    LaunchPose.Show(b, v1);
                    // The pose uses v1 and the launch sound is placed at v2, with a fixed reach of
                    // 80.
                    SoundAt(v2, Sheets.Launchers.ProjectileLauncher.sndFire, 1f, 80f);
                    break;

                case Kind.Eddies:
                    Scrapyard.MarkEddies((ulong)a, b, Mathf.RoundToInt(f));
                    break;

                case Kind.ReactorArm:
                    Reactor.Arm((ulong)a, f);
                    break;
                case Kind.ReactorBlast:
                    // a of -1 means the bosses fled and b and v1 are unused; otherwise a and b are
                    // two bools, each true only at 1.
                    if (a == -1) { if (rig != null && rig.Bosses != null) rig.Bosses.Fled(); }
                    else Reactor.Blast(a == 1, b == 1, v1);
                    break;
                case Kind.Irradiated:
                    Irradiated.Mark((ulong)a);
                    break;
                case Kind.Showcase:
                    // Negative a values are commands: -1 exhibits at v1 with f, -2 clears the
                    // exhibit, and any other a is frozen at v1.
                    if (a == -1) CerberusDirector.Exhibit(v1, f);
                    else if (a == -2) CerberusDirector.ClearExhibit();
                    else DevShow.Freeze((ulong)a, v1, f);
                    break;
                case Kind.ShowcaseAsk:
                    if (IsHost) DevShow.HostToggle(v1, v2);
                    break;
                case Kind.CerberusWarn:
                    CerberusDirector.Warn(f);
                    break;
                case Kind.CerberusState:
                    // v2.x above 0.5 is the fifth argument, a bool.
                    CerberusDirector.FromHost(a, b, f, v1, v2.x > 0.5f);
                    break;
                case Kind.CerberusAsk:
                    if (IsHost) CerberusDirector.HostWarn();
                    break;
                case Kind.Delivered:
                    Delivery.Aboard((ulong)a);
                    break;
                case Kind.Canto:
                    if (IsHost) Canto.HostDo(a, (ulong)b, (int)f);
                    break;
                case Kind.Quest:
                    Quests.FromHost(a, b, f > 0.5f);
                    break;
                case Kind.QuestPaid:
                    Quests.PaidNotice(a);
                    break;
                case Kind.Unlocks:
                    BlackMarket.FromHost(a);
                    break;
                case Kind.DroneState:
                    Drones.FromHost(a, b, f, v1, v2);
                    break;
                case Kind.DroneShot:
                    Drones.Shot(a, b, v1, v2);
                    break;
                case Kind.DroneDeath:
                    Drones.Died(a, v1);
                    break;
                case Kind.DroneHurt:
                    if (IsHost) Drones.HostHurt(a, b);
                    break;
                case Kind.Netrunner:
                    Netrunner.Mark((ulong)a);
                    break;

                case Kind.NetHack:
                    Netrunner.Begin((ulong)a, b, f);
                    break;
                case Kind.NetHackDone:
                    Netrunner.Done(a, b, v1);
                    break;
                case Kind.Seeker:
                    Seeker.Mark((ulong)a, b == 1);
                    break;
                case Kind.SeekerPop:
                    if (IsHost) Seeker.HostPop((ulong)a);
                    break;
                case Kind.Modifier:
                    MoonMods.Set(a, b);
                    break;
                case Kind.SmasherAsk:
                    if (IsHost) DevSmasher.HostCall();
                    break;
                case Kind.DevSeekerAsk:
                    if (IsHost) DevSeeker.HostSpawn(v1, a == 0);
                    break;
                case Kind.DevDroneAsk:
                    if (IsHost) DevDrone.HostSpawn(v1, a == 0);
                    break;
                case Kind.BossAlarm:
                    ScavBossAlarm.Begin();
                    break;
                case Kind.WeaponDropAsk:
                    // Only the host acts on a drop request; it answers with WeaponLie, which every
                    // client applies through FromHost.
                    if (IsHost) WeaponDrops.HostAsked(a, b, f, v1, v2.x > 0.5f);
                    break;
                case Kind.WeaponLie:
                    WeaponDrops.FromHost(a, b, f, v1, v2.x > 0.5f);
                    break;
                case Kind.WeaponTakeAsk:
                    if (IsHost) WeaponDrops.HostTake(a, b);
                    break;
                case Kind.WeaponTaken:
                    WeaponDrops.Picked(a, b, Mathf.RoundToInt(f));
                    break;
                case Kind.QuestBlow:
                    if (IsHost) Quests.HostBlowFrom((ulong)a, b);
                    break;
                case Kind.CantoFx:
                    // b picks the effect: 2 the boss arcs for f, 1 arcs on a for f, and any other
                    // value a zap on a.
                    if (b == 2) Canto.SmasherArcs(f);
                    else if (b == 1) Arcs.On((ulong)a, f);
                    else SpaceScav.Zap((ulong)a);
                    break;
                case Kind.Scav:
                    SpaceScav.Mark((ulong)a, b);
                    break;
                case Kind.ScavSay:
                    SpaceScav.Say((ulong)a, b);
                    break;
                case Kind.ScavMode:
                    SpaceScav.Mode((ulong)a, b);
                    break;
                case Kind.ScavShot:
                    SpaceScav.Shot((ulong)a, b, f, v1, v2);
                    break;
                case Kind.ScavHold:
                    SpaceScav.Hold((ulong)a, b, v1);
                    break;
                case Kind.OldBirdDown:
                    OldBird.Down((ulong)a, v1);
                    break;
                case Kind.CompressorAsk:
                    if (IsHost) Compressor.HostDrop(v1, true);
                    break;
                case Kind.AccmBonus:
                    ShipUpgrades.AccmClaim(a);
                    break;
                case Kind.LoadBonus:
                    Compressor.Claim(a);
                    break;

                case Kind.Lamp:
                    EyeLight.ShowOther(b, a == 1);
                    break;

                case Kind.Wares:
                    WornWare.Show(b, a);
                    break;

                case Kind.Held:
                    Worn.Show(b, a);
                    break;

                case Kind.BossHit:
                    if (rig != null && rig.Bosses != null && rig.Bosses.Boss != null) rig.Bosses.Boss.TakeHit(a, true);
                    break;
            }
        }

        // The credit counter lives on whoever holds the terminal. Only the host may write it, so a
        // client asks and the host applies.
        public static void AddCredits(int delta)
        {
            // Does nothing when no terminal exists yet or the delta is 0.
            var t = UnityEngine.Object.FindObjectOfType<Terminal>();
            if (t == null || delta == 0) return;
            // Both sides apply the delta to their own terminal at once, clamped at zero; a client
            // then sends the raw delta, and the host applies it again to its own count in the
            // Credits case and syncs.
            t.groupCredits = Mathf.Max(0, t.groupCredits + delta);
            if (IsHost) t.SyncGroupCreditsServerRpc(t.groupCredits, t.numberOfItemsInDropship);
            else Send(Kind.Credits, delta);
        }

        // ---- codec round trip ---------------------------------------------------------------

        public static string RoundTrip()
        {
            // A self-test of the wire format that sends nothing: it writes one BossState message
            // of known values and reads it straight back through a reader built from the writer.
            try
            {
                // A mismatch between this and Post or Receive shows up as wrong values or a failed
                // read in the returned text.
                using (var w = new FastBufferWriter(64, Allocator.Temp, -1))
                {
                    byte k = (byte)Kind.BossState;
                    w.WriteValueSafe(ref k);
                    int a = 2; int b = -7;
                    w.WriteValueSafe(ref a);
                    w.WriteValueSafe(ref b);
                    float f = 1.5f;
                    w.WriteValueSafe(ref f);
                    var v1 = new Vector3(1, 2, 3);
                    w.WriteValueSafe(ref v1);
                    v1 = new Vector3(4, 5, 6);
                    w.WriteValueSafe(ref v1);
                    using (var rd = new FastBufferReader(w, Allocator.Temp))
                    {
                        rd.ReadValueSafe(out byte k2);
                        rd.ReadValueSafe(out int a2);
                        rd.ReadValueSafe(out int b2);
                        rd.ReadValueSafe(out float f2);
                        rd.ReadValueSafe(out Vector3 p1);
                        rd.ReadValueSafe(out Vector3 p2);
                        // On success the text lists the six values and the writer's length, which
                        // for this layout is 37 bytes.
                        return ((Kind)k2) + " " + a2 + " " + b2 + " " + f2 + " " + p1.ToString() + " " + p2.ToString() + ", " + w.Length + " bytes";
                    }
                }
            }
            catch (Exception e) { return "FAILED: " + e.Message; }
        }
        // A sound made at a point, which the listener hears to the listener's own distance. Used for what
        // other players do: their melee swings, and their rocket launch. It is one shot and a
        // small object, and spatialised, so nobody hears it forever.
        public static void SoundAt(Vector3 at, string assetId, float volume, float reach)
        { SoundAt(at, assetId, volume, reach, 1f); }

        /// <summary>
        /// Same as the four-argument overload with gain passed through and no muffling.
        /// </summary>
        public static void SoundAt(Vector3 at, string assetId, float volume, float reach, float gain)
        { SoundAt(at, assetId, volume, reach, gain, false); }

        /// <summary>
        /// Makes a temporary GameObject at the point, plays one clip there as fully 3D sound and
        /// destroys the object afterward; only Destroy cleans it up.
        /// </summary>
        public static void SoundAt(Vector3 at, string assetId, float volume, float reach, float gain, bool muffled)
        {
            // No clips for the id means no object is made and nothing plays.
            var clips = Content.Clips(assetId, gain);
            if (clips.Length == 0) return;
            var speaker = new GameObject("ChromeCompany_Sound");
            speaker.transform.position = at;
            var src = speaker.AddComponent<AudioSource>();
            // Fully 3D with linear rolloff: full volume within 3 units, fading to silence at
            // reach, and with no pitch shift from movement.
            src.spatialBlend = 1f;
            src.rolloffMode = AudioRolloffMode.Linear;
            src.minDistance = 3f;
            src.maxDistance = reach;
            src.dopplerLevel = 0f;
            // The mixer group is taken from the local player's movement audio, so the sound is routed
            // like the game's own footsteps.
            var local = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // Without a local player the source keeps Unity's default output.
            if (local != null && local.movementAudio != null) src.outputAudioMixerGroup = local.movementAudio.outputAudioMixerGroup;
            if (muffled) Muffle(speaker);
            // Random.Range with ints excludes the upper bound, so every clip in the array can be
            // picked and the index never overruns.
            var clip = clips[UnityEngine.Random.Range(0, clips.Length)];
            src.PlayOneShot(clip, volume);
            // The object outlives its clip by half a second: a 1.2 second clip is destroyed after
            // 1.7 seconds.
            UnityEngine.Object.Destroy(speaker, clip.length + 0.5f);
        }

        // A sound carried through the ship's walls reaches the listener already deadened and missing its
        // high end. A low pass and the game's occlusion are what do that here.
        public static void Muffle(GameObject speaker)
        {
            try
            {
                // Each component is added only if missing, so calling this again on the same
                // object does not stack filters.
                if (speaker.GetComponent<AudioLowPassFilter>() == null)
                    speaker.AddComponent<AudioLowPassFilter>().cutoffFrequency = 20000f;
                // Any failure while adding components is logged and leaves the sound playing
                // unmuffled.
                if (speaker.GetComponent<OccludeAudio>() == null) speaker.AddComponent<OccludeAudio>();
            }
            catch (Exception e) { Plugin.Log.LogWarning("Muffling: " + e.Message); }
        }
    }
}
