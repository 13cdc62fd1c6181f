using TMPro;
using UnityEngine;

/// <summary>
/// A short message over the menus that closes by itself after a few seconds.
/// </summary>
public class DisappearingMessageModal : AbstractModalController
{
	[SerializeField] private TextMeshProUGUI messageLabel;
	[SerializeField] private float secondsShown = 3f;

	private float timeLeft;

	public void Setup(string message)
	{
		messageLabel.text = message;
		timeLeft = secondsShown;
		ScreenManager.Instance.OpenInteractiveElement(this);
	}

	protected override void Update()
	{
		timeLeft -= Time.unscaledDeltaTime;
		if (timeLeft <= 0f)
			Close();
	}
}
