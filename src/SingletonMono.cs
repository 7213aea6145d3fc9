/*
 * Gives MonoBehaviour types a global Instance. The first access, and any access after the cached
 * object is destroyed, searches the scene for a T. If none exists, it creates a new GameObject
 * named after the type and adds a T to it.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;
    private static bool m_ShuttingDown = false;
    private static object m_Lock = new object();
    public static T Instance
    {
        get
        {
            // When m_ShuttingDown is set, Instance logs a warning and returns null instead of
            // searching.
            if (m_ShuttingDown)
            {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed. Returning null.");
                return null;
            }

            lock (m_Lock)
            {
                if (m_Instance == null)
                {
                    m_Instance = (T)FindObjectOfType(typeof(T));

                    if (m_Instance == null)
                    {

                        var singletonObject = new GameObject();
                        m_Instance = singletonObject.AddComponent<T>();
                        singletonObject.name = typeof(T).ToString() + " (Singleton)";
                        Debug.Log("SingletonMono Init:" + singletonObject.name);
                    }
                }

                return m_Instance;
            }
        }
    }
    private void OnDisable()
    {
        Debug.Log("SingletonMono Distable:" + gameObject.name);
    }

}
