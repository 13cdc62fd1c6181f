/*
 * Controls one tutorial step's overlay: a text label, a canvas group that can fade out, and a
 * highlight rectangle framed by four fade panels. SetRectangleAndFades turns a target's
 * screen-pixel position into normalized anchors, so the rectangle sits on the target and the fades
 * border it. HideRectangleAndFades and UpdateRectangle turn these pieces off or on. Setting
 * isHidding makes Update lower the alpha to 0, and OnEnable restores full alpha and clears the
 * flag each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class OutgameTutorialPart : MonoBehaviour {

    const float HAND_PULSING_AMPLITUDE = 0.05f;
    const float HAND_PULSING_FREQUENCE = 5.0f;
    /// <summary>
    /// Alpha drops by this amount per second, so at 1.0 a fade from 1 to 0 takes about one second.
    /// </summary>
    const float ANIMATION_TIME_FACTOR = 1.0f;		/* the time for the animation */

	[Header("public")]
	public GameObject PartGameObject;
	public CanvasGroup CanvasGroup;
	public TextMeshProUGUI TextLabel;

	[Header("private")]
	[SerializeField]
	private RectTransform Rectangle;
	[SerializeField]
	private RectTransform LeftFade;
	[SerializeField]
	private RectTransform RightFade;
	[SerializeField]
	private RectTransform TopFade;
	[SerializeField]
	private RectTransform BottomFade;
    /// <summary>
    /// While this object is active in the hierarchy, UpdateRectangle keeps the rectangle hidden.
    /// </summary>
    [SerializeField]
    private GameObject appearOnlyWhenThisNotActive;

    /// <summary>
    /// A fraction of the screen height, because it is combined with normalized anchors; at 0 the
    /// vertical anchors are left untouched.
    /// </summary>
    [SerializeField]
    private float rectangleHeight;

    /// <summary>
    /// Normalized amount by which the rectangle and side fades reach further down, and by which the
    /// bottom fade's top edge is lowered.
    /// </summary>
    [SerializeField]
    private float bottomOffset;

    /// <summary>
    /// The first call to SetRectangleAndFades only hides the pieces and sets this, so positions are
    /// applied from the second call on.
    /// </summary>
    private bool positionUpdated = false;
	[System.NonSerialized]
	public bool isHidding = false;

    private void Update()
    {
        if(isHidding && CanvasGroup.alpha > 0f)
        {
            // Mathf.Max clamps the alpha at 0. Time.deltaTime is scaled, so the fade stops while
            // timeScale is 0.
            CanvasGroup.alpha = Mathf.Max ( CanvasGroup.alpha - Time.deltaTime * ANIMATION_TIME_FACTOR , 0f );

        }
    }

    private void OnEnable()
    {
        // Re-enabling shows the panel fully again, even if it had faded out.
        CanvasGroup.alpha = 1f;
        isHidding = false;
    }

    public void UpdateRectangle()
    {
        // Only the rectangle is switched; the four fades keep their state.
        bool hideRectangle = appearOnlyWhenThisNotActive != null && appearOnlyWhenThisNotActive.activeInHierarchy;
        if (hideRectangle)
        {
            if (Rectangle != null)
            {
                Rectangle.gameObject.SetActive(false);
            }
            return;
        }

        if (Rectangle != null)
        {
            Rectangle.gameObject.SetActive(true);
        }
    }

	public void SetRectangleAndFades ( Vector3 positionOfObject , float rectangleWidth )
	{
		// A zero position is treated as "no target" and hides every piece; the very first call
		// takes this path too.
		if(positionOfObject == Vector3.zero || !positionUpdated)
		{
            positionUpdated = true;
            if (Rectangle != null)
			{
				Rectangle.gameObject.SetActive ( false );
			}

			if (LeftFade != null)
			{
				LeftFade.gameObject.SetActive ( false );
			}

			if (RightFade != null)
			{
				RightFade.gameObject.SetActive ( false );
			}

			if (TopFade != null)
			{
				TopFade.gameObject.SetActive ( false );
			}

			if (BottomFade != null)
			{
				BottomFade.gameObject.SetActive ( false );
			}

			return;
		}

		if (Rectangle != null)
		{
			Rectangle.gameObject.SetActive ( true );
		}

		if (LeftFade != null)
		{
			LeftFade.gameObject.SetActive ( true );
		}

		if (RightFade != null)
		{
			RightFade.gameObject.SetActive ( true );
		}

		if (TopFade != null)
		{
			TopFade.gameObject.SetActive ( true );
		}

		if (BottomFade != null)
		{
			BottomFade.gameObject.SetActive ( true );
		}

		// rectangleWidth is a fraction of the screen width. For example, a target at x=540 on a
		// 1080-wide screen gives 0.5, and a width of 0.2 gives anchors from 0.4 to 0.6.
		float halfRectWidth = rectangleWidth * .5f;
		float halfRectHeight = rectangleHeight * .5f;

		Vector2 posScreen = new Vector2 ( positionOfObject.x / Screen.width , positionOfObject.y / Screen.height );

		if (Rectangle != null)
		{
            Rectangle.anchorMin = new Vector2(posScreen.x - halfRectWidth, Rectangle.anchorMin.y);
			Rectangle.anchorMax = new Vector2 ( posScreen.x + halfRectWidth, Rectangle.anchorMax.y );

			// The fades are positioned only when Rectangle is assigned; the left fade ends at the
			// rectangle's left edge and the right fade starts at its right edge.
			if (LeftFade != null)
			{
				LeftFade.anchorMax = new Vector2 ( posScreen.x - halfRectWidth , LeftFade.anchorMax.y );
			}

			if (RightFade != null)
			{
				RightFade.anchorMin = new Vector2 ( posScreen.x + halfRectWidth , RightFade.anchorMin.y );
			}

			if(rectangleHeight != 0f)
			{
				// Example: y=0.5 with a height of 0.1 and an offset of 0.02 gives a bottom anchor
				// of 0.43 and a top anchor of 0.55.
				Rectangle.anchorMin = new Vector2 ( Rectangle.anchorMin.x , posScreen.y - halfRectHeight - bottomOffset );
				Rectangle.anchorMax = new Vector2 ( Rectangle.anchorMax.x , posScreen.y + halfRectHeight );

                if (LeftFade != null)
                {
                    LeftFade.anchorMin = new Vector2(LeftFade.anchorMin.x, posScreen.y - halfRectHeight - bottomOffset);
                    LeftFade.anchorMax = new Vector2(LeftFade.anchorMax.x, posScreen.y + halfRectHeight);
                }

                if (RightFade != null)
                {
                    RightFade.anchorMin = new Vector2(RightFade.anchorMin.x, posScreen.y - halfRectHeight - bottomOffset);
                    RightFade.anchorMax = new Vector2(RightFade.anchorMax.x, posScreen.y + halfRectHeight);
                }

                if (TopFade != null)
				{
					TopFade.anchorMin = new Vector2 ( TopFade.anchorMin.x , posScreen.y + halfRectHeight );
				}

				if (BottomFade != null)
				{
					BottomFade.anchorMax = new Vector2 ( BottomFade.anchorMax.x , posScreen.y - halfRectHeight - bottomOffset);
				}
			}

			// Zeroing the offsets makes the rectangle fill exactly its anchor box.
			Rectangle.anchoredPosition = Vector2.zero;
			Rectangle.offsetMin = Vector2.zero;
			Rectangle.offsetMax = Vector2.zero;

		}
	}

	public void HideRectangleAndFades (  )
	{
		if (Rectangle != null)
		{
			Rectangle.gameObject.SetActive ( false );
		}

		if (LeftFade != null)
		{
			LeftFade.gameObject.SetActive ( false );
		}

		if (RightFade != null)
		{
			RightFade.gameObject.SetActive ( false );
		}

		if (TopFade != null)
		{
			TopFade.gameObject.SetActive ( false );
		}

		if (BottomFade != null)
		{
			BottomFade.gameObject.SetActive ( false );
		}
	}

	public void ConfigureTextLabel ( string text )
	{
		// TextLabel must be assigned before this is called.
		TextLabel.text = text;

	}
}
