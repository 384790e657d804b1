using System;

namespace Assets._Scripts.Levels
{
    /// <summary>
    /// One goal of a level: how many of its Type are needed and how many are done.
    /// </summary>
    [Serializable]
    public class Goal
    {
        public enum GoalType
        {
            Landed,
            Waypoints
        }

        public GoalType Type;
        public int Total;
        public int Current;
    }
}
