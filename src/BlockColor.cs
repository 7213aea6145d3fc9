//顺序与Block的颜色图一致
public enum BlockColor
{
    /// <summary>
    /// Values count up from 0 here to Purple at 4.
    /// </summary>
    Red,
    Green,
    Yellow,
    Blue,
    Purple
}
