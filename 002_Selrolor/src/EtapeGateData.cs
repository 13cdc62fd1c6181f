/*
 * Holds one gate's mutable results, a list of ranking ints and a list of cyclist times, beside its
 * static data; IsValid stays true until FlagNoMorePoints is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class EtapeGateData
{
    public EtapeGateStaticData StaticData;
    
    public bool FlagNoMorePoints;
    public List<int> Ranking = new List<int>();
    public List<float> CyclistsTime = new List<float>();

    private int competitionRawTypeCache = -1;

    public EtapeGateData (EtapeGateStaticData data)
    {
        StaticData = data;
    }

    public bool IsValid ()
    {
        return !FlagNoMorePoints;
    }
}
