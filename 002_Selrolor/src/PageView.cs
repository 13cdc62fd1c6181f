/*
 * Switches between content groups like tabs, where each Content pairs a container with an optional
 * fading CanvasGroup and an optional TwoStatesButton. Awake resets so that only the start content
 * is shown, then wires each button to Change. Change hides the current content, shows the target
 * and raises PageChangedCallback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// (IN PORTUGUESE)
/// Navegação entre conteúdos. 
/// Basta colocar os elementos do conteúdo dentro do RectTransform com o script PageView.Content
/// cada PageView.Content é apenas um conjunto de elementos que tem em comum uma posição e uma opção de navegação
/// </summary>
public class PageView : MonoBehaviour
{
    [Serializable]
    public class Content
    {
        public CanvasGroup canvasGroup;
        public RectTransform container;
        public TwoStatesButton twoStatesButton;
		PageView pageView;
        public bool isActive;
		public string label;

        public void Build(PageView _pageView)
        {
			pageView = _pageView;
            if (twoStatesButton != null)
            {
                // Clearing first keeps repeated Build calls from stacking click handlers.
                twoStatesButton.button.onClick.RemoveAllListeners();
                twoStatesButton.button.onClick.AddListener(onClick);
            }
        }
        void onClick()
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
            pageView.Change(this);
        }
        public void Show(bool force = false)
        {
            isActive = true;
            if (canvasGroup != null)
            {
                canvasGroup.DOKill(false);
                // Any running fade is killed and alpha restarts at 0.1. It then fades to 1 over
                // 0.8 seconds after a 0.1-second delay, or jumps to 1 after the delay when force
                // is set.
                canvasGroup.alpha = 0.1f;
                canvasGroup.DOFade(1, force ? 0 : 0.8f).SetDelay(0.1f);
            }
            container.gameObject.SetActive(true);
            if (twoStatesButton != null)
            {
                twoStatesButton.Enable();
            }
        }

        public void Hide(bool force = false)
        {
            isActive = false;
            disable();
            if (twoStatesButton != null)
            {
                twoStatesButton.Disable();
            }
        }

        void disable()
        {
            // isActive is already false when Hide calls this, so the container is switched off.
            container.gameObject.SetActive(isActive);
        }
    }
    public List<PageView.Content> contentList;
    public PageView.Content currentContent;
    public int startedContentID = 0;
    public System.Action PageChangedCallback;
    void Awake()
    {
        Reset();
        for (int i = 0; i < contentList.Count; i++)
        {
            contentList[i].Build(this);
        }
    }

    public void Change(Content targetContent)
    {
        // Selecting the content already shown does nothing. currentContent must already be set,
        // which Awake's Reset does.
        if (currentContent != targetContent)
        {
            currentContent.Hide();
            currentContent = targetContent;
            currentContent.Show();
            if (PageChangedCallback != null)
                PageChangedCallback();
        }
    }

    public void GoTo(int id)
    {
        Change(contentList[id]);
    }

    public void Reset(bool toCurrentContent = false)
    {
        for (int i = 0; i < contentList.Count; i++)
        {
            contentList[i].Hide(true);
        }
        if (!toCurrentContent)
            currentContent = contentList[startedContentID];
        currentContent.Show();
        startedContentID = 0;
    }
}
