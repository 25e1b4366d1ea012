/*
 * Runs a car only while the object named "Cube" is inside its trigger: entering enables the
 * animator and shows carObject, and leaving reverses both. A collision with "CarCollider" shows
 * the failed-level screen.
 */
using UnityEngine;

public class SimpleCarControler : MonoBehaviour {
	
	public GameObject carObject;
	
	// Use this for initialization
	void Start () {
		// The visible car stays hidden until the first trigger entry.
		carObject.SetActive(false);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionEnter(Collision col) {
		
		Debug.Log("OnCollisionEnter "+col.gameObject.name);
		if (col.gameObject.name=="CarCollider"){
			LevelCore.ShowFailedLevel(Vector3.zero);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
		 if (other.gameObject.name == "Cube") {
			GetComponent<SimpleCarAnimator>().enabled=true;
			carObject.SetActive(true);
		}
		
	}

	void OnTriggerExit(Collider other) {
		
		if (other.gameObject.name == "Cube") {
			GetComponent<SimpleCarAnimator>().enabled=false;
			carObject.SetActive(false);
		}
		
	}

	
	
}
