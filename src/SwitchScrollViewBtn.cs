/*
 * Makes a tab button run its callback on click and swap its sprite whenever the owner announces a
 * view switch, starting in the role-selected look.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//换装界面的页签按钮
public class SwitchScrollViewBtn : MonoBehaviour
{
    Sprite choosing;
    Sprite notChoosing;
    IFancyScrollView.ViewType viewType;

    public void Init(Role_Cup_PetUI owner, Sprite _choosing, Sprite _notChoosing, IFancyScrollView.ViewType _viewType, Action onClick)
    {
        choosing = _choosing;
        notChoosing = _notChoosing;
        viewType = _viewType;
        GetComponent<Button>().onClick.AddListener(() => onClick());
        // The owner raises OnSwitchView before it switches views, so every tab updates its sprite
        // on each switch.
        owner.OnSwitchView += onSwitchView;
        //默认显示角色页
        onSwitchView(IFancyScrollView.ViewType.Role);
    }

    void onSwitchView(IFancyScrollView.ViewType _showView)
    {
        GetComponent<Image>().sprite = _showView == viewType ? choosing : notChoosing;
    }
}
