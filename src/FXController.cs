/*
 * Plays pooled effects: Show allocates one from ObjectPoolMgr at a position, starts any
 * ParticleSystem on it, tracks it in a list and starts a coroutine that returns it to the pool
 * after lifeTime seconds. KillAllEffect stops those coroutines and recycles every tracked effect
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effects come from ObjectPoolMgr by name ("Prefabs/" + name) and go back to the pool after
/// lifeTime.
/// </summary>
public class FXController : MonoBehaviour
{
    public static FXController Instance;

    [SerializeField] float lifeTime = 1f;
    List<GameObject> effects = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public void Show(string effectName, Vector3 worldPos)
    {
        GameObject fx = ObjectPoolMgr.Instance.Alloc(effectName, worldPos, Quaternion.identity);
        ParticleSystem particle = fx.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }
        effects.Add(fx);
        StartCoroutine(recycle(fx));
    }

    IEnumerator recycle(GameObject fx)
    {
        yield return new WaitForSeconds(lifeTime);
        effects.Remove(fx);
        ObjectPoolMgr.Instance.Recycle(fx);
    }

    public void KillAllEffect()
    {
        // Stopping the coroutines first keeps them from recycling an effect a second time.
        StopAllCoroutines();
        for (int i = 0; i < effects.Count; i++)
        {
            ObjectPoolMgr.Instance.Recycle(effects[i]);
        }
        effects.Clear();
    }
}
