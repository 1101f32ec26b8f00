using System;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>
    /// Keeps the game agreeing about things the game does not agree about by itself.
    /// Different channel, and the handler is ours alone, so nothing else can disturb what we send.
    /// The host is the one who says what happened.
    /// </summary>
    internal static class Net
    {
        /// <summary>
        /// The numbers are what travels on the wire as one byte. Renumbering a kind breaks talking
        /// to anyone running a build with the old numbers. Keep every value below Seen.Length (64),
        /// or it will not be counted.
        /// </summary>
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
            Psycho = 12,        // host says which player it has chosen
            PsychoAsk = 13,     // an eligible client asks to be it
            Compressor = 14,    // host says who survives the Company Compressor
            LoadBonus = 15,     // host pays again for the passengers it carried
            PsychoPhase = 16,   // what the hunt is doing, so everyone's lights match
            CompressorAsk = 17, // a client asks the host to drop it now
            Swing = 18,         // your sword, visibly, to everyone else near you
            Launch = 19,        // someone struck off, and the cloud that followed them
            Eddies = 20,        // host announces eddies the Maelstrom money-pickers pocketed
            ReactorArm = 21,    // host starts the meltdown: who powered the door, and how long is left
            ReactorBlast = 22,  // host says the door went - or the boss got out, one last time
            Irradiated = 23,    // host says which player the plutonium is in
            Showcase = 24,      // host says which player Cerberus is looking at
            ShowcaseAsk = 25,   // whoever asked is asking the host to put a stop to this
            CerberusWarn = 26,  // you've been seen, stop - and the cue for everyone else
            CerberusState = 27, // host: are we shooting, and who has gone
            CerberusAsk = 28,   // a client's turret caught a head
            OldBirdDown = 29,   // somebody's bandwidth went to make payment
            Delivered = 30,     // the Company Compressor has posted the dropship it came for
            Scav = 31,          // host says who the Scav has picked
            ScavSay = 32,       // a line, spoken out loud - and what it was, so the subtitles agree
            ScavMode = 33,      // client asks the host to turn the Scav's weapon on or off
            ScavShot = 34,      // the shot itself, from wherever it is shot from
            ScavHold = 35,      // it's on your head, and coming through your speaker
            Canto = 36,         // client asks the host to open the door / spawn a helper
            CantoFx = 37,       // everybody sees the Scav does something - and what it cost
            Quest = 38,         // the host says which contract this group is running
            QuestPaid = 39,     // the host says somebody finished it - and what it paid
            QuestBlow = 40,     // a client's contracted vehicle has exploded
            SmasherAsk = 41,    // a client has the BOUNTY moon and its Smasher has died
            Modifier = 42,      // host says which shipment moon this is, so caches and readings agree
            Seeker = 43,        // host says who has the Seeker on their screen - and whether it's lit
            SeekerPop = 44,     // the Seeker arrives only for whoever just fetched the item
            Netrunner = 45,     // host says who gets the chance to become one
            NetHack = 46,       // host opens a hack on one player - and says which face was picked
            NetHackDone = 47,   // the host's verdict after a client's run: the requisition, or he got burned
            DroneState = 48,        // host says where every Drone is, and the one it has picked as its target
            DroneShot = 49,         // one from a Micro Drone - what it came from, and which way it went
            DroneDeath = 50,        // blown apart: the host pays out and takes it off everybody
            DroneHurt = 51,         // client asks the host to say a Drone has been killed
            Unlocks = 52,           // host says what this run has shown you for sale - the whole arsenal
            Control = 53,           // the yellow gun has been shot: somebody else is flying you now, until a shot runs out
            QuestLow = 54,          // host says the group's sanity has dropped - so Sanity Check's bonus is checked once
            BerserkFx = 55, // your Sandevistan is running - the blur is seen by everybody
            HeardFx = 56,
            ShipUpgrades = 57,
            ShipBuy = 58,
            DevSeekerAsk = 59,
            DevDroneAsk = 60,
        }

        /// <summary>
        /// Both ends must register the same name. A message sent under any other name never reaches
        /// Receive.
        /// </summary>
        const string Channel = "ChromeCompany.1";
        static NetworkManager bound;
        public static int Sent, Received;

        /// <summary>
        /// Indexed by the raw kind byte, so it also counts bytes that match no Kind.
        /// </summary>
        public static readonly int[] Seen = new int[64];

        /// <summary>
        /// With no NetworkManager, or one not listening, this machine counts as the host. That way
        /// host-only logic still runs in a game that isn't networked.
        /// </summary>
        public static bool IsHost
        {
            get
            {
                var m = NetworkManager.Singleton;
                return m == null || !m.IsListening || m.IsServer;
            }
        }

        public static bool Bound => bound != null;

        /// <summary>
        /// Safe to call every frame. It registers once per NetworkManager instance and registers
        /// again when the instance changes.
        /// </summary>
        public static void Ensure()
        {
            var m = NetworkManager.Singleton;
            // Forgetting the binding when not listening means the next session registers its
            // handler afresh.
            if (m == null || !m.IsListening || m.CustomMessagingManager == null) { bound = null; return; }
            if (bound == m) return;
            try
            {
                m.CustomMessagingManager.RegisterNamedMessageHandler(Channel, Receive);
                bound = m;
                Plugin.Log.LogInfo("Network channel open (" + (m.IsServer ? "host" : "client") + ").");
            }
            catch (Exception e) { Plugin.Log.LogWarning("Network channel: " + e.Message); }
        }

        /// <summary>
        /// Sent from the host to everybody, or from a client to the host - a client cannot send to another client.
        /// </summary>
        public static void Send(Kind kind, int a = 0, int b = 0, float f = 0f, Vector3 v1 = default, Vector3 v2 = default)
            => Post(kind, a, b, f, v1, v2, ulong.MaxValue);

        /// <summary>
        /// except is a client id to skip. ulong.MaxValue matches no connected id, so Send reaches
        /// every remote client.
        /// </summary>
        static void Post(Kind kind, int a, int b, float f, Vector3 v1, Vector3 v2, ulong except)
        {
            var m = bound;
            if (m == null || !m.IsListening || m.CustomMessagingManager == null) return;
            try
            {
                // The payload is always 1 + 4 + 4 + 4 + 12 + 12 = 37 bytes, so the initial 64 is
                // enough. The write order here must match the read order in Receive and RoundTrip.
                using var w = new FastBufferWriter(64, Allocator.Temp, -1);
                byte k = (byte)kind;
                w.WriteValueSafe(ref k);
                w.WriteValueSafe(ref a);
                w.WriteValueSafe(ref b);
                w.WriteValueSafe(ref f);
                w.WriteValueSafe(ref v1);
                w.WriteValueSafe(ref v2);
                if (m.IsServer)
                {
                    foreach (var id in m.ConnectedClientsIds)
                    {
                        // The host never sends to itself. Whoever calls Send must also apply the
                        // effect locally, because Handle does not run on the sender.
                        if (id == m.LocalClientId || id == except) continue;
                        // ReliableSequenced keeps each recipient's messages in the order they were
                        // sent.
                        m.CustomMessagingManager.SendNamedMessage(Channel, id, w, NetworkDelivery.ReliableSequenced);
                        // Counts once per recipient on the host, so one Send to three clients adds
                        // 3.
                        Sent++;
                    }
                }
                else
                {
                    // A client can only reach the host. Anything meant for other clients has to be
                    // relayed by the host in Receive.
                    m.CustomMessagingManager.SendNamedMessage(Channel, NetworkManager.ServerClientId, w, NetworkDelivery.ReliableSequenced);
                    Sent++;
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Network send " + kind + ": " + e.Message); }
        }

        /// <summary>
        /// A short or malformed message throws from ReadValueSafe and lands in the catch, so it is
        /// logged and dropped.
        /// </summary>
        static void Receive(ulong sender, FastBufferReader r)
        {
            try
            {
                r.ReadValueSafe(out byte k);
                r.ReadValueSafe(out int a);
                r.ReadValueSafe(out int b);
                r.ReadValueSafe(out float f);
                r.ReadValueSafe(out Vector3 v1);
                r.ReadValueSafe(out Vector3 v2);
                var kind = (Kind)k;
                Received++;
                // Kind bytes of 64 or more are still handled but not counted.
                if (k < Seen.Length) Seen[k]++;
                var m = NetworkManager.Singleton;
                bool host = m != null && m.IsServer;

                // These carry a host's judgement, and honouring one sent by anyone
                // else would let any client pay another client or finish someone's
                // contract. Nothing here is asking us to do anything.
                if (host && (kind == Kind.Quota || kind == Kind.Horde || kind == Kind.BossState || kind == Kind.BossHurt
                    || kind == Kind.BossVoice || kind == Kind.Psycho || kind == Kind.Compressor || kind == Kind.LoadBonus
                    || kind == Kind.PsychoPhase || kind == Kind.Eddies || kind == Kind.ReactorArm || kind == Kind.ReactorBlast
                    || kind == Kind.Irradiated || kind == Kind.Showcase || kind == Kind.CerberusWarn || kind == Kind.CerberusState
                    || kind == Kind.OldBirdDown || kind == Kind.Delivered || kind == Kind.Scav || kind == Kind.ScavSay
                    || kind == Kind.ScavMode || kind == Kind.ScavShot || kind == Kind.ScavHold || kind == Kind.CantoFx
                    || kind == Kind.Quest || kind == Kind.QuestPaid || kind == Kind.Modifier || kind == Kind.Seeker
                    || kind == Kind.Netrunner || kind == Kind.NetHack || kind == Kind.DroneState
                    || kind == Kind.DroneShot || kind == Kind.DroneDeath
                    || kind == Kind.Unlocks || kind == Kind.ShipUpgrades)) return;
                // These are one player's own effects. The host passes them on to everyone except
                // the sender, then shows them itself below, because clients cannot reach each
                // other directly.
                if (host && (kind == Kind.Shot || kind == Kind.Blast || kind == Kind.Held || kind == Kind.Lamp
                    || kind == Kind.Swing || kind == Kind.Launch || kind == Kind.NetHackDone || kind == Kind.BerserkFx || kind == Kind.HeardFx))
                    Post(kind, a, b, f, v1, v2, sender);

                // A kind with no case below is ignored without a message.
                Handle(kind, a, b, f, v1, v2);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Network receive: " + e.Message); }
        }

        static void Handle(Kind kind, int a, int b, float f, Vector3 v1, Vector3 v2)
        {
            var rig = Rig.Instance;
            switch (kind)
            {
                // a is the amount added to the quota. b chooses the notice: an index into
                // Bounties.All shows that bounty, -2 is salvage, -1 is the Smasher tip, and any
                // other value adds to the quota with no notice.
                case Kind.Quota:
                {
                    var t = TimeOfDay.Instance;
                    if (t != null) { t.quotaFulfilled += a; t.UpdateProfitQuotaCurrentTime(); }
                    if (b >= 0 && b < Bounties.All.Length) Bounty.Show(Bounties.All[b]);
                    else if (b == -2) Salvage.Announce(a);
                    else if (b == -1 && HUDManager.Instance != null)
                        HUDManager.Instance.DisplayTip(Enemies.AdamSmasher.name.ToUpperInvariant() + " FLATLINED",
                            "Bounty paid: E$ " + a + ", and counted toward the quota.", false, false, "LC_Tip1");
                    break;
                }
                case Kind.Horde:
                    // Floats carry on/off flags throughout: anything above 0.5 means true.
                    Horde.Announce(a, b, f > 0.5f);
                    break;
                case Kind.Shot:
                    if (a >= 0 && a < Guns.All.Length)
                    {
                        var g = Guns.All[a];
                        if (g.tracerTime > 0f) Fx.Tracer(v1, v2, g.tracerWidth, g.tracerTime);
                        Impacts.Along(v1, v2);
                        // The sound plays only when b is 0. A non-zero b still shows the tracer
                        // and impacts.
                        if (b == 0) Acoustics.ShotAt(v1, g.sndFire, 80f, g.fireVolume, true, g.bassCut);
                    }
                    break;
                case Kind.Blast:
                    // a chooses the kind of blast. 2 and 3 are skipped on the host, which has
                    // already run them itself. 4 lodges the round at index b. Any other a is a
                    // plain remote blast.
                    if (a == 1) Irradiated.Burst(b, v1);                         // the plutonium went
                    else if (a == 2) { if (!IsHost) Rocket.BossLaunch(v1, v2, 0f, true); }
                    else if (a == 3) { if (!IsHost) Rocket.BossBlast(v1); }
                    else if (a == 4) { if (b >= 0 && b < Blastrounds.All.Length) BlastRound.Lodge(Blastrounds.All[b], v1, null, null); }
                    else Rocket.RemoteBlast(v1);
                    break;
                case Kind.BossState:
                    if (rig != null && rig.Bosses != null) rig.Bosses.FromHost(a, b, f, v1, v2.x, v2.y);
                    break;
                case Kind.BossHurt:
                    // v2.x carries a third integer, truncated by the cast.
                    Boss.HurtLocal(a, b, (int)v2.x, f, v1);
                    break;
                case Kind.BossVoice:
                    if (rig != null && rig.Bosses != null && rig.Bosses.Boss != null) rig.Bosses.Boss.SpeakLine(a);
                    break;
                case Kind.Credits:
                {
                    var t = UnityEngine.Object.FindObjectOfType<Terminal>();
                    var m = NetworkManager.Singleton;
                    // Only the host's Terminal is changed. A client that receives this does
                    // nothing.
                    if (t != null && m != null && m.IsServer)
                    {
                        // Credits never go below zero. At 10 credits, a delta of -25 leaves 0, not
                        // -15.
                        t.groupCredits = Mathf.Max(0, t.groupCredits + a);
                        t.SyncGroupCreditsServerRpc(t.groupCredits, t.numberOfItemsInDropship);
                    }
                    break;
                }
                case Kind.ShipUpgrades:
                    ShipUpgrades.FromHost(a);
                    break;
                case Kind.ShipBuy:
                    ShipUpgrades.HostBought(a);
                    break;
                case Kind.HeardFx:
                    Heard.FromPlayer(a, b, f);
                    break;
                case Kind.BerserkFx:
                    Sandevistan.HeardFrom(b, a == 1);
                    break;
                case Kind.QuestLow:
                    Quests.HostLowSanity(a);
                    break;
                case Kind.Control:
                    TakeControl.FromNet(a, b, f, v1, v2);
                    break;
                case Kind.Psycho:
                    // Client ids travel in the int field. The unchecked cast turns the bits back
                    // into a ulong without an overflow check, so a negative a becomes a very large
                    // id.
                    CyberPsycho.Mark(unchecked((ulong)a));
                    break;
                case Kind.PsychoPhase:
                    // f carries an integer and is rounded back. Whole numbers of this size survive
                    // a float exactly.
                    CyberPsycho.Phase(unchecked((ulong)a), b == 1, Mathf.RoundToInt(f));
                    break;
                case Kind.PsychoAsk:
                    // Requests from clients are obeyed only on the host. The same guard applies to
                    // every Ask kind below.
                    if (IsHost) CyberPsycho.HostSpawn(v1);
                    break;
                case Kind.Compressor:
                    Compressor.Mark(unchecked((ulong)a));
                    break;
                case Kind.Swing:
                    if (a >= 0 && a < Weapons.All.Length)
                    {
                        var w = Weapons.All[a];
                        // b is 2 for a surface hit, 1 for flesh, and anything else for a plain
                        // swing. A surface hit plays at 0.8 of the weapon's hit volume, and a
                        // plain swing at a fixed 0.8.
                        string snd = b == 2 ? w.sndHitSurface : b == 1 ? w.sndHitFlesh : w.sndSwing;
                        float vol = b == 2 ? 0.8f * w.hitVolume : b == 1 ? w.hitVolume : 0.8f;
                        SoundAt(v1, snd, vol, w.heardWithin);
                    }
                    break;
                case Kind.Launch:
                    LaunchPose.Show(b, v1);
                    SoundAt(v2, Launchers.ProjectileLauncher.sndFire, 1f, 80f);
                    break;
                case Kind.Eddies:
                    Scrapyard.MarkEddies(unchecked((ulong)a), b, Mathf.RoundToInt(f));
                    break;
                case Kind.ReactorArm:
                    Reactor.Arm(unchecked((ulong)a), f);
                    break;
                case Kind.ReactorBlast:
                    // a of -1 means the boss got away. Otherwise a and b are flags for the blast.
                    if (a == -1) { if (rig != null && rig.Bosses != null) rig.Bosses.Fled(); }
                    else Reactor.Blast(a == 1, b == 1, v1);
                    break;
                case Kind.Irradiated:
                    Irradiated.Mark(unchecked((ulong)a));
                    break;
                case Kind.Showcase:
                    // a is -1 to start the Cerberus exhibit and -2 to clear it. Any other value is
                    // a player id to freeze.
                    if (a == -1) CerberusDirector.Exhibit(v1, f);
                    else if (a == -2) CerberusDirector.ClearExhibit();
                    else DevShow.Freeze(unchecked((ulong)a), v1, f);
                    break;
                case Kind.ShowcaseAsk:
                    if (IsHost) DevShow.HostToggle(v1, v2);
                    break;
                case Kind.CerberusWarn:
                    CerberusDirector.Warn(f);
                    break;
                case Kind.CerberusState:
                    CerberusDirector.FromHost(a, b, f, v1, v2.x > 0.5f);
                    break;
                case Kind.CerberusAsk:
                    if (IsHost) CerberusDirector.HostWarn();
                    break;
                case Kind.Delivered:
                    Delivery.Aboard(unchecked((ulong)a));
                    break;
                case Kind.Canto:
                    if (IsHost) Canto.HostDo(a, unchecked((ulong)b), (int)f);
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
                    Netrunner.Mark(unchecked((ulong)a));
                    break;
                case Kind.NetHack:
                    Netrunner.Begin(unchecked((ulong)a), b, f);
                    break;
                case Kind.NetHackDone:
                    Netrunner.Done(a, b, v1);
                    break;
                case Kind.Seeker:
                    Seeker.Mark(unchecked((ulong)a), b == 1);
                    break;
                case Kind.SeekerPop:
                    if (IsHost) Seeker.HostPop(unchecked((ulong)a));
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
                case Kind.QuestBlow:
                    if (IsHost) Quests.HostBlowFrom(unchecked((ulong)a), b);
                    break;
                case Kind.CantoFx:
                    // b chooses the effect. For 0 and 1, a is a player id.
                    if (b == 2) Canto.SmasherArcs(f);                            // the Smasher's came back
                    else if (b == 1) Arcs.On(unchecked((ulong)a), f);             // one Scav blows another up
                    else SpaceScav.Zap(unchecked((ulong)a));                      // somebody's PA system ended up in somebody's pocket
                    break;
                case Kind.Scav:
                    SpaceScav.Mark(unchecked((ulong)a), b);
                    break;
                case Kind.ScavSay:
                    SpaceScav.Say(unchecked((ulong)a), b);
                    break;
                case Kind.ScavMode:
                    SpaceScav.Mode(unchecked((ulong)a), b);
                    break;
                case Kind.ScavShot:
                    SpaceScav.Shot(unchecked((ulong)a), b, f, v1, v2);
                    break;
                case Kind.ScavHold:
                    SpaceScav.Hold(unchecked((ulong)a), b, v1);
                    break;
                case Kind.OldBirdDown:
                    OldBird.Down(unchecked((ulong)a), v1);
                    break;
                case Kind.CompressorAsk:
                    if (IsHost) Compressor.HostDrop(v1, true);
                    break;
                case Kind.LoadBonus:
                    Compressor.Claim(a);
                    break;
                case Kind.Lamp:
                    EyeLight.ShowOther(b, a == 1);
                    break;
                case Kind.Held:
                    Worn.Show(b, a);
                    break;
                case Kind.BossHit:
                    // the boss on the host was hurt; the boss here has been too
                    if (rig != null && rig.Bosses != null && rig.Bosses.Boss != null) rig.Bosses.Boss.TakeHit(a, true);
                    break;
            }
        }

        /// <summary>
        /// Only the host's credits mean anything: it is the Terminal the dropship
        /// reads, and the one everyone's terminal waits on.
        /// </summary>
        public static void AddCredits(int delta)
        {
            var t = UnityEngine.Object.FindObjectOfType<Terminal>();
            if (t == null || delta == 0) return;
            t.groupCredits = Mathf.Max(0, t.groupCredits + delta);
            if (IsHost) t.SyncGroupCreditsServerRpc(t.groupCredits, t.numberOfItemsInDropship);
            else Send(Kind.Credits, delta);
        }

        /// <summary>
        /// Writes one message the way Post does and reads it back, so the wire format can be checked.
        /// </summary>
        public static string RoundTrip()
        {
            try
            {
                using var w = new FastBufferWriter(64, Allocator.Temp, -1);
                byte k = (byte)Kind.Quota; w.WriteValueSafe(ref k);
                int a = 2, b = -7; w.WriteValueSafe(ref a); w.WriteValueSafe(ref b);
                float f = 1.5f; w.WriteValueSafe(ref f);
                Vector3 v = new Vector3(1, 2, 3); w.WriteValueSafe(ref v); v = new Vector3(4, 5, 6); w.WriteValueSafe(ref v);
                // Reads the writer's buffer from the start, in the order Post writes it.
                using var r = new FastBufferReader(w, Allocator.Temp, -1, 0, Allocator.Temp);
                r.ReadValueSafe(out byte k2); r.ReadValueSafe(out int a2); r.ReadValueSafe(out int b2);
                r.ReadValueSafe(out float f2); r.ReadValueSafe(out Vector3 v2); r.ReadValueSafe(out Vector3 v3);
                return "" + (Kind)k2 + " " + a2 + " " + b2 + " " + f2 + " " + v2 + " " + v3 + ", " + w.Length + " bytes";
            }
            catch (Exception e) { return "FAILED: " + e.Message; }
        }

        /// <summary>
        /// A one-off sound in the world at the given place. Each machine plays it for itself.
        /// </summary>
        public static void SoundAt(Vector3 at, string assetId, float volume, float reach)
            => SoundAt(at, assetId, volume, reach, 1f);

        /// <summary>
        /// gain is passed to Content.Clips. If no clips come back, nothing is created.
        /// </summary>
        public static void SoundAt(Vector3 at, string assetId, float volume, float reach, float gain)
        {
            var clips = Content.Clips(assetId, gain);
            if (clips.Length == 0) return;
            var go = new GameObject("ChromeCompany_Sound") { transform = { position = at } };
            var a = go.AddComponent<AudioSource>();
            // Fully 3D, with linear falloff. It plays at full volume within 3 units and is silent
            // beyond reach.
            a.spatialBlend = 1f; a.rolloffMode = AudioRolloffMode.Linear;
            a.minDistance = 3f; a.maxDistance = reach;
            // Doppler is off, so a sound heard from a moving player keeps its pitch.
            a.dopplerLevel = 0f;
            var listener = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // Routing through the local player's movement mixer group puts these sounds under the
            // game's own volume settings.
            if (listener != null && listener.movementAudio != null) a.outputAudioMixerGroup = listener.movementAudio.outputAudioMixerGroup;
            var clip = clips[UnityEngine.Random.Range(0, clips.Length)];
            a.PlayOneShot(clip, volume);
            // The half second of margin keeps the object alive until the clip has finished
            // playing.
            UnityEngine.Object.Destroy(go, clip.length + 0.5f);
        }
    }
}
