// Stand-in for Unity's event system: pointer data, handler interfaces, EventSystem, and PointerInput,
// through which the host and the tests press, hold and drag UI objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public class StandaloneInputModule : BaseInputModule
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem currentField;
        private GameObject selected;

        public static EventSystem current
        {
            get { return currentField != null ? currentField : null; }
            set { currentField = value; }
        }

        public GameObject currentSelectedGameObject { get { return selected != null ? selected : null; } }
        public bool alreadySelecting { get; private set; }

        private void OnEnable() { currentField = this; }
        private void OnDisable() { if (currentField == this) currentField = null; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting || selected == currentSelectedGameObject) return;
            alreadySelecting = true;
            try
            {
                this.selected = selected;
                PointerInput.Send<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally
            {
                alreadySelecting = false;
            }
        }

        // The pointer is over UI while PointerInput holds or drags an object.
        public bool IsPointerOverGameObject() { return PointerInput.over != null; }
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
    }

    // The host's and the tests' pointer: what a finger on the screen would send to a UI object.
    public static class PointerInput
    {
        internal static GameObject over;

        // A pointer at the object's screen position (its world position; UI transforms here are
        // in canvas units, which the stand-in takes as pixels).
        private static PointerEventData Data(GameObject go)
        {
            return new PointerEventData(EventSystem.current)
            {
                position = go != null ? (Vector2)go.transform.position : Vector2.zero
            };
        }

        // Runs the handler on every active component of go that implements T; an exception is
        // logged, as Unity's event system does.
        internal static bool Send<T>(GameObject go, Action<T> handler) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                if (h == null || c == null || (c is Behaviour && !((Behaviour)c).isActiveAndEnabled)) continue;
                any = true;
                try
                {
                    handler(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return any;
        }

        // Enter, down, up, click and exit: a tap on the object.
        public static void Press(GameObject go)
        {
            PointerEventData data = Data(go);
            Down(go, data);
            Up(go, data, true);
        }

        // Enter and down: a finger put on the object and held (the race's gas and brake).
        public static void Down(GameObject go) { Down(go, Data(go)); }

        // Up and exit, without a click: the held finger lifted.
        public static void Up(GameObject go) { Up(go, Data(go), false); }

        // Begin drag, one drag by delta, end drag.
        public static void Drag(GameObject go, Vector2 delta)
        {
            PointerEventData data = Data(go);
            over = go;
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            data.position += delta;
            data.delta = delta;
            Send<IDragHandler>(go, h => h.OnDrag(data));
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            over = null;
        }

        // The finger is on the screen in this frame already (GUIButtonSelect reads the mouse button
        // on enter), and stays from the next frame on through Input.SetKey.
        private static void Finger(bool down)
        {
            Input.HoldNow(KeyCode.Mouse0, down);
        }

        private static void Down(GameObject go, PointerEventData data)
        {
            over = go;
            Finger(true);
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }

        private static void Up(GameObject go, PointerEventData data, bool click)
        {
            Finger(false);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            if (click) Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            // A lifted finger leaves the object, as with touches in Unity.
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            over = null;
        }
    }
}
