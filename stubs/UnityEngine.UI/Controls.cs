// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, Slider, InputField): they
// keep their state and fire their events when it changes; the host or a test drives them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
        internal override void OnCloned() => onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public Graphic graphic;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                // Unity also fades graphic in or out when isOn changes; this stub leaves graphic
                // untouched.
                on = value;
                onValueChanged.Invoke(value);
            }
        }
        internal override void OnCloned() => onValueChanged = new UnityEvent<bool>();
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        /// <summary>
        /// The range here is fixed at 0 to 1, with no minValue or maxValue as Unity's Slider has.
        /// </summary>
        float min, max = 1, current;
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, Mathf.Min(min, max), Mathf.Max(min, max));
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        internal override void OnCloned() => onValueChanged = new UnityEvent<float>();
    }

    public class InputField : Selectable
    {
        public Text textComponent;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>(), onEndEdit = new UnityEvent<string>();
        string content = "";
        public string text
        {
            get => content;
            set
            {
                value = value ?? "";
                if (textComponent != null) textComponent.text = value;
                if (content == value) return;
                content = value;
                onValueChanged.Invoke(value);
            }
        }
        internal override void OnCloned()
        {
            onValueChanged = new UnityEvent<string>();
            onEndEdit = new UnityEvent<string>();
        }
    }
}
