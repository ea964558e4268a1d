/*
 * Finds a shortest chain of neighbouring tiles between two tiles, stepping only onto tiles whose
 * building is a TrainTracks, with the map giving each tile's six neighbours. FindPath keeps an
 * open list and each round takes the tile with the lowest cost so far plus Distance to the end. It
 * records which tile each one was reached from, and once the end is taken it walks those links
 * back to the start.
 */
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
            List<Tile> open = new List<Tile>() { start };
            Dictionary<Tile, Tile> from = new Dictionary<Tile, Tile>();
            Dictionary<Tile, int> cost = new Dictionary<Tile, int>() { { start, 0 } };
            Tile tile, next;
            while (open.Count > 0) {
                tile = open[0];
                for (int i = 1; i < open.Count; ++i) {
                    // A linear scan over the open list; on a tie the earlier tile is kept.
                    if (cost[open[i]] + Distance(open[i], end) < cost[tile] + Distance(tile, end))
                        tile = open[i];
                }
                if (tile == end) {
                    List<Tile> path = new List<Tile>() { end };
                    // TryGetValue writes the predecessor into tile, and start has no entry, so the
                    // loop stops right after inserting start; when start equals end the path is
                    // just that tile.
                    while (from.TryGetValue(tile, out tile))
                        path.Insert(0, tile);
                    return path;
                }
                open.Remove(tile);
                for (int i = 0; i < 6; ++i) {
                    next = map.Neighboor(tile, (Direction)i);
                    // Tiles off the map, tiles without track and tiles already reached at an equal
                    // or lower cost are skipped; each step costs 1.
                    if (next == null || !(next.building is TrainTracks) || (cost.ContainsKey(next) && cost[next] <= cost[tile] + 1))
                        continue;
                    cost[next] = cost[tile] + 1;
                    from[next] = tile;
                    if (!open.Contains(next))
                        open.Add(next);
                }
            }
            return null;
        }

        public static int Distance(Tile a, Tile b) {
            int dr = a.coords.row - b.coords.row;
            int dc = a.coords.col - b.coords.col;
            // The hex-grid distance for axial coordinates: from (0,0) to (2,-1), dr=-2 and dc=1,
            // so (2+1+1)/2=2.
            return (Math.Abs(dr) + Math.Abs(dc) + Math.Abs(dr + dc)) / 2;
        }
    }
}
