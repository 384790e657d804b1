/*
 * Routes clips to five AudioSources by category and scales their volumes. Start records each
 * source's inspector volume as its base level, and SetSoundLevel multiplies those bases by
 * masterVol. PlaySound plays some clips at once, only assigns others, and queues ATC clips. Each
 * frame, Update checks GameManager to mute the plane and effect sources while paused or in the
 * menu, and starts the next queued ATC clip when the ATC source is idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public AudioSource music;
    public AudioSource plane;
    public AudioSource effects;
    public AudioSource atc;
    public AudioSource video;

    public float masterVol;
    public float musicVol;
    public float planeVol;
    public float effectsVol;
    public float atcVol;
    public float videoVol;

    private Queue<AudioClip> effectsQueue;
    private Queue<AudioClip> atcQueue;

    void Start()
    {
        effectsQueue = new Queue<AudioClip>();
        atcQueue = new Queue<AudioClip>();

        masterVol = 1.0f;
        // The base levels are read once here, so SetSoundLevel can run repeatedly without
        // compounding. A musicVol of 0.8 with masterVol 0.5 gives 0.4 however often it is called.
        musicVol = music.volume;
        planeVol = plane.volume;
        effectsVol = effects.volume;
        atcVol = atc.volume;
        videoVol = video.volume;
    }

    private void Update() {
        // Only the plane and effects sources are muted here; the music, ATC and video sources are
        // left as they are.
        if (GameManager.Instance.PauseStates.Contains(GameManager.Instance.State) || GameManager.Instance.State == GameState.Menu) {
            // pause all sounds
            plane.mute = true;
            effects.mute = true;
        }
        else {
            // unpause all sounds
            plane.mute = false;
            effects.mute = false;
        }
        // Waiting for isPlaying to turn false makes queued ATC clips play one after another, in
        // the order they were queued.
        if (!atc.isPlaying && atcQueue.Count > 0) {
            atc.clip = atcQueue.Dequeue();
            atc.Play();
        }
    }

    public void SetSoundLevel()
    {
        music.volume = musicVol * masterVol;
        plane.volume = planeVol * masterVol;
        effects.volume = effectsVol * masterVol;
        video.volume = videoVol * masterVol;
        atc.volume = atcVol * masterVol;
    }

    public void PlaySound(AudioType type, AudioClip sound)
    {
        switch (type)
        {
            case AudioType.Music:
                music.clip = sound;
                music.loop = true;
                break;
            case AudioType.Plane:
                plane.clip = sound;
                plane.loop = true;
                plane.Play();
                break;
            case AudioType.Effect:
                effects.clip = sound;
                effects.Play();
                break;
            case AudioType.ATC:
                atcQueue.Enqueue(sound);
                break;
            case AudioType.Video:
                video.clip = sound;
                break;
        }
    }
}
