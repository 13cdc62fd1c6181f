using UnityEngine;

/// <summary>A gate on the map: its race data (rankings, times) and its position on the road.</summary>
public class Gate
{
	public EtapeGateData Data;
	public Vector2 Position;

	public Gate(EtapeGateData data, Vector2 position)
	{
		Data = data;
		Position = position;
	}
}
