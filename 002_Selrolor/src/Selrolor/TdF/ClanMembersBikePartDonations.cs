using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selrolor.TdF
{
	/// <summary>
	/// One clan member's donations to the other members' requests. They are kept as JSON in his profile, spread over the
	/// properties of PlayerProfile.BikePartDonationType (one disk each, newest donations on the first), where the requesters read them.
	/// </summary>
	public class ClanMembersBikePartDonations
	{
		public const int DONATIONS_PER_DISK = 10;

		public List<BikePartDonation> donations;

		/// <summary>Reads one disk's donations; with addToRead, after those read already.</summary>
		public void LoadFromJSON(string json, bool addToRead)
		{
			if (!addToRead || donations == null)
			{
				donations = new List<BikePartDonation>();
			}
			ArrayList list = json != null ? MiniJSON.JsonDecode(json) as ArrayList : null;
			if (list == null)
			{
				return;
			}
			foreach (Hashtable entry in list)
			{
				donations.Add(new BikePartDonation(entry["to"].ToString(), entry["part"].ToString(), long.Parse(entry["time"].ToString())));
			}
		}

		/// <summary>The donations of one disk (0 is the first): the newest DONATIONS_PER_DISK on the first, the next ones on the next.</summary>
		public string SaveToJSON(int disk)
		{
			ArrayList list = new ArrayList();
			foreach (BikePartDonation donation in donations.OrderByDescending(d => d.timeDonated_ticks).Skip(disk * DONATIONS_PER_DISK).Take(DONATIONS_PER_DISK))
			{
				Hashtable entry = new Hashtable();
				entry.Add("to", donation.receiverID);
				entry.Add("part", donation.bikePart_belviniaLabel);
				entry.Add("time", donation.timeDonated_ticks.ToString());
				list.Add(entry);
			}
			return MiniJSON.JsonEncode(list);
		}
	}
}
