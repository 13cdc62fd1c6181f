/// <summary>The player in a bike parts event: the points his races scored, counted as in a pack event.</summary>
public class BikePartsEventData
{
	public BikePartsEventStaticData StaticData;
	public int CurrentScore;

	public void AchievedScore(int rank, int sprintPoints, int mountainPoints)
	{
		CurrentScore += PackEventData.StagePoints(StaticData.RankPoints, rank, sprintPoints, mountainPoints);
	}
}
