/*
 * Lays out copies of cardPrefab under parentPanel as rows lanes of cols cards each. The cards are
 * spaced horizontally and shifted so that the middle card of the first lane sits on the panel, and
 * then they scroll endlessly. Without snap, drag deltas set velocity and Update moves every card
 * by it each frame. Cards that leave the bounds are recycled to the opposite end of their lane,
 * and velocity decays by the ScrollRect's decelerationRate. With snap, three screens of cards are
 * built, and a finished drag tweens them one panel width with DOTween. The page that left is moved
 * to the far side, page cycles through 0 to 2, and changePageCallback is raised.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class InfinityScroller : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    //cards prefab
    public GameObject cardPrefab;
    /// <summary>
    /// Every instantiated card, filled in creation order lane by lane during Start.
    /// </summary>
    public List<GameObject> cardPrefabList;
    //scrolling area transform
    public RectTransform parentPanel;
    public RectTransform parentRectTransform;
    public ScrollRect scroll;
    //movement
    public Vector2 velocity = new Vector2();
    //cards and spacing
    public Vector2 spacing = new Vector2();
    protected List<RectTransform> cardList;
    protected float cardWidth;
    protected float cardHeight;

    //resolution factors
    private int VIRTUAL_WIDTH;
    /// <summary>
    /// Reference height: aspect = VIRTUAL_HEIGHT / Screen.height, and horizontal world offsets are
    /// divided by it. With a 768-pixel-high screen aspect is 2, so a 270-unit step becomes 135.
    /// </summary>
    private int VIRTUAL_HEIGHT = 1536;
    private float aspect;

    //tests
    public int rows = 1;
    public int cols = 10;
    public int cardsOnScreenHorizontal = 4;
    public int cardsOnScreenVertical = 4;
    public bool horizontal = true;
    public bool vertical = true;
    /// <summary>
    /// One list per row, each holding that row's cards in column order. Paging relies on this index
    /// order, not on screen order, because recycling moves cards without reordering the lists.
    /// </summary>
    public List<List<RectTransform>> lanes = new List<List<RectTransform>>();

    //para snaping
    public bool snap;
    /// <summary>
    /// Page shown in snap mode, kept in 0 to 2. centerCards sets it to 1 because the middle third
    /// of the cards is centred.
    /// </summary>
    public int page = 0;
    /// <summary>
    /// True while a snap tween runs; OnEndDrag ignores drags until ableSnapping clears it.
    /// </summary>
    public bool snapping = false;
    public System.Action changePageCallback;
    /// <summary>
    /// Direction of the last page change: -1 previous, 1 next, 0 after resetPositions.
    /// </summary>
    public int currentSideScroll;
    public bool blockDrag;

    void Start()
    {
        aspect = (float)VIRTUAL_HEIGHT / (float)Screen.height;
        VIRTUAL_WIDTH = (int)(Screen.width * aspect);
        //check scroll
        if (scroll == null)
        {
            print("HAVE NO SCROLL");
        }
        //get card width
		cardWidth = parentRectTransform.rect.width / cardsOnScreenHorizontal + spacing.x;
        // Snap mode needs exactly three pages of cards per lane (12 for 4 per screen), since
        // snapPage wraps page over 0 to 2.
        if (snap) cols = cardsOnScreenHorizontal * 3;
        //get card height
        print(parentPanel.rect.width + " - " + cardWidth);
        // Unlike the width, spacing.y is subtracted here: 800 high, 4 per screen and spacing.y 10
        // give 190.
        cardHeight = parentRectTransform.rect.height / cardsOnScreenVertical - spacing.y;
        cardPrefabList = new List<GameObject>();
        for (int l = 0; l < rows; l++)
        {
            List<RectTransform> lane = new List<RectTransform>();
            for (int i = 0; i < cols; i++)
            {
                //build cards
                GameObject newCard = Instantiate(cardPrefab, Vector2.zero, Quaternion.identity);
                cardPrefabList.Add(newCard);
                newCard.transform.SetParent(parentPanel.transform, false);
                Vector2 position = newCard.transform.position;
                RectTransform rectTransform = newCard.GetComponentInChildren<RectTransform>();
                // Dividing by aspect turns the virtual-resolution step into world units; y stays
                // as instantiated.
                position.x = (cardWidth + spacing.x) * i / aspect;
                newCard.transform.position = position;
                lane.Add(rectTransform);
            }
            lanes.Add(lane);
        }
        // Centering must follow building because it measures against the first lane's middle card.
        centerCards();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Free-scroll mode keeps its momentum instead, and a running snap or blockDrag also
        // prevents a new page turn.
        if (!snap || snapping || blockDrag) return;
        // delta is only the last frame's pointer movement, so a slow release under 5 pixels leaves
        // the page unchanged. A positive delta (dragging right) turns to the previous page.
        if (Mathf.Abs(eventData.delta.x) > 5)
        {
            snapPage(eventData.delta.x > 0);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SWIPE", false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // In snap mode velocity is not set by drags.
        if (snap) return;
        // Each frame's drag delta replaces the velocity rather than adding to it, so the release
        // speed equals the last frame's delta.
        if (horizontal) velocity.x = eventData.delta.x;
        if (vertical) velocity.y = eventData.delta.y;
    }
    void centerCards()
    {
        print("centerCards");
        Vector2 center = new Vector2();
        Vector2 position;
        // Integer division already rounds down: 12 cards give index 6, the first card of the
        // second page when 4 fit on screen.
        int middleCard = (int)Mathf.Floor(lanes[0].Count / 2);
        // Subtracting this gap from every card in every lane moves the middle card onto the
        // panel's x while keeping all relative spacing.
        float gap = lanes[0][middleCard].position.x - parentPanel.transform.position.x;
        center.x = gap;

        for (int i = 0; i < lanes.Count; i++)
        {
            List<RectTransform> cardList = lanes[i];
            for (int j = 0; j < cardList.Count; j++)
            {
                position = cardList[j].position;
                position.x -= center.x;
                cardList[j].position = position;
            }

        }
        page = 1;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 position;
        for (int i = 0; i < lanes.Count; i++)
        {
            List<RectTransform> cardList = lanes[i];
            for (int j = 0; j < cardList.Count; j++)
            {
                position = cardList[j].position;
                // Runs in both modes; in snap mode drags do not change velocity, so this only adds
                // whatever value it already holds.
                position += velocity;
                cardList[j].position = position;
            }
        }

        if (!snap)
        {
            // Recycling runs before the decay, so it sees the velocity just applied.
            updateCardPositions();
            // Lerp toward zero by decelerationRate each frame: with 0.135, a velocity of 20
            // becomes about 17.3 on the next frame.
            velocity.x = Mathf.Lerp(velocity.x, 0, scroll.decelerationRate);
            velocity.y = Mathf.Lerp(velocity.y, 0, scroll.decelerationRate);
        }
    }

    #region PAGING
    /// <summary>
    /// Tween completion callback that allows the next snap.
    /// </summary>
    void ableSnapping()
    {
        snapping = false;
    }
    public void snapPage(bool front)
    {
        snapping = true;
        // front (dragging right) gives side -1, so cards move right by a panel width and page
        // decreases. Side 1 moves them left and page increases.
        int side = front ? -1 : 1;
        Vector2 position = new Vector2();

        for (int i = 0; i < lanes.Count; i++)
        {
            List<RectTransform> cardList = lanes[i];
            for (int j = 0; j < cardList.Count; j++)
            {
                position = cardList[j].position;
                position.x -= parentRectTransform.rect.width * side / aspect;
                // Only the current page's first card in lane 0 reports completion. Its tween is
                // not killed below, because the wrap steps only touch cards of other pages.
                if (j == page * cardsOnScreenHorizontal && i == 0)
                {
                    cardList[j].DOMoveX(position.x, .5f).OnComplete(ableSnapping);
                }
                else
                {
                    cardList[j].DOMoveX(position.x, .5f);
                }
            }
        }
        // Next page: every card left of its lane's current first card, i.e. the page going off to
        // the left, has its tween killed and jumps two panel widths right, becoming the new next
        // page.
        if (side > 0)
        {
            for (int h = 0; h < lanes.Count; h++)
            {
                List<RectTransform> cardList = lanes[h];
                for (int l = 0; l < cardList.Count; l++)
                {
                    if (cardList[l].position.x < cardList[cardsOnScreenHorizontal * page].position.x)
                    {
                        position = cardList[l].position;
                        cardList[l].DOKill(false);
                        position.x += parentRectTransform.rect.width * side * 2 / aspect;
                        cardList[l].position = position;
                    }
                }
            }
        }
        else
        {
            // Previous page: recentPage works out to (page + 1) mod 3, the page to the right that
            // is leaving. For example, page 1 gives oldestPage 0 and recentPage 2, so cards 8 to
            // 11 (4 per screen) jump two panel widths left, minus spacing.x, without tweening.
            int oldestPage = page - 1;
            int recentPage = page - 1;
            if (oldestPage >= 3) oldestPage = 0;
            else if (oldestPage < 0) oldestPage = 2;
            recentPage = oldestPage + 2;
            if (recentPage >= 3) recentPage -= 3;
            else if (recentPage < 0) recentPage = 2;
            for (int h = 0; h < lanes.Count; h++)
            {
                List<RectTransform> cardList = lanes[h];
                for (int j = recentPage * cardsOnScreenHorizontal; j < (recentPage + 1) * cardsOnScreenHorizontal; j++)
                {
                    position = cardList[j].position;
                    cardList[j].DOKill(false);
                    position.x += parentRectTransform.rect.width * side * 2 / aspect - spacing.x;
                    cardList[j].position = position;
                }
            }
        }
        // Stored for the callback to read, before page is advanced and wrapped; page 2 with side 1
        // becomes 0.
        currentSideScroll = side;
        page += side;
        if (page >= 3) page = 0;
        else if (page < 0) page = 2;
        // Fired right after the tweens start, not when they finish.
        if (changePageCallback != null) changePageCallback();
    }
    #endregion
    /// <summary>
    /// Relayouts existing cards instead of instantiating. Each card gets pivot y 0, size cardWidth
    /// by cardHeight, x from its column as in Start, and local y of minus its height per row so
    /// rows stack downward. It loops over rows and cols, so lanes must still match those counts. It
    /// ends with currentSideScroll 0 and centerCards, which sets page back to 1.
    /// </summary>
    internal void resetPositions()
    {
        int id = 0;
        for (int line = 0; line < rows; line++)
        {
            for (int coll = 0; coll < cols; coll++)
            {
                Vector2 position = lanes[line][coll].transform.position;
                Vector2 localPosition = lanes[line][coll].transform.localPosition;
                RectTransform rectTransform = lanes[line][coll].GetComponentInChildren<RectTransform>();
                Vector2 pivot = rectTransform.pivot;
                pivot.y = 0;
                rectTransform.pivot = pivot;
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cardWidth);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cardHeight);
                position.x = (cardWidth + spacing.x) * coll / aspect;
                print(" - " + spacing.x);
                localPosition.y = -rectTransform.rect.height * line;
                lanes[line][coll].transform.position = position;
                lanes[line][coll].transform.localPosition = localPosition;
                id ++;
            }
        }
        currentSideScroll = 0;
        centerCards();
    }

    void updateCardPositions()
    {
        // Returns early when the summed x and y velocity is zero.
        if (velocity.x + velocity.y == 0) return;
        Vector2 position;
        List<RectTransform> cardList;
        if (horizontal)
        {
            for (int j = 0; j < lanes.Count; j++)
            {
                cardList = lanes[j];
                // Scanning order follows the motion: from the last card when moving right,
                // otherwise from the first.
                if (velocity.x > 0)
                {
                    for (int i = cardList.Count - 1; i >= 0; i--)
                    {
                        position = cardList[i].position;
                        if (velocity.x > 0)
                        {
                            // Moving right, a card past twice the panel width goes before the
                            // lane's leftmost card. Moving left, one left of minus half the width
                            // goes after the rightmost.
                            if (position.x > parentPanel.rect.width * 2) toBack(cardList[i],j);
                        }
                        else if (velocity.x < 0)
                        {
                            if (position.x < -parentPanel.rect.width / 2) toFront(cardList[i], j);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        position = cardList[i].position;
                        if (velocity.x > 0)
                        {
                            if (position.x > parentPanel.rect.width * 2) toBack(cardList[i], j);
                        }
                        else if (velocity.x < 0)
                        {
                            if (position.x < -parentPanel.rect.width / 2) toFront(cardList[i], j);
                        }
                    }
                }
            }
        }
        if (vertical)
        {
            for (int j = 0; j < lanes.Count; j++)
            {
                cardList = lanes[j];
                if (velocity.y > 0)
                {
                    for (int i = cardList.Count - 1; i >= 0; i--)
                    {
                        position = cardList[i].position;
                        // Vertical recycling moves a whole lane: above twice the panel height it
                        // drops below the lowest lane, and below y 0 it rises above the highest.
                        if (velocity.y > 0) { if (position.y > parentPanel.rect.height * 2) toBottom(j); }
                        else if (velocity.y < 0) { if (position.y < 000) toTop(j); }
                    }
                }
                else
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        position = cardList[i].position;
                        if (velocity.y > 0) { if (position.y > parentPanel.rect.height * 2) toBottom(j); }
                        else if (velocity.y < 0) { if (position.y < 000) toTop(j); }
                    }
                }
            }
        }
    }
    float getMinCardPositionHorizontal(int laneID)
    {
        // Large sentinel so any first card replaces it; an empty lane returns the sentinel itself.
        float returnValue = 100000000;
        List<RectTransform> lane = lanes[laneID];
        for (int i = 0; i < lane.Count; i++)
        {
            if (lane[i].position.x < returnValue) returnValue = lane[i].position.x;
        }
        return returnValue;
    }
    float getMaxCardPositionHorizontal(int laneID)
    {
        float returnValue = -100000000;
        List<RectTransform> lane = lanes[laneID];
        for (int i = 0; i < lane.Count; i++)
        {
            if (lane[i].position.x > returnValue) returnValue = lane[i].position.x;
        }
        return returnValue;
    }
    public void toBack(RectTransform rect, int laneID)
    {
        // Example: leftmost card at 100, cardWidth 260 and spacing.x 10 put the card at 100 - 260
        // + 10 = -150.
        float xmin = getMinCardPositionHorizontal(laneID);

        Vector2 p = rect.position;
        p.x = xmin - cardWidth + spacing.x;
        print("TOBACK " + p);
        rect.position = p;
    }

    public void toFront(RectTransform rect, int laneID)
    {
        float xmax = getMaxCardPositionHorizontal(laneID);

        Vector2 p = rect.position;
        // With the rightmost card at 100 and the same sizes, the card lands at 100 + 260 + 10 =
        // 370.
        p.x = xmax + cardWidth + spacing.x;
        rect.position = p;
    }

    public void toBottom(int laneID)
    {
        // Only each lane's middle card is measured, and spacing.y is subtracted only when that
        // card sets a new minimum.
        float ymin = 100000000;
        for (int j = 0; j < lanes.Count; j++)
        {
            if (lanes[j][(int)Mathf.Floor(lanes[j].Count / 2)].position.y < ymin) ymin = lanes[j][(int)Mathf.Floor(lanes[j].Count / 2)].position.y - spacing.y;
        }
        // Assigns the protected cardList field, not a local, so it keeps pointing at this lane
        // afterward.
        cardList = lanes[laneID];
        for (int i = 0; i < cardList.Count; i++)
        {
            Vector2 p = cardList[i].position;
            p.y = ymin - cardHeight;
            cardList[i].position = p;
        }
    }

    public void toTop(int laneID)
    {
        // Mirror of toBottom: the highest middle card plus spacing.y, then the whole lane sits
        // cardHeight above it.
        float ymax = -100000000;
        for (int j = 0; j < lanes.Count; j++)
        {
            if (lanes[j][(int)Mathf.Floor(lanes[j].Count / 2)].position.y > ymax) ymax = lanes[j][(int)Mathf.Floor(lanes[j].Count / 2)].position.y + spacing.y;
        }
        cardList = lanes[laneID];
        for (int i = 0; i < cardList.Count; i++)
        {
            Vector2 p = cardList[i].position;
            p.y = ymax + cardHeight;
            cardList[i].position = p;
        }
    }
}
