/// <summary>
/// Four break levels, numbered 0 through 3 in declaration order.
/// </summary>
public enum BreakLevel
{
    Level_1,
    Level_2,
    Level_3,
    Level_4
}
