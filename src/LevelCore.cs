using UnityEngine;

/// <summary>
/// One in each level scene: stops the level when it fails and draws the fail texture of FAIL_TYPE.
/// </summary>
public class LevelCore : MonoBehaviour {

	// 0: hit a car, 1: hit a pedestrian.
	public static int FAIL_TYPE;
	public Texture2D[] failTextures;
	private static LevelCore INSTANCE=null;
	private bool failed=false;

	// Use this for initialization
	void Start () {
		INSTANCE=this;
	}

	public static void ShowFailedLevel(Vector3 position){
		if (INSTANCE) INSTANCE.failed=true;
		Time.timeScale=0;
	}

	void OnGUI () {
		if (!failed) return;
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),failTextures[FAIL_TYPE]);
	}
}
