using System;
using System.Linq;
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

		/// <summary>The level he will have when his upgrade is claimed.</summary>
		public int TargetLevel
		{
			get { return Upgrade != null ? Level + 1 : Level; }
		}

		public int GetSpeedUpCost()
		{
			return BikeUpgradeData.GetSpeedUpPrice(Upgrade);
		}

		/// <summary>The benefits of his levels up to the given one.</summary>
		public int GetEffect(int untilLevel)
		{
			return (int)StaticData.Levels.Where(l => l.Level <= untilLevel).Sum(l => l.BenefitValue);
		}

		public int GetCurrentEffect()
		{
			return GetEffect(Level);
		}

		public int GetTotalEffectValue()
		{
			return GetEffect(int.MaxValue);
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
