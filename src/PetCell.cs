/*
 * Scroll cell that shows one pet. The first content update instantiates every pet's UI prefab
 * under this cell, and after that only the instance matching the item's index stays active. The
 * scroll position scrubs a frozen animator state.
 */
using System;
using System.Collections.Generic;
using FancyScrollView;
using UnityEngine;
using Random = UnityEngine.Random;

public class PetCell : FancyScrollViewCell<PetConfig>
{
    [SerializeField] private Animator animator = default;
    private float currentPosition =0;
    private bool initialized;
    /// <summary>
    /// One instance per PetSets entry in list order, so an index from PetSets.GetIndexOf selects
    /// the matching object.
    /// </summary>
    private List<GameObject> pets;

    public static readonly int Scroll = Animator.StringToHash("pet");

    void init()
    {
        pets = new List<GameObject>();
        for (int i = 0; i < PetSets.Instance.petSets.Count; i++)
        {
            var petObj = Instantiate(PetSets.Instance.petSets[i].uiPrefab,transform);
           
            pets.Add(petObj);
        }
    }

    public override void UpdateContent(PetConfig itemData)
    {
        // The instances are created lazily on the first content update, not on enable.
        if (!initialized)
        {
            init();
            initialized = true;
        }
        int i = PetSets.Instance.GetIndexOf(itemData.Id);
        for (int j = 0; j < pets.Count; j++)
        {
            pets[j].SetActive(i ==j);
        }

    }

    public override void UpdatePosition(float position)
    {
        currentPosition = position;
        // Plays the pet state at normalized time equal to the scroll position; speed 0 freezes it
        // at that pose.
        animator.Play(Scroll, -1, position);
        animator.speed = 0;
    }
    
    /// <summary>
    /// Reapplies the last stored position when the cell is enabled again, restoring its frozen
    /// pose.
    /// </summary>
    void OnEnable() 
        => UpdatePosition(currentPosition); 
}
