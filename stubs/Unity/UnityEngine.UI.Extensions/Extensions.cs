// Stand-in for Unity UI Extensions' ReorderableList and UI_ScrollRectOcclusion (not available here).
namespace UnityEngine.UI.Extensions {
    public class ReorderableList: MonoBehaviour {
        public struct ReorderableListEventStruct {
            public int FromIndex;
            public int ToIndex;
        }

        public class ReorderableListHandler: UnityEngine.Events.UnityEvent<ReorderableListEventStruct> {
        }

        public LayoutGroup ContentLayout;
        public ReorderableListHandler OnElementDropped = new ReorderableListHandler();
    }

    public class UI_ScrollRectOcclusion: MonoBehaviour {
        // Occlusion only hides off-screen rows from rendering: nothing to do here.
        public void Init() {
        }
    }
}
