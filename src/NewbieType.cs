/// <summary>
/// Newbie step kinds, numbered 1 to 3.
/// </summary>
public enum NewbieType
{
    NT_ONESTEP      = 1,
    NT_OPENBOX      = 2,
    NT_MOVEBLOCK   = 3,
}
