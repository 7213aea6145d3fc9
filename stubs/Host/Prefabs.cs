// Stand-in host: the prefabs that the data assets and the scenes' components refer to (blocks,
// chest, gem, coin, cups, roles, pets, worlds, effects, tips, popups, list rows and cells), made as
// assets with blank placeholder art and their animation clips.
using System.Collections.Generic;
using Coffee.UIExtensions;
using FancyScrollView;
using Spine.Unity;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

static class Prefabs
{
    public static GameObject Block, Chest, Gem, DialogPopup;
    public static DecorationListUI DecoRow;
    public static GameObject RoleCell, CupCell, PetCell;
    public static List<GameObject> Tips = new List<GameObject>();

    public static void Make()
    {
        Block = MakeBlock("Block", BlockType.Default);
        Chest = MakeBlock("Chest", BlockType.Chest);
        Gem = MakeBlock("Gem", BlockType.Gem);
        Register("Prefabs/Coin", Go("Coin").Add<FlyCoin>().gameObject);
        Register("Prefabs/CoinFx", Effect("CoinFx"));
        foreach (var color in new[] { "Red", "Green", "Yellow", "Blue", "Purple" })
            Register("Prefabs/BreakEffect" + color, Effect("BreakEffect" + color));
        for (int i = 0; i < 5; i++)
        {
            var role = Go("Role" + i);
            role.AddComponent<SpriteRenderer>();
            role.Add<Role>("animator", role.AddComponent<Animator>());
            Register("Prefabs/Role" + i, role);
            var roleUI = Ui("RoleUI" + i, null).gameObject;
            roleUI.Add<Role>("animator", roleUI.AddComponent<Animator>(), "skeletonGraphic", roleUI.AddComponent<SkeletonGraphic>());
            Register("Prefabs/RoleUI" + i, roleUI);
        }
        for (int i = 0; i < 6; i++)
        {
            var cup = Go("Cup" + i);
            cup.Add<Cup>("ColorSprite", Go("Color", cup.transform).AddComponent<SpriteRenderer>(), "YOffset", 0.3f);
            Register("Prefabs/Cup" + i, cup);
            Register("Prefabs/CupUI" + i, Img(null, "CupUI" + i).gameObject);
        }
        for (int i = 1; i <= 5; i++)
        {
            var pet = Go("Pet" + i);
            pet.AddComponent<SpriteRenderer>();
            pet.AddComponent<Pet>();
            Register("Prefabs/Pet" + i, pet);
            Register("Prefabs/PetUI" + i, Img(null, "PetUI" + i).gameObject);
        }
        for (int w = 0; w < 2; w++)
        {
            var world = Go("World" + w);
            for (int d = 1; d <= 2; d++)
            {
                var deco = Go("Deco" + d, world.transform, d * 3 - 4.5f, 0);
                deco.Add<Decoration>("DecoId", d);
                for (int n = 0; n <= 5; n++)
                {
                    var node = Go("Node" + n, deco.transform);
                    node.AddComponent<DecorationNode>();
                    Go("Sprite", node.transform).AddComponent<SpriteRenderer>().gameObject.AddComponent<GrayScaleGradient>();
                }
            }
            Register("Prefabs/World" + w, world);
        }
        MakeTips();
        MakeDialog();
        MakeRows();
        MakeCells();
        Popups.Make();
    }

    static void Register(string path, GameObject prefab)
    {
        Engine.RegisterAsset(path, prefab);
    }

    static GameObject MakeBlock(string name, BlockType type)
    {
        var block = Go(name);
        block.Add<Block>("RedSprite", Art("Sprites/red"), "GreenSprite", Art("Sprites/green"),
            "YellowSprite", Art("Sprites/yellow"), "BlueSprite", Art("Sprites/blue"), "PurpleSprite", Art("Sprites/purple"),
            "BlockAnimator", block.AddComponent<Animator>(),
            "Skeleton", Go("Skin", block.transform).AddComponent<SkeletonMecanim>(), "Type", type);
        return block;
    }

    static GameObject Effect(string name)
    {
        var effect = Go(name);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    static void MakeTips()
    {
        var words = new Dictionary<string, string>
        {
            { PopupTips.Tips_GoodJob_1, "不错!" }, { PopupTips.Tips_GoodJob_2, "很棒!" }, { PopupTips.Tips_GoodJob_3, "太棒了!" },
            { PopupTips.Tips_NextLevel, "" }, { PopupTips.Tips_PlusStartScore, "" }, { PopupTips.poptips_coin, "" },
            { PopupTips.poptips_score, "" }, { PopupTips.poptips_text, "" },
        };
        foreach (var word in words)
        {
            var tip = Ui(word.Key, null, 0, 0, 400, 80);
            Label(tip, "Text", word.Value);
            Tips.Add(tip.gameObject);
        }
    }

    static void MakeDialog()
    {
        var root = Ui("DialogPopup", null, 0, 0, 1080, 1920);
        var dialog = Ui("Dialog", root, 0, 0, 800, 300);
        root.gameObject.Add<DialogPopup>("contentText", Label(dialog, "Content"), "nextArrow", Go("NextArrow", dialog),
            "nextStep", Go("NextStep", dialog), "dialog", dialog, "btn", Btn(dialog, "NextBtn").gameObject,
            "anim", AddClips(root.gameObject, true, UnityEngine.StandIn.Clips.Create("show", 0.3f, false, (0f, "OnShow")),
                Clip("hide", 0.3f, "OnHide")));
        DialogPopup = root.gameObject;
    }

    static void MakeRows()
    {
        var item = Ui("DecorItem", null, 0, 0, 120, 120);
        var itemUI = item.gameObject.Add<DecorItemUI>("check", Img(item, "Check"), "cost", Label(item, "Cost"), "icon", Img(item, "Icon"));
        var row = Ui("DecoRow", null, 0, 0, 1000, 200);
        var group = Go("UpgradeGroup", row);
        var upgradeBtn = Btn(group.transform, "UpgradeBtn", 400, 0).gameObject;
        upgradeBtn.tag = "tut_step3";
        DecoRow = row.gameObject.Add<DecorationListUI>("gem", Art("Sprites/gem"), "coin", Art("Sprites/coin"), "ad", Art("Sprites/ad"),
            "_decoPrefab", itemUI, "_decoListParent", Ui("Items", row, -100, 0, 700, 150),
            "upgradeInfo", Label(upgradeBtn.transform, "Price"), "upgradeBtn", upgradeBtn,
            "upgradeIcon", Img(upgradeBtn.transform, "Currency", -60, 0, 40, 40), "upgradeGroup", group,
            "check", Img(row, "Check", 400, 0).gameObject);
    }

    static void MakeCells()
    {
        RoleCell = Cell("RoleCell");
        RoleCell.Add<RoleCostumeCell>("animator", RoleCell.AddComponent<Animator>());
        CupCell = Cell("CupCell");
        CupCell.Add<CupCell>("animator", CupCell.AddComponent<Animator>(), "entityParent", CupCell.transform);
        PetCell = Cell("PetCell");
        PetCell.Add<PetCell>("animator", PetCell.AddComponent<Animator>());
    }

    static GameObject Cell(string name)
    {
        return Ui(name, null, 0, 0, 300, 300).gameObject;
    }
}
