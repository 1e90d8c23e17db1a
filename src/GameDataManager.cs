using UnityEngine;

public static class GameDataManager {

	public enum AchievementID { GetMultiplePower, RiverOfFlame_Clear }

	// Each count is kept in PlayerPrefs under the achievement's name.
	public static void AddAchievementCount(AchievementID id, int count)
	{
		PlayerPrefs.SetInt(id.ToString(), PlayerPrefs.GetInt(id.ToString()) + count);
	}
}
