// Stands in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the controls keep
// their state and their UnityEvents; the host taps a control through OnPointerClick, as the event system would.
// The editor's wiring of a prefab's events (UnityEditor.Events) is there for the host, which makes the prefabs.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() { calls.Clear(); }

        public string GetPersistentMethodName(int index)
        {
            // Counts every listener, AddListener ones included; Unity's index covers only
            // persistent listeners.
            Delegate d = calls[index];
            return (d.Target is IntCall ? ((IntCall)d.Target).call : d).Method.Name;
        }
    }

    // a call with the int argument that the wiring gave it
    internal sealed class IntCall
    {
        internal readonly UnityAction<int> call;
        internal readonly int argument;

        internal IntCall(UnityAction<int> call, int argument) { this.call = call; this.argument = argument; }

        internal void Invoke() { call(argument); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
        {
            unityEvent.calls.Add((UnityAction)new IntCall(call, argument).Invoke);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color tint = Color.white;

        public virtual Color color { get { return tint; } set { tint = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string content = "";

        public virtual string text { get { return content; } set { content = value ?? ""; } }

    }

    public class Image : MaskableGraphic
    {
        float fill = 1;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Math.Max(0, Math.Min(1, value)); } }

        public override void SetNativeSize()
        {
            // Uses the whole texture's size and ignores overrideSprite; Unity's Image uses the
            // active sprite's rect over pixelsPerUnit.
            if (sprite != null && sprite.texture != null) rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        Graphic target;
        bool canInteract = true;

        public bool interactable { get { return canInteract; } set { canInteract = value; } }

        // a placeholder control carries the Image the absent prefab gave it
        public Graphic targetGraphic
        {
            get { if (target == null && gameObject.placeholder) target = GetComponent<Image>(); return target; }
            set { target = value; }
        }

        public Image image { get { return targetGraphic as Image; } set { target = value; } }

    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button clicks; Unity's Button answers only the
            // left one.
            if (IsActive() && interactable) Engine.Guard(clicked.Invoke);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get; set; }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (on && group != null) group.SwitchOffOthers(this);
                onValueChanged.Invoke(on);
            }
        }

        // a tap switches it, unless it is its group's one toggle on
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // With no allowSwitchOff here, a grouped toggle that is on never switches off by a
            // tap; Unity allows it when allowSwitchOff is set.
            if (IsActive() && interactable && !(on && group != null)) Engine.Guard(() => isOn = !isOn);
        }
    }

    // the toggles under it that name it as their group: one of them is on at a time
    public class ToggleGroup : UIBehaviour
    {
        internal void SwitchOffOthers(Toggle on)
        {
            List<Component> toggles = new List<Component>();
            Engine.CollectIn(go, typeof(Toggle), true, false, toggles);
            foreach (Toggle t in toggles) if (t != on && t.group == this) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        string content = "";
        SubmitEvent endEdit = new SubmitEvent();
        OnChangeEvent changed = new OnChangeEvent();

        public SubmitEvent onEndEdit { get { return endEdit; } set { endEdit = value; } }
        public OnChangeEvent onValueChanged { get { return changed; } set { changed = value; } }

        public string text
        {
            get { return content; }
            set { string v = value ?? ""; if (content == v) return; content = v; changed.Invoke(v); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float current;
        SliderEvent changed = new SliderEvent();

        public SliderEvent onValueChanged { get { return changed; } set { changed = value; } }

        public float value
        {
            get { return current; }
            // Not clamped, unlike Unity's Slider, which keeps the value between minValue and
            // maxValue.
            set { if (current == value) return; current = value; changed.Invoke(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 position = new Vector2(0, 1);
        ScrollRectEvent changed = new ScrollRectEvent();

        public bool horizontal { get; set; }
        public bool vertical { get; set; }
        public ScrollRectEvent onValueChanged { get { return changed; } set { changed = value; } }

        public ScrollRect() { horizontal = true; vertical = true; }

        public Vector2 normalizedPosition
        {
            get { return position; }
            set { if (position == value) return; position = value; changed.Invoke(value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }
    }
}
