/// <summary>
/// Two movement states of a block: still moving, or finished.
/// </summary>
public enum BlockState
{
    Moving,
    MoveDone
}
