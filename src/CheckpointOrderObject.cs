/*
 * Per-checkpoint settings: descend and land flags and a heading range whose bounds default to 0.
 */
using UnityEngine;

public class CheckpointOrderObject : MonoBehaviour
{
    public bool chkptDescend;
    public bool chkptLand;
    public int minHeading = 0;
    public int maxHeading = 0;
}
