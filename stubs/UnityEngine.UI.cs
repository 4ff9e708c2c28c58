// Stand-in for Unity's UI and event system, not Unity's code: only the members that src/ calls,
// and what the host's pointer needs (the selected Selectable, whether one is highlighted).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;
        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour, IPointerEnterHandler
    {
        public static Selectable selected;
        public bool highlighted;
        // Selecting sends OnDeselect to the one selected before.
        public void Select()
        {
            var last = selected;
            selected = this;
            if (last != null && last != this)
                foreach (var h in last.gameObject.GetComponents<IDeselectHandler>()) h.OnDeselect(new BaseEventData());
        }
        public void OnPointerEnter(PointerEventData eventData) => highlighted = true;
        public void OnPointerExit(PointerEventData eventData) => highlighted = false;
    }

    /// <summary>
    /// Unlike Unity's Button, a pointer click never invokes onClick here. Only a direct Invoke
    /// does.
    /// </summary>
    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
