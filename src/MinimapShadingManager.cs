/*
 * Highlights the legs of a traffic pattern on a minimap by swapping each leg's material between
 * defaultSurface and litSurface. Each Light call lights one leg and unlights the leg before it in
 * the order upwind, crosswind, downwind, base, final; LightUpwindLeg unlights nothing. Called in
 * that order, these keep one leg lit at a time. ResetAll, also run at Start, unlights all five.
 */
using UnityEngine;

public class MinimapShadingManager : Singleton<MinimapShadingManager>
{
    public MeshRenderer upwindLeg;
    public MeshRenderer crosswindLeg;
    public MeshRenderer downwindLeg;
    public MeshRenderer baseLeg;
    public MeshRenderer finalLeg;
    public Material defaultSurface;
    public Material litSurface;


    // Start is called before the first frame update
    void Start()
    {
        ResetAll();
    }

    public void ResetAll()
    {
        upwindLeg.material = defaultSurface;
        crosswindLeg.material = defaultSurface;
        downwindLeg.material = defaultSurface;
        baseLeg.material = defaultSurface;
        finalLeg.material = defaultSurface;
    }

    public void LightUpwindLeg()
    {
        upwindLeg.material = litSurface;
    }

    public void LightCrosswindLeg()
    {
        crosswindLeg.material = litSurface;
        upwindLeg.material = defaultSurface;
    }

    public void LightDownwindLeg()
    {
        downwindLeg.material = litSurface;
        crosswindLeg.material = defaultSurface;
    }

    public void LightBaseLeg()
    {
        baseLeg.material = litSurface;
        downwindLeg.material = defaultSurface;
    }

    public void LightFinalLeg()
    {
        finalLeg.material = litSurface;
        baseLeg.material = defaultSurface;
    }
}
