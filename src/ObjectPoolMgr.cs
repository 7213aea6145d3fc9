/*
 * Routes allocation and recycling to per-key ObjectPool components kept in poolDic, creating each
 * pool as a child GameObject with a CommonPool on first request. Pools are keyed either by a
 * prefab's hash code (GameObject overloads) or by a name that is also loaded from Resources under
 * objectsPath (string overloads). Awake sets Instance and registers PoolList entries by prefab
 * name. Recycle finds the pool again from the poolType stamped on the object's AutoObject, so it
 * relies on objects handed out by these pools.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector entry for one pre-registered pool; a maxCount of -1 leaves that pool uncapped.
/// </summary>
[System.Serializable]
public class PreAlloc
{
    [HideInInspector()] public int preAllocCount = 0;
    public GameObject PrefabObject;
    public int maxCount = -1;
}

public class ObjectPoolMgr : MonoBehaviour
{
    /// <summary>
    /// Set by the first ObjectPoolMgr to wake; later ones leave it unchanged but still build their
    /// own pools.
    /// </summary>
    public static ObjectPoolMgr Instance;

    private Dictionary<string, ObjectPool> poolDic = new Dictionary<string, ObjectPool>(); //缓冲池字典
    public string objectsPath = "Prefabs/";
    public List<PreAlloc> PoolList = new List<PreAlloc>();

    void Awake()
    {
        Debug.Log(Helper.GetMethodInfo());
        if (!Instance)
        {
            Instance = this;
        }

        // GetPool by name first loads objectsPath plus that name from Resources, and Init then
        // replaces that prefab with the inspector's PrefabObject; an entry with no PrefabObject
        // throws here.
        for (var i = 0; i < PoolList.Count; i++)
        {
            PreAlloc _aPre = PoolList[i];
            GetPool(_aPre.PrefabObject.name).Init(_aPre.PrefabObject, _aPre.preAllocCount, _aPre.maxCount);
        }
    }


    /// <summary>
    /// 从对象池里取物体
    /// </summary>
    /// <param name="_prefab">where the prefab GameObject is used as the hashtable lookup key</param>
    /// <param name="_p">position of this GameObject</param>
    /// <param name="_r">rotation of this GameObject</param>
    /// <param name="_autoRemove">if this param is true,it means the allocated GameObject should be recycled automatically</param>
    /// <param name="_lifeTime">this parameter should be used on condition that the last one is true</param>
    public GameObject Alloc(GameObject _prefab, Vector3 _p, Quaternion _r, bool _autoRemove = false,
        float _lifeTime = 0f)
    {
        // Parents to the pool's own transform; the overload taking _parent falls back to the pool
        // as well when given null, because ObjectPool.Alloc handles that case.
        var pool = GetPool(_prefab);
        return pool.Alloc(_p, _r, pool.transform, _autoRemove, _lifeTime);
    }

    public GameObject Alloc(GameObject _prefab, Vector3 _p, Quaternion _r, Transform _parent, bool _autoRemove = false,
        float _lifeTime = 0f)
    {
        return GetPool(_prefab).Alloc(_p, _r, _parent, _autoRemove, _lifeTime);
    }

    public GameObject Alloc(string type, Vector3 p, Quaternion r, Transform _parent, bool autoRemove = false,
        float lifeTime = 0f)
    {
        return GetPool(type).Alloc(p, r, _parent, autoRemove, lifeTime);
    }

    public GameObject Alloc(string type, Vector3 p, Quaternion r, bool autoRemove = false, float lifeTime = 0f)
    {
        var pool = GetPool(type);
        return pool.Alloc(p, r, pool.transform, autoRemove, lifeTime);
    }

    public void Recycle(GameObject obj)
    {
        // Objects without an AutoObject are turned away with a warning; a poolType not yet in
        // poolDic makes GetPool create a new, empty pool for it.
        var objInfo = obj.GetComponent<AutoObject>();
        if (!objInfo)
        {
            Debug.LogWarningFormat("The GameObject named {0} can't be recycle,it's not contains component \"ObjectInfo\"", obj.name);
            return;
        }

        ObjectPool objectPool = GetPool(objInfo.poolType);
        objectPool.Recycle(obj);
    }

    //get the object pool
    public ObjectPool GetPool(GameObject _prefab, bool _autoCreate = true)
    {
        // The key is the prefab's hash code as text, so a prefab and its name lead to two separate
        // pools.
        var type = _prefab.GetHashCode().ToString();
        if (poolDic.ContainsKey(type))
        {
            return poolDic[type];
        }

        if (!_autoCreate)
        {
            Debug.LogWarningFormat("Can't find the pool with type '{0}'", type);
            return null;
        }

        ObjectPool op = null;
        var poolType = string.Format("{0}Pool", type);
        GameObject tempObj = new GameObject();
        // The GameObject is named after the prefab for the hierarchy, while the dictionary key
        // stays the hash string.
        tempObj.name = _prefab.name + "Pool";
        tempObj.transform.parent = transform;
        if (!op)
        {
            op = tempObj.AddComponent<CommonPool>();
        }

        // The pool writes this key into each AutoObject it hands out, which is how Recycle gets
        // back here.
        op.poolType = type;
        op.Init(_prefab);

        poolDic.Add(type, op);
        return op;
    }

    //get the object pool
    public ObjectPool GetPool(string type, bool autoCreate = true)
    {
        if (poolDic.ContainsKey(type)) //先从字典里找，没有再根据实例的类型创建
        {
            return poolDic[type];
        }

        if (!autoCreate)
        {
            Debug.LogWarningFormat("Can't find the pool with type '{0}'", type);
            return null;
        }

        ObjectPool op = null;
        var poolType = string.Format("{0}Pool", type);
        GameObject obj = new GameObject();
        obj.name = poolType;
        obj.transform.parent = transform;

        if (!op)
        {
            op = obj.AddComponent<CommonPool>();
        }

        op.poolType = type;

        // For type "Enemy" with the default objectsPath this loads "Prefabs/Enemy"; a missing
        // asset gives a null prefab, and the pool then hands out empty GameObjects.
        GameObject resObj = Resources.Load(string.Format("{0}{1}", objectsPath, type)) as GameObject;

        op.Init(resObj);

        poolDic.Add(type, op);
        return op;
    }

    //remove all loaded objects
    public void RecycleAllObjects()
    {
        Debug.Log("RecycleAllObjects");
        List<string> keys = new List<string>(poolDic.Keys);
        int count = poolDic.Count;
        for (int i = 0; i < count; i++)
        {
            poolDic[keys[i]].RecycleAllObjects();
        }
    }

    //remove a kind of object named by type
    public void Remove(GameObject _prefab)
    {
        // Uses the same hash-code key as GetPool(GameObject), so only pools created from this
        // prefab object are removed.
        string type = _prefab.GetHashCode().ToString();
        Remove(type);
    }

    public void Remove(string type)
    {
        // Looks up without creating a pool, so an unknown type only logs a warning and leaves the
        // dictionary unchanged.
        ObjectPool pool = GetPool(type, false);
        if (pool != null)
        {
            pool.Clear();
            Destroy(pool.gameObject);
        }

        poolDic.Remove(type);
    }


    /// <summary>
    /// Destroys every pool's objects and GameObjects, then empties the dictionary; later requests
    /// create fresh pools.
    /// </summary>
    public void Clear()
    {
        List<string> keys = new List<string>(poolDic.Keys);
        var count = poolDic.Count;
        for (var i = 0; i < count; i++)
        {
            poolDic[keys[i]].Clear();
            Destroy(poolDic[keys[i]].gameObject);
        }

        poolDic.Clear();
    }
}
