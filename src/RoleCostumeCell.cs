/*
 * Scroll cell that shows one role costume. The first content update instantiates every role's UI
 * prefab, starts its idle animation and then keeps only the instance for the item's index active.
 * The scroll position scrubs a frozen animator state.
 */
using System.Collections.Generic;
using FancyScrollView;
using UnityEngine;

public class RoleCostumeCell : FancyScrollViewCell<RoleConfig>
{
    [SerializeField] private Animator animator = default;
    private List<GameObject> roles;
    private bool initialized;
    private float currentPosition =0;

    public static readonly int Scroll = Animator.StringToHash("RoleCostume");

    void init()
    {
        roles = new List<GameObject>();
        for (int i = 0; i < RoleSets.Instance.data.Count; i++)
        {
            var roleObj = Instantiate(RoleSets.Instance.data[i].uiPrefab,transform);
            // Each instance starts its Idle_1 UI animation once at creation, passing true.
            roleObj.GetComponent<Role>().PlayUIAnim("Idle_1",true);
            roles.Add(roleObj);
        }
    }

    public override void UpdateContent(RoleConfig itemData)
    {
        if (!initialized)
        {
            init();
            initialized = true;
        }
        // Instances follow RoleSets.data order, so the index from GetIndexOf picks the matching
        // object.
        int i = RoleSets.Instance.GetIndexOf(itemData.Id);
        for (int j = 0; j < roles.Count; j++)
        {
            roles[j].SetActive(i ==j);
        }

    }

    public override void UpdatePosition(float position)
    {
        currentPosition = position;
        // Normalized time equals the scroll position, and speed 0 freezes the pose there.
        animator.Play(Scroll, -1, position);
        animator.speed = 0;
    }
    
    /// <summary>
    /// Restores the last stored pose when the cell is enabled again.
    /// </summary>
    void OnEnable() 
        => UpdatePosition(currentPosition); 
}
