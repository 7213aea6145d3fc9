/*
 * Lazy singleton base for assets. The first Instance access loads the Resources asset named after
 * T, so that asset must exist there. It then invokes the instance's Init method by reflection,
 * which lets subclasses such as GameConfig override Init to prepare their data.
 */
using UnityEngine;

public class ScriptableSingleton<T> : ScriptableObject where T : UnityEngine.Object
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<T>(typeof(T).Name);

                System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
                _instance.GetType().GetMethod("Init", flag).MakeGenericMethod(typeof(ScriptableSingleton<T>)).Invoke(_instance, null);
            }
            return _instance;
        }
    }

    public virtual void Init<T>()
    {
        Debug.Log("Init");
    }
}
