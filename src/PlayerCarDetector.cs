using UnityEngine;
using System.Collections;

/// <summary>
/// Trigger in front of a car or pedestrian that pauses it while another car's collider is inside.
/// </summary>
public class PlayerCarDetector : MonoBehaviour {

	private int colision=0;
	public bool people;
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name=="CarCollider") {
			// Counted so a pending restart does not resume while something is still blocking.
			colision++;
			if (people){
				transform.parent.GetComponent<SimplePeopleAnimator>().PlayIdle();
				transform.parent.GetComponent<SimplePeopleAnimator>().enabled=false;
			}else{
				transform.parent.GetComponent<SimpleCarAnimator>().enabled=false;
				SoundClass.PlayCarHorn();
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.name=="CarCollider") {
			colision--;
			// Each exit starts its own 5-second wait; the count is checked only when the wait ends.
			StartCoroutine(Restart());
		}
	}

	IEnumerator Restart(){
		yield return new WaitForSeconds(5);
		
		if (colision==0) {
			if (people){
				transform.parent.GetComponent<SimplePeopleAnimator>().PlayWalk();
				transform.parent.GetComponent<SimplePeopleAnimator>().enabled=true;
			}else{
				transform.parent.GetComponent<SimpleCarAnimator>().enabled=true;
			}
		}
		

		
	}

}
