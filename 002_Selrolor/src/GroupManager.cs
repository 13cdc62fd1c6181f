using System.Collections.Generic;

public enum GroupType
{
	PELOTON,
	UNKNOWN
}

public enum GroupPositioning
{
	UNKNOWN,
	BEHIND,
	BACK,
	MIDDLE,
	FRONT,
	AHEAD
}

/// <summary>
/// Forms the race's groups: riders less than GROUPS_MERGING_GAP apart ride together, so groups merge when they close
/// the gap and split when it opens. The biggest group is the peloton; a group keeps its identity (and its intermediate
/// times) while most of its riders stay together.
/// </summary>
public static class GroupManager
{
	/// <summary>The race time of the group now crossing the finish line (its riders all get it).</summary>
	public static float CyclistsGroupFinishTime;

	/// <param name="cyclists">The race's riders, the first on the road first.</param>
	public static List<Group> UpdateGroups(List<Group> groups, List<Cyclist> cyclists)
	{
		List<List<Cyclist>> clusters = new List<List<Cyclist>>();
		for (int i = 0; i < cyclists.Count; i++)
		{
			if (i == 0 || cyclists[i - 1].Position.x - cyclists[i].Position.x > Globals.GROUPS_MERGING_GAP)
			{
				clusters.Add(new List<Cyclist>());
			}
			clusters[clusters.Count - 1].Add(cyclists[i]);
		}

		int mapLength = GameplayController.Instance.Map.LengthInTiles;
		List<Group> result = new List<Group>();
		List<Cyclist> peloton = null;
		foreach (List<Cyclist> cluster in clusters)
		{
			Group group = FindFormerGroup(cluster, result);
			if (group == null)
			{
				group = new Group(mapLength);
				Group former = cluster[0].Group;
				if (former != null)
				{
					group.AssignIntermediateTimes(former.IntermediateTimes, former.CurrentTileCalculatingIntermediateTimes);
				}
			}
			result.Add(group);
			peloton = peloton == null || cluster.Count > peloton.Count ? cluster : peloton;
		}

		for (int i = 0; i < result.Count; i++)
		{
			Group group = result[i];
			group.Cyclists.Clear();
			group.Cyclists.AddRange(clusters[i]);
			group.Type = clusters[i] == peloton ? GroupType.PELOTON : GroupType.UNKNOWN;
			group.IsGroupBeingSlowedDown = i + 1 < result.Count && clusters[i + 1].Exists(c => c.State.GetActionType() == CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD);
			foreach (Cyclist cyclist in clusters[i])
			{
				cyclist.Group = group;
			}
		}
		return result;
	}

	/// <summary>The group that these riders are most of, unless an earlier cluster took it.</summary>
	private static Group FindFormerGroup(List<Cyclist> cluster, List<Group> taken)
	{
		Dictionary<Group, int> counts = new Dictionary<Group, int>();
		Group best = null;
		foreach (Cyclist cyclist in cluster)
		{
			Group group = cyclist.Group;
			if (group == null || taken.Contains(group))
			{
				continue;
			}
			int count;
			counts.TryGetValue(group, out count);
			counts[group] = ++count;
			if (best == null || count > counts[best])
			{
				best = group;
			}
		}
		return best != null && counts[best] * 2 > best.CyclistsCount ? best : null;
	}
}
