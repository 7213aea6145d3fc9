/*
 * The ObjectPool component that ObjectPoolMgr.GetPool adds to each pool it creates.
 */
using UnityEngine;

//公用物体缓冲池
public class CommonPool : ObjectPool
{
    void Start()
    {
    }
}
