using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.WheelOfFortune.Examples
{
	// The wheel: its fields' rewards in order, turned by the spin.
	public class WoFWheelView : MonoBehaviour
	{
		[SerializeField] private Transform Wheel;
		[SerializeField] private Text Fields;

		private float rotationInDegrees;

		public float GetRotationInDegrees()
		{
			return rotationInDegrees;
		}

		public void SetRotationInDegrees(float _degrees)
		{
			rotationInDegrees = _degrees;
			Wheel.localEulerAngles = new Vector3(0f, 0f, -_degrees);
		}

		public void SetData(WoFConfiguration _configuration)
		{
			Fields.text = string.Empty;
			if (_configuration == null)
			{
				return;
			}
			foreach (WoFReward reward in _configuration.RewardsList)
			{
				Fields.text += (Fields.text.Length > 0 ? " | " : string.Empty) + reward.Quantity + " " + reward.Name;
			}
		}
	}
}
