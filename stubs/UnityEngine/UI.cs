// Stand-in for Unity (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the UI
// components, UnityEvent with the persistent calls a layout writes, and the pointer interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call a layout stores: a component, a method, and one fixed argument.</summary>
    public class PersistentCall
    {
        public Object target;
        public MethodInfo method;
        public object argument;
    }

    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] private protected List<Delegate> listeners = new List<Delegate>();

        public void AddPersistentCall(PersistentCall call) => persistent.Add(call);

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => new PersistentCall
            {
                target = (Object)Engine.CopyValue(p.target, map),
                method = p.method,
                argument = Engine.CopyValue(p.argument, map)
            }).ToList();
            return copy;
        }

        private protected void InvokeAll(object eventArgument, bool hasArgument)
        {
            foreach (PersistentCall call in persistent.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                object[] args = call.method.GetParameters().Length == 0 ? null
                    : new[] { call.argument ?? Type.Missing };
                try
                {
                    call.method.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            foreach (Delegate d in listeners.ToArray())
            {
                d.DynamicInvoke(hasArgument ? new[] { eventArgument } : null);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => InvokeAll(null, false);
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0, true);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            currentInputModule = eventSystem;
        }

        /// <summary>
        /// Holds the EventSystem given to the constructor; Unity's currentInputModule gives the
        /// event system's current input module instead.
        /// </summary>
        public EventSystem currentInputModule { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Pointer input from the host lands only while one of these is active.</summary>
    public class EventSystem : UIBehaviour
    {
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Unity's EventTrigger keeps a list of entries, each keyed by an event type; this stub has
        /// one event field per pointer event instead.
        /// </summary>
        public UnityEngine.Events.UnityEvent<BaseEventData> PointerEnter = new UnityEngine.Events.UnityEvent<BaseEventData>();
        public UnityEngine.Events.UnityEvent<BaseEventData> PointerExit = new UnityEngine.Events.UnityEvent<BaseEventData>();
        public UnityEngine.Events.UnityEvent<BaseEventData> PointerClick = new UnityEngine.Events.UnityEvent<BaseEventData>();

        public virtual void OnPointerEnter(PointerEventData eventData) => PointerEnter.Invoke(eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => PointerExit.Invoke(eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => PointerClick.Invoke(eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;

        /// <summary>Nothing is drawn, so there is nothing to size.</summary>
        public void SetNativeSize()
        {
        }
    }

    public class Selectable : UIBehaviour
    {
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only IsActive is checked; Unity's Button also requires the left mouse button and the
            // button to be interactable.
            if (IsActive())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Flips the value even when the toggle is inactive; Unity toggles on click only while it
        /// is active and interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float m_Value;

        public float value
        {
            get => m_Value;
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// This is a plain field, so setting it moves nothing; in Unity it is a property that
        /// scrolls the content.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
    }
}
