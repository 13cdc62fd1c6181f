/*
 * Simulates one cyclist's riding on a tiled, nine-lane road and keeps its transform in step.
 * Update turns the net force from the previous call into forward velocity, applies booster
 * multipliers to get this frame's movement, steers between lanes using shared grids, and then
 * computes gravity, wind drag and pedalling force to get the net force for the next call.
 * LateUpdate finds the cyclist's tile and lane and adds its own entries to three static grids that
 * every instance reads. The grids are indexed as tile + lane * mapLengthInTilesCache, and this
 * class only ever adds to or overwrites their cells.
 */
using System;
using UnityEngine;

public class CyclistPhysicsHandler
{
    /// <summary>
    /// Owning cyclist; the constructor reads its transform, and most rules below depend on its
    /// state, group and flags.
    /// </summary>
    private Cyclist cyclist;
    /// <summary>
    /// Set to the peloton by Reset and read by GetGroupPositioning; Update reads cyclist.Group
    /// instead of this field.
    /// </summary>
    public Group Group;

    /// <summary>
    /// Pedalling force along the road direction, computed at the end of Update.
    /// </summary>
    private Vector2 forceVector;
    /// <summary>
    /// Magnitude of forceVector, or zero when its x component is not positive.
    /// </summary>
    public float ForceVectorMagnitudeCache;
    /// <summary>
    /// Signed magnitude of the net force, with its sign taken from the x component; the next Update
    /// adds it into ForwardVelocity, so force acts one call late.
    /// </summary>
    private float forceAbsoluteValue;
    /// <summary>
    /// Set to 60 by Reset and never allowed below 24 in Update; booster multipliers are not stored
    /// here.
    /// </summary>
    public float ForwardVelocity;

    /// <summary>
    /// Public backing field; writing it directly skips the transform update that the Position
    /// setter performs.
    /// </summary>
    public float _forwardPosition;
    public float ForwardPosition { get { return _forwardPosition; } set { _forwardPosition = value; } }
    /// <summary>
    /// Starts at -1 after Reset so the first UpdateCyclistPositionData always loads the road types.
    /// </summary>
    public int PreviousTile;
    public int CurrentTile;
    /// <summary>
    /// Refreshed only when the tile changes, from road element CurrentTile / 2.
    /// </summary>
    private MapRoadType currentRoadType;
    private MapRoadType currentAverageRoadType;

    /// <summary>
    /// Lateral speed in lane-position units; Update accelerates it by RoadLaneChangeAcceleration or
    /// decays it toward zero.
    /// </summary>
    public float RoadLaneChangeVelocity;
    /// <summary>
    /// Only ever 0, 0.25 or -0.25; positive moves toward higher lane indices.
    /// </summary>
    public float RoadLaneChangeAcceleration;
    /// <summary>
    /// Continuous lateral position, kept within 0 to 2.3 by Update.
    /// </summary>
    public float _roadLanePosition;
    public float RoadLanePosition { get { return _roadLanePosition; } set { _roadLanePosition = value; } }
    /// <summary>
    /// Lane index 0 to 8, derived from RoadLanePosition in LateUpdate; used as the row in every
    /// grid lookup.
    /// </summary>
    public int CurrentRoadLane;
    /// <summary>
    /// A value of -1 means no target; zero or more steers toward that lane whenever the cell is not
    /// blocked.
    /// </summary>
    public int TargetLane = -1;

    private Vector2 _position;
    /// <summary>
    /// The setter also places the transform, so it needs mapCache and transformCache from the
    /// constructor first.
    /// </summary>
    public Vector2 Position
    {
        get
        {
            return _position;
        }

        set
        {
            ForwardPosition = value.x;
            RoadLanePosition = value.y;
            _position = new Vector2(ForwardPosition, value.y);

            // Height is the road height at this x plus the lateral position, so cyclists in higher
            // lanes are drawn higher on screen.
            float roadHeight = mapCache.GetRoadHeight(ForwardPosition) + value.y - 1.62f;
            // Depth separates cyclists by lane position first and by id second; for example, lane
            // position 1.0 with id 3 gives 10030. Negative lane positions count as 0.
            float z = ((value.y < 0f ? 0f : value.y) * 10000f + (float)cyclist.AssignedId * 10f);

            transformCache.localPosition = new Vector3(ForwardPosition - 0.61f, roadHeight, z);
            // This tilt is read back in Update as the gravity angle, so the two stay consistent.
            transformCache.localEulerAngles = new Vector3(0, 0, mapCache.GetRoadTilt(ForwardPosition));
        }
    }
    private Transform transformCache;

    // key game design values:
    private bool shouldIgnoreOtherCyclistsWhenEscaping;
    /// <summary>
    /// Same rule for the slow-down-group-ahead action, used for that action's blockage override.
    /// </summary>
    private bool shouldIgnoreOtherCyclistsWhenCachingEscape;

