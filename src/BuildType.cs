/// <summary>
/// The kind of build, set on Debugging: only Build keeps the player's save, and Release hides the
/// testing toggle.
/// </summary>
public enum BuildType
{
    Build,
    Release
}
