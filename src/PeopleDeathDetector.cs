using UnityEngine;

public class PeopleDeathDetector : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Freezes the pedestrian's animation before disabling its animator, then shows the fail screen
	/// with type 1.
	/// </summary>
	void OnCollisionEnter(Collision col) {
		if (col.gameObject.name=="Car"){
			transform.parent.gameObject.GetComponent<SimplePeopleAnimator>().PlayStop();
			transform.parent.gameObject.GetComponent<SimplePeopleAnimator>().enabled=false;
			LevelCore.FAIL_TYPE=1;
			LevelCore.ShowFailedLevel(Vector3.zero);
		}
		
	}
}
