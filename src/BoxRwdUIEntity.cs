/*
 * Displays one box reward as icon, amount and name, and pops up its description on click.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxRwdUIEntity : MonoBehaviour
{
    [SerializeField] Image icon;
    [SerializeField] Text amount;
    [SerializeField] Transform Desc;
    [SerializeField] Text _name;
    [SerializeField] Text _desc;

    BoxRwd rwd;

    public void Init(BoxRwd _rwd)
    {
        this.rwd = _rwd;
    }

    /// <summary>
    /// Waits until Init supplies the reward, so the display is filled whether Init runs before or
    /// after Start.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitUntil(() => rwd != null);
        icon.sprite = this.rwd.rwdIcon;
        icon.SetNativeSize();
        amount.text = $"+{this.rwd.amount}";
        _name.text = rwd._name;
    }

    public void OnClick()
    {
        _desc.text = rwd.desc;
        // Grows the description to full size over 0.4 seconds, holds it for one second, then snaps
        // it back to zero scale.
        DOTween.Sequence()
            .Append(Desc.DOScale(1, 0.4f).SetEase(Ease.InOutBack))
            .AppendInterval(1)
            .AppendCallback(() => Desc.localScale = Vector3.zero)
            ;
    }
}
