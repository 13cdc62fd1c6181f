/*
 * Keeps a reference to its cyclist, but every method here, including the gate and summit sound
 * hooks, has an empty body.
 */
using UnityEngine;

public class CyclistSoundsHandler
{
    private Cyclist cyclist;

    public CyclistSoundsHandler(Cyclist _cyclist)
    {
        cyclist = _cyclist;
    }

    public void Setup()
    {

    }

    public void Reset()
    {

    }

    public void Update()
    {

    }

    public void PlayGateSounds(EtapeGateType gateType)
    {
    }

    public void PlaySoundForPassingSummitByPlayer(EtapeGateData gateData, int aquiredMountainPoints)
    {

    }
}
