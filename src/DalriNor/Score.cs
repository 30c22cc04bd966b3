using System;

namespace DalriNor
{
    /// <summary>
    /// Levels won, and the rocks that the player and the solver used for them.
    /// </summary>
    [Serializable]
    public class Score
    {
        public int days;
        public int playerRocks;
        public int AIRocks;
    }
}
