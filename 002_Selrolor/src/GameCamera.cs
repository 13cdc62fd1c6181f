using UnityEngine;

/// <summary>The race's camera: it follows a rider (or, for a while, a group's centre) along the road until it is stopped.</summary>
public class GameCamera
{
	public Cyclist CameraFollowedCyclist;
	public Cyclist CameraFollowedCyclistSpecial;
	public Group TemporaryFollowedGroup;
	public Vector2 Position;

	private bool stopped;

	public void Update()
	{
		if (stopped)
		{
			return;
		}
		Cyclist followed = CameraFollowedCyclistSpecial != null ? CameraFollowedCyclistSpecial : CameraFollowedCyclist;
		if (TemporaryFollowedGroup != null && TemporaryFollowedGroup.CyclistsCount > 0)
		{
			Position = new Vector2(TemporaryFollowedGroup.GroupCenter, 0f);
		}
		else if (followed != null)
		{
			Position = followed.Position;
		}
	}

	public void Stop()
	{
		stopped = true;
	}
}
