// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the components keep their values; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> ls = new List<Delegate>();
        internal UnityEventBase Copy(Func<Delegate, Delegate> f)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.ls = ls.Select(f).ToList();
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => ls.Add(call);
        public void Invoke() { foreach (UnityAction a in ls.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => ls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in ls.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position, delta, scrollDelta;
    }

    /// <summary>
    /// These interfaces declare no methods here, unlike Unity's, where each requires its handler,
    /// such as OnPointerDown.
    /// </summary>
    public interface IPointerDownHandler { }
    public interface IPointerUpHandler { }
    public interface IPointerClickHandler { }
    public interface IBeginDragHandler { }
    public interface IDragHandler { }
    public interface IEndDragHandler { }
    public interface IScrollHandler { }
}

namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : UIBehaviour
    {
        static Material defaultMaterial;
        Material m;
        public Color color = Color.white;
        public virtual Material material { get => m ?? (defaultMaterial ??= new Material(Shader.Find("default UI"))); set => m = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Only the flag counts here; Unity also refuses interaction when a parent CanvasGroup
        /// disallows it.
        /// </summary>
        public bool IsInteractable() => interactable;
    }

    // A click (OnPointerClick, as the event system sends it) runs onClick while active and interactable.
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// The pointer button is not checked here, unlike Unity, which runs onClick for a left
        /// click only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    // The keyboard (here the start) sets text, then raises onEndEdit with it.
    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class Scrollbar : Selectable { }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public Scrollbar horizontalScrollbar;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
        public Vector2 normalizedPosition { set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
    }

    // Nothing is drawn here, so nothing is clipped.
    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
        public void AddClippable(MaskableGraphic clippable) { }
        public void RemoveClippable(MaskableGraphic clippable) { }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize = new Vector2(100, 100), spacing;
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth;
    }

    // Layout is not computed here: every rect keeps the size and place that was set.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
