// Stand-in for the RecyclableListView package (not available here): items come from and go back to a pool.
using System.Collections.Generic;
using UnityEngine;

namespace RecyclableListView {
    public interface IListItemPool {
        RecyclableListItemBase CreateItem();
        void StoreItem(RecyclableListItemBase item);
    }

    public class RecyclableListItemBase: MonoBehaviour {
        public int Index;

        // The list's own part holds nothing to clear; items clear their content.
        public virtual void Clear() {
        }
    }

    public class RecyclableList: MonoBehaviour {
        public delegate void OnItemLoadedHandler(RecyclableListItemBase item);

        public OnItemLoadedHandler onItemLoaded;
        public List<RecyclableListItemBase> itemsList = new List<RecyclableListItemBase>();
        private IListItemPool _pool;

        public void Create(int items, IListItemPool pool) {
            _pool = pool;
            for (int i = 0; i < items; i++) {
                var item = pool.CreateItem();
                item.Index = i;
                item.transform.SetParent(transform, false);
                itemsList.Add(item);
                if (onItemLoaded != null) onItemLoaded(item);
            }
        }

        public void Clear() {
            foreach (var item in itemsList) {
                _pool.StoreItem(item);
            }
            itemsList.Clear();
        }
    }
}
