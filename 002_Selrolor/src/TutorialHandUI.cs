/*
 * Shows a tutorial hand animation when the current tutorial's type and step match the values set
 * in the inspector or through SetNewValues. The check runs about once per second on unscaled time,
 * so it keeps running while the game's time scale is 0. On a mismatch the animation stops and the
 * listed elements are deactivated; this script only ever deactivates them. Each check also nudges
 * the canvas sorting order down and up in turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialHandUI : MonoBehaviour
{
    [SerializeField]
    private TutorialType tutorialTypeToActivate;

    [SerializeField]
    private int tutorialStepToActivate;

    [SerializeField]
    private Animation animationComponent;

    [SerializeField]
    private List<GameObject> elementsToActivate;

    [SerializeField]
    private Canvas canvasElement;

    private bool canvasCheckFlag = false;
    
    private float checkTimer = 1f;
    
    private void Start() {
        for (int i = 0; i < this.elementsToActivate.Count; ++i) {
            this.elementsToActivate[i].SetActive(false);
        }
    }

    private void Update() {
        // Unscaled time keeps the countdown moving while the game is paused by time scale.
        this.checkTimer -= Time.unscaledDeltaTime;
        if (this.checkTimer <= 0f) {
            this.checkTimer = 1f;

            // A ONE_ON_ONE hand skips the check during gameplay when the match is not
            // head-to-head, leaving the animation and elements as they were.
            if (tutorialTypeToActivate == TutorialType.ONE_ON_ONE && GameplayController.Instance != null && GameDataManager.Instance != null && GameDataManager.Instance.MultiplayerStateData != null && !GameDataManager.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode) {
                return;
            }
        
            TutorialData data = TutorialController.Instance.CurrentTutorialData;
            if (data != null && data.StaticData.TutorialType == this.tutorialTypeToActivate && data.CurrentStep == this.tutorialStepToActivate) {

                if (this.animationComponent != null && !this.animationComponent.isPlaying) {
                    this.animationComponent.Play();
                }
            } else {

                if (this.animationComponent != null && this.animationComponent.isPlaying) {

                    this.animationComponent.Stop();
                }

                for (int i = 0; i < this.elementsToActivate.Count; ++i) {
                    this.elementsToActivate[i].SetActive(false);
                }
            }

            if (this.canvasElement != null) {
                // The flag starts false, so the order steps by -1 and then +1 on alternate checks:
                // 5 becomes 4, then 5 again, with no net change over two checks.
                this.canvasElement.sortingOrder += this.canvasCheckFlag ? 1 : -1;
                this.canvasCheckFlag = !this.canvasCheckFlag;
            }
        }
    }

    public void SetNewValues(TutorialType type, int step) {
        this.tutorialTypeToActivate = type;
        this.tutorialStepToActivate = step;
        // A zero timer makes the very next Update run the check with the new values.
        this.checkTimer = 0f;
    }
}
