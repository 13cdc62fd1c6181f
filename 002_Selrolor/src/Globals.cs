public static class Globals
{
	public static bool NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA = true;
	public static string NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_DOWNLOADED_VALUE = string.Empty;
	public static float MAX_CYCLIST_SKILL_RATING = 300f;
	/// <summary>Riders less than this apart (in scene values) ride in the same group.</summary>
	public static float GROUPS_MERGING_GAP = 3f;
	/// <summary>The highest climb the stage profiles draw at full scale (in RawData units).</summary>
	public static float MAX_TOPOLOGY_HEIGHT = 250f;
	public static string RATE_APP_LINK = "market://details?id=com.selrolor.tdf";
}
