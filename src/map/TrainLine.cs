using System.Collections.Generic;
using UnityEngine;
using meldenex.industry.transport;

namespace meldenex.map {
    // The train's path drawn over the map: the positions of its tiles in order.
    public class TrainLine: MonoBehaviour {
        public List<Vector3> points = new List<Vector3>();

        public void Show(Train train) {
            points.Clear();
            if (train.path == null)
                return;
            for (int i = 0; i < train.path.Count; ++i) {
                points.Add(HexMap.GetPosition(train.path[i].coords.row, train.path[i].coords.col));
            }
        }

        public void Clear() {
            points.Clear();
        }
    }
}
