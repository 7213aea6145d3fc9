// Stand-in host: one popup prefab for every PopupIDs value (the paths PopupSets lists), each with
// its "on"/"off" animator states; the end of "off" calls PopupWindowContainer.OnEndHide.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

static class Popups
{
    public static void Make()
    {
        Popup<AdForToolPopup>(PopupIDs.AdProp, "AdProp", (p, root) => p.With("icon", Img(root, "Icon"),
            "hammerSprite", Art("Sprites/hammer"), "changeColorSprite", Art("Sprites/changeColor"), "shuffleSprite", Art("Sprites/shuffle")));
        Popup<BoxesPopup>(PopupIDs.Box, "Box", (p, root) =>
        {
            var boxes = new GameObject[4];
            for (int i = 0; i < boxes.Length; i++) boxes[i] = Img(root, "Box" + i, i * 150 - 225, 200).gameObject;
            var count = Go("Count", root);
            var adIcon = Img(root, "AdIcon").gameObject;
            p.With("boxes", boxes, "countTime", Label(count.transform, "CountTime"), "btnText", Label(root, "BtnText", "", 0, -200),
                "countObjs", count, "AdIcon", adIcon);
        });
        Popup<BoxRwdPopup>(PopupIDs.BoxRwd, "BoxRwd", (p, root) =>
        {
            var entity = Ui("Reward", root, 0, 0, 200, 200);
            var desc = Ui("Desc", entity);
            desc.localScale = Vector3.zero;
            entity.gameObject.Add<BoxRwdUIEntity>("icon", Img(entity, "Icon"), "amount", Label(entity, "Amount"), "Desc", desc,
                "_name", Label(entity, "Name"), "_desc", Label(desc, "Text"));
            entity.gameObject.SetActive(false);
            var open = Go("OpenBox", root);
            open.AddComponent<OpenBox>();
            AddClips(open, true, Clip("OpenBox", 1f, "OpenBoxFinish"));
            p.With("boxRwdUIPrefab", entity.GetComponent<BoxRwdUIEntity>(), "boxRwdParent", Ui("Rewards", root, 0, -200, 800, 200),
                "ClostButton", Btn(root, "CloseBtn").gameObject);
        });
        Popup<PopUpContinueGame>(PopupIDs.ContinueGame, "ContinueGame", (p, root) => p.With("TimeRemain", Label(root, "TimeRemain"),
            "Cup", Img(root, "Cup"), "CloseButton", Btn(root, "CloseBtn").gameObject));
        Popup<PopUpGameOver>(PopupIDs.GameOver, "GameOver", (p, root) => p.With("score", Label(root, "Score"),
            "bestScore", Label(root, "BestScore"), "coin", Label(root, "Coin"), "skinCoin", Label(root, "SkinCoin"),
            "extraCoin", Label(root, "ExtraCoin")));
        Popup<GetAssetPopup>(PopupIDs.GetAsset, "GetAsset", (p, root) => p.With("remnantTimes", Label(root, "RemnantTimes"),
            "adAmount", Label(root, "AdAmount")));
        Popup<UnlockNewSkin>(PopupIDs.NewSkin, "NewSkin", (p, root) => p.With("icon", Img(root, "Icon"), "_name", Label(root, "Name"),
            "info", Label(root, "Info")));
        Popup<PausePopup>(PopupIDs.Pause, "Pause", (p, root) => Label(root, "Title", "暂停"));
        Popup<QueryPopup>(PopupIDs.Query, "Query", (p, root) => Label(root, "Title", "继续上次的游戏吗？"));
        Popup<SettingPopup>(PopupIDs.Setting, "Setting", (p, root) => p.With("music", Label(root, "Music"),
            "effect", Label(root, "Effect"), "qq", Label(root, "QQ")));
        Popup<StorePopUp>(PopupIDs.Store, "Store", (p, root) => p.With("pages", new[] { Label(root, "Page0", "金币").gameObject,
            Label(root, "Page1", "钻石").gameObject }));
    }

    static void Popup<T>(PopupIDs id, string name, System.Action<T, RectTransform> fill) where T : PopupWindowContainer
    {
        var root = Ui(name + "Popup", null, 0, 0, 1080, 1920);
        var popup = root.gameObject.Add<T>("popupId", id);
        var animator = root.GetComponent<Animator>();
        animator.AddState(Clip("on", 0.25f));
        animator.AddState(Clip("off", 0.25f, "OnEndHide"));
        fill(popup, root);
        Engine.RegisterAsset("Popups/" + name, root.gameObject);
    }
}
