/// <summary>
/// The noise abatement procedure raised on the noise abatement channel.
/// </summary>
public enum NoiseAbatementState
{
    NOISE_ABATEMENT_LANDING
}
