// Stand-in for Unity's UnityEvent and UnityAction (the engine is not available here).
namespace UnityEngine.Events {
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent {
        private UnityAction calls;

        public void AddListener(UnityAction call) {
            calls += call;
        }

        /// <summary>
        /// Only listeners added by AddListener run; Unity's event also calls those set in the
        /// Inspector.
        /// </summary>
        public void Invoke() {
            if (calls != null) calls();
        }
    }

    public class UnityEvent<T0> {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) {
            calls += call;
        }

        public void Invoke(T0 arg0) {
            if (calls != null) calls(arg0);
        }
    }
}
