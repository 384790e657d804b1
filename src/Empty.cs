/// <summary>
/// The payload of an event channel that carries no value.
/// </summary>
public readonly struct Empty
{
}
