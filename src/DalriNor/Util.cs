using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace DalriNor
{
    /// <summary>
    /// Random picks, and the path of a file in the game's data folder.
    /// </summary>
    public static class Util
    {
        public static T RandomElement<T>(List<T> list) {
            return list[Random.Range(0, list.Count)];
        }

        public static T[] Shuffle<T>(T[] arr) {
            return arr.OrderBy(x => Random.Range(0f, 1f)).ToArray();
        }

        public static float RandomRange(Vector2 range) {
            return Random.Range(range.x, range.y);
        }

        public static string GetPath(string file) {
            return Path.Combine(Application.persistentDataPath, file);
        }
    }
}
