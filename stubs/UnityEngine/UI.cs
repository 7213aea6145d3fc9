// Stand-in for Unity UI: UnityEngine.Events (UnityAction, UnityEvent), UnityEngine.UI (Graphic,
// Text, Image, Button, Slider, GraphicRaycaster), UnityEngine.CanvasGroup and
// UnityEngine.EventSystems (UIBehaviour, EventSystem, PointerEventData, RaycastResult). There is
// no layout or rendering: RaycastAll hits the rectangles of the raycast targets.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        /// <summary>
        /// Only listeners added at run time are called here; Unity's UnityEvent also calls
        /// persistent listeners set up in the Inspector, which this stub cannot hold.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        [SerializeField] bool m_Interactable = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Math.Clamp(value, 0, 1);
        }

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        // The active Graphics with raycastTarget under the pointer whose nearest GraphicRaycaster, on
        // the object or above it, is enabled; later in the hierarchy is drawn on top and comes first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in Engine.LiveObjects)
                if (go.activeInHierarchy && go.GetComponent<Graphic>() is Graphic g && g.enabled && g.raycastTarget
                    && Raycasting(go.transform) && Hit((RectTransform)go.transform, eventData.position))
                    raycastResults.Insert(0, new RaycastResult { gameObject = go });
        }

        static bool Raycasting(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.GetComponent<GraphicRaycaster>() is GraphicRaycaster r) return r.enabled;
            return false;
        }

        static bool Hit(RectTransform rect, Vector2 screen)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screen, Camera.main, out Vector2 local);
            Rect r = rect.rect;
            return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, while Unity keeps it on the event
        /// data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        // Without a material of its own a Graphic uses the shared default UI material.
        public Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial ??= new Material("Default UI Material");
            set => m_Material = value;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Math.Clamp(value, 0, 1);
        }

        // Blank placeholder sprites have no pixel size, so the size stays as it is.
        public void SetNativeSize()
        {
        }
    }

    public class Button : UIBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }
    }

    public class Slider : UIBehaviour
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;

        public float value
        {
            get => m_Value;
            // This stub only clamps; Unity's Slider also rounds when wholeNumbers is set and
            // raises onValueChanged when the value changes.
            set => m_Value = Math.Clamp(value, m_MinValue, m_MaxValue);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
