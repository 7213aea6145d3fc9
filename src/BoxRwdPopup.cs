/*
 * Shows the contents of an opened treasure box. Init hands over the reward list, and nothing is
 * displayed until the OpenBox event arrives, which OpenBox.OpenBoxFinish broadcasts. Cup, pet and
 * role rewards each queue an unlock-skin popup, and every other reward becomes a spawned UI entry
 * that is destroyed again when the popup is disabled. The Lorbetra ad shown in Init is hidden in
 * OnPopupClosed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoxRwdPopup : PopupWindowContainer
{
    [SerializeField] BoxRwdUIEntity boxRwdUIPrefab;
    [SerializeField] Transform boxRwdParent;
    [SerializeField] GameObject ClostButton;

    List<BoxRwd> rwds;
    Queue<GameObject> rwdEntities;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable ties the OpenBox listener to the popup being
    /// enabled. The close button stays hidden until the rewards are revealed.
    /// </summary>
    void OnEnable()
    {
        GameEventCenter.AddListener(Event_Type.OpenBox, OpenBox);
        ClostButton.SetActive(false);
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.openBox);
    }

    public void Init(List<BoxRwd> _rwds)
    {
        rwds = _rwds;
        ClostButton.SetActive(false);
        Mediation.ShowLorbetraAd(Mediation.show_openTreasureBox);
    }

    /// <summary>
    /// Relies on Init having set rwds before the event fires. Rewards are handled in list order,
    /// e.g. [coin, pet] spawns one entry and queues one skin popup.
    /// </summary>
    void OpenBox()
    {
        ClostButton.SetActive(true);
        for (int i = 0; i < rwds.Count; i++)
        {
            var rwd = rwds[i];
            if (rwd.rwdType == BoxRwdType.cup)
            {
                var newSkinPopup = Popup.ShowEnQueue<UnlockNewSkin>(PopupIDs.NewSkin);
                var config = ScriptableSingleton<CupSets>.Instance.GetCupConfig(rwds[i].Id);
                newSkinPopup.Init(config, false);
            }
            else if (rwd.rwdType == BoxRwdType.pet)
            {
                var newSkinPopup = Popup.ShowEnQueue<UnlockNewSkin>(PopupIDs.NewSkin);
                var config = ScriptableSingleton<PetSets>.Instance.GetPetConfig(rwds[i].Id);
                newSkinPopup.Init(config, false);
            }
            else if (rwd.rwdType == BoxRwdType.Role)
            {
                var newSkinPopup = Popup.ShowEnQueue<UnlockNewSkin>(PopupIDs.NewSkin);
                var config = ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(rwds[i].Id);
                newSkinPopup.Init(config, false);
            }
            else
            {
                BoxRwdUIEntity entity = Instantiate(boxRwdUIPrefab, boxRwdParent);
                entity.gameObject.SetActive(true);
                entity.Init(rwd);
                // The queue is created on first use and tracks only the spawned entries, so
                // OnDisable destroys exactly those.
                if (rwdEntities == null)
                {
                    rwdEntities = new Queue<GameObject>();
                }
                rwdEntities.Enqueue(entity.gameObject);

            }
        }
    }

    void OnDisable()
    {
        GameEventCenter.RemoveListener(Event_Type.OpenBox, OpenBox);
        if (rwdEntities != null)
        {
            while (rwdEntities.Count > 0)
            {
                Destroy(rwdEntities.Dequeue());
            }
        }
    }

    public override void OnPopupClosed()
    {
        base.OnPopupClosed();
        OnClosed();
    }

    void OnClosed()
    {
        Mediation.ShowLorbetraAd(Mediation.hide_openTreasureBox);
    }
}
