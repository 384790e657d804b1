/*
 * When the A key is released, finds every AudioSource again and logs each one that is playing
 * along with its clip name. It then pauses the editor with Debug.Break.
 */
using UnityEngine;

public class DEBUGSoundIsPlaying : MonoBehaviour
{
    AudioSource[] sources;
    void Start()
    {
        sources = FindObjectsOfType<AudioSource>();
    }

    void Update()
    {
        if(Input.GetKeyUp("a")) {
            sources = FindObjectsOfType<AudioSource>();
            foreach(AudioSource s in sources) {
                if(s.isPlaying) {
                    Debug.Log(s.name + " is playing " + s.clip.name);
                }
            }
            Debug.Log("---------------------------");
            Debug.Break();
        }
    }
}
