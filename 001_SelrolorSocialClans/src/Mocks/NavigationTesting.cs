/*
 * Test navigation that keeps one persistent canvas whose previous and next buttons cycle through
 * the ClanView values, loading each through ClanSystem.LoadView.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.Social.Clans.Mocks
{
  public class NavigationTesting : MonoBehaviour
  {
    [SerializeField]
    private Button prevButton;

    [SerializeField]
    private Button nextButton;

    private ClanView currentView = ClanView.List;

    /// <summary>
    /// Number of enum names; the wrap-around below treats the values as running from 0 to this
    /// count minus one.
    /// </summary>
    private int viewCount = Enum.GetNames(typeof(ClanView)).Length;

    /// <summary>
    /// Keeps a single canvas across scene loads: a later copy destroys its parent at once, and the
    /// first marks its parent DontDestroyOnLoad.
    /// </summary>
    private void Awake()
    {
      //Clans canvas
      if (FindObjectsOfType<NavigationTesting>().Length > 1)
      {
        DestroyImmediate(transform.parent.gameObject);
      }
      else
      {
        DontDestroyOnLoad(transform.parent.gameObject);
      }
    }

    private void OnEnable()
    {
      prevButton.onClick.AddListener(OnPrevScene);
      nextButton.onClick.AddListener(OnNextScene);
    }

    private void OnDisable()
    {
      prevButton.onClick.RemoveListener(OnPrevScene);
      nextButton.onClick.RemoveListener(OnNextScene);
    }

    private void OnNextScene()
    {
      // Example: with four views, the last value is 3, so next from 3 goes back to List.
      if (currentView == (ClanView)viewCount - 1)
      {
        currentView = ClanView.List;
      }
      else
      {
        currentView = currentView + 1;
      }

      ClanSystem.LoadView(currentView);
    }

    private void OnPrevScene()
    {
      currentView = currentView - 1;

      // Stepping back onto the zero value jumps to the last view instead.
      if (currentView == 0)
      {
        currentView = (ClanView)(viewCount - 1);
      }

      ClanSystem.LoadView(currentView);
    }
  }
}
