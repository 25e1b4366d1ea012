using UnityEngine;

/// <summary>
/// Core object that HUD_StartScreen creates from its prefab; kept across scene loads.
/// </summary>
public class GameCore : MonoBehaviour {

	// True until the core starts, so the start screen creates it once.
	public static bool firstDisplay = true;

	// Use this for initialization
	void Start () {
		firstDisplay = false;
		DontDestroyOnLoad(gameObject);
	}
}