    // cache values for faster performance
    private static Map mapCache;
    /// <summary>
    /// Row stride of the grids and the number of gameplay tiles, which is twice the map's
    /// LengthInTiles.
    /// </summary>
    private static int mapLengthInTilesCache;
    private static int[] cyclistsAirResistanceBubbleArrayPointer; // maybe this (array, not list) is faster
    private static int[] cyclistsRoadBlockageArrayPointer;
    private static float[] cyclistsOnRoadVelocityArrayPointer;
    /// <summary>
    /// Group-size threshold below which cyclists flagged ShouldBeHarderToRide meet more drag; zero
    /// or less disables this rule.
    /// </summary>
    private static int harderToRideInHowSmallGroups;
    private static float ingameClimbersGravityImpact;
    /// <summary>
    /// Assigned only when a player cyclist is constructed, as are all the booster multipliers
    /// below.
    /// </summary>
    private static float slowDownWhenPerformingSlowDownAction;
    private static float speedMultiplierWhenUsingCannonBall;
    private static float speedMultiplierWhenUsingTeamMorale;
    private static float speedMultiplierWhenUsingTeamTrial;
    private static float speedMultiplierWhenUsingShark;
    private static float speedMultiplierWhenUsingFlatTire;
    private static float speedMultiplierWhenUsingPoliceman;
    private static float speedMultiplierWhenUsingAllies;

    public CyclistPhysicsHandler(Cyclist _cyclist)
    {
        this.cyclist = _cyclist;
        this.transformCache = this.cyclist.transform;

        // initialize statics
        mapCache = GameplayController.Instance.Map;
        mapLengthInTilesCache = mapCache.LengthInTiles * 2;
        cyclistsAirResistanceBubbleArrayPointer = GameplayController.Instance.Adaptee.CyclistsAirResistanceBubbleArray;
        cyclistsRoadBlockageArrayPointer = GameplayController.Instance.Adaptee.CyclistsRoadBlockageArray;
        cyclistsOnRoadVelocityArrayPointer = GameplayController.Instance.Adaptee.CyclistsOnRoadVelocityArray;

        harderToRideInHowSmallGroups = Singleton<GameDataManager>.Instance.HarderToRideInHowSmallGroups;
        ingameClimbersGravityImpact = Singleton<GameDataManager>.Instance.IngameClimbersGravityImpact;

        if (this.cyclist.IsPlayerCyclist)
        {
            Selrolor.TdF.ActionLevelingData actionLevelingData = Singleton<Selrolor.TdF.ActionsLevelingManager>.Instance.GetActionData_AllowNull(CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD);
            // Fraction of effect 4 already reached, or 1 without data. For example, a current
            // effect of 2 out of 4 gives 0.5, which lowers the slow-down factor by 0.15.
            float actionDataPercentage = actionLevelingData != null ? (float)actionLevelingData.GetCurrentEffect(4) / (float)actionLevelingData.GetTotalEffectValue(4) : 1f;
            slowDownWhenPerformingSlowDownAction = Singleton<GameDataManager>.Instance.SlowDownWhenPerformingSlowDownAction - 0.3f * actionDataPercentage;

            speedMultiplierWhenUsingCannonBall = Selrolor.TdF.BoosterStaticData.GetBoosterModifier(Selrolor.TdF.BoosterType.BOOSTER_TYPE_1_CANNONBALL);
            speedMultiplierWhenUsingTeamMorale = Selrolor.TdF.BoosterStaticData.GetBoosterModifier(Selrolor.TdF.BoosterType.BOOSTER_TYPE_2_TEAM_MORALE);
            speedMultiplierWhenUsingTeamTrial = Selrolor.TdF.BoosterStaticData.GetBoosterModifier(Selrolor.TdF.BoosterType.BOOSTER_TYPE_3_TEAM_TRIAL);
            speedMultiplierWhenUsingShark = Selrolor.TdF.BoosterStaticData.GetBoosterModifier(Selrolor.TdF.BoosterType.BOOSTER_TYPE_5_SHARK);
            speedMultiplierWhenUsingFlatTire = Selrolor.TdF.BoosterStaticData.GetBoosterModifier(Selrolor.TdF.BoosterType.BOOSTER_TYPE_7_FLAT_TIRE);
            speedMultiplierWhenUsingPoliceman = Selrolor.TdF.BoosterStaticData.GetBoosterModifier(Selrolor.TdF.BoosterType.BOOSTER_TYPE_8_POLICEMAN);
            speedMultiplierWhenUsingAllies = Selrolor.TdF.BoosterStaticData.GetBoosterModifier(Selrolor.TdF.BoosterType.BOOSTER_TYPE_9_ALLIES);
        }
        Selrolor.TdF.ActionLevelingData actionLevelingDataEscaping = Singleton<Selrolor.TdF.ActionsLevelingManager>.Instance.GetActionData_AllowNull(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON);
        Selrolor.TdF.ActionLevelingData actionLevelingDataSlowingDown = Singleton<Selrolor.TdF.ActionsLevelingManager>.Instance.GetActionData_AllowNull(CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD);
        // Compares effect 0 against its total; a null action record leaves both flags false.
        shouldIgnoreOtherCyclistsWhenEscaping = actionLevelingDataEscaping != null && actionLevelingDataEscaping.GetCurrentEffect(0) >= actionLevelingDataEscaping.GetTotalEffectValue(0);
        shouldIgnoreOtherCyclistsWhenCachingEscape = actionLevelingDataSlowingDown != null && actionLevelingDataSlowingDown.GetCurrentEffect(0) >= actionLevelingDataSlowingDown.GetTotalEffectValue(0);
    }

    /// <summary>
    /// Empty; all setup happens in the constructor and in Reset.
    /// </summary>
    public void Setup()
    {

    }

