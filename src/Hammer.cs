using UnityEngine;

/// <summary>
/// Scene singleton; the last one to Awake becomes Instance.
/// </summary>
public class Hammer : MonoBehaviour
{
    Animation anim;
    public static Hammer Instance;
    private System.Action onHit;

    private void Awake()
    {
        anim = GetComponent<Animation>();
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void Active()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        // Registers for SwitchProps each time, so CancelTool can hide it. CancelTool removes all
        // listeners after firing, and so does the end of a strike, which keeps the registrations
        // from piling up.
        GameEventCenter.AddListener(Event_Type.SwitchProps, hideHammer);
        anim.Play("HammerIdle");
    }

    public void Play(System.Action breakBlock)
    {
        onHit = breakBlock;
        anim.Play("Hammer");
    }

    /// <summary>
    /// Called from an animation event at the end of the hit. It invokes the stored block-break
    /// callback, then hides the hammer.
    /// </summary>
    public void OnEnd()
    {
        onHit?.Invoke();
        hideHammer();
    }

    private void hideHammer()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void UpdatePos(Vector2 pos)
    {
        transform.position = pos;
    }
}
