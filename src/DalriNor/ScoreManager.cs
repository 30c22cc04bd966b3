using System.IO;
using UnityEngine;

namespace DalriNor
{
    /// <summary>
    /// Keeps the score summed over every win in score.json in the game's data folder.
    /// </summary>
    public static class ScoreManager
    {
        const string FileName = "score.json";

        public static Score GetScore() {
            var path = Util.GetPath(FileName);
            return File.Exists(path) ? JsonUtility.FromJson<Score>(File.ReadAllText(path)) : new Score();
        }

        public static void UpdateScore(Score score) {
            var total = GetScore();
            total.days += score.days;
            total.playerRocks += score.playerRocks;
            total.AIRocks += score.AIRocks;

            File.WriteAllText(Util.GetPath(FileName), JsonUtility.ToJson(total));
        }
    }
}
