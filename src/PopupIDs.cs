/// <summary>
/// Identifies a popup for PopupMessageBase to load, show or queue.
/// </summary>
public enum PopupIDs
{
    GameOver,
    ContinueGame,
    Pause,
    AdProp,
    GetAsset,
    NewSkin,
    Box,
    BoxRwd,
    Query,
    Setting,
    Store
}
