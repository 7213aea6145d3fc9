using UnityEngine;
using Spine.Unity;

/// <summary>
/// Plays the named Spine animation once on track 0 each time the object is enabled.
/// </summary>
public class TextShow : MonoBehaviour
{
    SkeletonGraphic Animate;
    [SerializeField]
    string AnimateName;

    void OnEnable()
    {
        // The SkeletonGraphic is looked up lazily on first enable, so the component must sit on
        // the same GameObject.
        if (Animate == null)
        {
            Animate = GetComponent<SkeletonGraphic>();
        }
        Animate.AnimationState.SetAnimation(0, AnimateName, false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
