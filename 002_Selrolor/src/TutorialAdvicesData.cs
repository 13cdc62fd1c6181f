/*
 * Groups localization ids of advices by stage id, keeping several advices for each stage.
 */
using System.Collections.Generic;

public class TutorialAdvicesData
{
    public Dictionary<int, List<string>> AvailableAdvices;

    public TutorialAdvicesData() {
        AvailableAdvices = new Dictionary<int, List<string>>();
    }

    /// <summary>
    /// Appends to the stage's list when it exists, otherwise creates it; duplicate ids are kept.
    /// </summary>
    public void AddEtape(int etapeId, string locId) {
        if (AvailableAdvices.ContainsKey(etapeId)) {
            AvailableAdvices[etapeId].Add(locId);
        } else {
            AvailableAdvices.Add(etapeId, new List<string>() { locId });
        }
    }
}
