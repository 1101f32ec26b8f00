namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one psycho setup as a large mutable struct of public fields. Many of its timing and
/// distance floats have no checks or ordering.
/// </summary>
public struct PsychoRow
{
    public string id;
    public string name;
    public string notMoons;
    public float healthTimes;
    /// <summary>
    /// extraHealth and deathAnimation are ints, while healthTimes is a float that defaults to 0.
    /// </summary>
    public int extraHealth;
    public bool announce;
    public bool followInside;
    public bool leaveWhenAlone;
    public int deathAnimation;
    public bool stagger;
    public float maskR;
    public float maskG;
    public float maskB;
    public float eyeR;
    public float eyeG;
    public float eyeB;
    public float eyeGlow;
    public float suitGrey;
    public float bloodR;
    public float bloodG;
    public float bloodB;
    /// <summary>
    /// bloodSplats and laughClip are whole-number ints.
    /// </summary>
    public int bloodSplats;
    public float bloodSize;
    public float laughEvery;
    public int laughClip;
    /// <summary>
    /// stalkMin, stalkMax and stalkFar are three floats that this type does not order.
    /// </summary>
    public float stalkMin;
    public float stalkMax;
    public float stalkFar;
    public float holdFor;
    /// <summary>
    /// freezeOutOfSight, like every bool here, starts false.
    /// </summary>
    public bool freezeOutOfSight;
    public float stalkWalk;
    public float stalkRun;
    public float commitFor;
    public float seenWithin;
    public float seenAngle;
    /// <summary>
    /// The creep floats are stored independently. creepMin is not checked against creepStep.
    /// </summary>
    public float creepAfter;
    public float creepStep;
    public float creepMin;
    public float creepRest;
    public float creepCatch;
    public float acceleration;
    public float turnSpeed;
    public float runAnimAbove;
    public float chaseFear;
    public float chaseFearStart;
    public float peekAfter;
    public float peekFor;
    public float peekStep;
    /// <summary>
    /// sprintAfter, sprintFor and sprintTimes are floats, and sprintTimes defaults to 0.
    /// </summary>
    public float sprintAfter;
    public float sprintFor;
    public float sprintTimes;
    public float restAfterKill;
    public float restAfterMiss;
    public float sprintStepVolume;
    public float sprintStepRange;
    public float heartVolume;
    public float heartRange;
    public string tipTitle;
    public string tipBody;
    public bool verified;
}
