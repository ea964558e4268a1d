// Stand-in for Unity UI's widgets (the engine is not available here): they keep their state; layout and rendering do nothing.
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class UIBehaviour: MonoBehaviour {
    }

    public class Graphic: UIBehaviour {
    }

    public class MaskableGraphic: Graphic {
    }

    public class Image: MaskableGraphic {
        public Sprite sprite { get; set; }
    }

    public class Selectable: UIBehaviour {
        public bool interactable { get; set; } = true;
    }

    public class Button: Selectable {
        public class ButtonClickedEvent: UnityEvent {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle: Selectable {
        public class ToggleEvent: UnityEvent<bool> {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn;

        public bool isOn {
            get { return _isOn; }
            set {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider: Selectable {
        public class SliderEvent: UnityEvent<float> {
        }

        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value {
            get { return _value; }
            // Stores any value with no clamping, unlike Unity's Slider, which clamps to minValue
            // through maxValue (0 to 1 by default).
            set {
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField: Selectable {
        public class OnChangeEvent: UnityEvent<string> {
        }

        private string _text = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text {
            get { return _text; }
            // A null is stored as null here, while Unity's InputField turns it into an empty
            // string.
            set {
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect: UIBehaviour {
        public float verticalNormalizedPosition { get; set; }
    }

    public abstract class LayoutGroup: UIBehaviour {
    }

    public abstract class HorizontalOrVerticalLayoutGroup: LayoutGroup {
    }

    public class VerticalLayoutGroup: HorizontalOrVerticalLayoutGroup {
        // Layout: nothing to compute without rendering.
        public void CalculateLayoutInputVertical() {
        }
    }
}
