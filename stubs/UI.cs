// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events) and
// the TextMeshPro texts (TMPro): buttons, toggles, sliders, images and texts that hold their state
// and draw nothing; GraphicRaycaster hit-tests the active UI rects under a screen point; the
// EventSystem sends pointer events to the handlers under the mouse.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy(Func<Object, Object> remap);

        /// <summary>A call on an object inside a copied hierarchy is pointed at that object's copy.</summary>
        internal static T Remap<T>(T call, Func<Object, Object> remap) where T : Delegate =>
            call.Target is Object target && remap(target) != target ? (T)Delegate.CreateDelegate(typeof(T), remap(target), call.Method) : call;
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToList()) c(); }
        internal override UnityEventBase Copy(Func<Object, Object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy.calls.AddRange(calls.Select(c => Remap(c, remap)));
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToList()) c(arg0); }
        internal override UnityEventBase Copy(Func<Object, Object> remap)
        {
            var copy = (UnityEvent<T0>)Activator.CreateInstance(GetType());
            copy.calls.AddRange(calls.Select(c => Remap(c, remap)));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        GameObject hovered, pressed, clicked, dragged;

        void OnEnable() => current = this;

        static GameObject Handler<T>(GameObject target)
        {
            for (Transform t = target?.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject target, Action<T> call)
        {
            if (target == null) return;
            // Every component of type T gets the call, disabled ones too, unlike Unity's
            // ExecuteEvents, which skips behaviours that are not active and enabled.
            foreach (var h in target.GetComponents<T>()) call(h);
        }

        void Update()
        {
            var data = new PointerEventData(this) { position = Input.mousePosition };
            var results = new List<RaycastResult>();
            foreach (var raycaster in FindObjectsOfType<GraphicRaycaster>()) raycaster.Raycast(data, results);
            GameObject top = results.Count > 0 ? results[0].gameObject : null;

            // Enter and exit go only to the nearest object that handles them, not to every
            // ancestor whose hover state changes, as in Unity.
            GameObject hover = Handler<IPointerEnterHandler>(top) ?? Handler<IPointerExitHandler>(top);
            if (hover != hovered)
            {
                Execute<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
                hovered = hover;
                Execute<IPointerEnterHandler>(hovered, h => h.OnPointerEnter(data));
            }
            if (Input.GetMouseButtonDown(0))
            {
                pressed = Handler<IPointerDownHandler>(top);
                clicked = Handler<IPointerClickHandler>(top);
                // There is no drag threshold or OnBeginDrag/OnEndDrag here. OnDrag runs every
                // frame the button stays down after the press, even without movement, unlike
                // Unity.
                dragged = Handler<IDragHandler>(top);
                Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            }
            else if (Input.GetMouseButton(0)) Execute<IDragHandler>(dragged, h => h.OnDrag(data));
            if (Input.GetMouseButtonUp(0))
            {
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                if (clicked != null && Handler<IPointerClickHandler>(top) == clicked)
                    Execute<IPointerClickHandler>(clicked, h => h.OnPointerClick(data));
                pressed = clicked = dragged = null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0;
        public float maxValue = 1;
        [SerializeField] float m_Value;

        public float value
        {
            get => m_Value;
            set
            {
                // Only this setter clamps. Changing minValue or maxValue later leaves m_Value as
                // it is, and wholeNumbers rounding does not exist here, unlike Unity's Slider.
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>The active graphics under the point, topmost (drawn last) first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = GetComponentsInChildren<Graphic>()
                .Where(g => g.enabled && g.raycastTarget && g.rectTransform != null && g.rectTransform.ScreenRect.Contains(eventData.position));
            resultAppendList.AddRange(hits.Reverse().Select(g => new RaycastResult { gameObject = g.gameObject }));
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public int value;
    }
}
