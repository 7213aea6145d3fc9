/*
 * Marks a GameObject with a red-point category and lets callers show or hide that object.
 */
using UnityEngine;

public class RedPoint : MonoBehaviour
{
    public enum RedPointType
    {
        box,
        role_cup,
        upgrade,
        role,
        cup,
        pet,
        gem,
    }

    //红点类型
    public RedPointType redPointType;

    public void SetActive(bool active)
    {
        // Deactivating the whole GameObject also hides all its child objects.
        this.gameObject.SetActive(active);
    }
}
