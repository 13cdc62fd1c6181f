using System;

namespace Selrolor.Social
{
    [Serializable]
    public class Location
    {
        public string id;
        public string name;

        // The text the location carousel shows.
        public override string ToString()
        {
            return name;
        }
    }
}
