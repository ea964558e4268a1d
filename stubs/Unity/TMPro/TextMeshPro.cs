// Stand-in for TextMesh Pro's text components (not available here): they keep their text.
using UnityEngine.UI;

namespace TMPro {
    public class TMP_Text: MaskableGraphic {
        public string text { get; set; }
    }

    public class TextMeshProUGUI: TMP_Text {
    }
}
