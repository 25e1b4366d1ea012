using UnityEngine;

/// <summary>
/// Prompt asking to sign in to Google Play Games; only the start screen's HUD draws it, while alertVisible.
/// </summary>
public class HUD_GooglePlayGames : MonoBehaviour {

	public static bool alertVisible=false;
	private bool startScreen=false;

	public void SetType(bool startScreen){
		this.startScreen=startScreen;
	}

	void OnGUI () {
		if (!startScreen || !alertVisible) return;
		Rect box = new Rect(Screen.width/2f-Settings.scaleY(400),Screen.height/2f-Settings.scaleY(200),Settings.scaleY(800),Settings.scaleY(400));
		GUI.Box(box,"Sign in to Google Play Games?");
		// Either button hides the prompt; a successful sign-in is saved.
		if (GUI.Button(new Rect(box.x+Settings.scaleY(50),box.y+Settings.scaleY(250),Settings.scaleY(300),Settings.scaleY(100)),"Sign in")){
			alertVisible=false;
			Social.localUser.Authenticate(success => {
				if (success) UserSettings.SaveGOOGLE_PLAY(true);
			});
		}
		if (GUI.Button(new Rect(box.x+Settings.scaleY(450),box.y+Settings.scaleY(250),Settings.scaleY(300),Settings.scaleY(100)),"Not now")){
			alertVisible=false;
		}
	}
}
