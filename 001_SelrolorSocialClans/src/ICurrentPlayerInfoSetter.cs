namespace Selrolor.Social.Clans
{
    public interface ICurrentPlayerInfoSetter
    {
    }
}
