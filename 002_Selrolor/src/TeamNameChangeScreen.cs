using TdF.Player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Names the team, once: the name typed is the profile's team name.</summary>
public class TeamNameChangeScreen : AbstractScreen
{
	[SerializeField] private InputField nameInput;
	[SerializeField] private Button confirmButton;

	public override void Build()
	{
		confirmButton.onClick.AddListener(Confirm);
	}

	public override void TransitionIn()
	{
		base.TransitionIn();
		nameInput.text = Singleton<PlayerProfile>.Instance.UniqueTeamName;
	}

	private void Confirm()
	{
		string teamName = nameInput.text.Trim();
		if (teamName.Length == 0 || Singleton<PlayerProfile>.Instance.WasNameChanged())
		{
			return;
		}
		Singleton<PlayerProfile>.Instance.SetUniqueTeamName(teamName, delegate {
			ScreenManager.Instance.CustomPrevScreen();
		}, null);
	}
}
