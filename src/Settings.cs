using UnityEngine;

/// <summary>
/// Game-wide settings of the screens.
/// </summary>
public class Settings {

	public static int activeLevel;

	public static void SetActiveLevel(int level){
		activeLevel=level;
	}

	// Layout sizes are designed for a 1080-pixel-high screen.
	public static float scaleY(float size){
		return size*Screen.height/1080f;
	}

	// Lets game time run for the screen that starts.
	public static void init(){
		Time.timeScale=1;
	}

	// Buttons draw no background, so they stay invisible over their textures.
	public static void hideButtons(){
		GUI.backgroundColor=Color.clear;
	}
}
