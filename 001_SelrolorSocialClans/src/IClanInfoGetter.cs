namespace Selrolor.Social.Clans
{
    public interface IClanInfoGetter
    {
    }
}
