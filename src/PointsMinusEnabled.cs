/*
 * Takes 500 points off the score each time this object is enabled.
 */
using UnityEngine;

public class PointsMinusEnabled : MonoBehaviour
{
    void OnEnable()
    {
        LevelManager.Instance.UpdateScore(-500);
    }
}
