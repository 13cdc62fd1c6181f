namespace Selrolor.Social.Clans
{
    public interface IUpdateCurrencyUI
    {
        void RemoveClanCostOnTheCurrencyUI();
    }
}
