using System;

namespace Selrolor.Social
{
    public interface ILocationSetter
    {
        void SetLocation(string _locationID);
        void AddListener(Action<string> _onLocationChanged);
        void RemoveListener(Action<string> _onLocationChanged);
    }
}
