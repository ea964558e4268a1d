// Stand-in for the PressHandler script (press event on a UI element, not available here).
using UnityEngine;
using UnityEngine.Events;

public class PressHandler: MonoBehaviour {
    public class ButtonPressEvent: UnityEvent {
    }

    public ButtonPressEvent OnPress = new ButtonPressEvent();
}
