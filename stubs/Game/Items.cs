// Stand-in for the game: items that can be picked up (GrabbableObject and its kinds), their properties,
// the list of all items, scan nodes and the drop ship. Values are kept; nothing falls or is held by itself.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using UnityEngine;

public class Item : ScriptableObject
{
    public string itemName;
    public GameObject spawnPrefab;
    public bool isScrap;
    public int minValue;
    public int maxValue;
    public int creditsWorth;
    public bool twoHanded;
    public bool twoHandedAnimation;
    public string grabAnim;
    public float verticalOffset;
}

public class AllItemsList
{
    public List<Item> itemsList = new List<Item>();
}

public class GrabbableObject : Unity.Netcode.NetworkBehaviour
{
    public Item itemProperties;
    public int scrapValue;
    public bool grabbable;
    public bool isHeld;
    public bool isHeldByEnemy;
    public bool isPocketed;
    public PlayerControllerB playerHeldBy;
    public bool isInFactory;
    public bool isInShipRoom;
    public bool isInElevator;
    public float fallTime;
    public bool hasHitGround;
    public bool reachedFloorTarget;
    public Vector3 startFallingPosition;
    public Vector3 targetFloorPosition;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Start() { }

    public void EquipItem() { }

    public void SetScrapValue(int setValueTo) { scrapValue = setValueTo; }

    /// <summary>Starts a fall from startFallingPosition; with no physics it lands where it starts.</summary>
    public void FallToGround()
    {
        fallTime = 0f;
        hasHitGround = false;
        reachedFloorTarget = false;
        targetFloorPosition = startFallingPosition;
    }
}

public class BoomboxItem : GrabbableObject
{
    public AudioClip[] musicAudios;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start() { base.Start(); }
}

public class LungProp : GrabbableObject
{
    public bool isLungDocked;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start() { base.Start(); }
}

public class FlashlightItem : GrabbableObject
{
    public Light flashlightBulb;
}

public class HauntedMaskItem : GrabbableObject
{
    public bool maskIsHaunted;
    private bool maskOn;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() { }
}

public class ScanNodeProperties : MonoBehaviour
{
    public string headerText;
    public string subText;
    public int scrapValue;
}

public class ItemDropship : Unity.Netcode.NetworkBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update() { }
}
