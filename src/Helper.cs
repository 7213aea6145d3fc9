/*
 * Static helpers for Unity-seeded randomness, UI pointer and coordinate checks, tick-based time
 * strings and caller names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public static class Helper
{
    #region 随机
    public static void SetRandomSeed(int seed)
    {
        Random.InitState(seed);
    }

    //不包含max
    public static int RandomRange(int min, int max)
    {
        return Random.Range(min, max);
    }

    public static float RandomRange(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static Vector2 InsideUnitCircle()
    {
        return Random.insideUnitCircle;
    }

    //洗牌
    public static void ListRandom<T>(ref List<T> list)
    {
        // Fisher-Yates shuffle: each index from the end swaps with a random index at or before it;
        // with 3 items, i=2 picks 0..2, then i=1 picks 0..1.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    //从list中随机取n个不重复的
    public static List<T> RandomFromList<T>(List<T> list, int n, System.Random rd)
    {
        List<T> pool = new List<T>(list);
        List<T> result = new List<T>();
        for (int i = 0; i < n; i++)
        {
            // Each pick is removed from a copy, so results never repeat and the input stays
            // unchanged; n larger than the list throws once the copy is empty.
            int index = rd.Next(pool.Count);
            result.Add(pool[index]);
            pool.RemoveAt(index);
        }
        return result;
    }

    //按权重(Item2)随机取Item1
    public static int PickWeightedRandom(IEnumerable<Tuple<int, double>> items, System.Random rd)
    {
        // r falls in [0, total weight); with weights 1 and 3 and r = 2.5, r is not below 1, drops
        // to 1.5, which is below 3, so the second Item1 wins.
        double r = rd.NextDouble() * items.Sum(x => x.Item2);
        foreach (var item in items)
        {
            if (r < item.Item2)
            {
                return item.Item1;
            }
            r -= item.Item2;
        }
        // Covers floating-point rounding letting r run past every weight.
        return items.Last().Item1;
    }
    #endregion

    #region UI
    public static bool IsPointerOverUIObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        return results.Count > 0;
    }

    //世界坐标转到rect的本地坐标
    public static void WorldPoint2RectLocalPoit(Vector3 world, Camera cam, RectTransform rect, out Vector2 local)
    {
        Vector2 screen = RectTransformUtility.WorldToScreenPoint(cam, world);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screen, cam, out local);
    }
    #endregion

    #region 时间
    public static string GetTimeStamp(DateTime time)
    {
        // The stamp is the tick count as a decimal string, which GetTime parses back into a
        // DateTime with equal ticks.
        return time.Ticks.ToString();
    }

    public static DateTime GetTime(string timeStamp)
    {
        return new DateTime(long.Parse(timeStamp));
    }
    #endregion

    public static string GetMethodInfo()
    {
        // Frame 1 is the caller of GetMethodInfo, so its type and name are reported.
        MethodBase method = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();
        return "Method Called:" + method.DeclaringType.FullName + "->" + method.Name;
    }
}
