// Stand-in for UnityEngine.Object: Unity's null semantics (a destroyed object equals null and is
// false), name, instance id, Instantiate (deep copy of a GameObject tree, see Serialization.cs),
// Destroy (at the end of the frame), DontDestroyOnLoad and FindObjectOfType.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        /// <summary>
        /// Ids count up from 1 in order of construction, for every object alike. Unity gives
        /// objects made at run time negative ids.
        /// </summary>
        readonly int instanceId = ++lastId;
        string m_Name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : m_Name;
            set
            {
                if (this is Component c) c.gameObject.name = value;
                else m_Name = value;
            }
        }

        public int GetInstanceID() => instanceId;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        static bool Compare(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }

        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Compare(a, b);
        public static bool operator !=(Object a, Object b) => !Compare(a, b);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return Compare(this, (Object)other);
        }

        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, true, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else
                go.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            var found = Engine.FindObjectsOfType(type, false, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Engine.FindObjectsOfType(typeof(T), includeInactive, false).ConvertAll(c => (T)(Object)c).ToArray();
        }
    }
}
