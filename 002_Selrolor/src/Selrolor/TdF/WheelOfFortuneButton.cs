/*
 * Runs the hub button that leads to the wheel of fortune screen. OnEnable sets up that screen and
 * caches its IWheelOfFortune component, records whether a spin is available and decides whether
 * the button's parent is shown. OnButtonPressed changes to the wheel screen.
 */
using TdF.Localization;
using Selrolor.WheelOfFortune.Examples;
using UnityEngine;

namespace Selrolor.TdF
{
	public class WheelOfFortuneButton : MonoBehaviour
	{
		[SerializeField]
		private TMPro.TextMeshProUGUI Title;
		
		[SerializeField]
		private Transform OpenButton;
		
		#region Button
		
		[Header("Button")]
		
		[SerializeField]
		private AnimationCurve buttonAnimCurve;
		
		#endregion
		
		#region Title
		
		[Header("Title")]
		
		[SerializeField]
		private float titleAnimSpeed;
		
		[SerializeField]
		private float topLeftColorOffsetInRad;

		[SerializeField]
		private float topRightColorOffsetInRad;

		[SerializeField]
		private float bottomLeftColorOffsetInRad;

		[SerializeField]
		private float bottomRightColorOffsetInRad;

		[SerializeField]
		private Color titleDarkColor;

		[SerializeField]
		private Color titleLightColor;
		
		#endregion
		
		private WheelOfFortune.IWheelOfFortune wheelController;
		private bool canSpinTheWheel;
		private bool wasReset;

		
		void OnEnable(){
			this.wasReset = false;

			// Init runs only on the first enable of this instance; later enables reuse the cached
			// controller.
			if(this.wheelController == null){
				((global::ScreenManager.Instance as global::TDFScreenManager).WheelOfFortuneScreen as WheelOfFortuneScreen).Init();
				this.wheelController = (global::ScreenManager.Instance as global::TDFScreenManager).WheelOfFortuneScreen.GetComponent<WheelOfFortune.IWheelOfFortune>();
			}
			// If RestorePendingReward returns true, CanSpinTheWheel is not called, because ||
			// short-circuits.
			this.canSpinTheWheel = this.wheelController.RestorePendingReward() || this.wheelController.CanSpinTheWheel();

			if(this.OpenButton != null){
				this.OpenButton.parent.gameObject.SetActive(!Singleton<global::TdF.Player.PlayerProfile>.Instance.ShouldTutorialGlowingBeShown());
			}
			
			long tutorialFinishTicks = Singleton<global::TdF.Player.PlayerProfile>.Instance.GetTutorialFinishTicks();
			// This overrides the visibility set above. The button is hidden when the tutorial
			// finish ticks are negative, or when less than a full day (TimeSpan.TicksPerDay) has
			// passed since the finish, in server time.
			if (tutorialFinishTicks < 0 || tutorialFinishTicks + System.TimeSpan.TicksPerDay >= global::ServerTime.Now.Ticks){
				if(this.OpenButton != null){
					this.OpenButton.parent.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Pressing does nothing while the mandatory tutorial is in progress.
		/// </summary>
		public void OnButtonPressed(){
			if(!global::TutorialController.IsMandatoryTutorialInProgress()){
				global::ScreenManager.Instance.Change((global::ScreenManager.Instance as global::TDFScreenManager).WheelOfFortuneScreen);
			}
		}
	}
}
