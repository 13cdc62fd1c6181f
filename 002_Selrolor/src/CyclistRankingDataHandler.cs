/*
 * Tracks one cyclist's progress through the stage's gates and keeps running standings for it.
 * Reset seeds the virtual points, time and jersey flags from the stored CyclistData and rewinds
 * two tile cursors. It must run before Update, which relies on the cached map. Each Update scans
 * the tiles crossed since the last frame, settles the shared group finish time at finish lines,
 * and passes every gate to HandleGate, which ranks the cyclist, records a tie-broken time and
 * awards points. A second scan looks a fixed distance ahead to pick the gate that the query
 * methods report as approaching.
 */
using UnityEngine;

public class CyclistRankingDataHandler
{
	private Cyclist cyclist;
    private int rawTypeValue;
	
	// Pass points processing
	private int previousTileForGates = 0;
	/// <summary>
	/// previousTileForGates is the first tile not yet checked for passed gates; this one is the
	/// first tile not yet checked by the look-ahead scan, which is kept ahead of the cyclist.
	/// </summary>
	private int previousTileForGatesAhead = 0;

    /* TIMES */
    public float VirtualTotalTime = 0;
    public int VirtualSprintPoints = 0;
    public int VirtualMountainPoints = 0;
    public int VirtualAdditionalRankingPosition = -1;
    public int VirtualLaVueltaCombinedRankingPoints = 0;

    public int VirtualTimeRankingPosition = -1;
    public int VirtualMountainRankingPosition = -1;
    public int VirtualSprintRankingPosition = -1;

    /// <summary>
    /// Snapshot of the jersey flags taken from CyclistData in Reset; they are left unchanged when
    /// Reset gets null.
    /// </summary>
    public bool HadTimeRankingJersey = false;
    public bool HadSprintRankingJersey = false;
    public bool HadMountainRankingJersey = false;
    public bool HadAdditionalRankingJersey = false;
    public bool PrefersMountainPoints = false;

    private EtapeGateData approachingGate;
    private Map mapReferenceCache;
    private int mapLenghtInTilesCache;
    /// <summary>
    /// How many tiles ahead of the cyclist the look-ahead scan reaches.
    /// </summary>
    private int approachingGateTilesBefore = 65;
	
	
	public CyclistRankingDataHandler(Cyclist _cyclist)
	{
		cyclist = _cyclist;
        // Read once here; HandleGate uses it to pick the bonus-time table and the points rules.
        rawTypeValue = GameplayController.Instance.CompetitionRawType;
	}
	
	public void Setup () 
	{
		
	}
	
	/// <summary>
	/// Must run before Update, because it caches the map and its length, which both scans depend
	/// on. With null data the virtual values keep whatever they held.
	/// </summary>
	public void Reset(CyclistData data)
    {
		
        // Backup cyclist's virtual times
        if (data != null)
        {
            VirtualSprintPoints = data.SprintPoints;
            VirtualMountainPoints = data.MountainPoints;
            VirtualTotalTime = data.TotalTime;
            
            HadTimeRankingJersey = data.IsTimeRankingJerseyWearer;       
            HadSprintRankingJersey = data.IsSprintRankingJerseyWearer;   
            HadMountainRankingJersey = data.IsMountainRankingJerseyWearer;   
            HadAdditionalRankingJersey = data.IsAdditionalRankingJerseyWearer;
        }

		// Rewinding both cursors makes the next Update rescan from tile zero, so gates already
		// behind the cyclist are handled again.
		previousTileForGates = 0;
		previousTileForGatesAhead = 0;
		
		mapReferenceCache = GameplayController.Instance.Map;
		mapLenghtInTilesCache = mapReferenceCache.LengthInTiles;
	}
	
