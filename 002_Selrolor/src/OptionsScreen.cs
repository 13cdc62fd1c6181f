/*
 * Runs the options screen, which has toggles for sound effects, music and push notifications, an
 * account panel that shows either the logged-in profile or a login prompt, and buttons for
 * contact, achievements and team-name change. Awake wires the listeners and sets each toggle from
 * the values stored in SoundManager and PlayerStateData, not from the buttons. TransitionIn
 * refreshes the account panel every time the screen is shown. A login that succeeds, and any
 * logout, ends in ReloadGame, which loads the start scene again.
 */
using System;
using TMPro;
using TdF.Account;
using TdF.Localization;
using TdF.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionsScreen : AbstractScreen
{
    /// <summary>
    /// Only one of these two containers is active at a time; updateLogged picks it from the login
    /// state.
    /// </summary>
    public GameObject FBLoggedContainer;

    public GameObject FBLogInContainer;

    public Image AvatarImage;

    public TextMeshProUGUI LabelName;

    public TextMeshProUGUI LabelProfileId;

    public SliderButton ButtonMusic;

    public SliderButton ButtonNotifications;

    public SliderButton ButtonSFX;

    public Button ButtonLogin;

    public Button ButtonLogOut;

    [SerializeField] TextMeshProUGUI teamName;
    [SerializeField] GameObject changeTeamNameButtonParent;
    /// <summary>
    /// Active when the name was already changed, matching the check in ChangeTeamNameTapped.
    /// </summary>
    [SerializeField] GameObject changeTeamNameDisabledState;
    [SerializeField] GameObject buttonGameCenter;

    void Awake()
    {
        // RemoveAllListeners clears listeners added at runtime, so each button runs only the
        // handler added below. Each slider is Reset before its stored value is applied.
        this.ButtonSFX.button.onClick.RemoveAllListeners();
        this.ButtonNotifications.button.onClick.RemoveAllListeners();
        this.ButtonMusic.button.onClick.RemoveAllListeners();
        this.ButtonSFX.button.onClick.AddListener(delegate () { ToggleSFX(); });
        this.ButtonNotifications.button.onClick.AddListener(delegate () { ToggleNotifications(); });
        this.ButtonMusic.button.onClick.AddListener(delegate () { ToggleMusic(); });

        this.ButtonSFX.Reset();
        this.ButtonNotifications.Reset();
        this.ButtonMusic.Reset();

        if (SoundManager.Instance.SoundOn)
        {
            this.ButtonSFX.Enable();
        }
        else
        {
            this.ButtonSFX.Disable();
        }

        if (GameDataManager.Instance.PlayerStateData.PushNotificationsOn)
        {
            this.ButtonNotifications.Enable();
        }
        else
        {
            this.ButtonNotifications.Disable();
        }

        if (SoundManager.Instance.MusicOn)
        {
            this.ButtonMusic.Enable();
        }
        else
        {
            this.ButtonMusic.Disable();
        }

        this.ButtonLogin.onClick.RemoveAllListeners();
        this.ButtonLogOut.onClick.RemoveAllListeners();

        this.ButtonLogin.onClick.AddListener(delegate () { OnFacebookLogin(); });
        this.ButtonLogOut.onClick.AddListener(delegate () { OnFacebookLogout(); });
        this.changeTeamNameDisabledState.SetActive(PlayerProfile.Instance.WasNameChanged());
        teamName.text = PlayerProfile.Instance.UniqueTeamName;

        // The Game Center button is hidden here unconditionally.
        this.buttonGameCenter.gameObject.SetActive(false);
    }

    /// <summary>
    /// The consent popup's decline callback is empty, so nothing happens unless the player accepts.
    /// Acceptance shows the loading screen before AttachFacebook. On success the game reloads. On
    /// failure a ServerError popup shows the player's team name, and updateLogged hides the loading
    /// screen again.
    /// </summary>
    private void OnFacebookLogin()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
        ScreenManager.Instance.ConsentPopup.Setup(delegate ()
        {
            SoundManager.Instance.PlaySound("MENU_SELECT", false);
            this.screenManager.LoadingScreen.SetActive(true);
            AccountFlowManager.Instance.AttachFacebook(ScreenManager.Instance.LoadingScreen, delegate ()
            {
                this.ReloadGame();
            }, delegate (Exception ex)
            {
                string title = LocalizationManager.Instance.GetLocalizedString("ID_SERVER_ERROR_POPUP_HEADER");
                string description = string.Concat(new string[]
                {
                    LocalizationManager.Instance.GetLocalizedString("ID_SERVER_ERROR_POPUP_DESCRIPTION"),
                    "\n",
                    LocalizationManager.Instance.GetLocalizedString("ID_YOUR_ID"),
                    " <color=#FF9900FF>",
                    PlayerProfile.Instance.UniqueTeamName,
                    "</color>"
                });
                string buttonText = LocalizationManager.Instance.GetLocalizedString("ID_BACK");
                // If no ServerError modal is found, the popup is skipped, but the panel still
                // refreshes and the error is still logged.
                GenericInformationPopup modal = ModalManager.Instance.GetModal<GenericInformationPopup>("ServerError");
                if (modal != null)
                {
                    modal.Setup(title, description, buttonText, null);
                    modal.confirmCallback = null;
                    modal.TransitionIn();
                }
                this.updateLogged();
                Debug.LogError("[OptionScreen] Can't check if FB account created: " + ex.Message);
            }, false);
        }, delegate ()
        {
        });
    }

    /// <summary>
    /// On success every PlayerPrefs key is deleted and saved before the reload, so no stored prefs
    /// carry over. On failure the game reloads without deleting them.
    /// </summary>
    private void OnFacebookLogout()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
        AccountFlowManager.Instance.LogoutFacebook(delegate ()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            this.ReloadGame();
        }, delegate (Exception ex)
        {
            this.ReloadGame();
        });
    }

    /// <summary>
    /// Marks dynamic data as not loaded and sets the redirect to MAIN before StartScene loads.
    /// </summary>
    private void ReloadGame()
    {
        GameDataManager.Instance.isDynamicDataLoaded = false;
        TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.MAIN;
        SceneManager.LoadScene("StartScene");
    }

    public void OpenInfoModal(AbstractModalController modal)
    {
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
        this.screenManager.OpenInteractiveElement(modal);
    }

    /// <summary>
    /// The new value is the negation of SoundManager.SoundOn. For example, true becomes false, so
    /// the slider is disabled, SoundOn is set to false, and the click sound plays after the change.
    /// </summary>
    private void ToggleSFX()
    {
        bool soundOn = !SoundManager.Instance.SoundOn;
        if (soundOn)
        {
            this.ButtonSFX.Enable();
        }
        else
        {
            this.ButtonSFX.Disable();
        }
        SoundManager.Instance.SoundOn = soundOn;
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
    }

    /// <summary>
    /// When not logged in, Auth(false) is called and ShowAchievements follows right away in the
    /// same call.
    /// </summary>
    public void AchievementsButtonTapped()
    {
        if (SocialManager.IsLoggedIn())
        {
            SocialManager.Instance.ShowAchievements();
        }
        else
        {
            SocialManager.Instance.Auth(false);
            SocialManager.Instance.ShowAchievements();
        }
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
    }
    /// <summary>
    /// Replaces the {1} placeholder in the localized description with a line break and the coloured
    /// team name. The mail client opens only from the popup's confirm callback.
    /// </summary>
    public void ContactUsButtonTapped()
    {
        ScreenManager.Instance.InfoModal.Setup(LocalizationManager.Instance.GetLocalizedString("ID_CONTACT_US"), LocalizationManager.Instance.GetLocalizedString("ID_CONTACT_US_DESCRIPTION").Replace("{1}", "\n<color=#FF9900FF>" + PlayerProfile.Instance.UniqueTeamName + "</color>"), LocalizationManager.Instance.GetLocalizedString("ID_LOGIN_OK_BTN"), delegate ()
        {
            // The subject is escaped for use in a URL. For example, "Contact Us - Team" becomes
            // "Contact%20Us%20-%20Team".
            string subject = Uri.EscapeDataString(LocalizationManager.Instance.GetLocalizedString("ID_CONTACT_US") + " - " + PlayerProfile.Instance.UniqueTeamName);
            Application.OpenURL(string.Concat(new string[]
			{
				"mailto:",
				"support@studio.example",
				"?subject=",
				subject
			}));
        });
    }

    /// <summary>
    /// Works like ToggleSFX, but the value is stored in PlayerStateData.PushNotificationsOn.
    /// </summary>
    private void ToggleNotifications()
    {
        bool notificationsOn = !GameDataManager.Instance.PlayerStateData.PushNotificationsOn;
        if (notificationsOn)
        {
            this.ButtonNotifications.Enable();
        }
        else
        {
            this.ButtonNotifications.Disable();
        }
        GameDataManager.Instance.PlayerStateData.PushNotificationsOn = notificationsOn;
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
    }

    private void ToggleMusic()
    {
        // Unlike the other two toggles, the click sound plays here before the music setting
        // changes.
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
        bool musicOn = !SoundManager.Instance.MusicOn;
        if (musicOn)
        {
            this.ButtonMusic.Enable();
        }
        else
        {
            this.ButtonMusic.Disable();
        }
        SoundManager.Instance.MusicOn = musicOn;
    }

    /// <summary>
    /// The account panel is refreshed after the base transition, each time the screen is shown.
    /// </summary>
    public override void TransitionIn()
    {
        base.TransitionIn();
        this.updateLogged();
    }

    private void updateLogged()
    {
        // The loading screen is hidden in both branches. This is what lets the login error path
        // clear it.
        this.screenManager.LoadingScreen.SetActive(false);
        if (FacebookLogin.Instance.IsLoggedIn)
        {
            this.FBLoggedContainer.SetActive(true);
            this.FBLogInContainer.SetActive(false);
            // The avatar is replaced only when the picture is a non-null Texture2D; otherwise the
            // previous sprite stays.
            Texture2D profilePicture = FacebookManager.Instance.GetProfilePicture() as Texture2D;
            if (profilePicture != null)
            {
                this.AvatarImage.sprite = Sprite.Create(profilePicture, new Rect(0f, 0f, (float)profilePicture.width, (float)profilePicture.height), new Vector2((float)profilePicture.width, (float)profilePicture.height));
            }
            this.LabelName.text = FacebookManager.Instance.GetUserName();
        }
        else
        {
            this.FBLoggedContainer.SetActive(false);
            this.FBLogInContainer.SetActive(true);
        }
        // The profile id is shown whether or not the player is logged in.
        this.LabelProfileId.text = "ID: " + PlayerProfile.Instance.GetProfile().Id;
    }

    public void ChangeTeamNameTapped()
    {
        // Once the name has been changed, the tap does nothing.
        if (!PlayerProfile.Instance.WasNameChanged())
            (ScreenManager.Instance as TDFScreenManager).GoToTeamNameChangeScreen();
    }
}
