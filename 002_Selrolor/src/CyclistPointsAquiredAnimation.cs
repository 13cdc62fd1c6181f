using UnityEngine;

/// <summary>The points a rider just took at a gate, shown over him for a moment.</summary>
public class CyclistPointsAquiredAnimation : MonoBehaviour
{
	private const float SHOW_TIME = 2f;

	public EtapeGateType GateType;
	public int Points;
	private float timer;

	public void Show(EtapeGateType gateType, int points)
	{
		GateType = gateType;
		Points = points;
		timer = SHOW_TIME;
		gameObject.SetActive(true);
	}

	void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
