/// <summary>
/// The side of the traffic pattern a departure is expected to fly.
/// </summary>
public enum ATCPattern
{
    Left,
    Right
}
