using System.Collections.Generic;
using Encog.ML.Data;
using Encog.ML.Data.Basic;
using UnityEngine;

/// <summary>A rider of another team: he rides to his team's plan, his actions decided by the network of its objective.</summary>
public class CyclistNPC : Cyclist
{
	public const int NETWORK_INPUTS = 16;

	/// <summary>The network's last inputs (those it uses) and outputs for this rider.</summary>
	public double[] LastInputs;
	public double[] LastOutputs;

	/// <summary>
	/// What the rider sees of the race on his way to his point of interest, each from 0 to 1: his energy; the way left to
	/// the point (over the stage's length, then how close it is within 15 road elements); climbing; descending; riding in
	/// the head group; the gap to the group ahead (over 10 elements); his group's share of the riders; his teammates in his
	/// group (of 4); sprinter; climber; his team's executor; how far into the stage he is; his rival ahead of him; the gap
	/// to his rival (over 10 elements); the point being the finish.
	/// </summary>
	public double[] GetNetworkInputs(Gate pointOfInterest, Cyclist rival)
	{
		GameplayController race = GameplayController.Instance;
		float element = race.Map.RoadElementWidthInSceneValues;
		float toPoint = pointOfInterest.Position.x - Position.x;
		int groupIndex = race.Groups.IndexOf(Group);
		Group ahead = groupIndex > 0 ? race.Groups[groupIndex - 1] : null;
		MapRoadType road = GetCurrentAverageRoadType();
		return new double[] {
			VirtualEnergy / CyclistData.FULL_ENERGY,
			Mathf.Clamp01(toPoint / race.Map.LengthInSceneValue),
			Mathf.Clamp01(1f - toPoint / (15f * element)),
			MapBuilder.IsTileAscending(road) ? 1 : 0,
			MapBuilder.IsTileDescending(road) ? 1 : 0,
			groupIndex == 0 ? 1 : 0,
			ahead != null ? Mathf.Clamp01((ahead.GroupEnding - Position.x) / (10f * element)) : 0f,
			Group.CyclistsCount / (float)race.Cyclists.Count,
			Team.Cyclists.FindAll(c => c != this && c.Group == Group).Count / 4f,
			Data.StaticData.Type == CyclistType.SPRINTER ? 1 : 0,
			Data.StaticData.Type == CyclistType.CLIMBER ? 1 : 0,
			Team.StrategyExecutor == this ? 1 : 0,
			Mathf.Clamp01(Position.x / race.Map.LengthInSceneValue),
			rival != null && rival.Position.x > Position.x ? 1 : 0,
			rival != null ? Mathf.Clamp01((rival.Position.x - Position.x) / (10f * element)) : 0f,
			pointOfInterest == race.Map.FinishingLine ? 1 : 0
		};
	}

	/// <summary>
	/// Runs the network on the inputs its container's flags keep, and takes the action of its highest output (output i is
	/// the action of id i; 0 is following).
	/// </summary>
	public CyclistActionType DecideAction(BasicNetworkContainer network, Gate pointOfInterest, Cyclist rival)
	{
		double[] inputs = GetNetworkInputs(pointOfInterest, rival);
		List<double> used = new List<double>();
		for (int i = 0; i < NETWORK_INPUTS; i++)
		{
			if (network.InputsList[i])
			{
				used.Add(inputs[i]);
			}
		}
		LastInputs = used.ToArray();
		IMLData output = network.BasicNetwork.Compute(new BasicMLData(LastInputs, false));
		LastOutputs = new double[output.Count];
		int id = 0;
		for (int i = 0; i < output.Count; i++)
		{
			LastOutputs[i] = output[i];
			id = output[i] > output[id] ? i : id;
		}
		return CyclistActionHelpers.GetActionTypeFromId(id);
	}
}
