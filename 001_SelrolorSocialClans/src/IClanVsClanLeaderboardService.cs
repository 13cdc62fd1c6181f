using Selrolor.UI;

namespace Selrolor.Social.Clans
{
    public interface IClanVsClanLeaderboardService : IServiceListDataProvider
    {
    }
}
