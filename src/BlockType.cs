/// <summary>
/// Normal aliases Default, so both equal 0; Chest is 1, Gem 2.
/// </summary>
public enum BlockType
{
    Default,
    Normal = Default,
    Chest,
    Gem
}
