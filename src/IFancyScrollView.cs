/*
 * Base component tagging a view as Role, Cup or Pet, with overridable jump.
 */
using UnityEngine;

public class IFancyScrollView : MonoBehaviour
{
    public enum ViewType
    {
        Role,
        Cup,
        Pet
    }

    public ViewType viewType;

	public virtual void Jump2RecentUse(){}
}
