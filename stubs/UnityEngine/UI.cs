// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events): buttons, toggles, texts,
// images, outlines and the canvas scaler, holding the state the scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        float fill = 1;

        public Sprite sprite { get; set; }

        /// <summary>
        /// Kept between 0 and 1, as Unity does.
        /// </summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
            RectTransform rect = GetComponent<RectTransform>();
            if (sprite != null && rect != null)
            {
                rect.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : Graphic
    {
        string value = "";

        /// <summary>
        /// Null reads back as empty, as in Unity.
        /// </summary>
        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }
    }

    public class Shadow : MonoBehaviour
    {
        /// <summary>
        /// The colour starts fully opaque black here, whereas Unity's default effect colour is
        /// black at half alpha.
        /// </summary>
        public Color effectColor { get; set; } = Color.black;
    }

    public class Outline : Shadow
    {
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Unity also returns false when a parent CanvasGroup blocks interaction, but this stub
        /// reads the flag alone.
        /// </summary>
        public bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool value = true;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        /// <summary>
        /// A change, by a tap or by a script, is sent to onValueChanged, as in Unity.
        /// </summary>
        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
