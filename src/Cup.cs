/*
 * Conveyor cup: Init tints its color sprite and stores the break level that Sale prices by.
 */
using DG.Tweening;
using UnityEngine;

public class Cup : MonoBehaviour
{
    [HideInInspector]
    public BreakLevel Level;
    [SerializeField]
    private SpriteRenderer ColorSprite;
    [HideInInspector]
    public Sequence Animate;
    
    public float YOffset;

    public void Init(BreakLevel _level, Color _color)
    {
        ColorSprite.color = _color;
        Level = _level;
    }
}
