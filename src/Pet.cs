/*
 * Sets the sprite's sortingOrder when a SpriteRenderer is present; otherwise Init does nothing.
 */
using UnityEngine;

public class Pet : MonoBehaviour
{
    public void Init(int sortingOrder)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = sortingOrder;
        }
    }
}
