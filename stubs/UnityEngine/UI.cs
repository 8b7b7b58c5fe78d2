// Stand-in of the Unity engine: UI widgets, UnityEvents and the event system.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// There is always an instance here, while Unity's current is null when the scene holds no
        /// EventSystem.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        // Nothing is drawn, so no pointer is ever over a UI element.
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(0.196f, 0.196f, 0.196f);
        // Plain metrics: 40 units a line, 30 a character.
        public float preferredHeight => text.Split('\n').Length * 40f;
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings { fontSize = 30 };
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class Toggle : Selectable
    {
        bool _on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => _on;
            set { if (_on == value) return; _on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Dropdown : Selectable
    {
        int v;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        // Kept within the options when there are some; a change calls onValueChanged.
        public int value
        {
            get => v;
            set
            {
                if (options.Count > 0) value = Math.Clamp(value, 0, options.Count - 1);
                if (v == value) return;
                v = value;
                onValueChanged.Invoke(value);
            }
        }

        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
    }
}
