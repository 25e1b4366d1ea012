/*
 * Swaps the placeholder people1 for a prefab from PeoplesResource 0.2 seconds after Start. It
 * copies the pose, parents the new object and wires it into SimplePeopleAnimator, then keeps both
 * hidden and disabled. A "Cube" object entering or leaving the trigger shows or hides them, and a
 * PlayerCarDetector trigger is added ahead of the walker.
 */
using UnityEngine;
using System.Collections;

public class SimplePeopleControler : MonoBehaviour {

	public GameObject people1;
	
	// Use this for initialization
	void Start () {
		
		StartCoroutine(Init());
	}
	
	IEnumerator Init(){
		
		// If PeoplesResource has no instance yet, getRandomPrefab returns null; the placeholder is
		// still destroyed and nothing replaces it.
		yield return new WaitForSeconds(0.2f);
		// Unity's Destroy takes effect later in the frame, so pT can still be read on the next
		// lines.
		Transform pT = people1.transform;
		Destroy(people1);
		GameObject objectP = PeoplesResource.getRandomPrefab();
		if (objectP){
			people1 = Instantiate(objectP) as GameObject;
			people1.transform.position= pT.position;
			people1.transform.rotation=pT.rotation;
			people1.transform.parent = transform;
			GetComponent<SimplePeopleAnimator>().people=people1;
			GetComponent<SimplePeopleAnimator>().Init();
			// Kept disabled until the trigger enables it, so the walker does not move while
			// hidden.
			GetComponent<SimplePeopleAnimator>().enabled=false;
			people1.SetActive(false);
			CreateDetector();
		}
		
	}
	

	
	void CreateDetector(){
		GameObject detector = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// Named apart from the "Cube" trigger that wakes pedestrians and cars.
		detector.name = "PlayerCarDetector";
		// Marks the detector as belonging to a pedestrian, so it controls the walk animation and
		// SimplePeopleAnimator.
		detector.AddComponent<PlayerCarDetector>().people=true;
		detector.transform.parent=transform;
		// One unit ahead of the walker and half a unit up, in local space.
		detector.transform.localPosition = new Vector3(0,0.5f,1);
		
		detector.GetComponent<BoxCollider>().isTrigger=true;
		// Only the renderer is removed; the box collider remains as an invisible trigger.
		Destroy(detector.GetComponent<Renderer>());
	}
	void Update () {
	
	}
	void OnTriggerEnter(Collider other) {
		
		 if (other.gameObject.name == "Cube") {
			// Null when no prefab was found; the animator is enabled either way.
			if (people1){
				people1.SetActive(true);
			}		
			GetComponent<SimplePeopleAnimator>().enabled=true;
		}
		
	}
		
		
	void OnTriggerExit(Collider other) {
		
		if (other.gameObject.name == "Cube") {
			GetComponent<SimplePeopleAnimator>().enabled=false;
			if (people1){
				people1.SetActive(false);
			}	
		}
		
	}
	
}
