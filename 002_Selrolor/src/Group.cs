/*
 * Models a group of cyclists along the road, where each cyclist's Position.x places it on the
 * course. UpdateVelocity takes a group speed from one chosen cyclist and, for a peloton, replaces
 * it with a target speed set by the road type at the front and an optional scenario multiplier.
 * GroupBegining, GroupEnding and GroupCenter derive the group's extent from list order, with the
 * last entry treated as the rear. IntermediateTimes keeps one time per five tiles; it is written
 * as the group's tile advances and read back with a fallback to earlier slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Group
{
	public GroupType Type = GroupType.UNKNOWN;
	public List<Cyclist> Cyclists = new List<Cyclist>();
	/// <summary>
	/// A value of zero or less means the slot is not yet recorded; GetIntermediateTime and
	/// HasPassed rely on this.
	/// </summary>
	public float[] IntermediateTimes;
	public float DisplayVelocity = 0f;
	public bool IsGroupBeingSlowedDown = false;
	/// <summary>
	/// Starts at -1 so the first update with any non-negative tile counts as progress; -1 / 5
	/// truncates to 0, so that first call writes slot 0.
	/// </summary>
	private int currentTile = -1;
	public int CurrentTileCalculatingIntermediateTimes => this.currentTile;
	public float Velocity = 60.0f;

	public Group(int mapLengthInTiles, GroupType groupType = GroupType.UNKNOWN)
	{
		this.Reset();
		this.Type = groupType;
		// Integer division drops leftover tiles: a 52-tile map gets 10 slots, and reads for tiles
		// 50 and 51 clamp to the last slot.
		this.IntermediateTimes = new float[mapLengthInTiles / 5];
	}
	
	public void UpdateVelocity()
	{
		// Fallback used when every cyclist is building a sprint train and the loop below finds no
		// one.
		if (Cyclists.Count > 0)
		{
			Velocity = Cyclists[0].ForwardVelocity;
		}
		
		for (int i = 0; i < Cyclists.Count; ++i)
		{
			Cyclist cyclist = Cyclists[i];
			if (cyclist.State.GetActionType() != CyclistActionType.SPRINTING_CREATE_TRAIN && cyclist.State.GetActionType() != CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER)
			{
				Velocity = cyclist.ForwardVelocity;
				break;
			}
		}
		
		MapRoadType groupFrontType = MapRoadType.FLAT;
		Cyclist leadingCyclist = null;

		if (this.Type == GroupType.PELOTON)
		{
			for (int i = 0; i < this.Cyclists.Count; i++)
			{
				Cyclist cyclist = this.Cyclists[i];
				CyclistActionType cyclistActionType = cyclist.State.GetActionType();
				// Takes the first non-train cyclist at or behind GroupBegining as the front
				// reference for speed and road type.
				if (cyclist.Position.x <= this.GroupBegining &&
				    cyclistActionType != CyclistActionType.SPRINTING_CREATE_TRAIN &&
				    cyclistActionType != CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER)
				{
					leadingCyclist = cyclist;
					this.Velocity = cyclist.ForwardVelocity;

					groupFrontType = cyclist.GetCurrentRoadType();
					break;
				}
			}

			// Runs after the loop above, so a cyclist following an escape with its team overrides
			// the earlier choice.
			for (int i = 0; i < this.Cyclists.Count; i++)
			{
				Cyclist cyclist = this.Cyclists[i];
				if (cyclist.State.GetActionType() == CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM)
				{
					leadingCyclist = cyclist;
					this.Velocity = cyclist.ForwardVelocity;

					groupFrontType = cyclist.GetCurrentRoadType();
					break;
				}
			}
		}

		// Holds the cyclist-derived speed before the peloton override below replaces Velocity.
		DisplayVelocity = Velocity;
	
		if (this.Type == GroupType.PELOTON)
		{
			// Road types not listed in the switch keep this flat default of 60.
			float expectedVelocity = 60.0f;
			switch (groupFrontType)
			{
				case MapRoadType.FLAT:
				case MapRoadType.SECOND_TYPE_OF_ROAD_BEGINING:
				case MapRoadType.SECOND_TYPE_OF_ROAD_ENDING:
					expectedVelocity = 60;
					break;
				case MapRoadType.HARD_ASC:
				case MapRoadType.HARD_ASC_BEGIN:
				case MapRoadType.HARD_ASC_END:
					expectedVelocity = 42;
					break;
				case MapRoadType.LIGHT_ASC:
				case MapRoadType.LIGHT_ASC_BEGIN:
				case MapRoadType.LIGHT_ASC_END:
					expectedVelocity = 51;
					break;
				case MapRoadType.HARD_DESC:
				case MapRoadType.HARD_DESC_BEGIN:
				case MapRoadType.HARD_DESC_END:
					expectedVelocity = 69;
					break;
				case MapRoadType.LIGHT_DESC:
				case MapRoadType.LIGHT_DESC_BEGIN:
				case MapRoadType.LIGHT_DESC_END:
					expectedVelocity = 62.999996f;
					break;
			}

			float velocityMultiplier = 1f;
			if (GameplayController.Instance.ScenarioType == ScenarioType.FLAT_PELOTON_SPEED_UP)
			{
				float groupPosition = this.GroupBegining / GameplayController.Instance.Map.LengthInSceneValue;
				const float speedUpTreshold = 0.3f;
				// Below 30% of the map there is no boost; from there on it is at least 0.6. At
				// 50%, (0.2 * 1.5) = 0.3 is raised to 0.6, giving multiplier 1.6 and flat speed
				// 96; at 90% it is 0.9, giving 1.9.
				float groupSpeedUp = groupPosition < speedUpTreshold ? 0f : Mathf.Max(0.6f, (groupPosition - speedUpTreshold) * 1.5f);

				if (groupSpeedUp > 0f)
				{
					velocityMultiplier = 1f + groupSpeedUp;
				}
			}

			expectedVelocity = expectedVelocity * velocityMultiplier;

			// When the leader follows an escape, the expected speed is only a floor, so a faster
			// leader keeps its speed; otherwise the peloton is set exactly to the expected speed.
			if (leadingCyclist != null && 
			    (leadingCyclist.State.GetActionType() == CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM ||
			     leadingCyclist.State.GetActionType() == CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM_HELPER))
			{
				if (this.Velocity < expectedVelocity)
				{
					this.Velocity = expectedVelocity;
				}
			}
			else
			{
				this.Velocity = expectedVelocity;
			}

			if (this.Velocity > 180f)
			{
				this.Velocity = 180f;
			}
		}
	}

	/// <summary>
	/// For a peloton this is the first cyclist that reports itself as the peloton beginning, else
	/// the last cyclist. For other groups it is the first cyclist not in a sprint train, else the
	/// first cyclist.
	/// </summary>
	public float GroupBegining
	{
		get
		{
			if (this.Cyclists.Count == 0)
			{
				return 0.0f;
			}
			if (this.Type == GroupType.PELOTON)
			{
				float result = this.Cyclists[this.Cyclists.Count - 1].Position.x;
				for (int i = 0; i < this.Cyclists.Count; ++i)
				{
					if (this.Cyclists[i].ShouldBeCountedAsPelotonBegining())
					{
						result = this.Cyclists[i].Position.x;
						break;
					}
				}
				return result;
			}
			else
			{
				float result = this.Cyclists[0].Position.x;
				for (int i = 0; i < this.Cyclists.Count; ++i)
				{
					if (this.Cyclists[i].State.GetActionType() != CyclistActionType.SPRINTING_CREATE_TRAIN &&
						this.Cyclists[i].State.GetActionType() != CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER)
					{
						result = this.Cyclists[i].Position.x;
						break;
					}
				}
				return result;
			}
		}
	}

	public float GroupEnding
	{
		get
		{
			if (this.Cyclists.Count == 0)
			{
				return 0.0f;
			}
			return this.Cyclists[this.Cyclists.Count - 1].Position.x;
		}
	}

	public float GroupCenter
	{
		get
		{
			if (this.Cyclists.Count == 0)
			{
				return 0.0f;
			}
			if (this.Cyclists.Count == 1)
			{
				return this.Cyclists[0].Position.x;
			}
			// Midpoint of the two ends: beginning 100 and ending 60 give 80.
			return this.GroupEnding +
				(this.GroupBegining - this.GroupEnding) * 0.5f;
		}
	}

	public int CyclistsCount
	{
		get
		{
			return this.Cyclists.Count;
		}
	}

	public void Reset()
	{
		this.Cyclists.Clear();
		this.Type = GroupType.UNKNOWN;
	}

	/// <summary>
	/// Splits the span into tenths measured from the rear. With beginning 100 and ending 0: below 0
	/// is BEHIND, below 10 BACK, below 50 MIDDLE, below 70 FRONT, and anything else, including the
	/// top 30% of the span, is AHEAD.
	/// </summary>
	public GroupPositioning PositioningForCyclist(Cyclist cyclist)
	{
		float cyclistPosition = cyclist.transform.localPosition.x;
		float groupBegining = this.GroupBegining;
		float groupEnding = this.GroupEnding;
		if (cyclistPosition < groupEnding)
		{
			return GroupPositioning.BEHIND;
		}
		float pose = (groupBegining - groupEnding) / 10;
		if (cyclistPosition < this.GroupEnding + pose)
		{
			return GroupPositioning.BACK;
		}
		if (cyclistPosition < groupEnding + pose * 5)
		{
			return GroupPositioning.MIDDLE;
		}
		if (cyclistPosition < groupEnding + pose * 7)
		{
			return GroupPositioning.FRONT;
		}
		return GroupPositioning.AHEAD;
	}

	/// <summary>
	/// Comparison fit for List.Sort: nulls come first, then groups ascend by the numeric value of
	/// GroupType.
	/// </summary>
	public static int CompareByType(Group group, Group other)
	{
		if (group == null)
		{
			if (other == null)
			{
				return 0;
			}
			return -1;
		}
		else
		{
			if (other == null)
			{
				return 1;
			}
			if (group.Type == other.Type)
			{
				return 0;
			}
			if (group.Type > other.Type)
			{
				return 1;
			}
			return -1;
		}
	}

	public bool HasJersey(JerseyType jersey)
	{
		for (int i = 0; i < this.Cyclists.Count; i++)
		{
			if (this.Cyclists[i].Data.JerseyType == jersey)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True if any member wears a jersey other than NORMAL or UNKNOWN_JERSEY.
	/// </summary>
	public bool HasImportantJersey()
	{
		for (int i = 0; i < this.Cyclists.Count; i++)
		{
			if (this.Cyclists[i].Data.JerseyType != JerseyType.NORMAL && this.Cyclists[i].Data.JerseyType != JerseyType.UNKNOWN_JERSEY)
			{
				return true;
			}
		}

		return false;
	}

	public int GetCyclistsDoingAction(CyclistActionType action)
	{
		int result = 0;
		if (this.Cyclists != null)
		{
			for (int i = 0; i < this.Cyclists.Count; i++)
			{
				if (this.Cyclists[i].State.GetActionType() == action)
				{
					result++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Records the time into the slot of the tile being left, not the new one: moving from tile 12
	/// to 13 writes slot 2. Calls with the same or a lower tile are ignored.
	/// </summary>
	public void UpdateIntermediateTimes(int _currentTile, float _currentTime)
	{
		if (this.currentTile < _currentTile)
		{
			int idx = this.currentTile / 5;
			if (idx >= 0 && idx < this.IntermediateTimes.Length)
			{
				this.IntermediateTimes[idx] = _currentTime;
			}
			this.currentTile = _currentTile;
		}
	}

	public float GetIntermediateTime(int tile)
	{
		int idx = tile / 5;
		// Clamps the slot into the array, so negative tiles read slot 0 and tiles past the end
		// read the last slot.
		idx = ( idx < 0 ) ? 0 : ( ( idx >= this.IntermediateTimes.Length ) ? this.IntermediateTimes.Length - 1 : idx );
		if (this.IntermediateTimes[idx] > 0.0f)
		{
			return this.IntermediateTimes[idx];
		}

		// Falls back to the latest earlier recorded slot; if none is positive, the assertion
		// expects the last cyclist to have finished, and 0 is returned.
		for (int i = idx - 1; i >= 0; --i)
		{
			if (this.IntermediateTimes[i] > 0.0f)
			{
				return this.IntermediateTimes[i];
			}
		}
		
		Helpers.AssertError(this.Cyclists != null && this.Cyclists.Count > 0 && this.Cyclists[this.Cyclists.Count - 1].Finished, "Group::GetIntermediateTime - wrong index!");
		return 0.0f;
	}

	public bool HasPassed(int tile)
	{
		return this.IntermediateTimes[Mathf.Clamp(tile / 5, 0, this.IntermediateTimes.Length - 1)] > 0.0f;
	}

	/// <summary>
	/// Copies only as many entries as the shorter array holds, then moves the tile cursor so later
	/// updates continue from that tile.
	/// </summary>
	public void AssignIntermediateTimes(float[] times, int _currentTile)
	{
		for (int i = 0; i < times.Length && i < this.IntermediateTimes.Length; ++i)
		{
			this.IntermediateTimes[i] = times[i];
		}
		this.currentTile = _currentTile;
	}
	
	public bool AllCyclistsFinished()
	{
		// An empty group counts as finished.
		for (int i = 0; i < this.Cyclists.Count; ++i)
		{
			if (!this.Cyclists[i].Finished)
			{
				return false;
			}
		}
		return true;
	}
}