	public void Update()
	{
		int currentTile = cyclist.GetCurrentTile();
		
		// Visits each tile from the cursor up to, but not including, the current tile, so a
		// cyclist who skips several tiles in one frame still passes every gate once. The scan
		// never goes past the map length plus five.
		for (int i = previousTileForGates; (i >= 0) && (i < currentTile) && (i < mapLenghtInTilesCache + 5); i++)
		{
			EtapeGateData gateData = mapReferenceCache.GetGate(i);
			
			if (gateData != null)
			{
				float time = GameplayController.Instance.GetCurrentRaceTime();
				
				if (gateData.StaticData.IsFinishLine || gateData.StaticData.Type == EtapeGateType.GATE_TYPE_FINISH_LINE)
				{
					if (!cyclist.Finished)
					{
						if (cyclist.IsPlayerCyclist)
						{
							// An empty ranking on the last gate means the player is the first to
							// arrive, so the win animation plays.
							if (GameplayController.Instance.Map.LastGateData.Ranking.Count <= 0)
							{
								GameplayController.Instance.PlayWinAnimation(cyclist);
							}
							
							if (cyclist.IsPlayerCyclist)
							{
                                bool isGameInGameTutorial = ((Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode && GameplayController.Instance.IsMultiplayer) && Singleton<TutorialController>.Instance.CurrentTutorialData != null);

                                if (isGameInGameTutorial)
                                {
                                    TutorialData tutorialData = Singleton<TutorialController>.Instance.CurrentTutorialData;
                                    if (tutorialData != null && tutorialData.StaticData.TutorialType == TutorialType.ONE_ON_ONE && tutorialData.CurrentStep <= 4)
                                    {
                                        tutorialData.NextStep();
                                    }
                                }
							}
						}
					}
					
					cyclist.Finished = true;
					
					// Cyclists finishing close together share one finish time. The first finisher
					// clears the shared value, the first arrival of each group stamps the race
					// time, and later members reuse it.
					if (gateData.Ranking.Count <= 0)
					{
						GroupManager.CyclistsGroupFinishTime = 0;
					}
					
					if (GroupManager.CyclistsGroupFinishTime <= 0)
					{
						GroupManager.CyclistsGroupFinishTime = time;
					}
					
					time = GroupManager.CyclistsGroupFinishTime;
				}
				
				// Rank is 1-based, so when used as an index it points at the cyclist one place
				// after this one in Cyclists.
				int cyclistRanking = HandleGate(gateData, time);
				
				
				if (gateData.StaticData.IsFinishLine || gateData.StaticData.Type == EtapeGateType.GATE_TYPE_FINISH_LINE)
				{
					if (cyclistRanking < GameplayController.Instance.Cyclists.Count)
					{
						// If the cyclist at that index trails by more than GROUPS_MERGING_GAP,
						// clearing the shared time makes them start a new group with their own
						// finish time.
						if (GameplayController.Instance.Cyclists[cyclistRanking].Position.x + Globals.GROUPS_MERGING_GAP < cyclist.Position.x)
						{
							GroupManager.CyclistsGroupFinishTime = 0;
						}
					}
				}
			}
			
			// Set inside the loop, so the cursor advances only on frames where at least one tile
			// was scanned.
			previousTileForGates = currentTile;
		}


        #region ApproachingGate

        // Drops the remembered gate once the cyclist has moved past its tile.
        if (approachingGate != null)
        {
            if (approachingGate.StaticData.TilePosition < currentTile)
            {
                approachingGate = null;
            }
        }

        // Example: at tile 100 with the cursor at 0, the scan covers tiles 0 to 164 and moves the
        // cursor to 165. At tile 101 on the next frame it checks only tile 165. When one scan
        // finds several gates, the last one found becomes approachingGate.
        for (int i = previousTileForGatesAhead; (i >= 0) && (i < currentTile + approachingGateTilesBefore) && (i < mapLenghtInTilesCache); i++)
        {
            EtapeGateData gateData = mapReferenceCache.GetGate(i);

            if (gateData != null)
            {
                if (cyclist.IsPlayerCyclist)
                {
                    GameplayUI.Instance.ActionSelection.GateApproachingNotification.ShowNotification(gateData);
                }

                approachingGate = gateData;
            }

            previousTileForGatesAhead = currentTile + approachingGateTilesBefore;
        }

        #endregion


	}


    #region Gates and approaching

