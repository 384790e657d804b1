using UnityEngine;

/// <summary>
/// Marks a waypoint of a noise abatement procedure, shown while the procedure is active.
/// </summary>
public class NoiseProcedurePoint : MonoBehaviour
{
}
