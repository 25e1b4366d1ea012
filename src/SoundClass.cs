using UnityEngine;

/// <summary>
/// Plays the game's sounds through the AudioSource beside it on the core; does nothing before its Start.
/// </summary>
public class SoundClass : MonoBehaviour {

	public AudioClip click;
	public AudioClip carHorn;
	private static SoundClass INSTANCE=null;

	// Use this for initialization
	void Start () {
		INSTANCE=this;
	}

	public static void PlayClick(){
		if (INSTANCE) INSTANCE.GetComponent<AudioSource>().PlayOneShot(INSTANCE.click);
	}

	public static void PlayCarHorn(){
		if (INSTANCE) INSTANCE.GetComponent<AudioSource>().PlayOneShot(INSTANCE.carHorn);
	}
}
