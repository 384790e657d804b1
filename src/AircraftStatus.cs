/// <summary>
/// Where an aircraft is in its flight; an aircraft placed in a scene waits to depart.
/// </summary>
public enum AircraftStatus
{
    WaitingToDepart,
    Departing,
    Takeoff,
    Flying,
    Descending,
    Landing,
    Taxiing,
    Waiting,
    Done,
    Crashed,
    Lost
}
