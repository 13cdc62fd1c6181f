/*
 * Shows or hides one object, and sets a tab, depending on whether the displayed clan is the
 * current player's own clan, then removes itself. On enable it makes sure the profile is loaded.
 * It then fetches the info for ClanSystem.CurrentClanID and the player's clan ID, and compares the
 * two.
 */
using UnityEngine;

namespace Selrolor.Social.Clans
{
  public class ConditionalOnPlayerClanBeingShownActivation : MonoBehaviour
  {
    [SerializeField]
    private GameObject gameObjectToHandle;

    [SerializeField]
    private bool activate;

    [SerializeField]
    private TabActivator tabActivator;

    [Zenject.Inject]
    private ICurrentPlayerInfoGetter PlayerInfoGetter
    { get; set; }

    [Zenject.Inject]
    private IClanInfoGetter ClanInfoGetter
    { get; set; }

    void OnEnable()
    {
      if (PlayerInfoGetter.IsPlayerProfileReady())
      {
        OnPlayerProfileLoaded();
      }
      else
      {
        PlayerInfoGetter.LoadPlayerProfile(OnPlayerProfileLoaded);
      }
    }

    private void OnPlayerProfileLoaded()
    {
      ClanInfoGetter.GetClanInfo(ClanSystem.CurrentClanID, (ClanInfo _clanInfo) =>
      {
        if (_clanInfo == null)
        {
          Debug.LogError("Clan info couldn't be retrieved!");
          return;
        }

        PlayerInfoGetter.GetCurrentPlayerClanID((_clanID, _isSuccessful) =>
        {
          if (!_isSuccessful)
          {
            Debug.LogError("The ClanID couldn't be retrieved!!");
            return;
          }

          if (gameObjectToHandle != null)
          {
            // Example: with activate true, the object is shown when the displayed clan is the
            // player's and hidden otherwise; activate false inverts that.
            gameObjectToHandle.SetActive(_clanID == _clanInfo.ClanID ? activate : !activate);
          }
          else
          {
            Debug.LogWarning("The game object that should be activated/deactivated is null!!");
          }

          if (tabActivator != null)
          {
            tabActivator.SetActivenes(_clanID == _clanInfo.ClanID);
          }

          // Destroying this GameObject makes the check run once; on either error path above, it is
          // not destroyed.
          if (this.gameObject != null)
          {
            Destroy(this.gameObject);
          }
        });
      });
    }
  }
}
