/// <summary>
/// The controller an aircraft talks to; the radio panel's contact buttons pass these indices.
/// </summary>
public enum ATCRole
{
    Ground,
    Tower,
    Departure,
    Approach,
    Center
}
