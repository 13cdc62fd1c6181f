/*
 * Shows one selectable nationality card. BuildCard stores the nationality and click callback,
 * fills in the flag and localized name, and rewires the button. UpdateState disables the button
 * and shows the badge when the card matches the player's nationality. hide/show only track Shown;
 * the force variants also toggle the GameObject and its alpha. AnimateChange slides and fades the
 * card in.
 */
using System;
using DG.Tweening;
using FenvaLin.ResourcesManagement.Loading;
using UnityEngine;
using UnityEngine.UI;

public class FlagCardView : MonoBehaviour
{
	[SerializeField]
	private RectTransform cardRect;
	[SerializeField]
	private RectTransform innerPanelRect;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private Button actionButton;
	[SerializeField]
	private GameObject alreadySelectedParent;
	[SerializeField]
	private TMPro.TextMeshProUGUI labelName;
	[SerializeField]
	private Image flagImage;

	public RectTransform CardRect { get { return cardRect; } }

	private string nationality;
	public string Nationality { get { return nationality; } }

	private Vector2 initInerPosition;
	private Action<string> clickDelegate;
	private bool isSelected;
	private bool shown;
	public bool Shown { get { return shown; } }
	public Button ActionButton { get { return actionButton; } }

	private void Start() {
        initInerPosition = innerPanelRect.position;
    }

	public void Refresh(string playerSelectedNationality) {
		UpdateState(playerSelectedNationality);
	}

	public void UpdateState(string playerSelectedNationality) {
		// Needs BuildCard to have set nationality first. A null or different player nationality
		// leaves the card unselected and clickable.
		isSelected = nationality.Equals(playerSelectedNationality);
		actionButton.enabled = !isSelected;
		alreadySelectedParent.SetActive(isSelected);
	}

	public void BuildCard(string _nationality, string playerSelectedNationality, Action<string> _clickDelegate) {
		nationality = _nationality;
		clickDelegate = _clickDelegate;

		SpriteLoader.LoadSprite(flagImage, "flagssmall-gfx", nationality);
		labelName.text = Helpers.GetLocalizedNationality(nationality);

		// Clearing old listeners stops a rebuilt card from also firing the callback it was given
		// before.
		actionButton.onClick.RemoveAllListeners();
		actionButton.onClick.AddListener(
			delegate () {
				Clicked();
			}
		);

		UpdateState(playerSelectedNationality);
	}

	private void Clicked() {
		clickDelegate(nationality);
	}

	internal void hide() {
		shown = false;
	}

	internal void show() {
		shown = true;
	}

	internal void forceHide() {
		gameObject.SetActive(false);
		shown = false;
		canvasGroup.alpha = 0.3f;
	}

	internal void forceShow() {
		gameObject.SetActive(true);
		shown = true;
		canvasGroup.alpha = 1.0f;
	}

	internal void setSelectedState() {
		actionButton.enabled = false;
	}

	internal void removeSelectedState() {
		actionButton.enabled = true;
	}

	public void AnimateChange(int side) {
		// Passing true completes earlier tweens instead of just stopping them. The card snaps to
		// its resting spot, so the X read below is the final position.
		DG.Tweening.ShortcutExtensions.DOKill(cardRect, true);

		canvasGroup.DOFade(0, 0.3f).From();
		// From() turns these values into start points. With side 1 and x at 50, the card slides
		// from -50 to 50 over 0.7 s while the alpha rises from 0.
		cardRect.DOLocalMoveX(cardRect.localPosition.x - side * 100, 0.7f).From();
	}

}
