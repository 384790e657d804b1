/*
 * Holds the current game state and runs the transitions between states. ChangeState ignores a
 * request for the state already held, raises OnBeforeStateChanged, records the previous state,
 * calls the handler for the new state, then raises OnAfterStateChanged. Pause signals go out
 * through gamePausedChannel: 1 is sent on entering Intro, Freeze or Paused, and 0 on leaving a
 * state in PauseStates for one that is not in it. LevelLoaded sets Intro and chooses which
 * fullscreen video to load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public GameState State { get; private set; }
    public GameState PrevState { get; private set; }

    public bool NewGame = false;

    public List<GameState> PauseStates;

    public IntEventChannel gamePausedChannel;

    public static event Action<GameState> OnBeforeStateChanged;
    public static event Action<GameState> OnAfterStateChanged;

    private void Start() {
        print("=-=-=-=-=-=-=-=GAME START=-=-=-=-=-=-=-=");
        NewGame = false;
        ChangeState(GameState.Menu);
    }

    public void ChangeState(GameState newState)
    {
        if(newState == State) {
            return;
        }

        OnBeforeStateChanged?.Invoke(newState);
        PrevState = State;
        State = newState;

        switch (newState)
        {
            case GameState.Load:
                Load();
                break;
            case GameState.Playing:
                Play();
                break;
            case GameState.LevelCompleted:
                LevelCompleted();
                break;
            case GameState.Intro:
            case GameState.Freeze:
            case GameState.Paused:
                Stop();
                break;

        }

        OnAfterStateChanged?.Invoke(newState);

        // Example with Paused listed in PauseStates: Paused to Playing sends 0 here. Paused to
        // Paused returns early and never reaches this point. Playing to Paused sends nothing here,
        // because Stop has already sent 1.
        bool statePaused = PauseStates.Contains(State);
        bool prevPaused = PauseStates.Contains(PrevState);
        if (statePaused && prevPaused) {
            // don't do anything, no state change really happened
        }
        else if (PauseStates.Contains(PrevState)) { // resumed, not paused
            gamePausedChannel.Invoke(0);
        }
    }

    private void Load()
    {
        // Set things up for the level we're trying to load

        MenuManager.Instance.StartGame();
        LevelManager.Instance.SetupLevel();
    }

    private void Play()
    {
        if(PrevState == GameState.Intro) {
            // finished loading, but a new level was not started until they got to intro
            LevelManager.Instance.BeginLevel();
        }
    }

    private void LevelCompleted()
    {
        LevelManager.Instance.LevelCompleted();
    }

    private void Stop()
    {
        gamePausedChannel.Invoke(1);
    }

    public void LevelLoaded()
    {
        if (NewGame)
        {
            // State is assigned directly in both branches, so neither state event fires, PrevState
            // keeps its old value and Stop's 1 is not sent.
            State = GameState.Intro;
            VideoManager.Instance.LoadFullscreenVideo(0);
            NewGame = false;
        }
        else
        {
            State = GameState.Intro;
            // Play standard video ALWAYS
            VideoManager.Instance.LoadFullscreenVideo(1);
        }
    }
}
