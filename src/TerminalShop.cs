/*
 * Intercepts each sentence typed at the game terminal before the game parses it, and answers shop,
 * sale, moon and developer-panel commands itself. Prefix cuts the player's newly typed text off
 * the screen, and Handle splits it into words and tries the command forms in a fixed order. A
 * non-null node replaces the game's result, while null lets the game's own parser run. Purchases
 * and removals go through Buy, BuyAmmo and Remove, which move crew credits with Net.AddCredits and
 * update Cyberware, AmmoPool, Psychosis and Carry state. Listing builds the store pages from
 * Sheets.Shop rows, and Node wraps every reply in a fresh TerminalNode that clears the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// Patches Terminal.ParsePlayerSentence, so every submitted terminal line passes through Prefix
    /// before the game's parser sees it.
    /// </summary>
    [HarmonyPatch(typeof(Terminal), "ParsePlayerSentence")]
    static class TerminalShop
    {
        /// <summary>
        /// Holds a summary of the last ammo purchase in the form "rounds id for cost", for example
        /// "36 x for 150". Only BuyAmmo writes it, and it reads "none" until the first purchase.
        /// </summary>
        public static string LastAmmo = "none";
        /// <summary>
        /// Only ByName increments this, on both the buy path and the removal path, and nothing in
        /// this class resets it.
        /// </summary>
        public static int NameMatches; // times a shop row was found by its name

        /// <summary>
        /// Priority.First makes this prefix run ahead of other prefixes on the same method. It
        /// therefore sees the raw sentence before other prefixes do. Returning false skips the
        /// original parser.
        /// </summary>
        [HarmonyPriority(Priority.First)]
        static bool Prefix(Terminal __instance, ref TerminalNode __result)
        {
            // textAdded is the number of characters typed since the current page was shown, so the
            // substring is just the player's input. For example, a 120-character screen with
            // textAdded 8 yields the last 8 characters. The input is lower-cased here, so every
            // comparison in Handle is against lower-case literals.
            string typed = __instance.screenText.text
                .Substring(__instance.screenText.text.Length - __instance.textAdded)
                .Trim().ToLowerInvariant();
            TerminalNode node = Handle(__instance, typed);
            // A null node means the sentence is not one of ours. Returning true then hands it to
            // the game's own parser unchanged.
            if (node == null) { return true; }

            // Setting __result and returning false replaces the parser's output with our page and
            // skips the original method.
            __result = node;
            return false;
        }

        /// <summary>
        /// The branch order decides which meaning wins when an input could fit several. It runs
        /// removal verbs, then dev, then confirm, then moon routing, then track and ship, then the
        /// store names. After those come exact aliases, single-word prefixes and finally product
        /// names. A null return means no branch matched.
        /// </summary>
        public static TerminalNode Handle(Terminal terminal, string typed)
        {
            // RemoveEmptyEntries keeps repeated spaces from producing empty words. Whitespace-only
            // input therefore yields zero words and returns null on the next line.
            string[] words = typed.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) { return null; }

            // A removal needs a second word of at least three characters. "sell ab" skips this
            // branch and falls through to the other commands, where it is tried as a purchase of
            // the word "sell".
            if ((words[0] == "remove" || words[0] == "uninstall" || words[0] == "sell")
                && words.Length > 1 && words[1].Length >= 3)
            {
                // A closed shop mode blocks removals too, not just purchases.
                if (!Modes.Row.shopsOpen) { return Node(Closed); }

                // For a single target word, the first item row in sheet order whose word starts
                // with it wins. For example, "remove man" picks the first item row whose word
                // begins with "man". Only rows that give an item are considered, so suits, ship
                // upgrades and ammo cannot be removed this way.
                if (words.Length == 2)
                {
                    foreach (Sheets.ShopRow row in Sheets.Shop.All)
                    {
                        if (row.gives == "item" && row.word.StartsWith(words[1]))
                        {
                            return Node(Remove(terminal, row));
                        }
                    }
                }

                // Joins every word after the verb without spaces and normalizes the result before
                // matching by product name, restricted to item rows. "sell mantis blades" becomes
                // "mantisblades".
                if (ByName(Norm(string.Join("", words, 1, words.Length - 1)), true, out Sheets.ShopRow named))
                {
                    return Node(Remove(terminal, named));
                }

                // For longer sentences whose name lookup failed, this falls back to a prefix match
                // on only the first word after the verb. "sell mantis xyz" can still find a row
                // whose word starts with "mantis".
                foreach (Sheets.ShopRow row in Sheets.Shop.All)
                {
                    if (row.gives == "item" && row.word.StartsWith(words[1]))
                    {
                        return Node(Remove(terminal, row));
                    }
                }

                // Only the first target word is echoed back, upper-cased, even when several were
                // typed.
                return Node("The ripperdoc has nothing called " + words[1].ToUpperInvariant()
                    + " to remove.\nType RIPPERDOC for the list.");
            }

            if (words[0] == "dev" || words[0] == "devpanel")
            {
                // DevPanel returns null while the panel is locked and the code was not given. A
                // wrong code therefore reaches the game's parser like any unknown word.
                return DevPanel(terminal, words);
            }

            // Any non-empty prefix of "confirm", even a lone "c", counts as a confirmation. This
            // only applies while Moons reports a pending confirmation on this terminal. Node is
            // passed in so Moons builds its replies the same way as the rest of the class.
            if (words.Length == 1 && words[0].Length >= 1 && "confirm".StartsWith(words[0])
                && Moons.AwaitingConfirm(terminal))
            {
                return Moons.Confirm(terminal, Node);
            }

            // Moons gets the sentence before the store names are checked. A moon command whose
            // words also prefix a store name is therefore answered by Moons.
            TerminalNode routed = Moons.Route(terminal, words);
            if (routed != null) { return routed; }

            if (words[0] == "track" && words.Length == 1)
            {
                return Node(ShipUpgrades.Track());
            }

            // The && binds tighter than the ||, so this matches either "ship" on its own or a
            // first word of at least four characters that prefixes "preem". Only "pree" and
            // "preem" qualify for the second form, and a count or other words after them are
            // ignored.
            if (words[0] == "ship" && words.Length == 1 || words[0].Length >= 4 && "preem".StartsWith(words[0]))
            {
                return Node(Listing(terminal, ShipUpgrades.Store));
            }

            // A leading "buy" is skipped only when something follows it. "buy" alone stays as the
            // word and falls through to the lookups below.
            int start = words[0] == "buy" && words.Length > 1 ? 1 : 0;
            int index = start;
            string word = words[index];
            int lots = 1;
            // The two-word ammo form is folded into one word. "pistol ammo 3" becomes the word
            // "pistolammo", and index moves past "ammo" so the count after it is read next.
            if (words.Length > index + 1 && words[index + 1] == "ammo")
            {
                word += "ammo";
                index++;
            }

            // The count is clamped to 1–99. "0" and negative numbers become 1, and "500" becomes
            // 99. Text that is not a number leaves lots at 1.
            if (words.Length > index + 1 && int.TryParse(words[index + 1], out int count))
            {
                lots = Mathf.Clamp(count, 1, 99);
            }

            // Words under three characters return null, so short inputs cannot open a store
            // through the prefix tests below.
            if (word.Length < 3) { return null; }

            bool closed = !Modes.Row.shopsOpen;
            // Prefix tests let the player abbreviate store names. "rip" and "cyber" both open the
            // ripperdoc page, and in a closed mode the Closed message is shown instead.
            if ("ripperdoc".StartsWith(word) || "cyberware".StartsWith(word))
            {
                return Node(closed ? Closed : Listing(terminal, "ripperdoc"));
            }

            // "gun" prefixes both "gunshop" and "guns", and "budget" prefixes "budgetarms". The
            // words[0] test lets "budget arms" match via its first word too. "weapon" and
            // "weapons" must be typed in full.
            if ("budgetarms".StartsWith(word) || "gunshop".StartsWith(word) || "guns".StartsWith(word)
                || word == "weapons" || word == "weapon" || "selfdefense".StartsWith(word)
                || words[0] == "budget" && words.Length > 1)
            {
                return Node(closed ? Closed : Listing(terminal, "guns"));
            }

            // The black market needs at least five characters, such as "black" or "blackm", or the
            // two words "black market".
            if (word.Length >= 5 && "blackmarket".StartsWith(word)
                || words[0] == "black" && words.Length > 1 && words[1] == "market")
            {
                return Node(closed ? Closed : Listing(terminal, BlackMarket.Store));
            }

            // Collects every word after an optional "buy", including an "ammo" word and any count,
            // for the alias and name lookups.
            List<string> parts = new List<string>();
            for (int i = start; i < words.Length; i++)
            {
                parts.Add(words[i]);
            }

            // A trailing number is taken as the lot count and removed from the name words. This
            // overrides the count read above. For example, "buy x y 4" gives lots 4 and name words
            // "x" and "y".
            if (parts.Count > 1 && int.TryParse(parts[parts.Count - 1], out int trailing))
            {
                lots = Mathf.Clamp(trailing, 1, 99);
                parts.RemoveAt(parts.Count - 1);
            }

            // Aliases are compared exactly against the normalized input. An alias only matches if
            // it is written in lower-case letters and digits with no spaces. The row's alias
            // column holds several aliases separated by "|", and "-" means it has none. Rows that
            // BlackMarket.Open rejects are skipped.
            string joined = Norm(string.Join("", parts.ToArray()));
            foreach (Sheets.ShopRow row in Sheets.Shop.All)
            {
                if (row.alias != "-" && BlackMarket.Open(row)
                    && Array.IndexOf(row.alias.Split('|'), joined) >= 0)
                {
                    return Node(Buy(terminal, row, lots));
                }
            }

            // A prefix match on row.word is tried only for a single word or the "x ammo" form,
            // where word already carries the "ammo" suffix. Ammo rows need at least four typed
            // characters, so a three-letter prefix cannot buy ammo. The first qualifying row in
            // sheet order wins.
            if (parts.Count == 1 || parts.Count == 2 && parts[1] == "ammo")
            {
                foreach (Sheets.ShopRow row in Sheets.Shop.All)
                {
                    if (row.word.StartsWith(word) && BlackMarket.Open(row)
                        && (row.gives != "ammo" || word.Length >= 4))
                    {
                        return Node(Buy(terminal, row, lots));
                    }
                }
            }

            // The last resort matches by product name across every open row, including ammo, suits
            // and ship upgrades, and not only item rows.
            if (ByName(joined, false, out Sheets.ShopRow found))
            {
                return Node(Buy(terminal, found, lots));
            }

            return null;
        }

        static TerminalNode DevPanel(Terminal terminal, string[] words)
        {
            // The unlock code is the amount from the DevCode economy row, compared as text against
            // the second word.
            string code = Sheets.Economy.DevCode.amount.ToString();
            if (!DevLock.Open)
            {
                // While locked, anything other than "dev <code>" returns null and falls through to
                // the game's parser.
                if (words.Length < 2 || words[1] != code) { return null; }

                DevLock.Open = true;
                // After unlocking, the code word is stripped so the code is not read as a
                // subcommand, and the plain menu is shown.
                words = new[] { words[0] };
            }
            else if (words.Length > 1 && words[1] == code)
            {
                // Typing the code again after unlocking is treated the same as a bare "dev".
                words = new[] { words[0] };
            }

            Sheets.EconomyRow grant = Sheets.Economy.DevGrant;
            StringBuilder text = new StringBuilder();
            text.AppendLine(grant.tipTitle + " // " + grant.tipBody).AppendLine();

            // "money" must be typed in full. It adds the grant amount with no credit check or
            // limit.
            if (words.Length > 1 && words[1] == "money")
            {
                Net.AddCredits(grant.amount);
                terminal.PlayTerminalAudioServerRpc(0);
                text.AppendLine("$" + grant.amount + " added to the crew's account.").AppendLine();
            }

            Sheets.EconomyRow compressor = Sheets.Economy.DevCompressor;
            // Needs at least four letters of "compressor". If the crew has enough credits but no
            // local player is found, nothing is charged and no line is added.
            if (Typed(words, 4, "compressor"))
            {
                var player = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
                if (terminal.groupCredits < compressor.amount)
                {
                    text.AppendLine("Not enough credits: it costs $" + compressor.amount + ".").AppendLine();
                }
                else if (player != null)
                {
                    Net.AddCredits(-compressor.amount);
                    // The drop point is 1.2 units behind the player along the direction they face.
                    Vector3 spot = player.transform.position - player.transform.forward * 1.2f;
                    // The host spawns the compressor directly, while a client sends a
                    // CompressorAsk message carrying the drop point. The other payload fields are
                    // left at zero or default.
                    if (Net.IsHost)
                    {
                        Compressor.HostDrop(spot, true);
                    }
                    else
                    {
                        Net.Send(Net.Kind.CompressorAsk, 0, 0, 0f, spot, default(Vector3));
                    }

                    terminal.PlayTerminalAudioServerRpc(0);
                    text.AppendLine("Chrome Compressor delivered behind you for $" + compressor.amount + ".").AppendLine();
                }
            }

            Sheets.EconomyRow psycho = Sheets.Economy.DevPsycho;
            if (Typed(words, 3, "psycho"))
            {
                // The owned flag is read before the call, and the lambda sets it only after a
                // successful purchase. The key string is used only in the reply text.
                DevInstall(terminal, text, psycho, DevPsycho.Owned, () => DevPsycho.Owned = true, "0",
                    "Psycho spawner installed for $" + psycho.amount + ". Press 0 once landed.");
            }

            Sheets.EconomyRow enemies = Sheets.Economy.DevEnemies;
            // Typed accepts a prefix of any listed option, so "ene" and "enemy" both select the
            // enemy line-up.
            if (Typed(words, 3, "enemies", "enemy"))
            {
                DevInstall(terminal, text, enemies, DevShow.Owned, () => DevShow.Owned = true, "9",
                    "Enemy line-up installed for $" + enemies.amount + ". Press 9 once landed, 9 again to clear.");
            }

            Sheets.EconomyRow cerberus = Sheets.Economy.DevCerberus;
            if (Typed(words, 3, "cerberus"))
            {
                DevInstall(terminal, text, cerberus, DevCerberus.Owned, () => DevCerberus.Owned = true, "8",
                    "Cerberus caller installed for $" + cerberus.amount + ". Press 8 once landed.");
            }

            Sheets.EconomyRow smasher = Sheets.Economy.DevSmasher;
            // The "adam" alias means "ada" also selects the smasher caller.
            if (Typed(words, 3, "smasher", "adam"))
            {
                DevInstall(terminal, text, smasher, DevSmasher.Owned, () => DevSmasher.Owned = true, "7",
                    "Adam Smasher caller installed for $" + smasher.amount + ". Press 7 once landed.");
            }

            Sheets.EconomyRow seeker = Sheets.Economy.DevSeeker;
            if (Typed(words, 3, "seeker", "mine", "mines"))
            {
                DevInstall(terminal, text, seeker, DevSeeker.Owned, () => DevSeeker.Owned = true, "[",
                    "Seeker Mine spawner installed for $" + seeker.amount + ". Press [ once landed.");
            }

            Sheets.EconomyRow drone = Sheets.Economy.DevDrone;
            if (Typed(words, 3, "drone", "drones", "griffin"))
            {
                DevInstall(terminal, text, drone, DevDrone.Owned, () => DevDrone.Owned = true, "]",
                    "Drone caller installed for $" + drone.amount + ". Press ] once landed.");
            }

            Sheets.EconomyRow unlock = Sheets.Economy.DevUnlock;
            if (Typed(words, 3, "unlock"))
            {
                // Unlocking is host-only. A client gets a refusal with no charge and no sound.
                if (!Net.IsHost)
                {
                    text.AppendLine("Only the host can do that.").AppendLine();
                }
                else
                {
                    // DevUnlockAll returns how many black market rows it unlocked, and that count
                    // is echoed to the player.
                    int unlocked = BlackMarket.DevUnlockAll();
                    terminal.PlayTerminalAudioServerRpc(0);
                    text.AppendLine(unlocked + " black market item(s) unlocked. Type BLACK MARKET to see them.").AppendLine();
                }
            }

            // The kit row is fetched only for its menu entry below. The dummy toggle costs nothing
            // and appends whatever status text DevDummy.Toggle returns.
            Sheets.EconomyRow kit = Sheets.Economy.DevKit;
            Sheets.EconomyRow dummy = Sheets.Economy.DevDummy;
            if (Typed(words, 3, "dummy"))
            {
                text.AppendLine(DevDummy.Toggle()).AppendLine();
            }

            Sheets.EconomyRow mirror = Sheets.Economy.DevMirror;
            if (Typed(words, 3, "mirror"))
            {
                text.AppendLine(WornMirror.Toggle()).AppendLine();
            }

            // "kit" must be typed in full. DevKit.Last holds the message the reply shows after
            // Give.
            if (words.Length > 1 && words[1] == "kit")
            {
                DevKit.Give();
                terminal.PlayTerminalAudioServerRpc(0);
                text.AppendLine(DevKit.Last).AppendLine();
            }

            // Without an argument, this lists every modifier id from the Modifiers sheet
            // upper-cased, plus NONE. With one, only the third word is passed to MoonMods.DevSet.
            if (Typed(words, 3, "modifier"))
            {
                text.AppendLine(words.Length > 2
                    ? MoonMods.DevSet(words[2])
                    : "Type DEV MODIFIER and one of: "
                        + string.Join(", ", Sheets.Modifiers.All.Select(m => m.id.ToUpperInvariant()).ToArray())
                        + ", NONE.").AppendLine();
            }

            // Unlike modifier, arcade joins every remaining word with spaces, so names of more
            // than one word reach ArcadeRun.DevSet intact.
            if (Typed(words, 3, "arcade"))
            {
                text.AppendLine(words.Length > 2
                    ? ArcadeRun.DevSet(string.Join(" ", words, 2, words.Length - 2))
                    : "Type DEV ARCADE and one of: " + ArcadeRun.DevList + ".").AppendLine();
            }

            // The menu is appended after any action's result, so every dev reply ends with the
            // full list and the crew's credits.
            DevEntry(text, "MONEY  //  adds $" + grant.amount + " to the crew's account", "DEV MONEY");
            DevEntry(text, compressor.tipTitle + "  //  $" + compressor.amount + ", " + compressor.tipBody, "DEV COMPRESSOR");
            DevEntry(text, Priced(psycho, DevPsycho.Owned), "DEV PSYCHO");
            DevEntry(text, Priced(enemies, DevShow.Owned), "DEV ENEMIES");
            DevEntry(text, Priced(cerberus, DevCerberus.Owned), "DEV CERBERUS");
            DevEntry(text, Priced(smasher, DevSmasher.Owned), "DEV SMASHER");
            DevEntry(text, Priced(seeker, DevSeeker.Owned), "DEV SEEKER");
            DevEntry(text, Priced(drone, DevDrone.Owned), "DEV DRONE");
            DevEntry(text, unlock.tipTitle + "  //  " + unlock.tipBody, "DEV UNLOCK");
            DevEntry(text, kit.tipTitle + "  //  " + kit.tipBody, "DEV KIT");
            // The mirror and dummy entries show their current state, ON or STANDING, ahead of
            // their description.
            DevEntry(text, mirror.tipTitle + "  //  " + (WornMirror.On ? "ON, " : "") + mirror.tipBody, "DEV MIRROR");
            DevEntry(text, dummy.tipTitle + "  //  " + (DevDummy.Body != null ? "STANDING, " : "") + dummy.tipBody, "DEV DUMMY");
            DevEntry(text, "MODIFIER  //  free, puts a moon modifier on the moon you are orbiting (host, in orbit)",
                "DEV MODIFIER ADAM, SCAV, ROGUE, IRRADIATED or NONE");
            DevEntry(text, "ARCADE  //  free, picks what the slot machine lands on next (host, in orbit, Arcade saves)",
                "DEV ARCADE and a modifier's name, e.g. DEV ARCADE BOTS or DEV ARCADE JESTER");
            text.AppendLine("Crew credits: $" + terminal.groupCredits);
            return Node(text.ToString());
        }

        /// <summary>
        /// Matches when the second word has at least minLength characters and is a prefix of one of
        /// the options. "dev cer" matches cerberus, but "dev ce" fails the three-character minimum.
        /// </summary>
        static bool Typed(string[] words, int minLength, params string[] options)
        {
            return words.Length > 1 && words[1].Length >= minLength
                && options.Any(option => option.StartsWith(words[1]));
        }

        /// <summary>
        /// Ownership is checked before credits, so an owned tool is never charged again. The owned
        /// value arrives as a copy, which is why the install callback is what sets the real flag.
        /// </summary>
        static void DevInstall(Terminal terminal, StringBuilder text, Sheets.EconomyRow row, bool owned,
            Action install, string key, string done)
        {
            if (owned)
            {
                text.AppendLine("Already installed. Press " + key + " once landed.").AppendLine();
            }
            else if (terminal.groupCredits < row.amount)
            {
                text.AppendLine("Not enough credits: it costs $" + row.amount + ".").AppendLine();
            }
            else
            {
                Net.AddCredits(-row.amount);
                install();
                terminal.PlayTerminalAudioServerRpc(0);
                text.AppendLine(done).AppendLine();
            }
        }

        /// <summary>
        /// Shows INSTALLED instead of the price once the tool is owned, so the menu doubles as a
        /// status list.
        /// </summary>
        static string Priced(Sheets.EconomyRow row, bool owned)
        {
            return row.tipTitle + "  //  " + (owned ? "INSTALLED" : "$" + row.amount) + ", " + row.tipBody;
        }

        /// <summary>
        /// Each menu entry takes two lines plus a blank line: the description, then the command to
        /// type.
        /// </summary>
        static void DevEntry(StringBuilder text, string line, string command)
        {
            text.AppendLine("* " + line);
            text.AppendLine("  Type " + command + ".").AppendLine();
        }

        /// <summary>
        /// Lower-cases the text and keeps only letters and digits, so "Mantis Blades!" becomes
        /// "mantisblades". The typed input and the sheet names are normalized the same way before
        /// they are compared.
        /// </summary>
        static string Norm(string text)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in text.ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(c))
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Runs three passes over all rows: an exact match, then a match on the end of a name, then
        /// a match on its start. The second and third passes need at least five characters, and an
        /// earlier pass beats any later one. With itemsOnly set, only item rows are searched,
        /// regardless of BlackMarket.Open. Otherwise every open row is searched. For example,
        /// "blades" misses the exact pass but matches "mantisblades" on the end-of-name pass.
        /// </summary>
        static bool ByName(string joined, bool itemsOnly, out Sheets.ShopRow found)
        {
            found = default(Sheets.ShopRow);
            // Inputs under four characters never match by name, and found is left at its default.
            if (joined.Length < 4) { return false; }

            for (int pass = 0; pass < 3; pass++)
            {
                foreach (Sheets.ShopRow row in Sheets.Shop.All)
                {
                    if (itemsOnly && row.gives != "item") { continue; }
                    if (!itemsOnly && !BlackMarket.Open(row)) { continue; }

                    // Ammo rows are named by their ammo pool entry, and all other rows by NameOf.
                    // Each name is normalized like the input.
                    string name = Norm(row.gives == "ammo" ? AmmoPool.Row(row.grants).name : NameOf(row));
                    bool match = pass == 0
                        ? name == joined
                        : joined.Length >= 5 && (pass == 1 ? name.EndsWith(joined) : name.StartsWith(joined));
                    if (match)
                    {
                        found = row;
                        NameMatches++;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Wraps the name in a TextMeshPro colour tag using the hex value from the Gamehud sheet. A
        /// "-" value leaves the name uncoloured.
        /// </summary>
        static string Tint(string name)
        {
            if (Sheets.Gamehud.Hud.terminalNames != "-")
            {
                return "<color=#" + Sheets.Gamehud.Hud.terminalNames + ">" + name + "</color>";
            }

            return name;
        }

        /// <summary>
        /// Builds one store page. The header depends on the store, and rows are filtered by
        /// row.store and BlackMarket.Open. Suit, ship, item and ammo rows each get their own
        /// layout, and a store-specific footer and the crew's credits come last. shown is only used
        /// to print the empty message on the black market page.
        /// </summary>
        static string Listing(Terminal terminal, string store)
        {
            bool guns = store == "guns";
            bool black = store == BlackMarket.Store;
            bool ship = store == ShipUpgrades.Store;
            StringBuilder text = new StringBuilder();
            text.AppendLine(ship ? "PREEM SHIP UPGRADES // fitted for the whole crew"
                : black ? "BLACK MARKET // no questions"
                : guns ? "BUDGET ARMS SELF DEFENSE SHOP // cash and carry"
                : "RIPPERDOC // installed on the spot").AppendLine();

            int shown = 0;
            IEnumerable<Sheets.ShopRow> rows;
            if (store == "ripperdoc" || store == "guns")
            {
                // The ripperdoc and gun pages list ammo first, then everything by ascending price.
                // LINQ ordering is stable, so equal prices keep their sheet order. Other stores
                // keep plain sheet order.
                rows = Sheets.Shop.All.OrderBy(r => r.gives == "ammo" ? 0 : 1).ThenBy(r => r.price);
            }
            else
            {
                rows = Sheets.Shop.All;
            }

            foreach (Sheets.ShopRow row in rows)
            {
                if (row.store != store || !BlackMarket.Open(row)) { continue; }

                shown++;
                // Suits and ship upgrades show row.price directly. Items and ammo show Modes.Price
                // instead.
                if (row.gives == "suit")
                {
                    bool owned = CustomSuits.Owned(row.grants);
                    text.AppendLine("* " + Tint(NameOf(row)) + "  //  " + (owned ? "ON THE RACK" : "$" + row.price));
                    text.AppendLine("  " + row.blurb);
                    text.AppendLine(owned ? "  Hanging on the ship's suit rack."
                        : "  Type " + row.word.ToUpperInvariant() + " to buy.").AppendLine();
                }
                else if (row.gives == "ship")
                {
                    bool fitted = ShipUpgrades.Has(row.grants);
                    text.AppendLine("* " + Tint(NameOf(row)) + "  //  " + (fitted ? "FITTED" : "$" + row.price));
                    text.AppendLine("  " + row.blurb);
                    text.AppendLine(fitted ? "  Fitted to the ship."
                        : "  Type " + row.word.ToUpperInvariant() + " to buy.").AppendLine();
                }
                else
                {
                    bool item = row.gives == "item";
                    // An owned item shows OWNED on the gun page and INSTALLED elsewhere in place
                    // of its price.
                    string price = item && Cyberware.Has(row.grants)
                        ? (guns ? "OWNED" : "INSTALLED")
                        : "$" + Modes.Price(row);
                    // Ammo rows show the lot size and how many rounds of that ammo are already
                    // carried.
                    string name = item ? NameOf(row) : AmmoPool.Row(row.grants).name.ToUpperInvariant();
                    text.AppendLine("* " + Tint(name) + "  //  " + price
                        + (item ? "" : " for " + row.amount + "  (you carry " + AmmoPool.Get(row.grants) + ")"));
                    text.AppendLine("  " + row.blurb);
                    // The load line appears only for items with a positive cyberware load.
                    if (item && Psychosis.LoadOf(row.grants) > 0)
                    {
                        text.AppendLine("  Cyberware load: +" + Psychosis.LoadOf(row.grants));
                    }

                    // Owned items show the SELL command with the refund from Modes.Refund. Unowned
                    // items show the buy word.
                    if (item && Cyberware.Has(row.grants))
                    {
                        text.AppendLine("  Type SELL " + row.word.ToUpperInvariant()
                            + (guns ? " to sell it back for $" : " to uninstall for $") + Refund(row) + ".").AppendLine();
                    }
                    else if (item)
                    {
                        text.AppendLine("  Type " + row.word.ToUpperInvariant() + " to buy.").AppendLine();
                    }
                    else
                    {
                        string ammoName = AmmoPool.Row(row.grants).name.ToUpperInvariant();
                        text.AppendLine("  Type " + ammoName + " to buy, or " + ammoName + " 3 for three lots.").AppendLine();
                    }
                }
            }

            if (ship)
            {
                text.AppendLine("Upgrades are fitted for the whole crew and stay with the ship.");
            }
            else if (black)
            {
                if (shown == 0)
                {
                    text.AppendLine("Nothing available here yet.").AppendLine();
                }
                else
                {
                    text.AppendLine("Type SELL (or REMOVE) and an item's word to sell it back for " + Modes.SellShare + ".");
                }
            }
            else if (guns)
            {
                text.AppendLine("Type SELL (or REMOVE) and an item's word to sell it back for " + Modes.SellShare + ".");
                // SlotKeys index 1 and 2 are the two gun slots, and index 0 is the melee slot.
                text.AppendLine("Slots: two guns on [" + Hud.KeyLabel(Plugin.SlotKeys[1].Value) + "] and ["
                    + Hud.KeyLabel(Plugin.SlotKeys[2].Value) + "], one melee weapon on ["
                    + Hud.KeyLabel(Plugin.SlotKeys[0].Value) + "]. You have: " + WeaponSlots.Describe + ".");
                text.AppendLine("Holsters: " + Carry.Used + " / " + Carry.Max + "  (over the limit you can barely move)");
                text.AppendLine("For cyberware, type RIPPERDOC.");
            }
            else
            {
                text.AppendLine("Type SELL (or REMOVE) and an item's word to uninstall it for " + Modes.SellShare + " back.");
                text.AppendLine("Cyberware load: " + Psychosis.Load + " / " + Psychosis.Limit + "  (over the limit your sanity drains)");
                text.AppendLine("For guns, the bat and the knife, type BUDGET ARMS.");
            }

            text.AppendLine("Crew credits: $" + terminal.groupCredits);
            return text.ToString();
        }

        /// <summary>
        /// The message names the current mode, so it changes with Modes.Row.
        /// </summary>
        static string Closed
        {
            get
            {
                return "The ripperdoc, Budget Arms and the black market are closed in " + Modes.Row.name
                    + " mode.\nEvery landing hands out its own gear.";
            }
        }

        static string Buy(Terminal terminal, Sheets.ShopRow row, int lots = 1)
        {
            // A closed mode blocks every purchase except rows from the ship upgrade store.
            if (!Modes.Row.shopsOpen && row.store != ShipUpgrades.Store) { return Closed; }

            string name = NameOf(row);
            // Max(1, lots) keeps at least one lot when called with a lower count.
            if (row.gives == "ammo") { return BuyAmmo(terminal, row, Mathf.Max(1, lots)); }
            if (row.gives == "suit") { return CustomSuits.Buy(terminal, row, name); }
            if (row.gives == "ship") { return ShipUpgrades.Buy(terminal, row, name); }

            // Ownership is checked before slots and credits, so a repeat purchase shows the usage
            // text and charges nothing.
            if (Cyberware.Has(row.grants))
            {
                return name + " is already installed.\n\n" + HowToUse(row);
            }

            // When the slots are full, the sheet's full-slot message is also shown as a HUD tip if
            // a HUD exists, and the purchase stops before any charge.
            if (!WeaponSlots.CanBuy(row, out Sheets.SlotsRow full))
            {
                if (HUDManager.Instance != null)
                {
                    HUDManager.Instance.DisplayTip(full.fullTitle, full.fullBody, true, false, "LC_Tip1");
                }

                return full.fullTitle + "\n" + full.fullBody + "\n\nYou have: " + WeaponSlots.Describe + ".";
            }

            // The charged price comes from Modes.Price, not row.price.
            int price = Modes.Price(row);
            if (terminal.groupCredits < price)
            {
                return "Not enough credits.\n" + name + " costs $" + price + " and the crew has $" + terminal.groupCredits + ".";
            }

            // Credits are deducted before Cyberware.Grant, so the debit and the grant happen in
            // the same call.
            Net.AddCredits(-price);
            terminal.PlayTerminalAudioServerRpc(0);
            // Buying a gun also adds its startAmmo to the matching ammo pool. Remove subtracts the
            // same amount.
            if (row.grantsSheet == "guns")
            {
                foreach (Sheets.GunsRow gun in Sheets.Guns.All)
                {
                    if (gun.id == row.grants)
                    {
                        AmmoPool.Add(gun.ammo, gun.startAmmo);
                    }
                }
            }

            Cyberware.Grant(row.grants);
            // The load line is added only for items with a positive load, and the warning only
            // when Psychosis.Over is above zero.
            string extra = Psychosis.LoadOf(row.grants) <= 0
                ? ""
                : "\n\nCyberware load: " + Psychosis.Load + " / " + Psychosis.Limit
                    + (Psychosis.Over > 0 ? "\nWARNING: over the limit. Your sanity drains while landed. Deal damage to recover it." : "");
            Carry.WarnIfOver();
            // The holster summary is shown for gun-store purchases and for the holster upgrade
            // itself, which changes Carry.Max.
            if (row.store == "guns" || row.grants == Sheets.Upgrades.HolsterSystem.id)
            {
                extra += "\n\nHolsters: " + Carry.Used + " / " + Carry.Max
                    + (Carry.Over ? "\nWARNING: more weapons than holsters. You can barely move until you sell one or install the Militech Weapon Holster System (type HOLSTER)." : "");
            }

            // Weapons read "bought for", and other cyberware reads "installed for".
            return name + (row.store == "guns" || row.grantsSheet == "guns" || row.grantsSheet == "weapons" ? " bought for $" : " installed for $")
                + price + ".\n\n" + HowToUse(row) + extra + "\n\nCrew credits: $" + terminal.groupCredits;
        }

        /// <summary>
        /// Refuses ammo when AmmoPool.Used is false for it, listing every gun sheet entry that
        /// takes it. Both the cost and the rounds scale with lots. With a price of 50, an amount of
        /// 12 and 3 lots, the crew pays 150 and receives 36 rounds.
        /// </summary>
        static string BuyAmmo(Terminal terminal, Sheets.ShopRow row, int lots)
        {
            Sheets.AmmoRow ammo = AmmoPool.Row(row.grants);
            List<string> fits = new List<string>();
            foreach (Sheets.GunsRow gun in Sheets.Guns.All)
            {
                if (gun.ammo == ammo.id)
                {
                    fits.Add(gun.name);
                }
            }

            if (!AmmoPool.Used(ammo.id))
            {
                return "You have no gun that takes " + ammo.name.ToLowerInvariant() + ".\nIt fits: " + string.Join(", ", fits.ToArray()) + ".";
            }

            int cost = Modes.Price(row) * lots;
            int rounds = row.amount * lots;
            if (terminal.groupCredits < cost)
            {
                return "Not enough credits.\n" + rounds + " " + ammo.unit + " cost $" + cost + " and the crew has $" + terminal.groupCredits + ".";
            }

            Net.AddCredits(-cost);
            terminal.PlayTerminalAudioServerRpc(0);
            AmmoPool.Add(ammo.id, rounds);
            // Recorded only after a successful purchase.
            LastAmmo = rounds + " " + ammo.id + " for " + cost;
            return rounds + " " + ammo.unit + " of " + ammo.name.ToLowerInvariant() + " bought for $" + cost
                + ".\nYou carry " + AmmoPool.Get(ammo.id) + " spare.\n\nCrew credits: $" + terminal.groupCredits;
        }

        static int Refund(Sheets.ShopRow row)
        {
            return Modes.Refund(row);
        }

        /// <summary>
        /// Refuses ship upgrades and items that are not installed. Otherwise it first puts away or
        /// stops the matching live gear on the local rig, then revokes the grant, subtracts gun
        /// start ammo and refunds. This is what stops removed gear from staying drawn or active.
        /// </summary>
        static string Remove(Terminal terminal, Sheets.ShopRow row)
        {
            string name = NameOf(row);
            if (row.gives == "ship") { return name + " is part of the ship now and cannot be taken out."; }
            if (!Cyberware.Has(row.grants)) { return name + " is not installed."; }

            // With no rig or player, nothing is put away and the removal goes straight to
            // Cyberware.Revoke.
            Rig rig = Rig.Instance;
            if (rig != null && rig.Player != null)
            {
                if (row.grants == Sheets.Weapons.MantisBlades.id) { rig.Blades.Retract(); }
                // Every gun instance whose row matches the removed grant is retracted.
                foreach (Gun gun in rig.Guns)
                {
                    if (gun != null && gun.Row.id == row.grants)
                    {
                        gun.Retract();
                    }
                }

                if (row.grants == Sheets.Weapons.BaseballBat.id) { rig.Bat.Retract(); }
                if (row.grants == Sheets.Weapons.Errata.id) { rig.Katana.Retract(); }
                if (row.grants == Sheets.Weapons.CombatKnife.id) { rig.Knife.Retract(); }
                if (row.grants == Sheets.Weapons.ButchersCleaver.id) { rig.Cleaver.Retract(); }
                if (row.grants == Sheets.Abilities.Sandevistan.id) { rig.Sandevistan.Stop(false); }
                if (row.grants == Sheets.Optics.KiroshiOptics.id) { rig.Scan.Stop(); }
                if (row.grants == Sheets.Optics.ScrapScanner.id) { rig.ScrapScan.Stop(); }
                // The eye light is toggled only when it is on, so removal leaves it off rather
                // than flipping it on.
                if (row.grants == Sheets.Optics.EyeLight.id && rig.EyeLight.On) { rig.EyeLight.Toggle(); }
            }

            Cyberware.Revoke(row.grants);
            if (row.grantsSheet == "guns")
            {
                foreach (Sheets.GunsRow gun in Sheets.Guns.All)
                {
                    if (gun.id == row.grants)
                    {
                        AmmoPool.Add(gun.ammo, -gun.startAmmo);
                    }
                }
            }

            // The refund comes from Modes.Refund and is added back through Net.AddCredits.
            int refund = Refund(row);
            Net.AddCredits(refund);
            terminal.PlayTerminalAudioServerRpc(0);
            string extra = Psychosis.LoadOf(row.grants) <= 0
                ? ""
                : "\n\nCyberware load: " + Psychosis.Load + " / " + Psychosis.Limit
                    + (Psychosis.Over > 0 ? "  (still over the limit)" : "");
            Carry.WarnIfOver();
            // The holster summary is repeated after removal, since selling a gun or the holster
            // upgrade changes Carry.
            if (row.store == "guns" || row.grants == Sheets.Upgrades.HolsterSystem.id)
            {
                extra += "\n\nHolsters: " + Carry.Used + " / " + Carry.Max
                    + (Carry.Over ? "  (overloaded: you can barely move)" : "");
            }

            return name + (row.store == "guns" ? " sold back. $" : " removed. $") + refund + " returned." + extra
                + "\n\nCrew credits: $" + terminal.groupCredits;
        }

        /// <summary>
        /// Looks up the display name in the sheet named by row.grantsSheet. If no sheet or id
        /// matches, the raw grants id is returned. The stim is the only entry with a suffix, shown
        /// as "&lt;name&gt; stim".
        /// </summary>
        static string NameOf(Sheets.ShopRow row)
        {
            if (row.grantsSheet == "weapons")
            {
                foreach (Sheets.WeaponsRow entry in Sheets.Weapons.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "shipupgrades")
            {
                foreach (Sheets.ShipupgradesRow entry in Sheets.Shipupgrades.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "suits")
            {
                foreach (Sheets.SuitsRow entry in Sheets.Suits.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "abilities")
            {
                foreach (Sheets.AbilitiesRow entry in Sheets.Abilities.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "guns")
            {
                foreach (Sheets.GunsRow entry in Sheets.Guns.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "heals")
            {
                foreach (Sheets.HealsRow entry in Sheets.Heals.All)
                {
                    if (entry.id == row.grants)
                    {
                        return entry.id == Sheets.Heals.Stim.id ? entry.name + " stim" : entry.name;
                    }
                }
            }

            if (row.grantsSheet == "optics")
            {
                foreach (Sheets.OpticsRow entry in Sheets.Optics.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "upgrades")
            {
                foreach (Sheets.UpgradesRow entry in Sheets.Upgrades.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "launchers")
            {
                foreach (Sheets.LaunchersRow entry in Sheets.Launchers.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            if (row.grantsSheet == "canto")
            {
                foreach (Sheets.CantoRow entry in Sheets.Canto.All)
                {
                    if (entry.id == row.grants) { return entry.name; }
                }
            }

            return row.grants;
        }

        /// <summary>
        /// Returns usage text for the granted item, built from the current key bindings and sheet
        /// values. Anything without a case returns an empty string.
        /// </summary>
        static string HowToUse(Sheets.ShopRow row)
        {
            if (row.grants == Sheets.Weapons.MantisBlades.id)
            {
                return "Empty your hands, press [" + Plugin.BladesKey.Value + "] to deploy, then left click to slice.";
            }

            if (row.grants == Sheets.Canto.CantoMk6.id)
            {
                return "Press [" + Hud.KeyLabel(Plugin.CantoKey.Value)
                    + "] to open the overlay, put the crosshair on a turret, mine, sliding door, scav, Coil-head or Adam Smasher, then ["
                    + Hud.KeyLabel(Canto.ShortKey) + "] to short-circuit it or [" + Hud.KeyLabel(Canto.OffKey)
                    + "] to turn it off. [" + Hud.KeyLabel(Plugin.CantoKey.Value)
                    + "] again closes it. Nothing else can be used while it is open, the Zetatech scanner excepted.";
            }

            if (row.grants == Sheets.Abilities.Sandevistan.id)
            {
                return "Press [" + Plugin.SandevistanKey.Value + "]: for " + Sheets.Abilities.Sandevistan.duration
                    + " seconds nothing can damage you (what kills outright still does). Recharges in "
                    + Sheets.Abilities.Sandevistan.cooldown + " seconds.";
            }

            if (row.grantsSheet == "guns")
            {
                foreach (Sheets.GunsRow gun in Sheets.Guns.All)
                {
                    if (gun.id != row.grants) { continue; }

                    // BlastRound.For gives an index into the Blastrounds sheet, and a negative
                    // value means the gun has no delayed rounds.
                    int blast = BlastRound.For(gun);
                    string blastNote = "";
                    if (blast >= 0)
                    {
                        float delay = Sheets.Blastrounds.All[blast].delay;
                        // Picks the singular for a delay of exactly 1. A delay of 0.5 reads "0.5
                        // seconds".
                        blastNote = "\nIts rounds go off " + delay + " second" + (delay == 1f ? "" : "s")
                            + " after they hit: keep your distance.";
                    }

                    return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(gun.id)) + "] to draw, "
                        + (gun.auto ? "hold left click to fire" : "left click to fire")
                        + (gun.roundsPerShot > 1 ? " (both barrels at once)" : "")
                        + ", [" + Plugin.ReloadKey.Value + "] to reload.\nIt takes "
                        + AmmoPool.Row(gun.ammo).name.ToLowerInvariant() + ": type "
                        + AmmoPool.Row(gun.ammo).name.ToUpperInvariant()
                        + " for more, and a number after it for several lots." + blastNote;
                }
            }

            if (row.grants == Sheets.Weapons.Errata.id)
            {
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Sheets.Weapons.Errata.id))
                    + "] to draw it, then left click to cut.";
            }

            if (row.grants == Sheets.Weapons.BaseballBat.id)
            {
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Sheets.Weapons.BaseballBat.id))
                    + "] to take it out, then left click to swing.";
            }

            if (row.grants == Sheets.Weapons.CombatKnife.id)
            {
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Sheets.Weapons.CombatKnife.id))
                    + "] to draw it, then left click to stab. It takes no holster space.";
            }

            if (row.grants == Sheets.Weapons.ButchersCleaver.id)
            {
                return "Empty your hands, press [" + Hud.KeyLabel(WeaponSlots.KeyFor(Sheets.Weapons.ButchersCleaver.id))
                    + "] to draw it, then left click to hack. It takes no holster space.";
            }

            if (row.grants == Sheets.Launchers.ProjectileLauncher.id)
            {
                return "Empty your hands and put the blades or pistol away, then press [" + Plugin.LauncherKey.Value
                    + "] to fire a rocket where you are looking. Stand back from the blast.";
            }

            if (row.grants == Sheets.Upgrades.SpringJoints.id)
            {
                return "Press [" + Plugin.DashKey.Value + "] to dash the way you are moving. Each dash uses some stamina.";
            }

            if (row.grants == Sheets.Upgrades.SyntheticLungs.id)
            {
                return "Always on. Your stamina lasts " + Sheets.Upgrades.SyntheticLungs.maxStamina
                    + "x longer and comes back " + Sheets.Upgrades.SyntheticLungs.staminaRegen + "x faster.";
            }

            if (row.grants == Sheets.Upgrades.ShockAbsorbers.id)
            {
                return "Always on. Falls no longer hurt you. Pits and death barriers still kill.";
            }

            if (row.grants == Sheets.Upgrades.PainConverter.id)
            {
                return "Always on. Every monster you kill gives you back " + Sheets.Upgrades.PainConverter.killHeal + " health.";
            }

            if (row.grants == Sheets.Upgrades.PropulsionSystem.id)
            {
                return "Press jump again in mid-air to jump a second time.";
            }

            if (row.grants == Sheets.Upgrades.HolsterSystem.id)
            {
                return "Always on. You can now carry " + Carry.Max + " weapons.";
            }

            if (row.grants == Sheets.Upgrades.SubdermalArmor.id)
            {
                return "Always on. Your maximum health is now " + Cyberware.MaxHealth + ".";
            }

            if (row.grants == Sheets.Heals.Amino.id)
            {
                // rechargeTime is in seconds and shown in minutes, so 300 reads "5 minutes".
                return "Press [" + Plugin.AminoKey.Value + "] to put your sanity back to 100%. One dose; it comes back after "
                    + (Sheets.Heals.Amino.rechargeTime / 60f) + " minutes.";
            }

            if (row.grants == Sheets.Heals.Stim.id)
            {
                return "Press [" + Plugin.StimKey.Value + "] when hurt. " + Sheets.Heals.Stim.charges
                    + " charges; each comes back after " + Sheets.Heals.Stim.rechargeTime + " seconds.";
            }

            if (row.grants == Sheets.Optics.KiroshiOptics.id)
            {
                return "Press [" + Plugin.OpticsKey.Value + "] to see monsters through walls for "
                    + Sheets.Optics.KiroshiOptics.duration + " seconds. Recharges in "
                    + Sheets.Optics.KiroshiOptics.cooldown + " seconds.";
            }

            if (row.grants == Sheets.Optics.ScrapScanner.id)
            {
                return "Press [" + Plugin.ScrapKey.Value
                    + "] to see scrap through walls in purple and landmines and turrets in orange for "
                    + Sheets.Optics.ScrapScanner.duration + " seconds. Recharges in "
                    + Sheets.Optics.ScrapScanner.cooldown + " seconds.";
            }

            if (row.grants == Sheets.Upgrades.BloodPump.id)
            {
                return "Always on. You heal " + Sheets.Upgrades.BloodPump.regenPercent + "% of your maximum health every second.";
            }

            if (row.grants == Sheets.Optics.EyeLight.id)
            {
                return "Press [" + Plugin.EyeLightKey.Value + "] to switch it on or off. It never runs out.";
            }

            return "";
        }

        /// <summary>
        /// Creates a new TerminalNode for each reply. clearPreviousText replaces the old page
        /// rather than appending to it, and the two newlines pad the end of the text.
        /// </summary>
        static TerminalNode Node(string text)
        {
            TerminalNode node = ScriptableObject.CreateInstance<TerminalNode>();
            node.displayText = text + "\n\n";
            node.clearPreviousText = true;
            node.maxCharactersToType = 25;
            return node;
        }
    }
}
