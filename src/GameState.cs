/// <summary>
/// The states GameManager moves between; the first is the state a new GameManager starts in.
/// </summary>
public enum GameState
{
    Menu,
    Load,
    Intro,
    Playing,
    Paused,
    Freeze,
    FreezePlanesOnly,
    LevelCompleted
}
