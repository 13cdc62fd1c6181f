using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>The daily goal's bar: the day's victories towards its three objectives.</summary>
	public class ParticipationBarManager : MonoBehaviour
	{
		[SerializeField]
		private Image fill;
		[SerializeField]
		private TextMeshProUGUI countLabel;

		private int[] objectives = new int[0];

		public void SetObjectives(int first, int second, int third)
		{
			objectives = new[] { first, second, third };
		}

		public void SetParticipationCount(int count)
		{
			int last = objectives.Length > 0 ? objectives[objectives.Length - 1] : 0;
			fill.fillAmount = last > 0 ? Mathf.Clamp01((float)count / last) : 0f;
			int next = System.Array.Find(objectives, o => o > count);
			countLabel.text = count + " / " + (next > 0 ? next : last);
		}
	}
}
