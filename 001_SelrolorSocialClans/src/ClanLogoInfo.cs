/*
 * Pairs a logo's numeric ID with its sprite. The ID is fixed at construction, while the sprite can
 * be replaced.
 */
using System;
using UnityEngine;

namespace Selrolor.Social.Clans
{
	[Serializable]
	public class ClanLogoInfo
	{
		#region Atributes
		public int ID { get; private set; }
		public Sprite Logo { get; set; }

		#endregion

		public ClanLogoInfo(int _id, Sprite _logo)
		{
			ID = _id;
			Logo = _logo;
		}
	}
}
