/*
 * Start screen: Start creates the core prefab on the first display, lays out the rectangles and
 * initialises the settings. It then adds the Google Play component and shows its alert once per
 * run if the user has not enabled it. OnGUI draws the background and an invisible button over the
 * start image that loads scene 1.
 */
using UnityEngine;

public class HUD_StartScreen : HUD_StartScreen_Settings {

    public GameObject corePrefab;
	/// <summary>
	/// Static, so it survives scene reloads and the alert is only raised on the first Start of the
	/// run.
	/// </summary>
	private static bool firstDisplay = true;
	public int depth;

    // Use this for initialization
	void Start () {
        if (GameCore.firstDisplay)
        {
            Instantiate(corePrefab);
        }

		Settings.SetActiveLevel(Application.loadedLevel-2);
		CalculateRects();
		Settings.init();
		QualitySettings.vSyncCount=0;

		// Adds the component by its type name string and casts it back to use it.
		HUD_GooglePlayGames googlePlayGames = gameObject.AddComponent("HUD_GooglePlayGames") as HUD_GooglePlayGames;
		googlePlayGames.SetType(true);
		UserSettings.LoadGOOGLE_PLAY();
		if (!UserSettings.GOOGLE_PLAY && firstDisplay){
			HUD_GooglePlayGames.alertVisible=true;
			firstDisplay=false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI() 
	{
		if (!visible) return;
		GUI.depth=depth;
		Settings.hideButtons();
		GUI.DrawTexture(backgroundTextureRect,backgroundTexture);
		GUI.DrawTexture(startRect,startTexture);
		// An empty-label button sits over the start image so the image acts as the clickable area.
		if (GUI.Button(startRect,string.Empty)){
			SoundClass.PlayClick();
			Application.LoadLevel(1);
		}
	}
}
