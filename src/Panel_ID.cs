//UIController按数值做下标，从0开始连续
public enum Panel_ID
{
    /// <summary>
    /// Five panels here, so valid indices run from 0 to 4.
    /// </summary>
    UI_Main,
    UI_Deco,
    UI_Role_Cup_Pet,
    UI_GameBox,
    UI_ChangeColor
}
