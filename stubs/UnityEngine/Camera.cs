// Stand-in for UnityEngine.Camera (orthographic, looking along +z without rotation; Camera.main
// is the enabled camera on an active object tagged MainCamera) and RectTransformUtility
// (screen <-> world <-> a RectTransform's local space; a null camera means screen = world).
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5;

        public bool orthographic
        {
            get => m_Orthographic;
            set => m_Orthographic = value;
        }

        public float orthographicSize
        {
            get => m_OrthographicSize;
            set => m_OrthographicSize = value;
        }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects)
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled)
                        return c;
                return null;
            }
        }

        float PixelsPerUnit => Screen.height / (2 * m_OrthographicSize);

        /// <summary>
        /// Always maps as an orthographic view looking along +z across the whole screen, ignoring
        /// the camera's rotation and the orthographic flag; Unity projects in perspective when
        /// orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) / PixelsPerUnit,
                p.y + (position.y - Screen.height / 2f) / PixelsPerUnit, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - p.x) * PixelsPerUnit,
                Screen.height / 2f + (position.y - p.y) * PixelsPerUnit, position.z - p.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            world.z = rect.position.z;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
