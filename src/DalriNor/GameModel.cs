/*
 * Holds a 5 × 5 grid of 0 and 1 values and the press rule applied to it. state is indexed [row,
 * column], and most methods walk it by a flat index k = x + y * width, so k / width is the row and
 * k % width the column; k = 7 is row 1, column 2. A press toggles the cell and each orthogonal
 * neighbour inside the grid, and the game is over when no cell holds 1.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace DalriNor 
{
    public class GameModel 
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public int[,] state { get; private set; }

        

        /// <summary>
        /// Offsets added to the pressed cell: itself, then left, right, up and down, as x and y.
        /// </summary>
        public Vector2[] rules = 
        {
            Vector2.zero,
            Vector2.left,
            Vector2.right,
            Vector2.up,
            Vector2.down
        };

        public GameModel() {
            width = 5;
            height = 5;
            state = new int[height, width];
        }

        public override string ToString() {
            var stateString = string.Empty;
            
            for(var i = 0; i < height; i++) {
                for(var j = 0; j < width; j++) {
                    stateString += state[i,j] + ", ";
                }
                stateString += "\n";
            }

            return "[GameModel]\n" + stateString;
        }


        /// <summary>
        /// Copies the first width × height values of setup into state, so setup must be at least 5
        /// × 5, and returns the flat indices of the lit cells.
        /// </summary>
        public int[] SetState(int[,] setup) {
            for (int k = 0; k < width * height; k++) {
                state[k / width, k % width] = setup[k / width, k % width];
            }
            return Filter(x => x == 1);
        }

        public int[] GetLevel() {
            return Filter(x => x == 1);
        }

        public int[] Flat() {
            return Filter(all => true);
            
        }

        public void Fill(int val) {
            for (int k = 0; k < width * height; k++) {
                state[k / width, k % width] = val;
            }
        }

        public int[] Filter(Func<int, bool> fn) {
            var res = new List<int>();
            
            for (int k = 0; k < width * height; k++) {
                if (fn(state[k / width, k % width])) {
                    res.Add(k);
                }
            }

            return res.ToArray();
        }

        /// <summary>
        /// Toggling every lit cell leaves all cells 0; the returned indices are those that were
        /// lit, which Game uses to toggle the same board cells.
        /// </summary>
        public int[] Reset() {
            var res = Filter(x=> x == 1);
            foreach(var i in res) {
                Toggle(i);
            }
            return res;
        }

        public bool IsGameOver() {
            for (int k = 0; k < width * height; k++) {
                
                if (state[k / width, k % width] == 1) {
                    return false;
                }
            }

            return true;
        }

        public string GetString<T>(T[] arr) {
            var str = string.Empty;
            foreach(var i in arr) {
                str += i.ToString() + ", ";
            }
            return str;
        }

        public int[] MakeTurn(int i) {
            return MakeTurn(i % width, i / width);
        }

        public int[] MakeTurn(int x, int y) {
            return MakeTurn(new Vector2(x, y));
        }

        /// <summary>
        /// Each toggle is its own inverse, so pressing the same cell twice restores the grid.
        /// </summary>
        public int[] MakeTurn(Vector2 cell) {
            var turnCells = GetTurnCells(cell);

            foreach(var tc in turnCells) {
                Toggle(tc);
            }

            // A press at (0, 0) returns 0, 1 and 5, since the left and down offsets fall outside
            // the grid.
            return turnCells.Select(vec => (int)(vec.x + vec.y * width)).ToArray();
        }

        public Vector2[] GetTurnCells(Vector2 cell) {
            return rules
                    .Select(v => v + cell)
                    .Where(IsInside)
                    .ToArray();
        }

        public bool IsInside(Vector2 cell) {
            return cell.x >= 0 && cell.x < width && cell.y >= 0 && cell.y < height;
        }

        void Toggle(int x) {
            Toggle(new Vector2(x % width, x / width));
        }

        void Toggle(Vector2 cell) {
            var x = (int) cell.x;
            var y = (int) cell.y;
            state[y, x] = state[y, x] == 1 ? 0 : 1;
        }

        void SetCell(int i, int val) {
            state[i / width, i % width] = val;
        }

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so r runs from 0 to width * height -
        /// 2.
        /// </summary>
        public int[] RandomTurn() {
            var r = UnityEngine.Random.Range(0, width * height - 1);
            return MakeTurn(r % width, r / width);
        }

        /// <summary>
        /// With even odds the grid is first filled with 1, otherwise the current grid is kept;
        /// depth random presses follow, and the live state array itself is returned.
        /// </summary>
        public int[,] RandomLevel(int depth) {
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
            {
                Fill(1);
            }
            
            for(int i = 0; i < depth; i++) {
                RandomTurn();
            }

            return state;
        }
    }
}
