/*
 * Describes puzzle levels and their text format. A file starts with a "width,height" line, then
 * level blocks separated by blank lines, each a "[id]" line followed by one line of
 * comma-separated values per row. LevelData.ToString writes this format, Save stores it, and Load
 * and ParseLevelFile read it back, with Parse turning each block into a 5 × 5 Level. Level also
 * turns its lit cells into Vector3 points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DalriNor
{
    public class Size
    {
        public int width;
        public int height;

        public override string ToString() {
            // Ends in a blank line so the size forms its own block when the file is split on
            // "\n\n".
            return string.Format("{0},{1}\n\n", width, height);
        }
    }

    [Serializable]
    public class Level 
    {
        public string id;
        public int[,] setup;
        

        public Level(int width, int height) {
            setup = new int[width, height];
            for (int k = 0; k < width * height; k++) {
                setup[k % width, k / width] = 0;
            }
        }
        
        public Level(int[,] state) {
            setup = state;
        }

        /// <summary>
        /// Reads 25 values row by row: index k fills row k / 5, column k % 5.
        /// </summary>
        public Level(int[] state) {
            setup = new int[5,5];

            for (int k = 0; k < 25; k++) {
                setup[k / 5, k % 5] = state[k];
            }
        }

        /// <summary>
        /// Each lit cell becomes (column, row, 0).
        /// </summary>
        public Vector3[] ToVector3() {
            var arr = new List<Vector3>();

            for (int i = 0; i < setup.GetLength(0); i++) {
                for (int j = 0; j < setup.GetLength(1); j++) {
                    if (setup[i, j] == 1) {
                        arr.Add(new Vector3(j, i, 0));
                    }
                }
            }

            return arr.ToArray();
        }

        public string[] ToVector3String() {
            var vec3Arr = ToVector3();

            if (vec3Arr != null) {
                return vec3Arr.Select(v=> v.ToString()).ToArray();
            }
            return null;
        }

        public override string ToString() 
        {            
            // Each row is written with a trailing comma, such as "0,1,0,0,1,", which Parse drops
            // by removing empty entries.
            var data = string.Format("[{0}]\n", id);

            for (int y = 0; y < setup.GetLength(0); y ++) {
                for (int x = 0; x < setup.GetLength(0); x++) {
                    data += string.Format("{0},", setup[y, x]);
                }
                data += "\n";
            }

            return data;
            
        }
    }

    public class LevelData {
        public Size size;
        public Level[] levels;

        public override string ToString() {
            var data = size.ToString();
            
            foreach (var level in levels) {
                data += level.ToString();
                // The extra newline after each level leaves a blank line, the separator
                // ParseLevelFile splits on.
                data += "\n";
            }

            return data;
        }

        public void Save(string filename) {
            var data = ToString();
            System.IO.File.WriteAllText(Util.GetPath(filename + ".txt"), data);
        }

        public static LevelData Load(string filename) {
            var data = System.IO.File.ReadAllText(Util.GetPath(filename + ".txt"));
            return ParseLevelFile(data);
        }

        public static LevelData ParseLevelFile(string txt) {
            var data = new List<Level>();
            
            // Empty blocks are dropped, so extra blank lines between levels are skipped; the size
            // values are parsed, and Parse builds each level as 5 × 5.
            var rows = txt.Split(new string[] {"\n\n"}, StringSplitOptions.RemoveEmptyEntries);

            var strSize = rows[0].Split(',');

            var size = new Size() {
                width = int.Parse(strSize[0]),
                height = int.Parse(strSize[1])
            };

            foreach(var row in rows.Skip(1)) {
                data.Add(Parse(row));
            }

            return new LevelData() {
                size = size,
                levels = data.ToArray()
            };
        }

        public static Level Parse(string txt) {
            var mat = new int[5,5];

            var arr = txt.Split('\n');
            var id = arr[0].Trim('[', ']');
            arr = arr.Skip(1).ToArray();

            for(var i = 0; i < arr.Length; i++) {
                var row = arr[i].Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                for (var j = 0; j < row.Length; j++) {
                    mat[i, j] = int.Parse(row[j]);
                }
            }

            return new Level(5, 5) {
                id = id,
                setup = mat
            };
        }


        /// <summary>
        /// Lit cells as (x, y, 0) points, read from arr[y, x].
        /// </summary>
        public static List<Vector3> Parse(int[,] arr) {
            var width = arr.GetLength(0);
            var height = arr.GetLength(1);

            var res = new List<Vector3>();

            for(int y = 0; y < height; ++y) {
                for(int x = 0; x < width; ++x) {
                    if (arr[y, x] == 1) {
                        res.Add(new Vector3(x, y, 0));
                    }
                }
            }

            return res;
        }
    } 
}
