/*
 * Spawns one car prefab on a closed waypoint loop and draws that loop in the editor. Start hides
 * the waypoint markers and calls CreateCar, which sets up the car's SimpleCarAnimator (start
 * index, direction flag, waypoints) while it is disabled, then calls Init and activates the car.
 */
using UnityEngine;

public class CarGenerator : MonoBehaviour {
	
	public GameObject[] carPrefabs;
	public bool left;
	public Transform[] waypoints;
	// Use this for initialization
	void Start () {
		
		for (int i=0;i<waypoints.Length;i++)
		{
			waypoints[i].gameObject.GetComponent<Renderer>().enabled=false;
		}

		// The integer Random.Range excludes its upper bound, so idp is 0 to 3 and the loop needs
		// at least four waypoints.
		CreateCar(Random.Range(0,4),Random.Range(0,carPrefabs.Length));

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void CreateCar(int idp, int carId)
	{
		GameObject inScene = Instantiate(carPrefabs[carId]) as GameObject;
		
		SimpleCarAnimator scaRef = inScene.GetComponent<SimpleCarAnimator>();
		scaRef.WPindexPointer = idp+1;
		scaRef.left = left;
		// Wraps the index to 0 after 3, matching the 0 to 3 range of idp. For example, idp 1 gives
		// index 2; Init then places the car between waypoints 2 and 3 and leaves the index at 3.
		if (scaRef.WPindexPointer ==4) {
			scaRef.WPindexPointer=0;
		}
		scaRef.waypoints = waypoints;
		// Kept disabled so Update does not drive it until another component enables the animator.
		scaRef.enabled = false;
		
		// Init overwrites this position right after with a midpoint on the loop.
		inScene.transform.position = waypoints[idp].position;
		inScene.transform.parent = transform;
		scaRef.Init();
		inScene.SetActive(true);
		
	}
	
	void OnDrawGizmos()
	{
		DrawGizmos(false);
	}
	void OnDrawGizmosSelected()
	{
		DrawGizmos(true);
	}
	/// <summary>
	/// Draws the closed loop: each waypoint is linked to the next, and the last is linked back to
	/// waypoint 0.
	/// </summary>
	void DrawGizmos(bool selected)
	{
		if (waypoints.Length>1)
		{
			Gizmos.color = selected ? Color.red : new Color(1,0,0,0.5f);
			
			Vector3 position = waypoints[0].position;
			for (int i=0;i<waypoints.Length;i++)
			{
				Vector3 current;
				if (i == waypoints.Length-1)
				{
					current = waypoints[0].position;	
				}
				else
				{
					current = waypoints[(i+1)%waypoints.Length].position;
				}
				Gizmos.DrawLine(position,current);
				position = current;
			}
		}
	}
}
