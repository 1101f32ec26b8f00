// Stand-in for the game: the ship's terminal, its keywords and nodes. A typed line is parsed by keyword,
// the node's text is shown on the screen, and routes to a moon are paid for.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Imitates the ship's terminal. OnSubmit takes the last textAdded characters of the screen and
/// matches them first against the options of the node on screen, then against the keyword list, and
/// shows the node it finds. A moon route is charged from groupCredits before it is taken, and
/// nothing happens when the credits fall short.
/// </summary>
public class TerminalNode : ScriptableObject
{
    public string displayText;
    public bool clearPreviousText;
    public int maxCharactersToType;
    public int itemCost;
    public int buyRerouteToMoon = -1;
    public int displayPlanetInfo = -1;
    public CompatibleNoun[] terminalOptions;
}

public class TerminalKeyword : ScriptableObject
{
    public string word;
    public TerminalNode specialKeywordResult;
    public CompatibleNoun[] compatibleNouns;
}

public class CompatibleNoun
{
    public TerminalKeyword noun;
    public TerminalNode result;
}

public class TerminalNodesList
{
    public TerminalKeyword[] allKeywords;
}

public class BuyableVehicle : Unity.Netcode.NetworkBehaviour
{
    public int creditsWorth;
}

public class Terminal : Unity.Netcode.NetworkBehaviour
{
    public TMPro.TMP_InputField screenText;
    public string currentText = "";
    public int textAdded;
    public TerminalNode currentNode;
    public TerminalNodesList terminalNodes;
    public bool terminalInUse;
    public Canvas terminalUIScreen;
    public Light terminalLight;
    public int groupCredits;
    public int numberOfItemsInDropship;
    public List<int> orderedItemsFromTerminal = new List<int>();
    public Item[] buyableItemsList;
    public BuyableVehicle[] buyableVehicles;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start() { }

    public void BeginUsingTerminal()
    {
        terminalInUse = true;
        if (GameNetworkManager.Instance != null && GameNetworkManager.Instance.localPlayerController != null)
            GameNetworkManager.Instance.localPlayerController.inTerminalMenu = true;
    }

    public void QuitTerminal(bool syncTerminalInUse = true)
    {
        terminalInUse = false;
        if (GameNetworkManager.Instance != null && GameNetworkManager.Instance.localPlayerController != null)
            GameNetworkManager.Instance.localPlayerController.inTerminalMenu = false;
    }

    /// <summary>The typed line (the last textAdded characters of the screen) is parsed and its node shown.</summary>
    public void OnSubmit()
    {
        if (!terminalInUse || textAdded == 0) return;
        TerminalNode node = ParsePlayerSentence();
        if (node == null) return;
        if (node.buyRerouteToMoon >= 0) LoadNewNodeIfAffordable(node);
        else LoadNewNode(node);
    }

    /// <summary>An option of the node on screen, else the first word's keyword: with a second word its
    /// compatible noun's result, else its own result.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private TerminalNode ParsePlayerSentence()
    {
        string typed = screenText.text.Substring(screenText.text.Length - textAdded).Trim().ToLowerInvariant();
        string[] words = typed.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        if (currentNode != null && currentNode.terminalOptions != null)
            foreach (CompatibleNoun option in currentNode.terminalOptions)
                if (option.noun != null && option.noun.word == words[0]) return option.result;
        TerminalKeyword verb = Keyword(words[0]);
        if (verb == null) return null;
        if (words.Length > 1 && verb.compatibleNouns != null)
        {
            TerminalKeyword noun = Keyword(words[1]);
            foreach (CompatibleNoun pair in verb.compatibleNouns)
                if (noun != null && pair.noun == noun) return pair.result;
        }
        return verb.specialKeywordResult;
    }

    private TerminalKeyword Keyword(string word)
    {
        if (terminalNodes == null || terminalNodes.allKeywords == null) return null;
        foreach (TerminalKeyword keyword in terminalNodes.allKeywords)
            if (keyword != null && keyword.word == word) return keyword;
        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadNewNode(TerminalNode node)
    {
        currentNode = node;
        string shown = TextPostProcess(node.displayText, node);
        screenText.text = node.clearPreviousText ? shown : screenText.text + "\n\n" + shown;
        currentText = screenText.text;
        textAdded = 0;
    }

    /// <summary>A route to a moon is paid for and taken when the credits cover it.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadNewNodeIfAffordable(TerminalNode node)
    {
        if (node.buyRerouteToMoon >= 0)
        {
            if (groupCredits < node.itemCost) return;
            groupCredits -= node.itemCost;
            if (StartOfRound.Instance != null) StartOfRound.Instance.ChangeLevelServerRpc(node.buyRerouteToMoon, groupCredits);
        }
        LoadNewNode(node);
    }

    /// <summary>
    /// Returns the text unchanged, unlike the game's terminal, which fills in bracketed
    /// placeholders in node text here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string TextPostProcess(string modifiedDisplayText, TerminalNode node) { return modifiedDisplayText; }

    public void PlayTerminalAudioServerRpc(int clipIndex) { }

    public void SyncGroupCreditsServerRpc(int newGroupCredits, int numItemsInShip) { SyncGroupCreditsClientRpc(newGroupCredits, numItemsInShip); }

    public void SyncGroupCreditsClientRpc(int newGroupCredits, int numItemsInShip)
    {
        groupCredits = newGroupCredits;
        numberOfItemsInDropship = numItemsInShip;
    }
}

public class TerminalAccessibleObject : Unity.Netcode.NetworkBehaviour
{
    public bool isBigDoor;
    private bool isDoorOpen;

    public void SetDoorOpenServerRpc(bool open) { isDoorOpen = open; }
}
