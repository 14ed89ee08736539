// Stand-in for Unity's engine (UnityEngine.UI): Graphic, Image, Text, and the Selectables (Button, Toggle, Slider) with their state transitions.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color colorValue = Color.white;
        public Material material;

        public virtual Color color
        {
            get => colorValue;
            set => colorValue = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite overrideSpriteValue;
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>The sprite shown: the override when set, else sprite.</summary>
        public Sprite overrideSprite
        {
            get => overrideSpriteValue != null ? overrideSpriteValue : sprite;
            set => overrideSpriteValue = value;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string textValue = "";
        public int fontSize = 14;

        public virtual string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }
    }

    /// <summary>
    /// interactable drives DoStateTransition (Disabled or Normal) once the component is enabled;
    /// OnEnable applies the current state at once.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] bool interactableValue = true;

        public bool interactable
        {
            get => interactableValue;
            set
            {
                if (interactableValue == value) return;
                interactableValue = value;
                if (enableSent) DoStateTransition(currentSelectionState, false);
            }
        }

        public virtual bool IsInteractable() => interactableValue;

        protected SelectionState currentSelectionState => IsInteractable() ? SelectionState.Normal : SelectionState.Disabled;

        protected override void OnEnable()
        {
            base.OnEnable();
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable() => base.OnDisable();

        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        /// <summary>A press and release on an active, interactable selectable: Pressed, then back.</summary>
        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            DoStateTransition(SelectionState.Pressed, false);
            DoStateTransition(currentSelectionState, false);
            return true;
        }

        /// <summary>Listeners' exceptions are printed and kept, as the event system does.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Engine.Report(e); }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => onClickValue;
            set => onClickValue = value;
        }

        /// <summary>A tap: when active and interactable, the press transitions and then onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Guard(() =>
            {
                if (Press()) onClickValue.Invoke();
            });
        }
    }

    public class Toggle : Selectable
    {
    }

    public class Slider : Selectable
    {
        [SerializeField] float valueValue;
        public float minValue = 0f;
        public float maxValue = 1f;

        /// <summary>Kept between minValue and maxValue.</summary>
        public float value
        {
            get => Mathf.Clamp(valueValue, minValue, maxValue);
            set => valueValue = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}
