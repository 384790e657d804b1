/// <summary>
/// What an ATC traffic point does when an aircraft reaches it; a plain Waypoint only leads on to the
/// next point.
/// </summary>
public enum TPType
{
    Waypoint,
    Descend,
    Land,
    Upwind,
    EndLevel
}
