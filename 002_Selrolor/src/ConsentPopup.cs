using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Asks the player's consent (to sign in with Facebook): agreeing or declining closes it and runs that answer's action.</summary>
public class ConsentPopup : AbstractModalController
{
	[SerializeField] private Button acceptButton;
	[SerializeField] private Button declineButton;

	private Action declineCallback;

	void Awake()
	{
		acceptButton.onClick.AddListener(onConfirm);
		declineButton.onClick.AddListener(delegate {
			Close();
			if (declineCallback != null)
			{
				declineCallback();
			}
		});
	}

	public void Setup(Action onAccept, Action onDecline)
	{
		confirmCallback = onAccept;
		declineCallback = onDecline;
		Open();
	}
}
