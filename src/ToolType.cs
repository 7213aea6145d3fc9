//1：替换  2：锤子  3：洗牌
public enum ToolType
{
    ChangeColor = 1,
    Hammer = 2,
    Shuffle = 3
}
