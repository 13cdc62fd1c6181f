/*
 * Drives one stage button's visuals. Build clears the state, standard and icon objects and shows
 * the icon for a subtype. SetStandard swaps the icons for a standard marker, and SetBackType shows
 * one state background. While type is 1, Update rechecks the selected competition every two
 * seconds to choose a rest-day background. Active and Deactive fade a highlight image with a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TdF.Localization;
using UnityEngine;
using UnityEngine.UI;

public class StageButtonController : MonoBehaviour
{
    public Button button;
    public RectTransform standards;
    public List<GameObject> standardList;
    public RectTransform rect;
    public List<GameObject> iconList;
    public List<GameObject> statesList;

    /// <summary>
    /// Countdown in seconds. It starts at 0, so the first Update after switching to type 1
    /// evaluates at once.
    /// </summary>
    float refreshStateTimer = 0;

    int type = 0;

    public int RestDayEtapeNumber;
    public int RestDayId;
    public long EtapeId;

    [SerializeField]
    private TMPro.TextMeshProUGUI stageLabel;

    [SerializeField]
    private Image activeImage;
    private bool lockedWhenRestDayActive = false;

    private void Awake()
    {
        stageLabel.gameObject.SetActive(false);
    }

    void Update()
    {
        if (type == 1)
        {
            refreshStateTimer -= Time.deltaTime;

            if (refreshStateTimer <= 0)
            {
                refreshStateTimer = 2;

                CompetitionStateData competitionStateData = GameDataManager.Instance.CareerStateData.GetSelectedCompetition();
                // Example: with RestDayEtapeNumber 3 and CurrentEtapeNumber 4, this rest day
                // directly precedes the current stage.
                bool bIsLast = this.RestDayEtapeNumber == (competitionStateData.CurrentEtapeNumber - 1);
                bool correctNumberExtensionRestDays = bIsLast && competitionStateData.CanReplaceCyclists();
                bool lockedWhenNoRestDay = this.RestDayEtapeNumber < competitionStateData.CurrentEtapeNumber - 1 || (this.RestDayEtapeNumber == competitionStateData.CurrentEtapeNumber - 1 && !competitionStateData.RestDayEnabled);

                // Picks state 2 when this is the latest rest day and cyclists can be replaced, 0
                // when it is past or disabled, and 3 otherwise. Passing type 1 keeps the polling
                // going.
                this.SetBackType(correctNumberExtensionRestDays ? 2 : lockedWhenNoRestDay ? 0 : 3, 1);

            }
        }
        else if (lockedWhenRestDayActive)
        {
            // Once rest days are disabled this shows state 1. The call also clears the flag,
            // because SetBackType defaults it to false.
            if (!GameDataManager.Instance.CareerStateData.GetSelectedCompetition().RestDayEnabled)
                this.SetBackType(1);
        }
    }

    internal void SetStandard(int id)
    {
        for (int i = 0; i < iconList.Count; i++)
        {
            iconList[i].SetActive(false);
        }

        standards.gameObject.SetActive(true);
        // Other standardList entries are not hidden here, so only Build resets them.
        standardList[id].SetActive(true);
    }

    internal void SetBackType(int id, int _type = -1, bool _lockedWhenRestDayActive = false)
    {
        type = _type;
        lockedWhenRestDayActive = _lockedWhenRestDayActive;

        for (int i = 0; i < statesList.Count; i++)
        {
            statesList[i].SetActive(false);
        }

        // The rest-day flag overrides id and always shows the fourth state object.
        statesList[lockedWhenRestDayActive ? 3 : id].SetActive(true);


    }

    public void SetStageNumber(int number)
    {
        this.stageLabel.gameObject.SetActive(true);

        this.stageLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_ETAPE_DETAILS_STAGE") + " " + number.ToString();
    }

    public void SetRestDay()
    {
        this.stageLabel.gameObject.SetActive(true);

        this.stageLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_REST_DAY");
    }
    internal void Build(EtapeSubType type)
    {
        for (int i = 0; i < statesList.Count; i++)
        {
            statesList[i].SetActive(false);
        }

        for (int i = 0; i < standardList.Count; i++)
        {
            standardList[i].SetActive(false);
        }

        for (int i = 0; i < iconList.Count; i++)
        {
            iconList[i].SetActive(false);
        }

        standards.gameObject.SetActive(false);
        // The enum's numeric value minus one indexes iconList, so a value of 0 gives index -1 and
        // throws.
        iconList[(int)type - 1].SetActive(true);
    }

    internal void Deactive()
    {
        activeImage.gameObject.SetActive(true);

        // Skips the fade when the image is already fully transparent.
        if (activeImage.color.a > 0)
        {
            Coroutiner.StartCoroutine(ShowActiveIndicator(false));
        }
    }

    internal void Active()
    {
        activeImage.gameObject.SetActive(true);

        if (activeImage.color.a < 1)
        {
            Coroutiner.StartCoroutine(ShowActiveIndicator());
        }
    }

    IEnumerator ShowActiveIndicator(bool show = true)
    {
        float timer = 0.12f;

        while (timer >= 0)
        {
            timer -= Time.deltaTime;

            // With show true, alpha starts near 1 - 0.12/0.2 = 0.4 and rises. The assignment after
            // the loop sets the exact end value.
            float alpha = show ? 1f - (timer / 0.2f) : (timer / 0.2f);

            // The image may be destroyed while the fade is still running across frames.
            if (activeImage != null)
            {
                activeImage.color = new Color(activeImage.color.r, activeImage.color.g, activeImage.color.b, alpha);
            }

            yield return null;
        }

        if (activeImage != null)
        {
            activeImage.color = new Color(activeImage.color.r, activeImage.color.g, activeImage.color.b, show ? 1 : 0);
        }
        yield return null;
    }
}
