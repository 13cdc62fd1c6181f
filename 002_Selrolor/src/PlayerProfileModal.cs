/*
 * Fills a player profile popup with the current level, XP and progress toward the next level, plus
 * one row per level that lists its XP requirement and rewards. Setup reads player state and static
 * level data from GameDataManager and builds the list through SetRow. The first call instantiates
 * the row prefabs; later calls reuse the stored rows, matched back by index. Setup then calls
 * Open(). TransitionOut and CustomClose route closing through Disable and onConfirm.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Selrolor.Resources;
using TdF.Localization;
using TdF.Player;

public class PlayerProfileModal : AbstractModalController {

	[SerializeField]
	private TextMeshProUGUI title;
	[SerializeField]
	private TextMeshProUGUI levelLabel;
	[SerializeField]
	private TextMeshProUGUI xpPointsLabel;
	[SerializeField]
	private TextMeshProUGUI progressBarText;
	[SerializeField]
	private Image progressBarFill;

	[SerializeField]
	private GameObject levelXpInfoPrefab;
	[SerializeField]
	private RectTransform levelXpInfoScrollviewParent;

	/// <summary>
	/// Flipped on every Setup, so the one-pixel cell-size nudge alternates between +1 and -1 and
	/// the grid width does not drift across openings.
	/// </summary>
	private bool notUpdatedScrollViewTextsWorkaroundFlag = false;
	/// <summary>
	/// Row components in creation order, highest level index first. SetRow uses this list to look
	/// up rows on later Setup calls.
	/// </summary>
	private List<PlayerProfileXPLevelInfo> rows = new List<PlayerProfileXPLevelInfo>();

	public void Setup() {
		int level = Singleton<GameDataManager>.Instance.PlayerStateData.Level;
		int xp = Singleton<GameDataManager>.Instance.PlayerStateData.XP;
		// At level 1 or below the current level starts at 0 XP. Otherwise it starts at the
		// previous level's threshold.
		int xpNeededForCurLevel = ( level <= 1 ? 0 : Singleton<GameDataManager>.Instance.PlayerStateData.XPNeededForPreviousLevel );
		int xpNeededForNextLevel = Singleton<GameDataManager>.Instance.PlayerStateData.XPNeededForNextLevel;

		title.text = Singleton<LocalizationManager>.Instance.GetLocalizedString( "ID_XP_LEVEL_POPUP_TITLE" ).Replace( "{1}", Singleton<PlayerProfile>.Instance.UniqueTeamName );
		levelLabel.text = level.ToString();
		xpPointsLabel.text = xp.ToString();
		// Shows progress within the current level. For example, level 3 with a 100 XP previous
		// threshold, a 250 next threshold and 160 XP gives "60 / 150".
		progressBarText.text = ( ( xp - xpNeededForCurLevel ).ToString() + " / " + ( xpNeededForNextLevel - xpNeededForCurLevel ).ToString() );
		progressBarFill.rectTransform.anchorMax = new Vector2( Singleton<PlayerProfile>.Instance.PlayerStateData.LevelProgress, 1 );
		progressBarFill.rectTransform.anchoredPosition = new Vector2( 0, 0 );

		// Rows are created only on the first Setup. Later calls overwrite the existing rows, which
		// assumes the reward table length has not changed.
		bool instantiate = ( rows.Count <= 0 );

		// Rewards levels
		for( int i = Singleton<GameDataManager>.Instance.LevelStaticData.RewardsForLevels.Length - 1; i >= 0; i-- ) {
			// Reward entry i describes level i+2 and is shown with row index i+1. This leaves
			// index 0 for the level-1 row added after the loop.
			int curLevel = ( i + 2 );
			SetRow( instantiate, ( i + 1 ), curLevel, Singleton<GameDataManager>.Instance.LevelStaticData.ExpRequiredForNextLevel[i], Singleton<GameDataManager>.Instance.LevelStaticData.GetTrainingSlotRewardForLevel( i + 1 ), Singleton<GameDataManager>.Instance.LevelStaticData.GetTeamSlotRewardForLevel( i + 1 ), Singleton<GameDataManager>.Instance.LevelStaticData.GetHardCurrencyRewardForLevel( i + 1 ) );
		}

		// No reward level
		SetRow( instantiate, 0, ( 1 ), 0, 0, 0, 0 );

		Open();

		// Fix scrollview not displaying last Constraint text
		// Workaround: move grid constraint cell size by a single pixel on X-axis
		notUpdatedScrollViewTextsWorkaroundFlag = !notUpdatedScrollViewTextsWorkaroundFlag;
		GridLayoutGroup grid = levelXpInfoScrollviewParent.GetComponent<GridLayoutGroup>();
		grid.cellSize += new Vector2( ( notUpdatedScrollViewTextsWorkaroundFlag ? 1 : -1 ), 0 );
		levelXpInfoScrollviewParent.transform.localPosition = new Vector3( 0, -2000f, 0 );
	}

	public override void TransitionOut( UIManager.IInteractiveElement _nextScreen = null, List<System.Action> callbacks = null ) {
		Disable();
	}
	
	public void CustomClose() {
		onConfirm();
	}

	#region Row Creation
	/// <summary>
	/// The last argument passed to the row is true when the player's level has reached this row's
	/// level.
	/// </summary>
	private void SetRow ( bool instantiate, int index, int level, int pointsNeeded, int trainingSlots, int teamSlots, int hardCurrency ) {
		PlayerProfileXPLevelInfo xpLevelInfo = null;

		if( instantiate ) {
			//It doesn't exists, instantiate it
			GameObject xpLevelInfoInstance = Instantiate( levelXpInfoPrefab );
			xpLevelInfoInstance.transform.SetParent( levelXpInfoScrollviewParent );
			xpLevelInfoInstance.transform.localScale = Vector3.one;
			xpLevelInfoInstance.transform.localPosition = Vector3.zero;
			xpLevelInfo = xpLevelInfoInstance.GetComponent<PlayerProfileXPLevelInfo>();
			rows.Add( xpLevelInfo );
		} else {
			//It was instantiated, so use it!
			xpLevelInfo = rows[( rows.Count - 1 - index )];
		}

		// Rows were added from index N down to 0, so rows[Count-1-index] finds a row by its index.
		// For example, with 4 rows, index 3 is rows[0] and index 0 is rows[3].
		xpLevelInfo.Setup( index, level, pointsNeeded, trainingSlots, teamSlots, hardCurrency, ( Singleton<GameDataManager>.Instance.PlayerStateData.Level >= level ) );
	}
	#endregion
}
