using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animation hook: the animation event ending the box opening broadcasts OpenBox to the reward
/// popup.
/// </summary>
public class OpenBox : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenBoxFinish()
    {
        GameEventCenter.Broadcast(Event_Type.OpenBox);
    }
}
