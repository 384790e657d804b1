/// <summary>
/// The runways by number, so they compare with runway numbers.
/// </summary>
public enum Runway
{
    Runway09 = 9,
    Runway18 = 18,
    Runway27 = 27,
    Runway36 = 36
}
