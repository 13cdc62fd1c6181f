using UnityEngine;

public class GameplayController : MonoBehaviour
{
	public static GameplayController Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>The stage raced: the one selected in the selected career competition.</summary>
	public EtapeData GetCorrectEtapeData()
	{
		return Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().GetSelectedEtapeData();
	}
}
