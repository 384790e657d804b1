using System.Collections.Generic;
using UnityEngine;

namespace Assets._Scripts.Levels
{
    /// <summary>
    /// The settings of one level, on a root object of its scene, where LevelManager finds it.
    /// </summary>
    public class LevelDefinition : MonoBehaviour
    {
        public string Id;
        public int Score;
        public int LandedGoal;
        public int WaypointGoal;
        public int PtsPerWaypoint;
        public List<Goal> Goals = new List<Goal>();
        public bool PlayInFirstPerson;
        public bool ShowQuiz;
        public bool ShouldPlayATCTurnAlerts;
        public bool HasBonusPoints;
        public string TakeoffBtnLabel;
        public float MainCameraFOV;
        public float MainCameraXLimit;
        public float MainCameraZLimit;
        public string LevelCompleteAudio;
        public string LevelIntroFullVideoURL;
        public string LevelIntroVideoURL;
        public string LevelHowToPlayVideoURL;
        public string LevelEndVideoURL;
    }
}
