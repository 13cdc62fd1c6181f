using Selrolor.UI;
using UnityEngine;
using Zenject;

namespace Selrolor.Social.Clans
{
    // The clan-vs-clan leaderboard view: the clans' scores, best first.
    public class ClanVsClanLeaderboardController : MonoBehaviour
    {
        [SerializeField] private DynamicScrollerController clanScoreList;

        [Inject] private IClanVsClanLeaderboardService LeaderboardService { get; set; }

        private void OnEnable()
        {
            clanScoreList.Init(LeaderboardService, false, 0);
        }

        private void OnDisable()
        {
            clanScoreList.Reset();
        }
    }
}
