/*
 * Hands out checkpoints from checkpointOrder one at a time. Start takes the first entry, and each
 * GetNextCheckpoint call takes the next one. After the last entry, nextCheckpoint becomes null. An
 * empty list makes Start throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointOrderManager : Singleton<CheckpointOrderManager>
{
    public List<GameObject> checkpointOrder;
    public GameObject nextCheckpoint;
    private int nextIdx;

    // Start is called before the first frame update
    public void Start()
    {
        nextCheckpoint = checkpointOrder[0];
        nextIdx = 1;
    }

    public void GetNextCheckpoint() {
        if (nextIdx < checkpointOrder.Count)
        {
            nextCheckpoint = checkpointOrder[nextIdx];
            nextIdx++;
        } else
        {
            nextCheckpoint = null;
        }
    }
}
