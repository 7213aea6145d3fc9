/*
 * Costume panel with three tabbed scroll views: role, cup and pet. Awake collects every child
 * view, inactive ones included. Start shows the role view and initialises each tab button only
 * when its data asset is assigned. A tab switch notifies OnSwitchView, then activates the matching
 * view and jumps it to the recent or not-used item. Closing hides the panel, moves the decoration
 * by -1 to pair with MainUI.OnClickCostume's +1, and shows an ad.
 */
using System;
using DG.Tweening;
using FancyScrollView;
using UnityEngine;

public class Role_Cup_PetUI : Panel
{
    [SerializeField] private SwitchScrollViewBtn btnRole;
    [SerializeField] private SwitchScrollViewBtn btnCup;
    [SerializeField] private SwitchScrollViewBtn btnPet;
    [SerializeField] private Transform buttonsParent;
    [SerializeField] private RoleSets roleScrollData;
    [SerializeField] private CupSets cupScrollData;
    [SerializeField] private PetSets petScrollData;
    [SerializeField] private Sprite roleChoosing;
    [SerializeField] private Sprite roleNotChoosing;
    [SerializeField] private Sprite cupChoosing;
    [SerializeField] private Sprite cupNotChoosing;
    [SerializeField] private Sprite petChoosing;
    [SerializeField] private Sprite petNotChoosing;

    private IFancyScrollView[] views;
    public Action<IFancyScrollView.ViewType> OnSwitchView;

    private void Awake()
    {
        // Passing true finds views that are currently inactive. Awake fills this before Start uses
        // it.
        views = GetComponentsInChildren<IFancyScrollView>(true);
    }

    private void Start()
    {
        // The role view is shown before any tab button is set up.
        showScrollView(IFancyScrollView.ViewType.Role);
        if (roleScrollData != null)
        {
            btnRole.Init(this, roleChoosing, roleNotChoosing, IFancyScrollView.ViewType.Role, showRoleScroll);
        }
        if (cupScrollData != null)
        {
            btnCup.Init(this, cupChoosing, cupNotChoosing, IFancyScrollView.ViewType.Cup, showCupScroll);
        }
        if (petScrollData != null)
        {
            btnPet.Init(this, petChoosing, petNotChoosing, IFancyScrollView.ViewType.Pet, showPetScroll);
        }
    }

    private void showScrollView(IFancyScrollView.ViewType _showView)
    {
        for (int i = 0; i < views.Length; i++)
        {
            var item = views[i];
            // Every view of another type is deactivated. Each view of the chosen type is activated
            // and jumps to its recent item.
            item.gameObject.SetActive(item.viewType == _showView);
            if (item.viewType == _showView)
            {
                item.Jump2RecentUse();
            }
        }
    }

    private void showRoleScroll()
    {
        // Listeners are notified before the views switch.
        OnSwitchView?.Invoke(IFancyScrollView.ViewType.Role);
        showScrollView(IFancyScrollView.ViewType.Role);
    }

    private void showCupScroll()
    {
        OnSwitchView?.Invoke(IFancyScrollView.ViewType.Cup);
        showScrollView(IFancyScrollView.ViewType.Cup);
    }
    
    private void showPetScroll()
    {
        OnSwitchView?.Invoke(IFancyScrollView.ViewType.Pet);
        showScrollView(IFancyScrollView.ViewType.Pet);
    }

    public void OnClickClose()
    {
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        UIController.Instance.DisableScene(Panel_ID.UI_Role_Cup_Pet);
        DecorationManager.Instance.Move(-1);
        Mediation.ShowLorbetraAd(Mediation.hide_Skin);


    }
}
