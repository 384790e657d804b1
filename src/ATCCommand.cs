/// <summary>
/// A command on the ATC panel; the command buttons pass these indices.
/// </summary>
public enum ATCCommand
{
    None,
    Taxi,
    Takeoff,
    Land,
    Radio,
    Pattern,
    ContinueTaxi,
    Noise
}
