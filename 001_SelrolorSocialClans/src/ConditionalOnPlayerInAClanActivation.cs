/*
 * Keeps a target object and component shown or hidden according to whether the current player
 * belongs to a clan. When enabled, it uses the player profile if it is ready, or loads it first.
 * It then clears cached clan data if the static ClanSystem flag asks for it and requests the clan
 * ID. A non-empty ID counts as being in a clan. The script then applies the state and destroys its
 * own GameObject, so it acts once.
 */
using Selrolor.Belvinia.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ConditionalOnPlayerInAClanActivation : MonoBehaviour
    {
        [SerializeField]
        private GameObject gameObjectToHandle;
        [SerializeField]
        private MonoBehaviour componentToActivate;
        [SerializeField]
        private bool activate;

        [SerializeField]
        private bool changeSprites;
        [SerializeField]
        private Image imageToChange;
        [SerializeField]
        private TextMeshProUGUI textToChange;
        [SerializeField]
        private Color deactiveColor;
        [SerializeField]
        private Color activeColor;
        [SerializeField]
        private Sprite activeSprite;
        [SerializeField]
        private Sprite deactiveSprite;

        [Inject]
        private ICurrentPlayerInfoGetter PlayerInfoGetter { get; set; }

        private void OnEnable()
        {
            if (PlayerInfoGetter.IsPlayerProfileReady())
            {
                OnPlayerProfileLoaded();
                return;
            }

            PlayerInfoGetter.LoadPlayerProfile(OnPlayerProfileLoaded);
        }

        private void OnPlayerProfileLoaded()
        {
            // The flag is reset right after clearing, so only the first instance to run after it
            // is set forces a refresh.
            if (ClanSystem.refreshClanCachedData)
            {
                PlayerInfoGetter.ClearClanData();
                ClanSystem.refreshClanCachedData = false;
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
                    // activate is the state used when the player is in a clan, and its opposite
                    // otherwise: with activate true and an empty ID, the object is hidden.
                    gameObjectToHandle.SetActive(_clanID != string.Empty ? activate : !activate);
                }
                else
                {
                    Debug.LogWarning("The game object that should be activated/deactivated is null!!");
                }

                if (componentToActivate != null)
                {
                    componentToActivate.enabled = _clanID != string.Empty ? activate : !activate;

                    if (changeSprites && imageToChange != null)
                    {
                        if (_clanID != string.Empty)
                        {
                            // When sprites are swapped and the player is in a clan, the component
                            // is enabled whatever activate says.
                            componentToActivate.enabled = true;
                            imageToChange.sprite = activeSprite;
                            textToChange.color = activeColor;
                        }
                        else
                        {
                            imageToChange.sprite = deactiveSprite;
                            textToChange.color = deactiveColor;
                        }
                    }
                }

                try
                {
                    if (gameObject != null)
                    {
                        // Removing the holder makes the state a one-time setting: later clan
                        // changes are not reflected by this script.
                        Destroy(gameObject);
                    }
                }
                catch
                {
                    Debug.LogWarning("Trying to destroy not existing gameobject!");
                }
            });
        }
    }
}
