using System.Collections.Generic;
using System.Linq;

namespace DalriNor
{
    /// <summary>
    /// Finds the fewest presses that put every light out, by the rule of GameModel: a press toggles
    /// the cell and its four neighbours inside the board.
    /// </summary>
    public static class Solution
    {
        /// <summary>
        /// state is indexed [y, x]; returns flat indices x + y * width, none when no presses clear it.
        /// </summary>
        public static int[] Solve(int[,] state) {
            int height = state.GetLength(0), width = state.GetLength(1), n = width * height;

            // One row per cell: the presses that toggle it, then whether it is lit.
            var rows = new bool[n][];
            for (int k = 0; k < n; k++) {
                rows[k] = new bool[n + 1];
                foreach (var j in new[] { k, k - width, k + width, k % width > 0 ? k - 1 : -1, k % width < width - 1 ? k + 1 : -1 }) {
                    if (j >= 0 && j < n) rows[k][j] = true;
                }
                rows[k][n] = state[k / width, k % width] == 1;
            }

            // Gauss-Jordan elimination modulo 2; pivots[i] is the press that row i settles.
            var pivots = new List<int>();
            for (int col = 0; col < n; col++) {
                int r = pivots.Count, p = r;
                while (p < n && !rows[p][col]) p++;
                if (p == n) continue;

                var swap = rows[p]; rows[p] = rows[r]; rows[r] = swap;
                for (int i = 0; i < n; i++) {
                    if (i != r && rows[i][col]) {
                        for (int j = 0; j <= n; j++) rows[i][j] ^= rows[r][j];
                    }
                }
                pivots.Add(col);
            }

            // A lit cell left with no press to settle it: the board cannot be cleared.
            for (int i = pivots.Count; i < n; i++) {
                if (rows[i][n]) return new int[0];
            }

            // Each choice of the free presses gives one answer (four on 5 by 5); keep the shortest.
            var free = Enumerable.Range(0, n).Except(pivots).ToArray();
            int[] best = null;
            for (int mask = 0; mask < 1 << free.Length; mask++) {
                var press = new bool[n];
                for (int f = 0; f < free.Length; f++) press[free[f]] = (mask >> f & 1) == 1;
                for (int i = 0; i < pivots.Count; i++) {
                    press[pivots[i]] = free.Aggregate(rows[i][n], (lit, f) => lit ^ (rows[i][f] && press[f]));
                }

                var answer = Enumerable.Range(0, n).Where(k => press[k]).ToArray();
                if (best == null || answer.Length < best.Length) best = answer;
            }
            return best;
        }
    }
}
