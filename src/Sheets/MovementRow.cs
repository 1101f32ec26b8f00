/*
 * Value-type row of three bools and four floats for one movement setup.
 */
namespace ChromeCompany.Sheets;

public struct MovementRow
{
    public string id;
    public bool flinch;
    public float walkAccel;
    public float sprintAccel;
    public float airAccel;
    public float sprintRamp;
    public float jumpForce;
    /// <summary>
    /// instantJump and airMomentum default to false.
    /// </summary>
    public bool instantJump;
    public bool airMomentum;
    public bool verified;
}
