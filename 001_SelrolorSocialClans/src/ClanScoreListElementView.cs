using Selrolor.UI;
using TMPro;
using UnityEngine;

namespace Selrolor.Social.Clans
{
    // A clan's row of the clan-vs-clan leaderboard: its rank and score.
    public class ClanScoreListElementView : BScrollElementView
    {
        [SerializeField] private TextMeshProUGUI rank;
        [SerializeField] private TextMeshProUGUI score;

        public override void SetData(IGetNumber _data)
        {
            ClanScoreListElementData data = _data as ClanScoreListElementData;
            rank.text = data.Rank.ToString();
            score.text = data.Score.ToString();
        }
    }
}
