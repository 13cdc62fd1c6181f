namespace Selrolor.Social
{
    public interface ILocationGetter
    {
        Location[] GetLocations();
        int GetCurrentLocationArrayIndex();
    }
}
