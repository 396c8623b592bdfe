// Stand-in written for this project: the engine's event types (UnityEngine.Events) and the UI
// event system (UnityEngine.EventSystems), reduced to what the game's scripts and the start call.
// Listeners are real (AddListener/Invoke work); there is no input module or raycasting: the
// start tells the EventSystem what the pointer is over.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listener storage shared by the event types. Runtime listeners (AddListener) belong to the
    /// component that owns the event: like the engine, a copy made by Instantiate starts without
    /// them. Persistent listeners (what the engine's inspector would wire, added here with
    /// AddPersistentListener) are carried into copies.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        // Stand-in: the component that this event instance belongs to (see UnityEventBase.Claim).
        internal object owner;
        readonly List<Delegate> persistentCalls = new List<Delegate>();
        readonly List<Delegate> runtimeCalls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) runtimeCalls.Add(call);
        }

        protected void AddPersistentCall(Delegate call)
        {
            if (call != null) persistentCalls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            int index = runtimeCalls.IndexOf(call);
            if (index >= 0) runtimeCalls.RemoveAt(index);
        }

        /// <summary>Removes the listeners added with AddListener; persistent ones stay, as in the engine.</summary>
        public void RemoveAllListeners()
        {
            runtimeCalls.Clear();
        }

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        /// <summary>Persistent listeners first, then runtime ones; a listener added during the call waits for the next one.</summary>
        protected List<Delegate> PrepareCalls()
        {
            var calls = new List<Delegate>(persistentCalls.Count + runtimeCalls.Count);
            calls.AddRange(persistentCalls);
            calls.AddRange(runtimeCalls);
            return calls;
        }

        /// <summary>
        /// Returns the event stored in <paramref name="field"/> for <paramref name="component"/>.
        /// A field copied from another component (Instantiate copies fields) still holds that
        /// component's event; it is then replaced by a fresh event with the persistent listeners.
        /// </summary>
        internal static T Claim<T>(ref T field, object component) where T : UnityEventBase, new()
        {
            if (field == null)
            {
                field = new T();
                field.owner = component;
            }
            else if (field.owner == null)
            {
                field.owner = component;
            }
            else if (!ReferenceEquals(field.owner, component))
            {
                var fresh = new T();
                fresh.persistentCalls.AddRange(field.persistentCalls);
                fresh.owner = component;
                field = fresh;
            }
            return field;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        /// <summary>Stand-in for wiring done in the engine's inspector: kept by copies made with Instantiate.</summary>
        public void AddPersistentListener(UnityAction call) { AddPersistentCall(call); }

        public void Invoke()
        {
            foreach (Delegate call in PrepareCalls())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        /// <summary>Stand-in for wiring done in the engine's inspector: kept by copies made with Instantiate.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistentCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareCalls())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual void Use() { m_Used = true; }

        public virtual bool used { get { return m_Used; } }

        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            button = InputButton.Left;
            clickCount = 1;
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; }
    }

    /// <summary>
    /// Holds the selected object and, as a stand-in for the engine's UI raycast, the object the
    /// pointer is over (set by the start through <see cref="pointerOverObject"/>).
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        GameObject m_CurrentSelected;

        /// <summary>
        /// Stand-in: the object under the pointer as the start's driver sets it (null when the
        /// pointer is over nothing). IsPointerOverGameObject reports whether it is a UI object.
        /// </summary>
        public GameObject pointerOverObject;

        /// <summary>The active event system: the last one enabled, else any in the scene.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null || !s_Current.isActiveAndEnabled)
                {
                    EventSystem found = FindObjectOfType<EventSystem>();
                    if (found != null) s_Current = found;
                }
                return s_Current == null ? null : s_Current;
            }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected == null ? null : m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            GameObject previous = currentSelectedGameObject;
            if (ReferenceEquals(previous, selected)) return;
            if (previous != null)
            {
                var field = previous.GetComponent<UnityEngine.UI.InputField>();
                if (field != null) field.DeactivateInputField();
            }
            m_CurrentSelected = selected;
            if (selected != null)
            {
                var field = selected.GetComponent<UnityEngine.UI.InputField>();
                if (field != null) field.ActivateInputField();
            }
        }

        /// <summary>True when the pointer is over an active UI object (one with a Graphic or a Selectable).</summary>
        public bool IsPointerOverGameObject()
        {
            GameObject over = pointerOverObject;
            if (over == null || !over.activeInHierarchy) return false;
            var graphic = over.GetComponent<UnityEngine.UI.Graphic>();
            if (graphic != null && graphic.raycastTarget) return true;
            return over.GetComponent<UnityEngine.UI.Selectable>() != null;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return IsPointerOverGameObject();
        }

        void OnEnable()
        {
            s_Current = this;
        }

        void OnDisable()
        {
            if (ReferenceEquals(s_Current, this)) s_Current = null;
        }
    }
}
