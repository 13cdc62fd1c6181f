/*
 * Static tutorial definitions: each tutorial is a list of step records, and its type comes from
 * the first step, or is NONE when the list is null or empty.
 */
using System.Collections.Generic;

public class TutorialStaticData
{
	public List<TutorialStepStaticData> Steps = new List<TutorialStepStaticData>();
		
	public TutorialType TutorialType
	{
		get
		{
			return Steps != null && Steps.Count > 0 ? Steps[0].TutorialType : global::TutorialType.NONE;
		}
	}
}

public class TutorialStepStaticData
{
	public TutorialType TutorialType;
	public int StepNumber;
	public string PersonImageName;
	public int PositionIndex;
	public string TextLocalizationId;
	public bool IsSpecialActionNeeded;
	public bool ShouldPauseGameplay;
	public int SpecialValue;
	public string ScreenToTriggerOn;
}
