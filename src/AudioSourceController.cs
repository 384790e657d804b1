/*
 * Collects clips in the order QueueSound receives them; Awake replaces any list assigned earlier
 * with an empty one.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourceController : MonoBehaviour
{
    public List<AudioClip> clipQueue;

    private void Awake()
    {
        clipQueue = new List<AudioClip>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void QueueSound(AudioClip clip)
    {
        clipQueue.Add(clip);
    }
}
