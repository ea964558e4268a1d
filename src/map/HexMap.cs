/*
 * Converts a hex row and column to a world position; (0,1) gives x ≈ 1.732 and y 0, and (1,0)
 * gives x ≈ 0.866 and y 1.5.
 */
using UnityEngine;

namespace meldenex.map {
    public static class HexMap {
        private const float Sqrt3 = 1.7320508f;

        public static Vector3 GetPosition(int row, int col) {
            return new Vector3(Sqrt3 * (col + row * 0.5f), 1.5f * row, 0f);
        }
    }
}
