/*
 * Holds one row of HUD layout and colour values as a plain value type with no methods.
 */
namespace ChromeCompany.Sheets;

public struct GamehudRow
{
    public string id;
    /// <summary>
    /// chatX and chatY are ints, while slotX and slotY further down are floats. The two position
    /// pairs therefore keep different precision.
    /// </summary>
    public int chatX;
    public int chatY;
    public float chatAboveSlots;
    public float chatSize;
    /// <summary>
    /// chatLines is a whole-number count with no lower or upper limit set here.
    /// </summary>
    public int chatLines;
    public float chatSeconds;
    public float chatR;
    public float chatG;
    public float chatB;
    public float slotScale;
    public float terminalScroll;
    public string terminalNames;
    public float slotR;
    public float slotG;
    public float slotB;
    public float slotAlpha;
    /// <summary>
    /// slotCentre and the other bools default to false in a default instance.
    /// </summary>
    public bool slotCentre;
    public float slotGap;
    public float slotX;
    public float slotY;
    public bool compassTint;
    public float compassAlpha;
    public int questX;
    public int questY;
    public int questW;
    public bool hideVisor;
    public bool hideArms;
    public float questSize;
    public float pumpR;
    public float pumpG;
    public float pumpB;
    public float pumpShine;
    public float pumpShineWidth;
    public float pumpShineSpeed;
    public bool verified;
}
