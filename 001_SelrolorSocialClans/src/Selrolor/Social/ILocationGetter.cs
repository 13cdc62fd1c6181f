using System.Collections.Generic;

namespace Selrolor.Social
{
    public interface ILocationGetter
    {
        Location[] GetLocations();
        int GetCurrentLocationArrayIndex();
        string GetCurrentLocationID();
        List<string> GetEnglishSpeakerLocations();
        Location GetLocation(string _locationID);
    }
}
