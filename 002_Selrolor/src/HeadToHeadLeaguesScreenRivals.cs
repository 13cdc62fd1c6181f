/*
 * Rebuilds the rivals list each time the parent screen refreshes it. Old rows are destroyed, and
 * the current matches are sorted with the player's turn first and the soonest expiry first within
 * each group. A header prefab goes before the first row of each group, and each row gets its
 * sorted index, its rival, the player's id from PlayerProfile and the start-game callback.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using TdF.Player;

public class HeadToHeadLeaguesScreenRivals : MonoBehaviour
{
	#region references
	[SerializeField] private GameObject yourTurnSpacingPrefab;
	[SerializeField] private GameObject rivalTurnSpacingPrefab;
	[SerializeField] private GameObject rivalElementPrefab;
	[SerializeField] private Transform scrollviewParent;
	[SerializeField] private GameObject noRivalInfoText;
	#endregion

	private Action<HeadToHeadRivalData> startGameCallback;

	/// <summary>
	/// Every instantiated header and row, so the next Refresh can remove them.
	/// </summary>
	private List<GameObject> rows = new List<GameObject>();

	#region LifeCycle
	void Start()
	{
	}

	void Update()
	{
	}
	#endregion

	#region Implementation
	public void Refresh(Action<HeadToHeadRivalData> _startGameCallback)
	{
		startGameCallback = _startGameCallback;

		for (int i = 0; i < rows.Count; i++)
		{
			// DestroyImmediate removes the old rows before the new ones are added in the same
			// frame.
			DestroyImmediate(rows[i]);
		}

		rows.Clear();

		List<HeadToHeadRivalData> rivals = Singleton<BelviniaManager>.Instance.GetCurrentRivalsData();
		// Player-turn matches get a -10,000,000 offset added to their seconds to expiry. A
		// player-turn match expiring in 3600 s scores -9,996,400 and a rival-turn match expiring
		// in 600 s scores 600, so the player's match sorts first.
		rivals = rivals.OrderBy(r => (r.MatchData.IsPlayerTurn() ? -10000000 : 0) + (r.MatchData.ExpirationDate - ServerTime.Now).TotalSeconds).ToList();

		bool playerTurnSpacingAdded = false;
		bool rivalTurnSpacingAdded = false;

		for (int i = 0; i < rivals.Count; i++)
		{
			HeadToHeadRivalData rival = rivals[i];
			bool playerTurn = rival.MatchData.IsPlayerTurn();
			if (playerTurn && !playerTurnSpacingAdded)
			{
				GameObject go = Instantiate(yourTurnSpacingPrefab);
				AddObjectToScrollview(go);
				rows.Add(go);
				playerTurnSpacingAdded = true;
			}

			if (!playerTurn && !rivalTurnSpacingAdded)
			{
				GameObject go = Instantiate(rivalTurnSpacingPrefab);
				AddObjectToScrollview(go);
				rows.Add(go);
				rivalTurnSpacingAdded = true;
			}

			GameObject instantiatedPrefab = Instantiate(rivalElementPrefab);
			AddObjectToScrollview(instantiatedPrefab);
			HeadToHeadLeaguesRivalRow rivalRow = instantiatedPrefab.GetComponent<HeadToHeadLeaguesRivalRow>();
			rivalRow.Build(i, rivals[i], Singleton<PlayerProfile>.Instance.GetFacebookId(), startGameCallback);
			rows.Add(rivalRow.gameObject);
		}

		// Headers are added only together with a rival row, so this text shows exactly when there
		// are no rivals.
		noRivalInfoText.SetActive(rows.Count <= 0);
	}

	private void AddObjectToScrollview(GameObject go)
	{
		// SetParent keeps the world position by default, so the local position and scale are reset
		// to place the row at the parent's origin at its own size.
		go.transform.SetParent(scrollviewParent);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
	}
	#endregion
}
