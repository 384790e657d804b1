/// <summary>
/// The AudioManager channel a sound plays on.
/// </summary>
public enum AudioType
{
    Music,
    Plane,
    Effect,
    ATC,
    Video
}
