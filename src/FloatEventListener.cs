/// <summary>
/// Component that forwards float values from its channel to a UnityEvent.
/// </summary>
public class FloatEventListener : EventListener<float>
{
}
