using UnityEngine;

public class CarDeathDetector : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Fires only for a collider named "Car"; stops this object's car animator so it halts, then
	/// shows the fail screen with type 0.
	/// </summary>
	void OnCollisionEnter(Collision col) {

		if (col.gameObject.name=="Car"){
			transform.parent.gameObject.GetComponent<SimpleCarAnimator>().enabled=false;
			LevelCore.FAIL_TYPE=0;
			LevelCore.ShowFailedLevel(Vector3.zero);
		}
		
	}
}
