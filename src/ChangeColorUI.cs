/*
 * Colour picker for the colour-change prop. UpdateBrushPos places the brush and the picker next to
 * the clicked block and hides that block's own colour. OnClickColor passes the chosen colour to
 * PopstarLogic and closes the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChangeColorUI : Panel
{
    [SerializeField] GameObject[] colorBlock;
    Dictionary<BlockColor, GameObject> colorBlockDic;
    [SerializeField] Brush brush;
    [SerializeField] Transform colors;
    [SerializeField] RectTransform container;
    void Init()
    {
        // Keys each block by its sibling index cast to BlockColor, so the hierarchy order must
        // match the enum order. Two blocks with the same index would make ToDictionary throw.
        colorBlockDic = colorBlock.ToDictionary(k => (BlockColor)k.transform.GetSiblingIndex(), v => v);
    }

    void Start()
    {
        Init();
    }

    public void OnClickColor(int colorId)
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        BlockColor change2Color = (BlockColor)colorId;
        PopstarLogic.Instance.ChangeColor(change2Color);
        UIController.Instance.DisableScene(Panel_ID.UI_ChangeColor);
    }

    public void UpdateBrushPos(Vector2 pos, BlockColor clicked, int column)
    {
        brush.Init(pos);

        // Hides the option for the clicked block's current colour and shows all the others.
        for (int i = 0; i < colorBlockDic.Count; i++)
        {
            if (colorBlockDic.ElementAt(i).Key == clicked)
            {
                colorBlockDic.ElementAt(i).Value.SetActive(false);
            }
            else
            {
                colorBlockDic.ElementAt(i).Value.SetActive(true);
            }
        }

        // Columns 0 to 3 mirror both transforms horizontally with x scale -1, and column 4 and
        // above use normal scale. The world position is then converted into the container parent's
        // local space.
        if (column < 4)
        {
            container.localScale = new Vector3(-1, 1, 1);
            colors.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            container.localScale = Vector3.one;
            colors.localScale = Vector3.one;
        }

        Helper.WorldPoint2RectLocalPoit(pos, Camera.main, container.parent.GetComponent<RectTransform>(), out Vector2 loccalpos);
        container.localPosition = loccalpos;
    }

    public void OnClickCancel()
    {

    }

    void OnDisable()
    {
        if (brush != null)
        {
            brush.Hide();
        }
    }
}
