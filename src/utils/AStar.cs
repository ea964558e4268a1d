using System;
using System.Collections.Generic;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.transport;

namespace meldenex.utils {
    // Shortest path over track and station tiles, from start to end (both included); null when they are not joined.
    public class AStar {
        private Map map;

        public AStar(Map map) {
            this.map = map;
        }

        public List<Tile> FindPath(Tile start, Tile end) {
            throw new System.NotImplementedException();
        }
    }
}
