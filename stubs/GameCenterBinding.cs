// Stand-in for GameCenterBinding, the plug-in for iOS Game Center (a sign-in service, not rebuilt):
// the local player is signed in when asked, and each achievement report is kept for the host to show.
using System.Collections.Generic;

public static class GameCenterBinding
{
	private static bool authenticated;
	
	/// <summary>
	/// Each report as the achievement's id and the percent reached.
	/// </summary>
	public static readonly List<KeyValuePair<string, float>> reports = new List<KeyValuePair<string, float>>();
	
	public static bool isGameCenterAvailable()
	{
		return true;
	}
	
	public static void authenticateLocalPlayer()
	{
		authenticated = true;
	}
	
	public static bool isPlayerAuthenticated()
	{
		return authenticated;
	}
	
	public static void reportAchievement(string achievementId, float percentComplete)
	{
		reports.Add(new KeyValuePair<string, float>(achievementId, percentComplete));
	}
}
