// Stand-in for TextMesh Pro's text components (not available here): they keep their text.
using UnityEngine.UI;

namespace TMPro {
    public class TextMeshProUGUI: MaskableGraphic {
        public string text { get; set; }
    }
}
