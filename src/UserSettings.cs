/*
 * Keeps the player's Google Play sign-in choice in a static flag and stores it in PlayerPrefs as 1
 * or 0.
 */
using UnityEngine;

/// <summary>
/// The player's saved choices.
/// </summary>
public class UserSettings {

	public static bool GOOGLE_PLAY=false;

	public static void LoadGOOGLE_PLAY(){
		GOOGLE_PLAY=PlayerPrefs.GetInt("GOOGLE_PLAY",0)==1;
	}

	public static void SaveGOOGLE_PLAY(bool value){
		GOOGLE_PLAY=value;
		PlayerPrefs.SetInt("GOOGLE_PLAY",value ? 1 : 0);
	}
}
