/*
 * Takes over the terminal's command parser so that shop, developer-panel, moon and ship-upgrade
 * commands are answered here, and passes every other line to the game's own parsing. Prefix cuts
 * out the newly typed text and hands it to Handle. Handle tries its matches in a fixed order:
 * SELL/REMOVE, the DEV panel, moon confirmation and routes, ship-upgrade words, store listings,
 * and then aliases, ware words and full names. Buy, BuyAmmo and Remove move credits through
 * Net.AddCredits, change what is owned, and return a message that Node wraps into a node that
 * clears the screen. NameOf turns a shop row into a display name for matching, listings and
 * replies.
 */
using System;
using System.Text;
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>
    /// Runs before the game parses the command. It answers the shop's words,
    /// the developer panel and the moon commands itself. Anything it does not
    /// know falls through to the game's own handling.
    /// </summary>
    [HarmonyPatch(typeof(Terminal), "ParsePlayerSentence")]
    internal static class TerminalShop
    {
        /// <summary>
        /// Asks Harmony to run this prefix ahead of any lower-priority prefixes patched onto the
        /// same ParsePlayerSentence.
        /// </summary>
        [HarmonyPriority(Priority.First)]
        static bool Prefix(Terminal __instance, ref TerminalNode __result)
        {
            // Only the text typed last is read, not the whole screen.
            string typed = __instance.screenText.text
                .Substring(__instance.screenText.text.Length - __instance.textAdded)
                .Trim()
                .ToLowerInvariant();
            // Handle returns null for any line it does not claim.
            TerminalNode answer = Handle(__instance, typed);
            // Returning true lets the original ParsePlayerSentence run and answer the line itself.
            if (answer == null) return true;

            // Setting __result and returning false makes Harmony skip the original method, so the
            // game shows this node in place of its own.
            __result = answer;
            return false;
        }

        /// <summary>Null answers nothing, and vanilla gets the line.</summary>
        public static TerminalNode Handle(Terminal terminal, string typed)
        {
            // RemoveEmptyEntries collapses runs of spaces, so "sell   bat" gives two words. A
            // blank line gives zero words and goes to the game untouched.
            string[] words = typed.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return null;

            // SELL, REMOVE and UNINSTALL all take a ware out.
            if (words[0] == "remove" || words[0] == "uninstall" || words[0] == "sell")
            {
                // If the second word is missing or shorter than three letters, this branch does
                // nothing and the line falls through to the later checks. There the verb itself is
                // read as a ware or store word.
                if (words.Length > 1 && words[1].Length >= 3)
                {
                    // A single word is tried against the wares' words first,
                    // then the whole name, then the words again.
                    if (words.Length == 2)
                        foreach (ShopRow r in Shop.All)
                            if (r.gives == "item" && r.word.StartsWith(words[1]))
                                return Node(Remove(terminal, r));

                    // The words after the verb are joined and normalised, so "sell mantis blades"
                    // becomes "mantisblades". With itemsOnly true, ByName looks only at item rows
                    // and skips the black-market availability check. This lets a ware that is
                    // owned but no longer open still be found.
                    if (ByName(Norm(string.Join("", words, 1, words.Length - 1)), true, out var named))
                        return Node(Remove(terminal, named));

                    // With three or more words, the second word's prefix is tried only after the
                    // full-name match has failed.
                    foreach (ShopRow r in Shop.All)
                        if (r.gives == "item" && r.word.StartsWith(words[1]))
                            return Node(Remove(terminal, r));
                    // A SELL line with a second word of three or more letters always ends here
                    // when nothing matches, so such a line never reaches the game's parser.
                    return Node("The ripperdoc has nothing called "
                        + words[1].ToUpperInvariant() + " to remove.\nType RIPPERDOC for the list.");
                }
            }

            // The developer panel stays hidden until the code from the
            // economy sheet is typed after it.
            if (words[0] == "dev" || words[0] == "devpanel")
            {
                // Until DevLock.Open is set, any DEV line without the exact code returns null, and
                // the game answers it as an unknown word.
                if (!DevLock.Open)
                {
                    // The typed code is compared with the decimal text of the sheet row's amount,
                    // so it must match digit for digit.
                    if (words.Length < 2 || !(words[1] == Economy.DevCode.amount.ToString()))
                        return null;
                    // Once the flag is set, later DEV lines open the panel without the code.
                    DevLock.Open = true;
                    // Keeping only the first word stops the code from being read as a sub-command
                    // below, so unlocking shows just the plain panel.
                    words = new[] { words[0] };
                }
                else if (words.Length > 1 && words[1] == Economy.DevCode.amount.ToString())
                    words = new[] { words[0] };

                // Each panel entry takes its price, title and description from an economy sheet
                // row, so changing the sheet changes both the charge and the text.
                EconomyRow devGrant = Economy.DevGrant;
                EconomyRow compressorRow = Economy.DevCompressor;
                StringBuilder devBody = new StringBuilder();
                // The grant row's tip title and body form the panel's heading.
                devBody.AppendLine(devGrant.tipTitle + " // " + devGrant.tipBody).AppendLine();

                // MONEY adds the grant amount without any check on credits or host status.
                if (words.Length > 1 && words[1] == "money")
                {
                    Net.AddCredits(devGrant.amount);
                    terminal.PlayTerminalAudioServerRpc(0);
                    devBody.AppendLine("$" + devGrant.amount + " added to the crew's account.").AppendLine();
                }

                // Dropped behind the buyer; a client asks the host to spawn it.
                if (words.Length > 1 && words[1].Length >= 4 && "compressor".StartsWith(words[1]))
                {
                    // me2 is null when there is no network manager or no local player. Credits are
                    // then checked, but if they suffice nothing is charged and no line is added.
                    PlayerControllerB me2 = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
                    // The check reads the crew credits before anything is taken, so a crew with
                    // exactly the price can still buy.
                    if (terminal.groupCredits < compressorRow.amount)
                        devBody.AppendLine("Not enough credits: it costs $" + compressorRow.amount + ".").AppendLine();
                    else if (me2 != null)
                    {
                        // Credits are taken before the spawn request, so the charge stands whether
                        // the drop happens on this machine or on the host.
                        Net.AddCredits(-compressorRow.amount);
                        // The drop point is 1.2 units opposite the player's facing. A player at
                        // (0,0,0) facing +z gets (0,0,-1.2).
                        Vector3 at = me2.transform.position - me2.transform.forward * 1.2f;
                        // The host spawns the compressor directly, while a client sends a
                        // DevCompressor message carrying the point and zeroed numbers.
                        if (Net.IsHost) Compressor.HostDrop(at, true);
                        else Net.Send(Net.Kind.DevCompressor, 0, 0, 0f, at);
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine("Chrome Compressor delivered behind you for $" + compressorRow.amount + ".").AppendLine();
                    }
                }

                // The spawner entries below all follow one rule. A typed prefix of at least three
                // letters selects the entry. An already owned entry only reports its key, too few
                // credits reports the price, and otherwise the credits are charged and the Owned
                // flag is set.
                EconomyRow psycho = Economy.DevPsycho;
                // "psy" through "psycho" select this entry, while "ps" is too short and selects
                // nothing.
                if (words.Length > 1 && words[1].Length >= 3 && "psycho".StartsWith(words[1]))
                {
                    // The Owned check comes first, so a second purchase never charges again.
                    if (DevPsycho.Owned)
                        devBody.AppendLine("Already installed. Press 0 once landed.").AppendLine();
                    else if (terminal.groupCredits < psycho.amount)
                        devBody.AppendLine("Not enough credits: it costs $" + psycho.amount + ".").AppendLine();
                    else
                    {
                        Net.AddCredits(-psycho.amount);
                        // The flag is set only after the charge succeeds. The reply names 0 as the
                        // key to use once landed.
                        DevPsycho.Owned = true;
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine("Psycho spawner installed for $" + psycho.amount + ". Press 0 once landed.").AppendLine();
                    }
                }

                EconomyRow show = Economy.DevEnemies;
                // "ene" matches both "enemies" and "enemy", and longer prefixes match whichever
                // word they fit.
                if (words.Length > 1 && words[1].Length >= 3 && ("enemies".StartsWith(words[1]) || "enemy".StartsWith(words[1])))
                {
                    // The reply for this entry tells the player that 9 both shows and clears the
                    // line-up.
                    if (DevShow.Owned)
                        devBody.AppendLine("Already installed. Press 9 once landed.").AppendLine();
                    else if (terminal.groupCredits < show.amount)
                        devBody.AppendLine("Not enough credits: it costs $" + show.amount + ".").AppendLine();
                    else
                    {
                        Net.AddCredits(-show.amount);
                        DevShow.Owned = true;
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine("Enemy line-up installed for $" + show.amount + ". Press 9 once landed, 9 again to clear.").AppendLine();
                    }
                }

                EconomyRow containment = Economy.DevCerberus;
                // "cer" through "cerberus" select this entry. The reply names 8 as its key.
                if (words.Length > 1 && words[1].Length >= 3 && "cerberus".StartsWith(words[1]))
                {
                    if (DevCerberus.Owned)
                        devBody.AppendLine("Already installed. Press 8 once landed.").AppendLine();
                    else if (terminal.groupCredits < containment.amount)
                        devBody.AppendLine("Not enough credits: it costs $" + containment.amount + ".").AppendLine();
                    else
                    {
                        Net.AddCredits(-containment.amount);
                        DevCerberus.Owned = true;
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine("Cerberus caller installed for $" + containment.amount + ". Press 8 once landed.").AppendLine();
                    }
                }

                EconomyRow smasher = Economy.DevSmasher;
                // Either "smasher" or "adam" works as the prefix, so "ada" and "sma" both select
                // this entry.
                if (words.Length > 1 && words[1].Length >= 3 && ("smasher".StartsWith(words[1]) || "adam".StartsWith(words[1])))
                {
                    if (DevSmasher.Owned)
                        devBody.AppendLine("Already installed. Press 7 once landed.").AppendLine();
                    else if (terminal.groupCredits < smasher.amount)
                        devBody.AppendLine("Not enough credits: it costs $" + smasher.amount + ".").AppendLine();
                    else
                    {
                        Net.AddCredits(-smasher.amount);
                        DevSmasher.Owned = true;
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine("Adam Smasher caller installed for $" + smasher.amount + ". Press 7 once landed.").AppendLine();
                    }
                }

                EconomyRow seeker = Economy.DevSeeker;
                // "min" matches both "mine" and "mines", so typing either selects the seeker
                // entry. The key is [.
                if (words.Length > 1 && words[1].Length >= 3 && ("seeker".StartsWith(words[1]) || "mine".StartsWith(words[1]) || "mines".StartsWith(words[1])))
                {
                    if (DevSeeker.Owned)
                        devBody.AppendLine("Already installed. Press [ once landed.").AppendLine();
                    else if (terminal.groupCredits < seeker.amount)
                        devBody.AppendLine("Not enough credits: it costs $" + seeker.amount + ".").AppendLine();
                    else
                    {
                        Net.AddCredits(-seeker.amount);
                        DevSeeker.Owned = true;
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine("Seeker Mine spawner installed for $" + seeker.amount + ". Press [ once landed.").AppendLine();
                    }
                }

                EconomyRow drone = Economy.DevDrone;
                // "dro", "drones" and "gri" all select the drone caller. The key is ].
                if (words.Length > 1 && words[1].Length >= 3 && ("drone".StartsWith(words[1]) || "drones".StartsWith(words[1]) || "griffin".StartsWith(words[1])))
                {
                    if (DevDrone.Owned)
                        devBody.AppendLine("Already installed. Press ] once landed.").AppendLine();
                    else if (terminal.groupCredits < drone.amount)
                        devBody.AppendLine("Not enough credits: it costs $" + drone.amount + ".").AppendLine();
                    else
                    {
                        Net.AddCredits(-drone.amount);
                        DevDrone.Owned = true;
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine("Drone caller installed for $" + drone.amount + ". Press ] once landed.").AppendLine();
                    }
                }

                EconomyRow unlockRow = Economy.DevUnlock;
                // UNLOCK costs nothing. The unlock row only provides text for the listing.
                if (words.Length > 1 && words[1].Length >= 3 && "unlock".StartsWith(words[1]))
                {
                    // Clients get a refusal and nothing changes. Only the host calls DevUnlockAll.
                    if (!Net.IsHost)
                        devBody.AppendLine("Only the host can do that.").AppendLine();
                    else
                    {
                        // DevUnlockAll returns how many black market items it added, and the reply
                        // reports that count.
                        int added = BlackMarket.DevUnlockAll();
                        terminal.PlayTerminalAudioServerRpc(0);
                        devBody.AppendLine(added + " black market item(s) unlocked. Type BLACK MARKET to see them.").AppendLine();
                    }
                }

                // A moon modifier set by hand.
                if (words.Length > 1 && words[1].Length >= 3 && "modifier".StartsWith(words[1]))
                    devBody.AppendLine(words.Length > 2
                        ? MoonMods.DevSet(words[2])
                        : "Type DEV MODIFIER and one of: " + string.Join(", ", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(Sheets.Modifiers.All, (Sheets.ModifiersRow m) => m.id.ToUpperInvariant())))
                          + ", NONE.").AppendLine();

                // The full menu is always added after any action message, so every DEV call ends
                // with the listing and the current crew credits.
                devBody.AppendLine("* MONEY  //  adds $" + devGrant.amount + " to the crew's account");
                devBody.AppendLine("  Type DEV MONEY.").AppendLine();
                devBody.AppendLine("* " + compressorRow.tipTitle + "  //  $" + compressorRow.amount + ", " + compressorRow.tipBody);
                devBody.AppendLine("  Type DEV COMPRESSOR.").AppendLine();
                // An owned spawner shows INSTALLED in place of its price. The menu therefore
                // reflects a purchase made in this same call.
                devBody.AppendLine("* " + psycho.tipTitle + "  //  " + (DevPsycho.Owned ? "INSTALLED" : "$" + psycho.amount) + ", " + psycho.tipBody);
                devBody.AppendLine("  Type DEV PSYCHO.").AppendLine();
                devBody.AppendLine("* " + show.tipTitle + "  //  " + (DevShow.Owned ? "INSTALLED" : "$" + show.amount) + ", " + show.tipBody);
                devBody.AppendLine("  Type DEV ENEMIES.").AppendLine();
                devBody.AppendLine("* " + containment.tipTitle + "  //  " + (DevCerberus.Owned ? "INSTALLED" : "$" + containment.amount) + ", " + containment.tipBody);
                devBody.AppendLine("  Type DEV CERBERUS.").AppendLine();
                devBody.AppendLine("* " + smasher.tipTitle + "  //  " + (DevSmasher.Owned ? "INSTALLED" : "$" + smasher.amount) + ", " + smasher.tipBody);
                devBody.AppendLine("  Type DEV SMASHER.").AppendLine();
                devBody.AppendLine("* " + seeker.tipTitle + "  //  " + (DevSeeker.Owned ? "INSTALLED" : "$" + seeker.amount) + ", " + seeker.tipBody);
                devBody.AppendLine("  Type DEV SEEKER.").AppendLine();
                devBody.AppendLine("* " + drone.tipTitle + "  //  " + (DevDrone.Owned ? "INSTALLED" : "$" + drone.amount) + ", " + drone.tipBody);
                devBody.AppendLine("  Type DEV DRONE.").AppendLine();
                devBody.AppendLine("* " + unlockRow.tipTitle + "  //  " + unlockRow.tipBody);
                devBody.AppendLine("  Type DEV UNLOCK.").AppendLine();
                devBody.AppendLine("* MODIFIER  //  free, puts a moon modifier on the moon you are orbiting (host, in orbit)");
                devBody.AppendLine("  Type DEV MODIFIER ADAM, SCAV, ROGUE, IRRADIATED or NONE.").AppendLine();
                // The credit line is read after any charges above, so it shows the balance after
                // this command.
                devBody.AppendLine("Crew credits: $" + terminal.groupCredits);
                return Node(devBody.ToString());
            }

            // A pending moon confirmation and the moon commands come before
            // the shop.
            if (words.Length == 1 && words[0].Length >= 1 && "confirm".StartsWith(words[0])
                && Moons.AwaitingConfirm(terminal))
                return Moons.Confirm(terminal, Node);
            // The check just above takes any single-word prefix of "confirm", even "c", but only
            // while Moons reports a pending confirmation. Otherwise "c" goes on to the routes
            // here, and a non-null node from Moons.Route ends handling.
            TerminalNode moons = Moons.Route(terminal, words);
            if (moons != null) return moons;

            // TRACK, SHIP and PREEM go to the ship upgrades.
            if (words[0] == "track" && words.Length == 1)
                return Node(ShipUpgrades.Track());

            // "ship" alone, or a prefix of "preem" with at least four letters ("pree" or "preem"),
            // lists the ship upgrade store.
            if ((words[0] == "ship" && words.Length == 1)
                || (words[0].Length >= 4 && "preem".StartsWith(words[0])))
                return Node(Listing(terminal, ShipUpgrades.Store));

            // BUY may lead the shop's own words.
            int verb = words[0] == "buy" && words.Length > 1 ? 1 : 0;
            // "buy" alone stays as the word "buy", because the verb is skipped only when something
            // follows it. "buy bat" gives "bat".
            string word = words[verb];

            // A word followed by AMMO is read as one word, and a number after
            // it counts lots.
            int lots = 1;
            // "pistol ammo" becomes the one word "pistolammo". verb moves on so that a count is
            // looked for in the word after AMMO.
            if (words.Length > verb + 1 && words[verb + 1] == "ammo")
            {
                word += "ammo"; verb++;
            }
            // A count after the word is clamped to 1..99, so "pistol ammo 500" buys 99 lots and
            // "pistol ammo 0" buys one.
            if (words.Length > verb + 1 && int.TryParse(words[verb + 1], out int asked))
                lots = UnityEngine.Mathf.Clamp(asked, 1, 99);

            // Words under three letters are left to the game.
            if (word.Length < 3) return null;

            // Store names come before the wares.
            if ("ripperdoc".StartsWith(word) || "cyberware".StartsWith(word))
                return Node(Listing(terminal, "ripperdoc"));
            // "gun" matches both "gunshop" and "guns". "budget" followed by any word, as in
            // "budget arms", also lists the gun store.
            if ("budgetarms".StartsWith(word) || "gunshop".StartsWith(word)
                || "guns".StartsWith(word) || "selfdefense".StartsWith(word)
                || (words[0] == "budget" && words.Length > 1))
                return Node(Listing(terminal, "guns"));
            // The black market needs at least five letters, so "black" alone lists it but "bla"
            // does not.
            if ((word.Length >= 5 && "blackmarket".StartsWith(word))
                || (words[0] == "black" && words.Length > 1 && words[1] == "market"))
                return Node(Listing(terminal, BlackMarket.Store));

            // Aliases first, then a ware's word, then its name. A number at
            // the end counts lots.
            var wanted = new System.Collections.Generic.List<string>();
            // wanted is rebuilt from the raw words after an optional BUY, independent of the AMMO
            // merge above, so full-name and alias matching see every word.
            for (int i = words[0] == "buy" && words.Length > 1 ? 1 : 0; i < words.Length; i++) wanted.Add(words[i]);
            // A trailing number is dropped from the name and becomes the lot count. "buy smart
            // pistol 2" leaves wanted as [smart, pistol] with lots 2. A lone number is never taken
            // as a count, because at least one other word must remain.
            if (wanted.Count > 1 && int.TryParse(wanted[wanted.Count - 1], out int extra))
            {
                lots = UnityEngine.Mathf.Clamp(extra, 1, 99);
                wanted.RemoveAt(wanted.Count - 1);
            }
            // Joining with no separator and normalising makes "Smart Pistol" and "smart-pistol"
            // the same key.
            string joined = Norm(string.Join("", wanted.ToArray()));
            // An alias cell holds names separated by |, and "-" means the row has none. Only exact
            // matches count, and only for rows the black market reports as open.
            foreach (ShopRow r in Shop.All)
                if (r.alias != "-" && BlackMarket.Open(r)
                    && Array.IndexOf(r.alias.Split('|'), joined) >= 0)
                    return Node(Buy(terminal, r, lots));

            // Prefix matching on a ware's word is used only for a single word or a word followed
            // by AMMO. Ammo rows need at least four typed letters, so a three-letter prefix
            // reaches only non-ammo rows. The first matching row in Shop.All wins.
            if (wanted.Count == 1 || (wanted.Count == 2 && wanted[1] == "ammo"))
                foreach (ShopRow r in Shop.All)
                    if (r.word.StartsWith(word) && BlackMarket.Open(r)
                        && (r.gives != "ammo" || word.Length >= 4))
                        return Node(Buy(terminal, r, lots));

            // Last, the full name is matched. This pass includes every kind of row, not only
            // items, and skips rows the black market reports as closed.
            if (ByName(joined, false, out ShopRow found))
                return Node(Buy(terminal, found, lots));

            // No match in any pass hands the line back to the game.
            return null;
        }

        /// <summary>
        /// Lowercases the text and keeps only letters and digits, so "Mk.6 Canto!" becomes
        /// "mk6canto". char.IsLetterOrDigit keeps non-Latin letters as well.
        /// </summary>
        static string Norm(string text)
        {
            var sb = new StringBuilder();
            string t = text.ToLowerInvariant();
            for (int i = 0; i < t.Length; i++)
            {
                char c = t[i];
                if (char.IsLetterOrDigit(c)) sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Counts every successful ByName match since load. Nothing in this class resets it.
        /// </summary>
        public static int NameMatches;

        /// <summary>
        /// Exact, then ending with, then starting with, so typing the tail
        /// end of a name works and a few stray letters never match anything.
        /// </summary>
        static bool ByName(string joined, bool itemsOnly, out ShopRow found)
        {
            // level 0 needs an exact match, level 1 a name ending with the text, and level 2 a
            // name starting with it. Each level is a full pass over Shop.All, so an exact match
            // anywhere beats a suffix match that comes earlier in the list. Text under four
            // characters never matches, and the suffix and prefix levels need five or more. For
            // example, "blades" matches "mantisblades" at level 1.
            found = default;
            if (joined.Length < 4) return false;
            for (int level = 0; level < 3; level++)
                foreach (ShopRow r in Shop.All)
                    if (!itemsOnly || r.gives == "item")
                    {
                        if (!itemsOnly && !BlackMarket.Open(r)) continue;
                        // Ammo rows are matched by their ammo pool's name, and all other rows by
                        // NameOf. Both are normalised the same way as the typed text.
                        string name = Norm(r.gives == "ammo" ? AmmoPool.Row(r.grants).name : NameOf(r));
                        if (level == 0 ? name == joined
                            : joined.Length >= 5 && (level == 1 ? name.EndsWith(joined) : name.StartsWith(joined)))
                        {
                            // The first row found at the lowest level wins, and the counter
                            // records the hit.
                            found = r;
                            NameMatches++;
                            return true;
                        }
                    }
            return false;
        }

        /// <summary>
        /// store is the store key from the shop sheet. Any key other than guns, the black market or
        /// ship upgrades gets the ripperdoc heading and footer.
        /// </summary>
        static string Listing(Terminal terminal, string store)
        {
            bool gns = store == "guns";
            bool black = store == BlackMarket.Store;
            bool ship = store == ShipUpgrades.Store;
            var answer = new StringBuilder()
                .AppendLine(ship ? "PREEM SHIP UPGRADES // fitted for the whole crew"
                    : black ? "BLACK MARKET // no questions"
                    : gns ? "BUDGET ARMS SELF DEFENSE SHOP // cash and carry"
                    : "RIPPERDOC // installed on the spot")
                .AppendLine();
            // Counts only the rows actually listed, meaning this store's rows that the black
            // market reports as open. The count is used only for the black market's empty message.
            int black_count = 0;
            foreach (ShopRow r in Shop.All)
            {
                if (r.store != store) continue;
                if (!BlackMarket.Open(r)) continue;
                black_count++;
                if (r.gives == "suit")
                {
                    // A suit hangs on the ship's rack once bought.
                    bool own = CustomSuits.Owned(r.grants);
                    string name = NameOf(r);
                    // When the HUD sheet gives a colour other than "-", the name is wrapped in a
                    // rich-text colour tag with that value.
                    if (Sheets.Gamehud.Hud.terminalNames != "-") name = "<color=#" + Sheets.Gamehud.Hud.terminalNames + ">" + name + "</color>";
                    // A suit already bought shows ON THE RACK in place of its price and gets no
                    // buy prompt.
                    answer.AppendLine("* " + name + "  //  " + (own ? "ON THE RACK" : "$" + r.price));
                    answer.AppendLine("  " + r.blurb);
                    answer.AppendLine(own ? "  Hanging on the ship's suit rack."
                        : "  Type " + r.word.ToUpperInvariant() + " to buy.").AppendLine();
                    continue;
                }
                if (r.gives == "ship")
                {
                    // Ship upgrades do not load anyone, so no Psychosis.LoadOf line.
                    bool fitted = ShipUpgrades.Has(r.grants);
                    string name = NameOf(r);
                    if (Sheets.Gamehud.Hud.terminalNames != "-") name = "<color=#" + Sheets.Gamehud.Hud.terminalNames + ">" + name + "</color>";
                    // A fitted upgrade shows FITTED in place of its price and gets no buy prompt.
                    // Remove refuses ship rows.
                    answer.AppendLine("* " + name + "  //  " + (fitted ? "FITTED" : "$" + r.price));
                    answer.AppendLine("  " + r.blurb);
                    answer.AppendLine(fitted ? "  Fitted to the ship."
                        : "  Type " + r.word.ToUpperInvariant() + " to buy.").AppendLine();
                    continue;
                }
                bool item = r.gives == "item";
                // Owned items show OWNED in the gun store and INSTALLED elsewhere. Ammo rows never
                // show ownership and always show their price.
                string status = item && Cyberware.Has(r.grants) ? (gns ? "OWNED" : "INSTALLED") : "$" + r.price;
                string name2 = item ? NameOf(r) : AmmoPool.Row(r.grants).name.ToUpperInvariant();
                if (Sheets.Gamehud.Hud.terminalNames != "-") name2 = "<color=#" + Sheets.Gamehud.Hud.terminalNames + ">" + name2 + "</color>";
                // Ammo lines add the amount per lot and the amount currently carried from
                // AmmoPool.
                answer.AppendLine("* " + name2 + "  //  " + status + (item ? ""
                    : " for " + r.amount + "  (you carry " + AmmoPool.Get(r.grants) + ")"));
                answer.AppendLine("  " + r.blurb);
                // Only wares with a cyberware load above zero get a load line.
                if (item && Psychosis.LoadOf(r.grants) > 0)
                    answer.AppendLine("  Cyberware load: +" + Psychosis.LoadOf(r.grants));
                // An owned item shows the SELL command and its refund from Refund, and an unowned
                // one shows its buy word. Ammo shows its pool name and an example of a lot count.
                if (item && Cyberware.Has(r.grants))
                    answer.AppendLine("  Type SELL " + r.word.ToUpperInvariant()
                        + (gns ? " to sell it back for $" : " to uninstall for $") + Refund(r) + ".").AppendLine();
                else if (item)
                    answer.AppendLine("  Type " + r.word.ToUpperInvariant() + " to buy.").AppendLine();
                else
                    answer.AppendLine("  Type " + AmmoPool.Row(r.grants).name.ToUpperInvariant()
                        + " to buy, or " + AmmoPool.Row(r.grants).name.ToUpperInvariant() + " 3 for three lots.").AppendLine();
            }
            if (ship)
                answer.AppendLine("Upgrades are fitted for the whole crew and stay with the ship.");
            else if (black)
            {
                // The sell hint appears only when at least one row was listed.
                if (black_count == 0) answer.AppendLine("Nothing available here yet.").AppendLine();
                else answer.AppendLine("Type SELL (or REMOVE) and an item's word to sell it back for half its price.");
            }
            else if (gns)
            {
                answer.AppendLine("Type SELL (or REMOVE) and an item's word to sell it back for half its price.");
                // SlotKeys index 1 and 2 are the gun slots and index 0 is the melee slot. The
                // labels follow the current key bindings.
                answer.AppendLine("Slots: two guns on ["
                    + Hud.KeyLabel(Plugin.SlotKeys[1].Value) + "] and ["
                    + Hud.KeyLabel(Plugin.SlotKeys[2].Value) + "], one melee weapon on ["
                    + Hud.KeyLabel(Plugin.SlotKeys[0].Value) + "]. You have: " + WeaponSlots.Describe + ".");
                // The holster use and maximum are read live from Carry each time the listing is
                // built.
                answer.AppendLine("Holsters: " + Carry.Used + " / " + Carry.Max + "  (over the limit you can barely move)");
                answer.AppendLine("For cyberware, type RIPPERDOC.");
            }
            else
            {
                answer.AppendLine("Type SELL (or REMOVE) and an item's word to uninstall it for half its price back.");
                // The footer shows the current load against the limit, both read from Psychosis.
                answer.AppendLine("Cyberware load: " + Psychosis.Load + " / " + Psychosis.Limit
                    + "  (over the limit your sanity drains)");
                answer.AppendLine("For guns, the bat and the knife, type BUDGET ARMS.");
            }
            answer.AppendLine("Crew credits: $" + terminal.groupCredits);
            return answer.ToString();
        }

        /// <summary>The last ammo purchase: amount, ammo id and cost.</summary>
        public static string LastAmmo = "none";

        /// <summary>
        /// The checks run in order: ammo, suit, ship upgrade, already owned, weapon slot, and
        /// credits. Nothing is charged until every check has passed.
        /// </summary>
        static string Buy(Terminal terminal, ShopRow row, int lots = 1)
        {
            string name = NameOf(row);
            bool isAmmo = row.gives == "ammo";
            // Max(1, lots) ensures a count below one still buys one lot.
            if (isAmmo) return BuyAmmo(terminal, row, Mathf.Max(1, lots));

            // Suits and ship upgrades hand the purchase to their own classes, which do their own
            // checks and charging.
            if (row.gives == "suit") return CustomSuits.Buy(terminal, row, name);

            // Ship upgrades have their own purchase.
            if (row.gives == "ship") return ShipUpgrades.Buy(terminal, row, name);

            // An owned ware is not bought twice. The usage hint is repeated in its place.
            if (!isAmmo && Cyberware.Has(row.grants))
                return name + " is already installed.\n\n" + HowToUse(row);

            // Weapon slots are checked before a credit is taken.
            SlotsRow slot;
            // CanBuy fills slot with the title and body of the refusal, shown both as a HUD tip
            // when the HUD exists and as the terminal reply.
            if (!isAmmo && !WeaponSlots.CanBuy(row, out slot))
            {
                if (HUDManager.Instance != null)
                    HUDManager.Instance.DisplayTip(slot.fullTitle, slot.fullBody, true);
                return slot.fullTitle + "\n" + slot.fullBody + "\n\nYou have: " + WeaponSlots.Describe + ".";
            }

            // The reply gives both the price and the current credits, and nothing changes.
            if (terminal.groupCredits < row.price)
                return "Not enough credits.\n" + name + " costs $" + row.price
                    + " and the crew has $" + terminal.groupCredits + ".";

            // Credits are taken and the terminal sound played before the ware is granted.
            Net.AddCredits(-row.price);
            terminal.PlayTerminalAudioServerRpc(0);

            // A gun comes with its starting ammo.
            if (row.grantsSheet == "guns")
                foreach (GunsRow gun in Guns.All)
                    if (gun.id == row.grants) AmmoPool.Add(gun.ammo, gun.startAmmo);

            // Grant comes before the load is read, so the Load and Over values below already
            // include this ware.
            Cyberware.Grant(row.grants);
            string load = Psychosis.LoadOf(row.grants) > 0
                ? "\n\nCyberware load: " + Psychosis.Load + " / " + Psychosis.Limit
                    + (Psychosis.Over > 0 ? "\nWARNING: over the limit. Your sanity drains while landed. Deal damage to recover it." : "")
                : "";
            // WarnIfOver runs after the grant so that it sees the new weapon count.
            Carry.WarnIfOver();
            // Buying a gun changes the gun count, and so the over-limit slowdown
            string holsters = row.store == "guns" || row.grants == Upgrades.HolsterSystem.id
                ? "\n\nHolsters: " + Carry.Used + " / " + Carry.Max
                    + (Carry.Over ? "\nWARNING: more weapons than holsters. You can barely move until you sell one or install the Militech Weapon Holster System (type HOLSTER)." : "")
                : "";
            // "bought" is used for the gun store and for rows that grant from the guns or weapons
            // sheets. Everything else is "installed".
            return name + (row.store == "guns" || row.grantsSheet == "guns" || row.grantsSheet == "weapons" ? " bought for $" : " installed for $") + row.price + ".\n\n"
                + HowToUse(row) + load + holsters
                + "\n\nCrew credits: $" + terminal.groupCredits;
        }

        /// <summary>
        /// Ammo is refused unless AmmoPool reports the pool as used. The refusal lists every gun
        /// whose ammo matches the pool id.
        /// </summary>
        static string BuyAmmo(Terminal terminal, ShopRow row, int lots)
        {
            AmmoRow pool = AmmoPool.Row(row.grants);

            // The guns this ammo fits, named when the buyer owns none of them.
            var fits = new System.Collections.Generic.List<string>();
            foreach (GunsRow gun in Guns.All)
                if (gun.ammo == pool.id) fits.Add(gun.name);
            if (!AmmoPool.Used(pool.id))
                return "You have no gun that takes " + pool.name.ToLowerInvariant()
                    + ".\nIt fits: " + string.Join(", ", fits.ToArray()) + ".";

            // Price and amount scale by lots. With price 50, amount 12 and 3 lots, the cost is 150
            // for 36 rounds.
            int cost = row.price * lots, amount = row.amount * lots;
            // The credit check covers the whole batch, so a batch the crew cannot afford buys
            // nothing and is not cut down to fewer lots.
            if (terminal.groupCredits < cost)
                return "Not enough credits.\n" + amount + " " + pool.unit + " cost $"
                    + cost + " and the crew has $" + terminal.groupCredits + ".";

            Net.AddCredits(-cost);
            terminal.PlayTerminalAudioServerRpc(0);
            AmmoPool.Add(pool.id, amount);

            // Records the latest purchase as amount, ammo id and cost, for example "36 <id> for
            // 150". Each ammo purchase overwrites it.
            LastAmmo = amount + " " + pool.id + " for " + cost;
            return amount + " " + pool.unit + " of " + pool.name.ToLowerInvariant()
                + " bought for $" + cost + "."
                + "\nYou carry " + AmmoPool.Get(pool.id) + " spare."
                + "\n\nCrew credits: $" + terminal.groupCredits;
        }

        /// <summary>
        /// refund is a percentage and integer division truncates it. A price of 125 at 50 gives
        /// 6250 / 100 = 62.
        /// </summary>
        static int Refund(ShopRow row) { return row.price * row.refund / 100; }

        /// <summary>Takes a ware out and refunds part of its price.</summary>
        static string Remove(Terminal terminal, ShopRow row)
        {
            string name = NameOf(row);
            // Ship upgrades are refused before the ownership check, so they never refund.
            if (row.gives == "ship") return name + " is part of the ship now and cannot be taken out.";
            if (!Cyberware.Has(row.grants)) return name + " is not installed.";

            // Put a held weapon away before it goes, so it does not linger.
            Rig rig = Rig.Instance;
            // Every drawn or active piece tied to this ware is put away or stopped before the
            // grant is revoked. The eye light is toggled only if it is on.
            if (rig != null && rig.Player != null)
            {
                if (row.grants == Weapons.MantisBlades.id) rig.Blades.Retract();
                // Each gun on the rig whose row id matches is retracted, and null slots are
                // skipped.
                foreach (Gun gun in rig.Guns)
                    if (gun != null && gun.Row.id == row.grants) gun.Retract();
                if (row.grants == Weapons.BaseballBat.id) rig.Bat.Retract();
                if (row.grants == Weapons.Errata.id) rig.Katana.Retract();
                if (row.grants == Weapons.CombatKnife.id) rig.Knife.Retract();
                if (row.grants == Weapons.ButchersCleaver.id) rig.Cleaver.Retract();
                if (row.grants == Abilities.Sandevistan.id) rig.Sandevistan.Stop(false);
                if (row.grants == Optics.KiroshiOptics.id) rig.Scan.Stop();
                if (row.grants == Optics.ScrapScanner.id) rig.ScrapScan.Stop();
                if (row.grants == Optics.EyeLight.id && rig.EyeLight.On) rig.EyeLight.Toggle();
            }

            // Revoke comes before the load and holster readings below, so those already leave this
            // ware out.
            Cyberware.Revoke(row.grants);

            // Selling a gun takes its starting ammo back with it.
            if (row.grantsSheet == "guns")
                foreach (GunsRow gun in Guns.All)
                    if (gun.id == row.grants) AmmoPool.Add(gun.ammo, -gun.startAmmo);

            // The refund uses the sheet's percentage of the list price, the same figure the
            // listing shows.
            int back = Refund(row);
            Net.AddCredits(back);
            terminal.PlayTerminalAudioServerRpc(0);

            // The load line appears only for wares that carry a load, with a note when the crew is
            // still over the limit.
            string load = Psychosis.LoadOf(row.grants) > 0
                ? "\n\nCyberware load: " + Psychosis.Load + " / " + Psychosis.Limit
                    + (Psychosis.Over > 0 ? "  (still over the limit)" : "")
                : "";
            Carry.WarnIfOver();
            string holsters = row.store == "guns" || row.grants == Upgrades.HolsterSystem.id
                ? "\n\nHolsters: " + Carry.Used + " / " + Carry.Max + (Carry.Over ? "  (overloaded: you can barely move)" : "")
                : "";
            // The gun store says "sold back" and every other store says "removed".
            return name + (row.store == "guns" ? " sold back. $" : " removed. $") + back
                + " returned." + load + holsters
                + "\n\nCrew credits: $" + terminal.groupCredits;
        }

        /// <summary>
        /// Looks up the row's grants id in the sheet named by grantsSheet, and the first row with
        /// that id gives the name. Unknown sheets or ids fall back to the raw grants id.
        /// </summary>
        static string NameOf(ShopRow row)
        {
            if (row.grantsSheet == "weapons")
                foreach (WeaponsRow w in Weapons.All)
                    if (w.id == row.grants) return w.name;
            if (row.grantsSheet == "shipupgrades")
                foreach (ShipupgradesRow s in Shipupgrades.All)
                    if (s.id == row.grants) return s.name;
            if (row.grantsSheet == "suits")
                foreach (SuitsRow z in Suits.All)
                    if (z.id == row.grants) return z.name;
            if (row.grantsSheet == "abilities")
                foreach (AbilitiesRow a in Abilities.All)
                    if (a.id == row.grants) return a.name;
            if (row.grantsSheet == "guns")
                foreach (GunsRow g in Guns.All)
                    if (g.id == row.grants) return g.name;
            if (row.grantsSheet == "heals")
                foreach (HealsRow h in Heals.All)
                    if (h.id == row.grants) return h.id == Heals.Stim.id ? h.name + " stim" : h.name;
            if (row.grantsSheet == "optics")
                foreach (OpticsRow o in Optics.All)
                    if (o.id == row.grants) return o.name;
            if (row.grantsSheet == "upgrades")
                foreach (UpgradesRow u in Upgrades.All)
                    if (u.id == row.grants) return u.name;
            if (row.grantsSheet == "launchers")
                foreach (LaunchersRow l in Launchers.All)
                    if (l.id == row.grants) return l.name;
            if (row.grantsSheet == "canto")
                foreach (CantoRow c in Sheets.Canto.All)
                    if (c.id == row.grants) return c.name;
            return row.grants;
        }

        /// <summary>How to use a ware, shown after it is bought.</summary>
        static string HowToUse(ShopRow row)
        {
            // Returns usage text built from the current key bindings and sheet values. Wares
            // without a case return an empty string.
            if (row.grants == Weapons.MantisBlades.id)
                return "Empty your hands, press [" + Plugin.BladesKey.Value + "] to deploy, then left click to slice.";
            if (row.grants == Sheets.Canto.CantoMk6.id)
                return "Press [" + Hud.KeyLabel(Plugin.CantoKey.Value) + "] to open the overlay, put the crosshair on a turret, mine, sliding door, scav, Coil-head or Adam Smasher, then ["
                    + Hud.KeyLabel(Canto.ShortKey) + "] to short-circuit it or [" + Hud.KeyLabel(Canto.OffKey) + "] to turn it off. ["
                    + Hud.KeyLabel(Plugin.CantoKey.Value) + "] again closes it. Nothing else can be used while it is open, the Zetatech scanner excepted.";
            if (row.grants == Abilities.Sandevistan.id)
                return "Press [" + Plugin.SandevistanKey.Value + "]: for " + Abilities.Sandevistan.duration
                    + " seconds nothing can damage you (what kills outright still does). Recharges in "
                    + Abilities.Sandevistan.cooldown + " seconds.";
            // Gun text is built from the gun row. Automatic guns say hold to fire, and a
            // roundsPerShot above one adds the both-barrels note. A blast round index of zero or
            // more adds its delay, with "second" left singular only when the delay is exactly 1.
            if (row.grantsSheet == "guns")
                foreach (GunsRow gun in Guns.All)
                    if (gun.id == row.grants)
                        return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(gun.id)) + "] to draw, "
                            + (gun.auto ? "hold left click to fire" : "left click to fire")
                            + (gun.roundsPerShot > 1 ? " (both barrels at once)" : "")
                            + ", [" + Plugin.ReloadKey.Value + "] to reload.\nIt takes "
                            + AmmoPool.Row(gun.ammo).name.ToLowerInvariant() + ": type "
                            + AmmoPool.Row(gun.ammo).name.ToUpperInvariant()
                            + " for more, and a number after it for several lots."
                            + (BlastRound.For(gun) >= 0 ? "\nIts rounds go off "
                                + Blastrounds.All[BlastRound.For(gun)].delay + " second"
                                + (Blastrounds.All[BlastRound.For(gun)].delay == 1f ? "" : "s")
                                + " after they hit: keep your distance." : "");
            if (row.grants == Weapons.Errata.id)
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Weapons.Errata.id)) + "] to draw it, then left click to cut.";
            if (row.grants == Weapons.BaseballBat.id)
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Weapons.BaseballBat.id)) + "] to take it out, then left click to swing.";
            if (row.grants == Weapons.CombatKnife.id)
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Weapons.CombatKnife.id)) + "] to draw it, then left click to stab. It takes no holster space.";
            if (row.grants == Weapons.ButchersCleaver.id)
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Weapons.ButchersCleaver.id)) + "] to draw it, then left click to hack. It takes no holster space.";
            if (row.grants == Launchers.ProjectileLauncher.id)
                return "Empty your hands and put the blades or pistol away, then press [" + Plugin.LauncherKey.Value + "] to fire a rocket where you are looking. Stand back from the blast.";
            if (row.grants == Upgrades.LegTendons.id)
                return "Faster stamina recovery is always on. Press [" + Plugin.DashKey.Value + "] to dash the way you are moving.";
            // Carry.Max is read after the grant, so it shows the raised capacity.
            if (row.grants == Upgrades.HolsterSystem.id)
                return "Always on. You can now carry " + Carry.Max + " weapons.";
            if (row.grants == Upgrades.SubdermalArmor.id)
                return "Always on. Your maximum health is now " + Cyberware.MaxHealth + ".";
            // The sheet's rechargeTime is divided by 60 to give minutes, so 90 becomes 1.5.
            if (row.grants == Heals.Amino.id)
                return "Press [" + Plugin.AminoKey.Value + "] to put your sanity back to 100%. One dose; it comes back after "
                    + (Heals.Amino.rechargeTime / 60f) + " minutes.";
            if (row.grants == Heals.Stim.id)
                return "Press [" + Plugin.StimKey.Value + "] when hurt. " + Heals.Stim.charges + " charges; each comes back after "
                    + Heals.Stim.rechargeTime + " seconds.";
            if (row.grants == Optics.KiroshiOptics.id)
                return "Press [" + Plugin.OpticsKey.Value + "] to see monsters through walls for "
                    + Optics.KiroshiOptics.duration + " seconds. Recharges in "
                    + Optics.KiroshiOptics.cooldown + " seconds.";
            if (row.grants == Optics.ScrapScanner.id)
                return "Press [" + Plugin.ScrapKey.Value + "] to see scrap through walls in purple and landmines and turrets in orange for "
                    + Optics.ScrapScanner.duration + " seconds. Recharges in "
                    + Optics.ScrapScanner.cooldown + " seconds.";
            if (row.grants == Upgrades.BloodPump.id)
                return "Always on. You heal " + Upgrades.BloodPump.regenPercent + "% of your maximum health every second.";
            if (row.grants == Optics.EyeLight.id)
                return "Press [" + Plugin.EyeLightKey.Value + "] to switch it on or off. It never runs out.";
            return "";
        }

        static TerminalNode Node(string text)
        {
            // A new node is created on every call. clearPreviousText makes the terminal replace
            // the screen with this text.
            TerminalNode node = ScriptableObject.CreateInstance<TerminalNode>();
            node.displayText = text + "\n\n";
            node.clearPreviousText = true;
            node.maxCharactersToType = 25;
            return node;
        }
    }
}
