using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question to the player: a title, a text and a yes/no answer.
/// </summary>
public class ConfirmModalController : AbstractModalController
{
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI descriptionLabel;
	[SerializeField] private Button yesButton;
	[SerializeField] private TextMeshProUGUI yesLabel;
	[SerializeField] private Button noButton;
	[SerializeField] private TextMeshProUGUI noLabel;
	[SerializeField] private Button closeButton;

	private Action<bool> answerCallback;
	private bool closeOnAnswer;
	private bool answerOnClose;

	void Awake()
	{
		yesButton.onClick.AddListener(delegate { Answer(true); });
		noButton.onClick.AddListener(delegate { Answer(false); });
		closeButton.onClick.AddListener(CloseTapped);
	}

	/// <summary>
	/// Opens the question. singleButton: yes only; showCloseButton: a close button too; closeOnAnswer: an answer closes it;
	/// answerOnClose: closing it answers no.
	/// </summary>
	public void Setup(string title, string description, string yesText, string noText, Action<bool> callback,
		bool singleButton = false, bool showCloseButton = true, bool closeOnAnswer = true, bool answerOnClose = true)
	{
		titleLabel.text = title;
		descriptionLabel.text = description;
		yesLabel.text = yesText;
		noLabel.text = noText;
		noButton.gameObject.SetActive(!singleButton);
		noLabel.gameObject.SetActive(!singleButton);
		closeButton.gameObject.SetActive(showCloseButton);
		answerCallback = callback;
		this.closeOnAnswer = closeOnAnswer;
		this.answerOnClose = answerOnClose;
		ScreenManager.Instance.OpenInteractiveElement(this);
	}

	private void Answer(bool confirmed)
	{
		Action<bool> callback = answerCallback;
		if (closeOnAnswer)
		{
			answerCallback = null;
			Close();
		}
		if (callback != null)
			callback(confirmed);
	}

	private void CloseTapped()
	{
		Action<bool> callback = answerOnClose ? answerCallback : null;
		answerCallback = null;
		Close();
		if (callback != null)
			callback(false);
	}
}
