/*
 * Moves a car around a closed waypoint loop. Each frame Accell speeds it up and steers toward the
 * current waypoint. On arrival, ReachWaypoint switches to slowing, and Slow decays the speed by
 * inertia until it drops below minSpeed, then waits stopTime before driving again. Init places the
 * car on the loop, and FixedUpdate blinks the flash objects as a waypoint approaches. These steps
 * share currentSpeed, functionState and WPindexPointer.
 */
using UnityEngine;
using System.Collections;

public class SimpleCarAnimator : MonoBehaviour
{
	
	public float accel = 0.8f;
	public float inertia= 0.9f;
	public float speedLimit = 10.0f;
	public float minSpeed = 1.0f;
	/// <summary>
	/// Units per second; Translate multiplies it by Time.deltaTime.
	/// </summary>
	private float currentSpeed= 0.0f;
	
	
	private float functionState = 0f;
	private bool accelState=false;
	private bool slowState=false;
	
	public float stopTime = 1.0f;
	
	private Transform waypoint;
	public Transform[] waypoints;
	/// <summary>
	/// Index of the waypoint the car is heading to; ReachWaypoint and Init advance it with
	/// wraparound.
	/// </summary>
	public int WPindexPointer;
	
	public float rotationDamping = 6.0f;
	public bool smoothRotation = true;
	public bool left = false;
	
	// Use this for initialization
	void Start () {
		if(flashFront){
			flashFront.SetActive(false);
			flashBack.SetActive(false);
		}
		// Mirrors both flashes across the car's local X axis, so an x of 0.8 becomes -0.8.
		if (left){
			flashFront.transform.localPosition=new Vector3(-flashFront.transform.localPosition.x,flashFront.transform.localPosition.y,flashFront.transform.localPosition.z);
			flashBack.transform.localPosition=new Vector3(-flashBack.transform.localPosition.x,flashBack.transform.localPosition.y,flashBack.transform.localPosition.z);
		}

	}
	
	/// <summary>
	/// Places the car halfway between its current waypoint and the next one, faces it toward the
	/// next one, then advances the index to the next waypoint, wrapping to 0.
	/// </summary>
	public void Init(){
		functionState = 0f;
		waypoint = waypoints[WPindexPointer];
		Transform targetPoint;
		Transform startPoint;
		
		if (WPindexPointer+1==waypoints.Length) 
		{
			startPoint= waypoints[WPindexPointer];
			targetPoint =  waypoints[0];
		}
		else 
		{
			startPoint= waypoints[WPindexPointer];
			targetPoint =  waypoints[WPindexPointer+1];

		}
		
		transform.position = Vector3.Lerp(startPoint.transform.position,targetPoint.transform.position,0.5f);
		transform.rotation = Quaternion.LookRotation(targetPoint.transform.position-startPoint.transform.position);
		
		if (WPindexPointer+1 ==waypoints.Length) {
			WPindexPointer=0;
		}else 
		{
			WPindexPointer++;
		}
		waypoint = waypoints[WPindexPointer];
	}
	
	/// <summary>
	/// Starts above 80 so nothing blinks until Accell resets it to 0 near a waypoint.
	/// </summary>
	int nextPointFlashCounter=100;
	// Update is called once per frame
	void Update () {
		

		// functionState 0 means driving and 1 means slowing; Slow is started as a new coroutine on
		// every frame while in state 1 until the car has stopped.
		if (functionState == 0f) 
		{
			Accell();
		}
		if (functionState == 1f && currentSpeed > 0f) 
		{
			StartCoroutine(Slow());
		}
		// Re-reads the target every frame because ReachWaypoint changes the index.
		waypoint = waypoints[WPindexPointer];
	}

	public GameObject flashFront;
	public GameObject flashBack;
	void FixedUpdate(){
		// The counter runs from 0 to 80 and toggles at 10, 20 … 80, so there are 8 toggles per run
		// and both flashes end in the state they started in.
		if (nextPointFlashCounter<80){
			nextPointFlashCounter++;
			if (nextPointFlashCounter%10==0){
				
					flashFront.SetActive(!flashFront.activeSelf);
					flashBack.SetActive(!flashBack.activeSelf);
				
			}
		}
	}
	
	void Accell() 
	{
		if (!accelState) {
			accelState=true;
			slowState=false;
		}
		if (waypoint!=null) {
			if (smoothRotation) {
				var rotation = Quaternion.LookRotation(waypoint.position - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationDamping);
				
			}
		}
		// Speed grows by accel squared per frame, not per second. With 0.8 it rises by 0.64 per
		// frame and clamps to 10 on the 16th frame (16×0.64=10.24).
		currentSpeed = currentSpeed + accel*accel;
		if (currentSpeed >= speedLimit) {
			currentSpeed = speedLimit;
		}
		
		transform.Translate(0.0f, 0.0f, Time.deltaTime * currentSpeed);
		
		if (waypoint != null) {
			float dist = Vector3.Distance(transform.position, waypoint.position);
			if (dist < 1.0f) {
				ReachWaypoint();
			}
			// Resets the blink counter while the car is 9 to 10 units from the waypoint, so each
			// frame in that band restarts the blink.
			if (dist< 10.0f && dist>9f){
				nextPointFlashCounter=0;
			}


		}
	}
	
	void ReachWaypoint() {
		functionState=1f;
		// Moves on to the next waypoint at once, so the car brakes while Update already aims at
		// the new target.
		WPindexPointer++;
		if (WPindexPointer >= waypoints.Length) {
			WPindexPointer = 0;	
		}
		
	}
	
	IEnumerator Slow() 
	{
		if (!slowState) {
			accelState=false;
			slowState=true;
		}
		// Each call scales the speed by inertia. With inertia 0.9, a speed of 10 falls to 1 or
		// below after 22 calls (10×0.9^22≈0.98), one per frame.
		currentSpeed = currentSpeed * inertia;
		transform.Translate(0, 0, Time.deltaTime * currentSpeed);
		if (currentSpeed <= minSpeed) {
			currentSpeed = 0;
			// Only the coroutine that stopped the car waits stopTime before returning to driving.
			yield return new WaitForSeconds(stopTime);
			functionState=0f;
		}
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
	/// Same closed-loop gizmo drawing as the generator: the last waypoint joins back to waypoint 0.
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