    /// <summary>
    /// Clears the force and lane motion and restores defaults, but leaves position,
    /// RoadLanePosition and TargetLane untouched; SetStartPosition sets position.
    /// </summary>
    public void Reset()
    {
        this.forceVector = new Vector2();
        this.forceAbsoluteValue = 0f;

        this.ForwardVelocity = 60f;

        this.PreviousTile = -1;
        this.CurrentTile = 0;

        this.RoadLaneChangeAcceleration = 0f;
        this.RoadLaneChangeVelocity = 0f;

        this.CurrentRoadLane = 0;

        this.currentRoadType = MapRoadType.FLAT;
        this.currentAverageRoadType = MapRoadType.FLAT;

        Group = GameplayController.Instance.Peloton;
    }

    /// <summary>
    /// After finishing, the cyclist keeps moving forward at its last ForwardVelocity, with no group
    /// slow-down, its lane unchanged and no grid writes, because LateUpdate skips finished
    /// cyclists.
    /// </summary>
    public void UpdateWhenFinished()
    {
        if (this.cyclist.Finished)
        {
            // Frame time is scaled by the fast-forward speed, so every rate here is per scaled
            // second.
            var animDt = Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

            this.Position += new Vector2(this.CalculatePositionDeltaFromVelocity(this.ForwardVelocity, animDt, false), 0f);
        }
    }

    public void Update()
    {
        if (!this.cyclist.Finished)
        {
            var animDt = Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

            // With no acceleration, lateral speed decays by twice its own value per second. For
            // example, 0.5 with animDt 0.1 becomes 0.4. The clamp sets any negative speed straight
            // to zero.
            if (this.RoadLaneChangeAcceleration == 0f)
            {
                float decelerationPerSecond = this.RoadLaneChangeVelocity * animDt * 2f;

                this.RoadLaneChangeVelocity = this.RoadLaneChangeVelocity - decelerationPerSecond < 0f ? 0f : this.RoadLaneChangeVelocity - decelerationPerSecond;
            }
            else
            {
                this.RoadLaneChangeVelocity += this.RoadLaneChangeAcceleration * animDt;
            }

            // Only player cyclists get the action upgrade factor; it also feeds the drag formula
            // below through skillSetSpeedModificator.
            float actionUpgrade = cyclist.IsPlayerCyclist ? GetActionUpgradeInflucence(cyclist) : 1f;
            float skillSetSpeedModificator = Helpers.GetCorrectSkillSetSpeedModificator(this.cyclist) * actionUpgrade;

            // Uses the net force from the previous Update. For example, force 100 with animDt 0.02
            // and modifier 1 adds 0.2.
            this.ForwardVelocity += this.forceAbsoluteValue * animDt * 0.1f * skillSetSpeedModificator;
            if (this.ForwardVelocity < 24f)
            {
                this.ForwardVelocity = 24f;
            }

            // Boosters scale only this frame's displacement, so they never compound in
            // ForwardVelocity and never change drag.
            var actualVelocity = this.ForwardVelocity;

            // Cannonball speeds up only its target player cyclist.
            if (cyclist.IsPlayerCyclist && GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_1_CANNONBALL) && cyclist == GameplayController.Instance.Adaptee.GetBoosterTargetCyclist(Selrolor.TdF.BoosterType.BOOSTER_TYPE_1_CANNONBALL))
            {
                actualVelocity *= speedMultiplierWhenUsingCannonBall;
            }

            if (cyclist.IsPlayerCyclist && GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_2_TEAM_MORALE))
            {
                actualVelocity *= speedMultiplierWhenUsingTeamMorale;
            }

