using System;
using Selrolor.Belvinia.Entities;

namespace Selrolor.TdF
{
	/// <summary>
	/// One member of the staff: his level is the quantity of his inventory item ("Staff_" + type), raised by a
	/// Belvinia item upgrade of that item.
	/// </summary>
	public class StaffLevelingData
	{
		public StaffLevelingStaticData StaticData;
		public int Level;
		public ItemUpgrade Upgrade;

		public StaffLevelingData(StaffLevelingStaticData staticData)
		{
			StaticData = staticData;
		}

		public string ItemLabel
		{
			get { return "Staff_" + StaticData.StaffType; }
		}

		public DateTime UpgradeEndTime
		{
			get { return Upgrade != null ? Upgrade.EndDate : DateTime.MinValue; }
		}

		public StaffLevelStaticData GetCurrentLevelStaticDataAllowNull()
		{
			return StaticData.Levels.Find(l => l.Level == Level);
		}

		public StaffLevelStaticData GetNextLevelStaticDataAllowNull()
		{
			return StaticData.Levels.Find(l => l.Level == Level + 1);
		}
	}
}
