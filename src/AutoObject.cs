/*
 * Pool bookkeeping attached to each pooled object: ObjectPool.Alloc writes poolType, delayTime and
 * autoRemove onto it, and ObjectPoolMgr.Recycle reads poolType to find the pool that takes the
 * object back.
 */
using System.Collections;
using UnityEngine;

public class AutoObject : MonoBehaviour
{


    [HideInInspector()]
    public string poolType; //用于对象池的归类，同一类型的prefab有相同的poolType

    public bool autoRemove = false; //与显示时间有关,autoRemove == true，表示是否需要Recycle
    public bool needRemove = false; //表示是否需要manage类回收;
    public float delayTime = 4f;

    public GameObject shadow;

    private float time = 0;

    void Start()
    {
    }


    private void OnEnable()
    {
        time = 0f;
    }

    void Update()
    {
    }


    IEnumerator Recycle(float t = 0f)
    {
        // Only sets needRemove once the wait is over; returning the object to its pool is done
        // elsewhere.
        yield return new WaitForSeconds(t);
        needRemove = true;
    }

    public void SetShadow(GameObject s)
    {
        shadow = s;
    }


}
