/*
 * Asset holding the string IDs that Mediation reads: Mediation_App_Id and Mediation_Session_Id go
 * to the Java wrapper's init, the Position_ID_ fields to its interstitial, splash and reward-video
 * calls, and Slot_ID_Interstitial_1 to the parameterless ShowInterstitial.
 */
using UnityEngine;

/// <summary>
/// Mediation.Init loads the created asset with Resources.Load, so it must sit in a Resources folder
/// at the path given to Init.
/// </summary>
[CreateAssetMenu(menuName = "Create Config/MediationConfig")]
public class MediationConfiguration : ScriptableObject
{
    public string KA_ID="";
    public string KA_CHANNEL="";
    public string Slot_ID_Interstitial_1="";
    public string Slot_ID_Interstitial_2="";
    public string Slot_ID_Interstitial_3="";
    public string Slot_ID_Splash="";
    public string Slot_ID_RewardVideo="";
    public string Slot_ID_Banner="";
    public string Mediation_App_Id="";
    public string Mediation_Session_Id="";
    public string Pay_App_Id="";
    public string Pay_Session_Id="";
    public string Position_ID_Interstitial="";
    public string Position_ID_Splash="";
    public string Position_ID_RewardVideo="";
    public string Position_ID_Banner="";
    public string TD_AppID="";
    public string TD_Channel="";

};
