using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A message: a title, a text and one button, which runs the given action and closes it.</summary>
public class GenericInformationPopup : AbstractModalController
{
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI descriptionLabel;
	[SerializeField] private TextMeshProUGUI buttonLabel;

	void Awake()
	{
		confirmButton.onClick.AddListener(onConfirm);
	}

	public void Setup(string title, string description, string buttonText, Action callback = null)
	{
		titleLabel.text = title;
		descriptionLabel.text = description;
		buttonLabel.text = buttonText;
		confirmCallback = callback;
		Open();
	}
}
