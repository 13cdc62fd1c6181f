/*
 * Shows one jersey card with price, league-coloured background and purchase state. BuildCard
 * stores the jersey data and callback, loads the image, name and cost, and picks one background
 * sprite for all four edge images. It then rewires the button and sets the badges through
 * UpdateState, which Refresh also calls later. The confirm-popup flag suppresses the bought and
 * to-buy badges. The show/hide and animation members work the same way as on the nationality card.
 */
using System;
using DG.Tweening;
using FenvaLin.ResourcesManagement.Loading;

using UnityEngine;
using UnityEngine.UI;

public class JerseyCardView : MonoBehaviour 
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
	private GameObject alreadyBoughtParent;
	[SerializeField]
	private GameObject toBuyParent;
	[SerializeField]
	private GameObject alreadySelectedParent;
	[SerializeField]
	private TMPro.TextMeshProUGUI labelName;
	[SerializeField]
	private Image jerseyImage;

	[SerializeField]
	private TMPro.TextMeshProUGUI costLabel;
	[SerializeField]
	private Image leftBackground;
	[SerializeField]
	private Image rightBackground;
	[SerializeField]
	private Image leftFadeBackground;
	[SerializeField]
	private Image rightFadeBackground;
	
	[SerializeField]
	private Sprite goldBackgroundSprite;
	[SerializeField]
	private Sprite silverBackgroundSprite;
	[SerializeField]
	private Sprite bronzeBackgroundSprite;

	public RectTransform CardRect { get { return cardRect; } }

	private JerseyStaticData jerseyData;
	public JerseyStaticData JerseyData { get { return jerseyData; } }

	private Vector2 initInerPosition;
	private Action<JerseyStaticData> clickDelegate;
	private bool isSelected;
	private bool shown;
	public bool Shown { get { return shown; } }
	public Button ActionButton { get { return actionButton; } }

    // Use this for initialization
    void Start () 
	{
		initInerPosition = innerPanelRect.position;
	}
	
	public void Refresh(JerseyStaticData playerSelectedJersey, bool isBought) 
	{
		UpdateState(playerSelectedJersey, isBought);
	}

	public void UpdateState(JerseyStaticData playerSelectedJersey, bool isBought, bool forConfirmPopup = false)
	{
		// Selection is decided by comparing jersey ids, so the two data objects need not be the
		// same instance. BuildCard must run first so that jerseyData is set.
		isSelected = jerseyData.JerseyDataId == playerSelectedJersey.JerseyDataId;
		actionButton.enabled = !isSelected;
		alreadySelectedParent.SetActive(isSelected);
		// The badges do not exclude each other. A bought, unselected card shows only the bought
		// badge. An unbought card that is also selected shows both the to-buy and selected badges.
		// With forConfirmPopup true, only the selected badge can appear.
		alreadyBoughtParent.SetActive(isBought && !forConfirmPopup && !isSelected);
		toBuyParent.SetActive(!isBought && !forConfirmPopup);
	}

	public void BuildCard(JerseyStaticData _jerseyData, JerseyStaticData playerSelectedJersey, Action<JerseyStaticData> _clickDelegate, bool isBought, bool forConfirmPopup = false)
	{
		jerseyData = _jerseyData;
		clickDelegate = _clickDelegate;
		
		SpriteLoader.LoadSprite(jerseyImage, "teamjerseys-gfx", jerseyData.JerseyDataId.ToString());
		labelName.text = jerseyData.Name;

		costLabel.text = jerseyData.Cost.ToString();

		// Every case below overwrites this value. Any league other than gold or silver falls
		// through to the bronze sprite.
		Sprite background = goldBackgroundSprite;
		switch (jerseyData.League)
		{
			case LeagueCategory.GOLD:
				background = goldBackgroundSprite;
				break;

			case LeagueCategory.SILVER:
				background = silverBackgroundSprite;
				break;

			case LeagueCategory.BRONZE:
			default:
				background = bronzeBackgroundSprite;
				break;
		}

		leftBackground.sprite = background;
		rightBackground.sprite = background;
		leftFadeBackground.sprite = background;
		rightFadeBackground.sprite = background;

		// Removing earlier listeners keeps a reused card from invoking more than one handler per
		// click.
		actionButton.onClick.RemoveAllListeners();
		actionButton.onClick.AddListener(
			delegate () {
				Clicked();
			}
		);
		
		UpdateState(playerSelectedJersey, isBought, forConfirmPopup);
	}

	private void Clicked() 
	{
		// Cards built without a callback, such as confirm-popup previews, silently ignore clicks.
		if (clickDelegate != null) 
		{
			clickDelegate(jerseyData);
		}
	}

	internal void hide() 
	{
		shown = false;
	}

	internal void show() 
	{
		shown = true;
	}

	internal void forceHide() 
	{
		gameObject.SetActive(false);
		shown = false;
		canvasGroup.alpha = 0.3f;
	}

	internal void forceShow() 
	{
		gameObject.SetActive(true);
		shown = true;
		canvasGroup.alpha = 1.0f;
	}

	internal void setSelectedState()
	{
		actionButton.enabled = false;
	}

	internal void removeSelectedState() 
	{
		actionButton.enabled = true;
	}

	public void AnimateChange(int side) 
	{
		DG.Tweening.ShortcutExtensions.DOKill(cardRect, true);

		canvasGroup.DOFade(0, 0.3f).From();
		// A positive side starts the card 100 units to the left, and a negative side starts it to
		// the right. Either way it slides back to its current X over 0.7 s.
		cardRect.DOLocalMoveX(cardRect.localPosition.x - side * 100, 0.7f).From();
	}
}