    /// <summary>
    /// When overrideAssigmentCyclistData is set, the ranking entry and the earned points go to that
    /// data and the given id instead of this cyclist's virtual fields. OnGatePassed and the sounds
    /// still use this cyclist. Returns the 1-based arrival rank.
    /// </summary>
    public virtual int HandleGate(EtapeGateData gateData, float time, CyclistData overrideAssigmentCyclistData = null, int overrideCyclistAssignedId = -1)
    {
        gateData.Ranking.Add(overrideAssigmentCyclistData != null ? overrideCyclistAssignedId : cyclist.AssignedId);

        int rank = gateData.Ranking.Count;

        // Adds a thousandth of a second per rank so that simultaneous arrivals keep distinct,
        // ordered times: rank 3 at 60 s records 60.003.
        time += rank / 1000f;

        // Only IsFinishLine is checked here, not the finish gate type. The bonus index is rank
        // minus one, so the first finisher gets BonusTimeOnArrival[0] and ranks beyond the table
        // get none.
        if (gateData.StaticData.IsFinishLine)
        {
            int finalRankIndex = rank - 1;

            EtapeGateTypeStaticData typeStaticData = Singleton<GameDataManager>.Instance.EtapeGateTypeStaticDataDictionary.ContainsKey(rawTypeValue) ? Singleton<GameDataManager>.Instance.EtapeGateTypeStaticDataDictionary[rawTypeValue] : null;

            if (typeStaticData != null)
            {
                if (finalRankIndex >= 0 && finalRankIndex < typeStaticData.BonusTimeOnArrival.Length)
                {
                    time -= typeStaticData.BonusTimeOnArrival[finalRankIndex];
                }
            }
        }

        gateData.CyclistsTime.Add(time);

        int sprintPoints = StatisticsHelper.SprintPointForGate(GameplayController.Instance.Map.EtapeData.StaticData, gateData.StaticData, rank, rawTypeValue);
        int mountainPoints = StatisticsHelper.MountainPointForGate(GameplayController.Instance.Map.EtapeData.StaticData, gateData.StaticData, rank, rawTypeValue);
		
        cyclist.OnGatePassed(gateData, rank, mountainPoints, sprintPoints);

        if (mountainPoints > 0)
        {
            // The sound is skipped while any of the three in-game tutorial flags is set.
            if (cyclist.IsPlayerCyclist
				&& (!TutorialController.INGAME_TUTORIAL_I && !TutorialController.INGAME_TUTORIAL_II  && !TutorialController.INGAME_TUTORIAL_III))
            {
                Singleton<SoundManager>.Instance.PlaySound("COLLECT_POINTS", false);
            }

            if (overrideAssigmentCyclistData != null)
            {
                overrideAssigmentCyclistData.MountainPoints += mountainPoints;
            }
            else
            {
                VirtualMountainPoints += mountainPoints;
            }

            Singleton<StatisticsHelper>.Instance.ReorderMountainRanking(cyclist);
        }
        if (sprintPoints > 0)
        {
			if (cyclist.IsPlayerCyclist 
				&& (!TutorialController.INGAME_TUTORIAL_I && !TutorialController.INGAME_TUTORIAL_II  && !TutorialController.INGAME_TUTORIAL_III))
			{
				Singleton<SoundManager>.Instance.PlaySound("COLLECT_POINTS", false);
			}

            if (overrideAssigmentCyclistData != null)
            {
                overrideAssigmentCyclistData.SprintPoints += sprintPoints;
            }
            else
            {
                VirtualSprintPoints += sprintPoints;
            }

            Singleton<StatisticsHelper>.Instance.ReorderSprintRanking(cyclist);
        }

        if (gateData.StaticData.IsFinishLine || gateData.StaticData.Type == EtapeGateType.GATE_TYPE_FINISH_LINE)
        {
            // The victory sound plays only for the player cyclist whose data matches the first
            // entry in Cyclists.
            if (cyclist.IsPlayerCyclist && cyclist.Data == GameplayController.Instance.Cyclists[0].Data)
            {
                Singleton<SoundManager>.Instance.PlaySound("STAGE_VICTORY", false);
            }

            if (overrideAssigmentCyclistData != null)
            {
                overrideAssigmentCyclistData.TotalTime += time;
            }
            else
            {
                // Recomputed from the stored total rather than accumulated, so calling this again
                // for the same finish does not add the stage time twice.
                VirtualTotalTime = cyclist.Data.TotalTime + time;
            }
        }

        return rank;
    }

    public EtapeGateData GetApproachingGate()
    {
        return approachingGate;
    }
    /// <summary>
    /// True only while the remembered gate still lies strictly ahead of the current tile.
    /// </summary>
    public bool IsApproachingAGate()
    {
        return approachingGate != null && approachingGate.StaticData.TilePosition > cyclist.GetCurrentTile();
    }
    public bool IsApproachingAGateAndReallyClose()
    {
        var currentTile = cyclist.GetCurrentTile();
        // Close means fewer than 20 tiles ahead: at tile 115 a gate on tile 130 qualifies, but one
        // on tile 135 does not.
        return approachingGate != null && approachingGate.StaticData.TilePosition > currentTile && (currentTile + 20 > approachingGate.StaticData.TilePosition);
    }

    public bool ApproachingAGateIsAFinishLine()
    {
        return approachingGate != null && approachingGate.StaticData.IsFinishLine;
    }

    #endregion
}
