/*
 * Defines four AI race objectives, with helpers that turn a numeric strategy index into an
 * objective and an objective into the name of the static data file that holds its strategy. A
 * value outside the four cases gets the literal "error".
 */
using UnityEngine;

/// <summary>
/// Cyclist objective type.
/// </summary>
public enum CyclistAIObjectiveType
{
	WIN_BY_ESCAPE,
	WIN_BY_FINAL_SPRINT,
	FOCUS_ON_POINTS,
	FOCUS_ON_MOUNTAIN_POINTS
}

/// <summary>
/// Cyclist objective type helpers.
/// </summary>
public static class CyclistAIObjectiveTypeHelpers
{
	/// <summary>
	/// Gets the name of the cyclist AI objective file.
	/// </summary>
	/// <returns>The cyclist AI objective file name.</returns>
	/// <param name="type">Type.</param>
	public static string GetCyclistAIObjectiveFileName(CyclistAIObjectiveType type)
	{
		switch (type)
		{
		case CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT:
			{
				return "tdf2016_static_cyclist_strategy_final_sprint";
			}
		case CyclistAIObjectiveType.WIN_BY_ESCAPE:
			{
				return "tdf2016_static_cyclist_strategy_escape";
			}
		case CyclistAIObjectiveType.FOCUS_ON_POINTS:
			{
				return "tdf2016_static_cyclist_strategy_points";
			}
		case CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS:
			{
				return "tdf2016_static_cyclist_strategy_mountain_points";
			}
		}
		return "error";
	}

	/// <summary>
	/// Maps strategy indices 1 to 8 onto objectives in pairs, so the mapping can't be reversed. For
	/// example, 3 and 4 both give FOCUS_ON_POINTS.
	/// </summary>
	public static CyclistAIObjectiveType GetCyclistAIObjectiveFromIndex(int index)
	{
		switch (index)
		{
			case 1:
			case 5:
				{
					return CyclistAIObjectiveType.WIN_BY_ESCAPE;
				}
			case 2:
			case 6:
				{
					return CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT;
				}
			case 3:
			case 4:
				{
					return CyclistAIObjectiveType.FOCUS_ON_POINTS;
				}
			case 7:
			case 8:
				{
					return CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS;
				}
		}

		// Any other index, such as 0 or 9, passes false to Helpers.AssertError with the index and
		// then falls back to WIN_BY_ESCAPE.
		Helpers.AssertError(false, "CyclistAIObjectiveTypeHelpers::GetCyclistAIObjectiveFromIndex - not supported strategy index: " + index);
		return CyclistAIObjectiveType.WIN_BY_ESCAPE;
	}
}
