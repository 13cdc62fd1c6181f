/// <summary>
/// Pairs a static data object with mutable per-gate records: the constructor stores it and, when no
/// gate array exists yet, creates one EtapeGateData per entry of its EtapeGatesStaticData, in the
/// same order. Reset reuses those gate objects, emptying each one's times and ranking and clearing
/// FlagNoMorePoints.
/// </summary>
public class EtapeData 
{

    public EtapeStaticData StaticData;
    public EtapeGateData[] EtapeGatesData;

    public EtapeData (EtapeStaticData etapeData)
    {
        StaticData = etapeData;

        InitIfNeeded ();
    }


    public void Reset ()
    {
        for (var i = 0; i < EtapeGatesData.Length; i++)
        {
            var gate = EtapeGatesData[i];

            gate.CyclistsTime.Clear ();
            gate.Ranking.Clear ();
            gate.FlagNoMorePoints = false;
        }
    }

    private void InitIfNeeded ()
    {
        if (EtapeGatesData != null && EtapeGatesData.Length > 0)
        {
            return;
        }
        
        if (StaticData.EtapeGatesStaticData.Length > 0)
        {
            EtapeGatesData = new EtapeGateData[StaticData.EtapeGatesStaticData.Length];
            
            for (var i = 0; i < StaticData.EtapeGatesStaticData.Length; i++)
            {
                EtapeGatesData [i] = new EtapeGateData (StaticData.EtapeGatesStaticData [i]);
            }
        }
    }

}
