namespace Selrolor.UI
{
    // An element of a list: its place in the list.
    public interface IGetNumber
    {
        int GetNumber();
    }
}
