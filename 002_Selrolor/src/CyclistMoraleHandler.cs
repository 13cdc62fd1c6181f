using UnityEngine;
using Selrolor.TdF;
using Selrolor.Belvinia.Common;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Logging;
using Tutorial;

/// <summary>
/// Class responsible for all logic related to the morale level of cyclist.
/// </summary>
public class CyclistMoraleHandler
{
    private Cyclist cyclist;

    public CyclistMoraleHandler(Cyclist _cyclist)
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

    public void StageFinished(bool isMultiplayer)
    {
    }

    /// <summary>
    /// Always false, so callers never see a morale booster in use.
    /// </summary>
    public bool IsUsingMoraleBooster()
    {
        return false;
    }

    /// <summary>
    /// Only rank 1 is singled out; every other rank has no effect.
    /// </summary>
    public void OnGatePassed(int rank)
    {
        if (rank == 1)
        {


        }
    }
}
