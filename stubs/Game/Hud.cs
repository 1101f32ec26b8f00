// Stand-in for the game: the heads-up display (HUDManager) and its parts. Tips and control tips are
// written to their fields; chat lines (AddChatMessage), screen effects, shakes and sounds are inert.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public enum ScreenShakeType { Small, Big, Long, VeryStrong }

public class HUDElement
{
    public CanvasGroup canvasGroup;
    public float targetAlpha;
}

public class ScrapItemHUDDisplay
{
    public TextMeshProUGUI headerText;
}

public class HUDManager : Unity.Netcode.NetworkBehaviour
{
    public static HUDManager Instance;

    public HUDElement PlayerInfo;
    public HUDElement Inventory;
    public HUDElement Chat;
    public HUDElement Clock;
    public TextMeshProUGUI clockNumber;
    public TextMeshProUGUI weightCounter;
    public TextMeshProUGUI[] controlTipLines;
    public TextMeshProUGUI tipsPanelHeader;
    public TextMeshProUGUI tipsPanelBody;
    public TMP_InputField chatTextField;
    public UnityEngine.UI.RawImage compassImage;
    public UnityEngine.UI.Image[] itemSlotIconFrames;
    public ScrapItemHUDDisplay[] ScrapItemBoxes;
    public List<GrabbableObject> itemsToBeDisplayed = new List<GrabbableObject>();
    public UnityEngine.Rendering.Volume insanityScreenFilter;
    public AudioLowPassFilter audioListenerLowPass;
    public Animator playerScreenShakeAnimator;
    public AudioSource UIAudio;
    public float flashFilter;

    public void DisplayTip(string headerText, string bodyText, bool isWarning = false, bool useSave = false, string prefsKey = "LC_Tip1")
    {
        // Only sets the two texts; the game also shows and animates the panel and can skip tips
        // already seen, so isWarning, useSave and prefsKey are ignored.
        if (tipsPanelHeader != null) tipsPanelHeader.text = headerText;
        if (tipsPanelBody != null) tipsPanelBody.text = bodyText;
    }

    /// <summary>
    /// Empty here, unlike the game, which adds the line to the chat.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddChatMessage(string chatMessage, string nameOfUserWhoTyped = "") { }

    public void AddTextToChatOnServer(string chatMessage, int playerId = -1) { AddChatMessage(chatMessage, ""); }

    public void AddNewScrapFoundToDisplay(GrabbableObject GObject) { itemsToBeDisplayed.Add(GObject); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisplayNewScrapFound() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeControlTipMultiple(string[] allLines, bool holdingItem = false, Item itemProperties = null)
    {
        for (int i = 0; allLines != null && controlTipLines != null && i < controlTipLines.Length; i++)
            controlTipLines[i].text = i < allLines.Length ? allLines[i] : "";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RadiationWarningHUD() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnderwaterScreenFilters() { }

    public void UpdateHealthUI(int health, bool hurtPlayer = true) { }
    public void ShakeCamera(ScreenShakeType shakeType) { }
    public void HideHUD(bool hide) { }
}