            if (cyclist.IsPlayerCyclist && GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_3_TEAM_TRIAL))
            {
                actualVelocity *= speedMultiplierWhenUsingTeamTrial;
            }
            
            // Shark applies only to its target and only while that cyclist is going downhill.
            if (cyclist.IsPlayerCyclist && GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_5_SHARK) && cyclist == GameplayController.Instance.Adaptee.GetBoosterTargetCyclist(Selrolor.TdF.BoosterType.BOOSTER_TYPE_5_SHARK) && cyclist.IsGoingDownHill())
            {
                actualVelocity *= speedMultiplierWhenUsingShark;
            }

            // Flat tire slows every non-player cyclist while it is running.
            if (!cyclist.IsPlayerCyclist && GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_7_FLAT_TIRE))
            {
                actualVelocity *= speedMultiplierWhenUsingFlatTire;
            }

            // Allies speeds up non-offensive peloton riders and the booster target when the target
            // is in the peloton.
            if (cyclist.Group.Type == GroupType.PELOTON)
            {
                if (!cyclist.IsOffensive() || cyclist == GameplayController.Instance.Adaptee.GetBoosterTargetCyclist(Selrolor.TdF.BoosterType.BOOSTER_TYPE_9_ALLIES))
                {
                    if (GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_9_ALLIES))
                    {
                        actualVelocity *= speedMultiplierWhenUsingAllies;
                    }
                }
            }

            // Moves forward by the velocity-based delta and laterally by the lane speed, keeping
            // the lane position between 0 and 2.3.
            this.Position = new Vector2(this.ForwardPosition + this.CalculatePositionDeltaFromVelocity(actualVelocity, animDt, cyclist.Group.IsGroupBeingSlowedDown), Mathf.Min(2.3f, Mathf.Max(0, this.RoadLanePosition + this.RoadLaneChangeVelocity * animDt)));

            bool shouldChangeVelocityDueToRoadBlockage = false;

            // Skips tile 0 and the last three tiles so that the CurrentTile + 1 lookups stay
            // inside the lane's row.
            if (this.CurrentTile > 0 && this.CurrentTile < mapLengthInTilesCache - 3)
            {
                // The current cell needs more than one cyclist to count as blocked, while the cell
                // ahead blocks with any cyclist; this cyclist's own increment from
                // UpdateRoadBlockageMatrix lands in its current cell.
                bool isTileBlockaded = cyclistsRoadBlockageArrayPointer[this.CurrentTile + this.CurrentRoadLane * mapLengthInTilesCache] > 1;

                // Peloton riders that ShouldEasilyRepositionInPeloton check only their own cell.
                if (cyclist.Group.Type != GroupType.PELOTON || !cyclist.ShouldEasilyRepositionInPeloton())
                {
                    isTileBlockaded = isTileBlockaded || cyclistsRoadBlockageArrayPointer[this.CurrentTile + 1 + this.CurrentRoadLane * mapLengthInTilesCache] > 0;
                }

                if (cyclist.IsPlayerCyclist)
                {
                    CyclistActionType cyclistActionType = cyclist.State.GetActionType();

                    // Player overrides: the tutorial, the camera-followed cyclist in a team action
                    // or sprinting behind someone, and fully upgraded escape or slow-down actions
                    // all ride through blockage.
                    if (GameplayController.Instance.IsTutorial || (GameplayController.Instance.GameCamera.CameraFollowedCyclist == cyclist && (cyclist.IsInTeamAction() || cyclistActionType == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE)) || (cyclistActionType == CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON && shouldIgnoreOtherCyclistsWhenEscaping) || (cyclistActionType == CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER && shouldIgnoreOtherCyclistsWhenEscaping) || (cyclistActionType == CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD && shouldIgnoreOtherCyclistsWhenCachingEscape))
                    {
                        isTileBlockaded = false;
                    }
                }

                if (isTileBlockaded)
                {
                    // Searches one lane either side for the least crowded lane.
                    int preferedRoadLane = PhysicsHelpers.WhichRoadLaneIsLessCrowded(this.CurrentRoadLane, this.CurrentTile, mapLengthInTilesCache, cyclistsRoadBlockageArrayPointer, 1);
                    int roadBlockage = cyclistsRoadBlockageArrayPointer[this.CurrentTile + preferedRoadLane * mapLengthInTilesCache];

                    // Changes lane only into an empty cell, and offensive riders at or behind the
                    // peloton front never take this branch.
                    if (preferedRoadLane != this.CurrentRoadLane && roadBlockage == 0 && (!cyclist.IsOffensive() || !(cyclist.Position.x <= GameplayController.Instance.Peloton.GroupBegining)))
                    {
                        this.RoadLaneChangeAcceleration = preferedRoadLane > this.CurrentRoadLane ? 0.25f : -0.25f;
                    }
                    else if ((!cyclist.IsOffensive() && cyclist.State.GetActionType() != CyclistActionType.GROUP_FREE_RIDING) || !(cyclist.Position.x <= GameplayController.Instance.Peloton.GroupBegining))
                    {
                        int possibleOpenSpaceRoadLane = PhysicsHelpers.WhichRoadLaneIsLessCrowded(this.CurrentRoadLane, this.CurrentTile, mapLengthInTilesCache, cyclistsRoadBlockageArrayPointer, 1);
                        int possibleOpenSpaceRoadBlockage = cyclistsRoadBlockageArrayPointer[this.CurrentTile + possibleOpenSpaceRoadLane * mapLengthInTilesCache];

                        if (possibleOpenSpaceRoadLane != this.CurrentRoadLane && possibleOpenSpaceRoadBlockage == 0)
                        {
                            this.RoadLaneChangeAcceleration = possibleOpenSpaceRoadLane > this.CurrentRoadLane ? 0.25f : -0.25f;
                        }
                        else
                        {
                            // Speed stored in the cell ahead; braking happens only if that speed
                            // is known and this rider is at 95 percent of it or more. For example,
                            // ahead 40 and own 39 is at least 38, so the rider brakes.
                            float roadBlockageVelocity = cyclistsOnRoadVelocityArrayPointer[this.CurrentTile + 1 + this.CurrentRoadLane * mapLengthInTilesCache];

                            if (roadBlockageVelocity > 0f && this.ForwardVelocity >= roadBlockageVelocity * 0.95f)
                            {
                                shouldChangeVelocityDueToRoadBlockage = true;
                            }
                        }
                    }
                    else
                    {
                        // Offensive riders at or behind the peloton front that are free riding
                        // brake and drift toward lower lanes.
                        shouldChangeVelocityDueToRoadBlockage = true;
                        this.RoadLaneChangeAcceleration = -0.25f;
                    }
                }
                else
                {
                    // Unblocked: clear any lane change first, so only the rules below can start
                    // one.
                    this.RoadLaneChangeAcceleration = 0f;

                    if (this.TargetLane >= 0)
                    {
                        if (this.TargetLane < this.CurrentRoadLane)
                        {
                            this.RoadLaneChangeAcceleration = -0.25f;
                        }
                        else if (this.TargetLane > this.CurrentRoadLane)
                        {
                            this.RoadLaneChangeAcceleration = 0.25f;
                        }
                        else
                        {
                            this.RoadLaneChangeAcceleration = 0;
                        }
                    }
                    else
                    {
                        // Relative to peloton velocity: below 98 percent drifts to a lower lane,
                        // above 105 percent to a higher one, otherwise toward lane 4. With a
                        // peloton at 50, these limits are 49 and 52.5. Each move needs both the
                        // target cell and the cell ahead of it empty.
                        if (this.ForwardVelocity < GameplayController.Instance.Peloton.Velocity * 0.98f)
                        {
                            if (this.CurrentRoadLane > 0 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + (this.CurrentRoadLane - 1) * mapLengthInTilesCache] == 0 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + 1 + (this.CurrentRoadLane - 1) * mapLengthInTilesCache] == 0)
                            {
                                this.RoadLaneChangeAcceleration = -0.25f;
                            }
                        }
                        else if (this.ForwardVelocity > GameplayController.Instance.Peloton.Velocity * 1.05f)
                        {
                            if (this.CurrentRoadLane < 8 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + (this.CurrentRoadLane + 1) * mapLengthInTilesCache] == 0 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + 1 + (this.CurrentRoadLane + 1) * mapLengthInTilesCache] == 0)
                            {
                                this.RoadLaneChangeAcceleration = 0.25f;
                            }
                        }
                        else if (this.CurrentRoadLane != 4)
                        {
                            if (this.CurrentRoadLane < 4 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + (this.CurrentRoadLane + 1) * mapLengthInTilesCache] == 0 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + 1 + (this.CurrentRoadLane + 1) * mapLengthInTilesCache] == 0)
                            {
                                this.RoadLaneChangeAcceleration = 0.25f;
                            }
                            else if (this.CurrentRoadLane > 4 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + (this.CurrentRoadLane - 1) * mapLengthInTilesCache] == 0 && cyclistsRoadBlockageArrayPointer[this.CurrentTile + 1 + (this.CurrentRoadLane - 1) * mapLengthInTilesCache] == 0)
                            {
                                this.RoadLaneChangeAcceleration = -0.25f;
                            }
                        }

                        // Overrides the speed-based choice with a move toward higher lane indices.
                        if (this.cyclist.State.TryToRideOnLeftSideOfTheRoad)
                        {
                            this.RoadLaneChangeAcceleration = 0.25f;
                        }

                        // Searches six lanes either side; a free cell with the lowest drag
                        // overrides every earlier choice in this branch.
                        int roadLaneWithLowestAirResistance = PhysicsHelpers.WhichRoadLaneHasLowestAirResistance(this.CurrentRoadLane, this.CurrentTile, mapLengthInTilesCache, cyclistsAirResistanceBubbleArrayPointer, 6);

                        if (roadLaneWithLowestAirResistance != this.CurrentRoadLane && cyclistsRoadBlockageArrayPointer[this.CurrentTile + roadLaneWithLowestAirResistance * mapLengthInTilesCache] == 0)
                        {
                            this.RoadLaneChangeAcceleration = roadLaneWithLowestAirResistance > this.CurrentRoadLane ? 0.25f : -0.25f;
                        }
                    }
                }
            }
            else
            {
                // Near either end of the map, lateral motion only decays.
                this.RoadLaneChangeAcceleration = 0f;
            }

            // Reads back the tilt set by the Position setter and wraps it into 0 to 359 as an
            // index into the sine and cosine tables; for example, -5 degrees, returned by Unity as
            // 355, stays 355.
            int gravityAngleInt = ((int)transformCache.localEulerAngles.z + 360) % 360;

            float sin = PhysicsHelpers.TrigonometrySineCache[gravityAngleInt];
            float cos = PhysicsHelpers.TrigonometryCosineCache[gravityAngleInt];

            Vector2 normalizedVectorPointedByRoadTilt = new Vector2(cos, sin).normalized;

            // Gravity component along the slope, proportional to rider plus bike weight; it is
            // positive on climbs and negative on descents.
            var equalWeightLoad = 1.6f * 9.81f * (this.cyclist.Data.StaticData.Weight + this.cyclist.BikeWeight) * sin;

            float climbersGravityImpact = 1f;
            if (this.cyclist.Data.StaticData.Type == CyclistType.CLIMBER)
            {

                if (this.cyclist.Group.Type != GroupType.PELOTON)
                {
                    climbersGravityImpact = ingameClimbersGravityImpact;
                }
                else
                {
                    // In the peloton the climber factor is scaled by 4.3 and capped at 1, so
                    // climbers gain less there.
                    climbersGravityImpact = Mathf.Min(1f, ingameClimbersGravityImpact * 4.3f); // here climberImpact needs to be weaker because cyclists have same weight and they can draft in the Peloton
                }
            }
            equalWeightLoad *= climbersGravityImpact;

            // Only uphill angles from 1 to 179 in groups larger than 3 apply this factor; 20
            // riders multiply the load by 1.14.
            if (gravityAngleInt > 0 && gravityAngleInt < 180 && this.cyclist.Group.CyclistsCount > 3)
            {
                equalWeightLoad *= 1f + (cyclist.Group.CyclistsCount * 0.007f); // each cyclist behind in the group is progressively harder to ride up the hill
            }

            if (cyclist.IsPlayerCyclist && GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_4_DANCER) && cyclist == GameplayController.Instance.Adaptee.GetBoosterTargetCyclist(Selrolor.TdF.BoosterType.BOOSTER_TYPE_4_DANCER))
            {
                // Dancer removes gravity entirely for its target.
                equalWeightLoad = 0f;
            }

            // Points backward along the road on climbs and forward on descents, because
            // equalWeightLoad changes sign with sin.
            Vector2 gravityForceRequiredVector = -normalizedVectorPointedByRoadTilt * equalWeightLoad;
            float airResistanceModifier = GetAirResistanceModifier(this.CurrentTile, this.CurrentRoadLane);

            float testForwardVelocity = this.ForwardVelocity;
            // Inflates only the velocity used for drag. For example, a threshold of 10 and a group
            // of 4 give 0.6, so the velocity is multiplied by 1.48.
            if (this.cyclist.ShouldBeHarderToRide && harderToRideInHowSmallGroups > 0 && this.cyclist.Group.CyclistsCount < harderToRideInHowSmallGroups)
            {
                float harderToRideMultiplierPercentage = 1f - ((float)this.cyclist.Group.CyclistsCount / (float)harderToRideInHowSmallGroups);
                testForwardVelocity = testForwardVelocity * Mathf.Lerp(1f, 1.8f, harderToRideMultiplierPercentage);
            }

            // Drag is v squared times 0.05 times the air modifier times (1.5 - 0.5 * skill
            // modifier); a skill modifier of 1 gives 1.0, and 1.2 gives 0.9.
            float minimumResistanceAgainstTheWind = testForwardVelocity * testForwardVelocity * 0.05f * airResistanceModifier * (((2f - skillSetSpeedModificator) - 0.5f) * 0.5f + 0.75f);
            Vector2 resistanceVector = -normalizedVectorPointedByRoadTilt * minimumResistanceAgainstTheWind;

            // The force needed to exactly cancel gravity and drag.
            Vector2 environmentalResistanceForceVector = -(gravityForceRequiredVector + resistanceVector);

            // Blocked riders outside the peloton cancel the resistance and subtract a braking term
            // of 16 times their velocity, and their force is never negative along x.
            if (shouldChangeVelocityDueToRoadBlockage && this.cyclist.Group.Type != GroupType.PELOTON)
            {
                float negativeModifier = this.ForwardVelocity * 16f;
                this.forceVector = environmentalResistanceForceVector - (negativeModifier * normalizedVectorPointedByRoadTilt);

                if (this.forceVector.x <= 0f)
                {
                    this.forceVector = Vector2.zero;
                }
            }
            else
            {
                float maximumPossibleForceEffectValue = this.cyclist.MaxPossibleForce * 800f; // 800f = special constant
                Vector2 maximumPossibleForceVector = maximumPossibleForceEffectValue * normalizedVectorPointedByRoadTilt;

                float predefinedForceFactor = this.cyclist.State.PredefinedForceFactor();
                // Blocked peloton riders aim for the group's velocity; the cap compares only x
                // components.
                if (shouldChangeVelocityDueToRoadBlockage && this.cyclist.Group.Type == GroupType.PELOTON) // pelotonis blocks
                {
                    Vector2 force = this.cyclist.State.NeededForce(this.cyclist.Group.Velocity) * normalizedVectorPointedByRoadTilt + environmentalResistanceForceVector;
                    this.forceVector = force.x <= maximumPossibleForceVector.x ? force : maximumPossibleForceVector;
                }
                else if (predefinedForceFactor > 0f) // some cyclists (mostly the player's) have their force vector pre-defined to x percent of maximal force (some action powers do this, such as ESCAPE power,...)
                {
                    // The state fixes the force as a fraction of the maximum, ignoring the
                    // resistance.
                    this.forceVector = maximumPossibleForceVector * predefinedForceFactor;
                }
                else
                {
                    // Normal case: the state's needed force, asked with -1 instead of a group
                    // velocity, on top of cancelling resistance, capped at the maximum.
                    Vector2 force = this.cyclist.State.NeededForce(-1) * normalizedVectorPointedByRoadTilt + environmentalResistanceForceVector;
                    this.forceVector = force.x <= maximumPossibleForceVector.x ? force : maximumPossibleForceVector;

                    if (cyclist.IsPlayerCyclist && GameplayController.Instance.IsTutorial)
                    {
                        // A tutorial player cyclist uses the uncapped force.
                        this.forceVector = force;
                    }
                }
            }

            // When the force is not capped, the resistances cancel and the net force is just the
            // state's needed force along the road.
            Vector2 totalResistance = gravityForceRequiredVector + resistanceVector + this.forceVector;

            this.ForceVectorMagnitudeCache = this.forceVector.x <= 0 ? 0f : this.forceVector.magnitude;
            // A zero x gives zero; otherwise the magnitude takes the sign of x and is applied by
            // the next Update.
            this.forceAbsoluteValue = totalResistance.x == 0f ? 0f : totalResistance.x > 0f ? totalResistance.magnitude : -totalResistance.magnitude;
        }
    }

    /// <summary>
    /// Refreshes the tile and lane and writes this cyclist's grid entries, which other cyclists
    /// read in their next Update.
    /// </summary>
    public void LateUpdate()
    {
        if (!this.cyclist.Finished)
        {
            this.UpdateCyclistPositionData();
        }
    }

    public void SetRoadLane(int roadLane)
    {
        this.CurrentRoadLane = roadLane;
        // Lane 8 maps to about 2.04, within the 2.3 clamp used by Update.
        this.RoadLanePosition = roadLane * 0.25555554f;
    }

    private int GetRoadLaneFromRoadLanePosition(float roadLanePosition)
    {
        // Truncates and clamps to 0 to 8; for example, 1.0 gives 3.91, which becomes lane 3, and
        // 2.3 is clamped to lane 8.
        return Mathf.Min(8, Mathf.Max(0, (int)(roadLanePosition * 3.9130435f)));
    }

    /// <summary>
    /// Sets the start position.
    /// </summary>
    /// <param name="forceBeingFirst">If set to <c>true</c> force being first (when group full and motorcycle only 2 cyclist groups - in other scanrios not relevant).</param>
    public void SetStartPosition(bool forceBeingFirst = false)
    {
        // Team time trials scatter riders over x 5 to 9 and all nine lanes; solo time trials use a
        // fixed spot in lane 4.
        if (GameplayController.Instance.IsTeamTimeTrial)
        {
            this.Position = new Vector2(UnityEngine.Random.Range(5f, 9f), 0f);
            this.SetRoadLane(UnityEngine.Random.Range(0, 9));
        }
        else if (GameplayController.Instance.IsTimeTrial)
        {
            this.Position = new Vector2(7f, 0f);
            this.SetRoadLane(4);
        }
        else if(forceBeingFirst)
        {
            // Time ranking jersey holders start one unit ahead in lane 4; other forced leaders use
            // lane 1 for sprint ranking jersey holders and lane 8 otherwise.
            this.Position = new Vector2(this.cyclist.Data.IsTimeRankingJerseyWearer ? 23f : 22f, 0f);
            this.SetRoadLane(this.cyclist.Data.IsTimeRankingJerseyWearer ? 4 : (this.cyclist.Data.IsSprintRankingJerseyWearer ? 1 : 8));
        }
        else
        {
            // Otherwise x is random over three road-element widths from 15, with a random lane.
            this.Position = new Vector2(UnityEngine.Random.Range(15f, 15f + (GameplayController.Instance.Map.RoadElementWidthInSceneValues * 3)), 0f);
            this.SetRoadLane(UnityEngine.Random.Range(0, 9));
        }
    }

    /// <summary>
    /// Reports UNKNOWN without a group or peloton, and BEHIND when this group starts behind the
    /// peloton's start; otherwise the group decides.
    /// </summary>
    public GroupPositioning GetGroupPositioning()
    {
        Group peloton = GameplayController.Instance.Peloton;
        if (this.Group == null || peloton == null)
        {
            return GroupPositioning.UNKNOWN;
        }
        if (peloton.GroupBegining > this.Group.GroupBegining)
        {
            return GroupPositioning.BEHIND;
        }

        return this.Group.PositioningForCyclist(this.cyclist);
    }

    public MapRoadType GetCurrentAverageRoadType()
    {
        return this.currentAverageRoadType;
    }

    public MapRoadType GetCurrentRoadType()
    {
        return this.currentRoadType;
    }

    private void UpdateCyclistPositionData()
    {
        // The road element is tile / 2, so road types are reloaded only on a tile change.
        this.CurrentTile = GameplayController.Instance.Map.GetRoadTileForGameplay(this.ForwardPosition);
        this.CurrentRoadLane = this.GetRoadLaneFromRoadLanePosition(this.RoadLanePosition);

        if (this.PreviousTile != this.CurrentTile)
        {
            int currentRoadElement = this.CurrentTile / 2;
            this.currentRoadType = GameplayController.Instance.Map.GetRoadType(currentRoadElement);
            this.currentAverageRoadType = GameplayController.Instance.Map.GetAverageRoadType(currentRoadElement);

            this.PreviousTile = this.CurrentTile;
        }

        this.UpdateAirResistanceMatrix();
        this.UpdateRoadBlockageMatrix();
        this.UpdateCyclistsOnRoadMatrix();
    }

    /// <summary>
    /// Adds a draft bubble to cells 1 to 6 tiles behind and up to 3 lanes either side; riders
    /// trying to escape or giving all they have leave none.
    /// </summary>
    private void UpdateAirResistanceMatrix()
    {
        CyclistActionType regularOffensiveAction = this.cyclist.State.GetActionType();
        if (regularOffensiveAction != CyclistActionType.OFFENSIVE_TRY_ESCAPE && regularOffensiveAction != CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE)
        {
            for (int i = 1; i < 7; i++)
            {
                for (int j = -3; j <= 3; j++)
                {
                    // calculate that tile (x, y) value
                    int calculatedCurrentTile = this.CurrentTile - i;
                    int calculatedCurrentRoadLane = this.CurrentRoadLane - j;

                    if (calculatedCurrentTile >= 0 && calculatedCurrentTile < mapLengthInTilesCache && calculatedCurrentRoadLane >= 0 && calculatedCurrentRoadLane < 9)
                    {
                        int idx = calculatedCurrentTile + calculatedCurrentRoadLane * mapLengthInTilesCache;
                        if (idx >= 0 && idx < cyclistsAirResistanceBubbleArrayPointer.Length)
                        {
                            // The value falls with distance back and lateral offset; i = 2 and j =
                            // -1 give 25, or 37 in the peloton after truncation, while i = 6 and j
                            // = 3 give 2.
                            float additionalValue = 50f / i;
                            additionalValue /= Mathf.Abs(j == 0 ? 1 : j);

                            if (cyclist.Group.Type == GroupType.PELOTON)
                            {
                                additionalValue *= 1.5f;
                            }

                            cyclistsAirResistanceBubbleArrayPointer[idx] += (int)additionalValue;
                        }
                    }
                }
            }
        }
    }

    private void UpdateRoadBlockageMatrix()
    {
        int idx = -1;

        // Tile 0 is never marked, matching the window in which Update reads blockage.
        if (this.CurrentTile > 0 && this.CurrentTile < mapLengthInTilesCache && this.CurrentRoadLane >= 0 && this.CurrentRoadLane < 9)
        {
            idx = this.CurrentTile + this.CurrentRoadLane * mapLengthInTilesCache;
        }

        if (idx >= 0 && idx < cyclistsRoadBlockageArrayPointer.Length)
        {
            cyclistsRoadBlockageArrayPointer[idx]++;
        }
    }

    private void UpdateCyclistsOnRoadMatrix()
    {
        int idx = -1;

        if (this.CurrentTile > 0 && this.CurrentTile < mapLengthInTilesCache && this.CurrentRoadLane >= 0 && this.CurrentRoadLane < 9)
        {
            idx = this.CurrentTile + this.CurrentRoadLane * mapLengthInTilesCache;
        }

        if (idx >= 0 && idx < cyclistsOnRoadVelocityArrayPointer.Length)
        {
            // Stores the Cyclist's ForwardVelocity, overwriting the cell, so the last cyclist
            // written to a cell sets its speed.
            cyclistsOnRoadVelocityArrayPointer[idx] = this.cyclist.ForwardVelocity;
        }
    }

    /// <summary>
    /// Maps a bubble value linearly from modifier 1 at 0 to 0.2 at 100 or more; for example, 50
    /// gives 0.6. Cells outside the tile and lane range count as 0.
    /// </summary>
    private float GetAirResistanceModifier(int currentTile, int currentRoadLane)
    {
        // air resistance depends on velocity (the higher, the greater the resistance) and road.
        // this automatically enforces the need for bonded riding, since the slow riders will be
        // able to stay with the fast ones, but with smaller air resistance they'll be able
        // to speed up and get ahead of the fast guys

        // only lead pellotons should have the lowest modifier - this is not necessarily the first group
        float minimumModifier = 0.2f;
        float maximumModifier = 1f;
        int maximumResistanceValueFromCyclists = 100;
        float totalResistance = 0f;

        // for faster performance
        if (currentTile > 0 && currentTile < mapLengthInTilesCache - 1 && currentRoadLane >= 0 && currentRoadLane < 9)
        {
            totalResistance = cyclistsAirResistanceBubbleArrayPointer[currentTile + currentRoadLane * mapLengthInTilesCache];
        }

        if (totalResistance >= maximumResistanceValueFromCyclists)
        {
            return minimumModifier;
        }

        return 1f - (maximumModifier - minimumModifier) / maximumResistanceValueFromCyclists * totalResistance;
    }

    /// <summary>
    /// Displacement is velocity times 0.08 times the time step; for example, 50 with 0.02 gives
    /// 0.08. In a slowed group it is also multiplied by the slow-down factor, divided by the
    /// policeman multiplier while that booster runs.
    /// </summary>
    private float CalculatePositionDeltaFromVelocity(float velocity, float deltaTime, bool groupSlowedDown)
    {
        float policemanSpeedMultiplier = 1f;
        if (GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_8_POLICEMAN))
        {
            policemanSpeedMultiplier = speedMultiplierWhenUsingPoliceman;
        }

        return velocity * (!groupSlowedDown ? 1f : (slowDownWhenPerformingSlowDownAction / policemanSpeedMultiplier)) * 0.08f * deltaTime;
    }

    /// <summary>
    /// Per-action speed upgrade factor for player cyclists; actions without an upgrade return 1.
    /// </summary>
    private float GetActionUpgradeInflucence(Cyclist cyclist)
    {
        switch (cyclist.State.GetActionType())
        {
            case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON:
            case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER:
                return GameplayController.Instance.ActionUpgrade_Escape_Speed;
            case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN:
            case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER:
                return GameplayController.Instance.ActionUpgrade_CreateTrain_Speed;
            case CyclistActionType.GROUP_MAKE_A_PACELINE:
                return GameplayController.Instance.ActionUpgrade_Paceline_Speed;
            case CyclistActionType.RECOVER_BRING_SUPPLIES:
                return GameplayController.Instance.ActionUpgrade_Supplies_Speed;
            case CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE:
                return GameplayController.Instance.ActionUpgrade_GiveAll_Speed;
            case CyclistActionType.RECOVER_AWAIT_NEXT_GROUP:
                return GameplayController.Instance.ActionUpgrade_Wait_Speed;
            case CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE:
            case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE:
                return GameplayController.Instance.ActionUpgrade_SprintWithTeammate_Speed;
            default:
                return 1f;
        }
    }
}
