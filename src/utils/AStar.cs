using System.Collections.Generic;
using meldenex.data.location;

namespace meldenex.utils {
    public class AStar {
        public AStar(Map map) {
            throw new System.NotImplementedException();
        }

        public List<Tile> FindPath(Tile start, Tile end) {
            throw new System.NotImplementedException();
        }
    }
}
