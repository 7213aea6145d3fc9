/*
 * Keeps inactive instances of one prefab in a queue and hands them out on demand, instantiating
 * only when the queue is empty. Alloc reuses or creates an object, gives it an AutoObject stamped
 * with this pool's poolType and lifetime settings, places and activates it, and tracks it in
 * activatedObjects. Recycle deactivates it, puts it back under the pool and queues it, or destroys
 * it once a positive cap is reached. Init sets the prefab; without one, Alloc hands out empty
 * GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;


public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// A value of zero or below means no cap; Recycle caps the queue only when this is positive.
    /// </summary>
    private int MaxObjectCount = -1;
    private Queue<GameObject> GameObjectQueue = new Queue<GameObject>();
    private List<AutoObject> activatedObjects = new List<AutoObject>();

    private GameObject prefabObject;
    bool isInited = false;

    private int freeObjCount = 0;

	//表明这是哪一类物体的缓冲池，见ObjectPoolMgr
    public string poolType;

   

    /// <param name="prefab">缓冲池里的Prefab</param> 
	/// <param name="preAllocCount">预Alloc的物体数</param> 
	/// <param name="maxCount">缓冲池里最大的物体数</param> 
	public bool Init(GameObject prefab, int preAllocCount = 0, int maxCount = -1)
    {
        // Can be called again to change the prefab and cap; objects already queued from an earlier
        // prefab stay in the queue.
        isInited = true;
        prefabObject = prefab;
        MaxObjectCount = maxCount;
        return isInited;
    }


    /// <param name="p">物体的初始位置</param>
    /// <param name="r">物体初始的方向</param>
    /// <param name="_parent"></param>
    /// <param name="autoRemove">表示是否是在某个时间后，自己回收</param>
    /// <param name="lifeTime">必须在autoRemove为真时才生效，表示这一段时间后会自动回收</param> 
    public virtual GameObject Alloc(Vector3 p, Quaternion r, Transform _parent, bool autoRemove, float lifeTime)
    {
        GameObject obj = null;
        //如果缓冲池里还有物体，就从缓冲池取
        if (GameObjectQueue.Count > 0)
        {
            obj = GameObjectQueue.Dequeue();
        }
        else
        {
            // Without a prefab the pool still returns an object, an empty GameObject, after
            // logging a warning.
            if (prefabObject == null)
            {
                Debug.LogWarningFormat("The Prefab is NULL in pool named {0}", poolType);
                obj = new GameObject();
            }
            else
            {
                obj = Instantiate(prefabObject, p, r);
            }
            // New objects start under the pool and inactive, so the steps below treat new and
            // reused objects alike.
            obj.transform.parent = transform;
            obj.SetActive(false);
        }

        // The component is added when missing, so ObjectPoolMgr.Recycle can later find this pool
        // through poolType.
        var autoObj = obj.GetComponent<AutoObject>();
        if (!autoObj)
        {
            autoObj = obj.AddComponent<AutoObject>();
        }

        autoObj.poolType = poolType;
        autoObj.delayTime = lifeTime;
        autoObj.autoRemove = autoRemove;
        if (_parent == null)
        {
            obj.transform.SetParent(transform);
        }
        else
        {
            obj.transform.SetParent(_parent);
        }

        obj.transform.position = p;
        obj.transform.rotation = r;
        // Activation comes after placement, so the object's OnEnable (AutoObject resets its timer
        // there) runs with its final position and parent.
        obj.SetActive(true);
        activatedObjects.Add(autoObj);
        return obj;
    }

    /// <param name="recycleObj">回收的物体</param>
    public virtual void Recycle(GameObject recycleObj)
    {
        // An object already in the queue is left as it is, which stops it from being queued twice;
        // Contains scans the whole queue.
        if (GameObjectQueue.Contains(recycleObj))
        {
            Debug.LogWarningFormat("The pool named {0} have contains the object ,name:{1}",poolType,recycleObj.name);
            return;
        }

        recycleObj.SetActive(false);
        recycleObj.transform.parent = transform;   
        activatedObjects.Remove(recycleObj.GetComponent<AutoObject>());
        //如果设置了缓存池的大小，且缓存池已经满了，则直接释放该物体
        //否则，将该物体添加到缓冲池里

        if (MaxObjectCount > 0)
        {
            if (GameObjectQueue.Count < MaxObjectCount)
            {
                GameObjectQueue.Enqueue(recycleObj);
            }
            else
            {
                Destroy(recycleObj);
            }
        }
        else
        {
            GameObjectQueue.Enqueue(recycleObj);
        }
    }

    public void RecycleAllObjects()
    {
        // Runs backwards because Recycle removes each entry from activatedObjects during the loop.
        for (var i = activatedObjects.Count - 1; i >= 0; i--)
        {
            Recycle(activatedObjects[i].gameObject);
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes to it alter what RecycleAllObjects and Clear
    /// act on.
    /// </summary>
    public List<AutoObject> GetActivatedObjects()
    {
        return activatedObjects;
    }

    public void Clear()
    {
        for (var i = activatedObjects.Count - 1; i >= 0; i--)
        {
            Destroy(activatedObjects[i].gameObject);
        }

        // The count is read first because each Dequeue shrinks the queue.
        var queuedCount = GameObjectQueue.Count;
        for (var i = 0; i < queuedCount; i++)
        {
            Destroy(GameObjectQueue.Dequeue());
        }

        activatedObjects.Clear();
        GameObjectQueue.Clear();
    }
}
