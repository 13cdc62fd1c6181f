using System;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;

/// <summary>
/// What a training level gives a rider: his card level, stars, and the bonuses added to his flat and mountain skills,
/// read from the properties of the level's training item ("stars", "flat", "mountain").
/// </summary>
public class TrainingBenefits
{
	public Item Item;
	public int CardLevel;
	public IDictionary<string, object> Stats;

	public TrainingBenefits(Item item, int cardLevel, IDictionary<string, object> stats)
	{
		Item = item;
		CardLevel = cardLevel;
		Stats = stats ?? new Dictionary<string, object>();
	}

	public int Stars
	{
		get { return (int)Stat("stars"); }
	}

	public float FlatBenefit
	{
		get { return Stat("flat"); }
	}

	public float MountainBenefit
	{
		get { return Stat("mountain"); }
	}

	private float Stat(string name)
	{
		object value;
		return Stats.TryGetValue(name, out value) ? Convert.ToSingle(value) : 0f;
	}
}
